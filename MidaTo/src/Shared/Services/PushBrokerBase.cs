/*
 * Routes push notifications to listeners registered per NotificationType and forwards device
 * handle registrations to HandleReceived. Push hands each notification to a background task that
 * marks it read, reports lower-numbered user types to App Center as a tracked error, then notifies
 * the listeners for its type. Clear drops handle subscribers and all listeners but leaves
 * PushReceived attached.
 */
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MidaTo.Shared.Services
{
    public sealed class PushBrokerBase
    {
        public event OnPushReceived PushReceived;

        public event OnHandleReceived HandleReceived;

        public PushBrokerBase()
        {
            subscribers = new Dictionary<NotificationType, List<IPushListener>>();
        }

        /// <summary>
        /// Several types may be given at once; each type gets its list on first use, and a listener
        /// is added to a list only once.
        /// </summary>
        public void Subscribe(IPushListener listener, params NotificationType[] messageTypes)
        {
            if (subscribers == null)
            {
                subscribers = new Dictionary<NotificationType, List<IPushListener>>();
            }

            foreach (NotificationType type in messageTypes)
            {
                List<IPushListener> listeners = null;
                subscribers.TryGetValue(type, out listeners);
                if (listeners == null)
                {
                    listeners = new List<IPushListener>();
                    subscribers.Add(type, listeners);
                }

                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        private void RaiseNotification(ref PushNotification notification)
        {
            PushReceived?.Invoke(ref notification);
        }

        public delegate Task OnHandleReceived(DeviceHandle handle);

        /// <summary>
        /// The notification is passed by reference, so a handler can replace it for the caller.
        /// </summary>
        public delegate void OnPushReceived(ref PushNotification notification);

        private Dictionary<NotificationType, List<IPushListener>> subscribers;

        private void RaiseHandle(ref DeviceHandle handle)
        {
            HandleReceived?.Invoke(handle);
        }

        public void Push(PushNotification notification)
        {
            // Runs on the thread pool and is not awaited, so Push returns before any listener is
            // notified and exceptions stay inside the task.
            Task.Run(() =>
            {
                // Both checks rely on the numeric order of NotificationType: only values up to
                // User_Integration that are also below Debug_Crash_Event are reported.
                bool isUserDefined = notification.Type <= NotificationType.User_Integration;

                notification.Read();

                if (isUserDefined && notification.Type < NotificationType.Debug_Crash_Event)
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    // With no data only Type, Action and a placeholder are sent; otherwise the
                    // data pairs are sent alone, without Type or Action.
                    if (notification.Data == null || notification.Data.Count == 0)
                    {
                        properties.Add(nameof(notification.Type), notification.Type.ToString());
                        properties.Add(nameof(notification.Action), notification.Action.ToString());
                        properties.Add("Data", "empty dictionary");
                    }
                    else
                    {
                        foreach (var item in notification.Data)
                        {
                            properties.Add(item.Key, item.Value);
                        }
                    }

                    Microsoft.AppCenter.Crashes.Crashes.TrackError(new Exception("Remote push event"), properties);
                }

                List<IPushListener> listeners = null;
                NotificationType type = notification.Type;
                subscribers.TryGetValue(type, out listeners);
                if (listeners != null && listeners.Count > 0)
                {
                    for (int i = 0; i < listeners.Count; i++)
                    {
                        IPushListener currentListener = listeners[i];

                        bool send = true;
                        // A type above Debug_Crash_Event goes only to a subscribed listener that
                        // equals Settings.Instance.TopListener; other subscribers are skipped.
                        if (notification.Type > NotificationType.Debug_Crash_Event && !currentListener.Equals(Settings.Instance.TopListener))
                        {
                            send = false;
                        }

                        if (send)
                        {
                            currentListener.Notify(notification);
                        }                        
                    }
                }
                return;
            });
        }

        public void Register(DeviceHandle handle)
        {
            // The previously stored handle is attached before HandleReceived is raised, so
            // handlers get both old and new; the handler's returned Task is not awaited.
            handle.OldHandle = Settings.Instance.PushHandle;

            RaiseHandle(ref handle);                        
        }

        public void Clear()
        {
            HandleReceived = null;
            subscribers?.Clear();            
        }
    }
}
