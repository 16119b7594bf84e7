/*
 * Turns a notification-launch intent into a call to a registered handler. Handlers are stored per
 * NotificationType by RegisterDelegateForKey. HandleIntent reads the "bundle" extra, and
 * PrepareActions builds the argument array for the type in NOTIFICATION_TYPE and returns the
 * matching handler. The handler runs only if it is a Func<object[], Task>. Most types get a single
 * PushNotification built from IDS and NOTIFICATION_ACTION. Comment notifications get an id and a
 * report type, and the work-day dashboard gets a smart card mode plus a notification built from
 * separate extras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.OS;
using System.Threading.Tasks;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.SmartCard;

namespace MidaTo.Android
{
    public class NotificationHandler
    {
        static NotificationHandler instance;
        /// <summary>
        /// Single shared instance, created on first access.
        /// </summary>
        public static NotificationHandler Instance
        {
            get
            {
                if (instance == null)
                    instance = new NotificationHandler();
                return instance;
            }
        }

        Dictionary<NotificationType, Delegate> handleDictionary;

        /// <summary>
        /// TryAdd keeps the first delegate for a key, so registering the same type again is ignored
        /// rather than replacing it.
        /// </summary>
        public void RegisterDelegateForKey(NotificationType key, Delegate value)
        {
            if (handleDictionary == null)
                handleDictionary = new Dictionary<NotificationType, Delegate>();

            handleDictionary.TryAdd(key, value);
        }


        public async Task HandleIntent(Intent intent)
        {
            Bundle bdl = intent.GetBundleExtra("bundle");
            if (bdl == null)
                return;

            // Starts as an empty array so that a type whose preparation returns early still hands
            // the handler a non-null argument list.
            var ps = new object[] { };
            var action = PrepareActions(bdl, ref ps);

            // A type with no handler returns null and fails this test, as does a handler
            // registered with any other delegate signature; in both cases nothing runs.
            if (action is Func<object[], Task>)
                await (action as Func<object[], Task>)(ps);
        }

        Delegate PrepareActions(Bundle bdl, ref object[] parameters)
        {
            int ids;
            int type;
            int parentId;
            // A missing NOTIFICATION_TYPE reads as -1, which goes to the default branch with that
            // value.
            NotificationType nType = (NotificationType)bdl.GetInt("NOTIFICATION_TYPE", -1);
            switch (nType)
            {
                case NotificationType.QDNewComment:
                case NotificationType.RUHNewComment:
                    var Ids = bdl.GetIntArray("IDS");
                    // Comment notifications act on the first id only. With no ids the parameters
                    // stay empty, but the handler is still looked up and called.
                    if (Ids == null || Ids.Length == 0)
                        break;
                    int _id = Ids[0];
                    var _nType = nType;
                    ReportType _rType = ReportType.None;
                    // Maps RUHNewComment to ReportType.RUE and QDNewComment to ReportType.QD, and
                    // the handler receives (id, reportType).
                    GetDeviationTarget(ref _nType, out _rType);
                    parameters = new object[] { _id, _rType };
                    break;
                case NotificationType.TaskNotification:
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.OpenTask, NotificationType.TaskNotification);
                    break;

                case NotificationType.SubTaskNotification:
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.ShowDialog, NotificationType.SubTaskNotification);
                    break;

                case NotificationType.MyTask:
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.ShowDialog, NotificationType.MyTask);
                    break;

                case NotificationType.TaskGroupFinished:
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.ShowDialog, NotificationType.TaskGroupFinished);
                    break;

                case NotificationType.ComissioningTask:
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.OpenTask, NotificationType.ComissioningTask);
                    break;

                case NotificationType.ComissioningWLTask:
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.OpenTask, NotificationType.ComissioningWLTask);
                    break;

                case NotificationType.WorkDayDashboard:
                    // Item id, type and parent id come from separate extras and are packed in that
                    // order into Ids. With none present the list is [-1, 0, 0].
                    ids = bdl.GetInt("ITEM_ID", -1);
                    type = bdl.GetInt("ITEM_TYPE", 0);
                    parentId = bdl.GetInt("PARENT_ID", 0);
                    var notification = new PushNotification();
                    notification.Ids = new List<int> { ids, type, parentId };
                    notification.Type = NotificationType.WorkDayDashboard;

                    SmartCardMode mode = SmartCardMode.None;
                    bool? byggekort = Shared.Settings.Instance.UserObject?.Company?.Options?.SmartCard?.Byggekort;
                    bool? id06 = Shared.Settings.Instance.UserObject?.Company?.Options?.SmartCard?.ID06;
                    // Both flags true gives ID06 and Byggekort alone gives Byggekort. Every other
                    // case, including missing company options, falls back to ID06.
                    if (byggekort.GetValueOrDefault() && id06.GetValueOrDefault())
                        mode = SmartCardMode.ID06;
                    else if (byggekort.GetValueOrDefault())
                        mode = SmartCardMode.Byggekort;
                    else
                        mode = SmartCardMode.ID06;

                    parameters = new object[] { mode, notification };

                    break;

                case NotificationType.WorkDayMessageForCurrentMonth:
                    // Passing hasIds false means the notification carries no Ids and is prepared
                    // even when IDS is absent.
                    PrepareNotificationParameters(bdl, ref parameters, PushNotificationAction.OpenTask, NotificationType.WorkDayMessageForCurrentMonth, false);
                    break;

                default:
                    // The other handlers (news, fault report, admin edit, SJA, handbook) read one
                    // PushNotification with the pushed ids.
                    PrepareNotificationParameters(bdl, ref parameters, 0, nType);
                    break;
            }

            // Types without a registered handler yield null, so HandleIntent does nothing for
            // them.
            if (!handleDictionary.ContainsKey(nType))
                return null;

            return handleDictionary[nType];
        }

        /// <summary>
        /// Builds one PushNotification as the sole parameter. NOTIFICATION_ACTION in the bundle
        /// overrides actionType when present.
        /// </summary>
        void PrepareNotificationParameters(Bundle bdl, ref object[] parameters, PushNotificationAction actionType, NotificationType notificationType, bool hasIds = true)
        {

            var notification = new PushNotification();
            var Ids = bdl.GetIntArray("IDS");
            // The inner if is the body of this one. The method returns only when IDS is missing or
            // empty and hasIds is true, leaving parameters at their previous value. With hasIds
            // false, a missing IDS is accepted.
            if (Ids == null || Ids.Length == 0)
            if(hasIds)
                return;

            var action = (PushNotificationAction)bdl.GetInt("NOTIFICATION_ACTION", (int)actionType);
            if (hasIds)
                notification.Ids = Ids.ToList();
            notification.Action = action;
            notification.Type = notificationType;
            parameters = new object[] { notification };
        }
        /// <summary>
        /// Any type other than the two comment types leaves reportType as None.
        /// </summary>
        void GetDeviationTarget(ref NotificationType t, out ReportType reportType)
        {
            ReportType rType = ReportType.None;
            switch (t)
            {
                case NotificationType.RUHNewComment:
                    rType = ReportType.RUE;
                    break;

                case NotificationType.QDNewComment:
                    rType = ReportType.QD;
                    break;

                default:
                    break;
            }
            reportType = rType;
        }


    }
}
