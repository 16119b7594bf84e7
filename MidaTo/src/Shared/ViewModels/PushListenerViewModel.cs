/*
 * Abstract base for view models that listen for push notifications. On first read of SubscriberId
 * it claims a free integer id and registers itself in Settings.Instance.Subscribers under that id,
 * and equality compares these ids. Notify sorts each message by its type relative to Local and
 * Localization and passes it to one of three empty handlers that subclasses override.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;

namespace MidaTo.Shared.ViewModels
{
    public abstract class PushListenerViewModel : ViewModelBase, IPushListener, IEquatable<IPushListener>
    {
        /// <summary>
        /// -1 means no id has been claimed or registered yet.
        /// </summary>
        protected int subsId = -1;

        public NotificationType CurrentNotificationType { get; set; }

        public event EventHandler LocalMessageReceived;
        public event EventHandler LocalizationMessageReceived;
        public event OnPulseUpdate PulseUpdate;

        public PushListenerViewModel() : base(false) { }

        public virtual int SubscriberId
        {
            get
            {
                if (subsId == -1)
                {
                    int i = subsId;
                    if (Settings.Instance.Subscribers.Count == 0)
                        i = 0;
                    else
                    {
                        // Probing starts at the current count and moves upward to the first unused
                        // key, e.g. keys {0,2} give count 2, 2 is taken, so the id is 3.
                        i = Settings.Instance.Subscribers.Count;
                        while (Settings.Instance.Subscribers.ContainsKey(i))
                            i++;
                    }
                    subsId = i;
                    Settings.Instance.Subscribers.Add(subsId, this);
                }
                return subsId;
            }
        }

        public override void Clear() { }

        public virtual bool Equals(IPushListener other)
        {
            if (other == null)
                return false;

            // Reading SubscriberId on either side registers any listener that has no id yet.
            return SubscriberId.Equals(other.SubscriberId);
        }

        public virtual void Notify(PushNotification message)
        {
            // Types strictly between Local and Localization are local; a type equal to Local or
            // above Localization reaches no handler.
            if ((NotificationType)message.Type > NotificationType.Local &&
                 (NotificationType)message.Type < NotificationType.Localization)
                HandleLocalPush(message);
            else if (message.Type == NotificationType.Localization)
                HandleLocalizationPush(message);
            else if ((NotificationType)message.Type < NotificationType.Local)
                HandleRemotePush(message);
        }

        protected virtual void HandleRemotePush(PushNotification message) { }
        protected virtual void HandleLocalizationPush(PushNotification message) { }
        protected virtual void HandleLocalPush(PushNotification message) { }

        public override void Refresh() { }

        public override void ResetIntermidiateViewState() { }

        protected void RaisePulseUpdate(ref NotificationType type)
        {
            PulseUpdate?.Invoke(type);
        }

        public virtual IList<INamed> Rebuild(bool isMultiChoice)
        {
            return null;
        }
    }
}
