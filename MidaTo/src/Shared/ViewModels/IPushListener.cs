/*
 * Push notification subscriber contract: messages arrive through Notify, subscribers have a
 * SubscriberId and compare through IEquatable, raise PulseUpdate and rebuild a list of named
 * items; machine report and mode enums are declared alongside.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.ViewModels
{
    public interface IPushListener : IEquatable<IPushListener>
    {
        void Notify(PushNotification message);
        int SubscriberId { get; }
        event OnPulseUpdate PulseUpdate;

        IList<INamed> Rebuild(bool isMultiChoice = false);

        NotificationType CurrentNotificationType { get; set; }
    }

    public enum MachinesReportType
    {
        Other,
        Fault
    }

    public enum MachinesViewModelMode
    {
        FaultReports,
        Other
    }

    /// <summary>
    /// Flags values are powers of two, so Email | Image is 5 and None (0) means no extra error.
    /// </summary>
    [Flags]
    public enum SaveFormAdditionalErrorType
    {
        None = 0,
        Email = 1,
        Signature = 2,
        Image = 4
    }
}
