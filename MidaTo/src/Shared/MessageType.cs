/*
 * Callback types for a pulse update that carries a NotificationType and for a change in the root
 * badge count.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.PushNotifications;

namespace MidaTo.Shared
{
    public delegate void OnPulseUpdate(NotificationType messageType);
    public delegate void OnRootBadgeCountChanged(int count);
}
