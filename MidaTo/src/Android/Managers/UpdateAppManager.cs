using System;
using global::Android.Content;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;

namespace MidaTo.Android.Managers
{
    public static class UpdateAppManager
    {
        /// <summary>
        /// 24 hours expressed in minutes, the least time allowed between two update prompts.
        /// </summary>
        private const int MINUTES = 24 * 60;

        /// <summary>
        /// Set while the popup is open so that repeated calls do not stack popups; it is cleared
        /// when the popup is dismissed.
        /// </summary>
        private static bool popupIsShowwing;

        public static void CheckForAppUpdate(Context context)
        {
            if (UpdateAppManager.popupIsShowwing)
            {
                return;
            }

            // Do not check it on every page, it can takes a lot of time.
            // if there was a check in the last 24 hours we will not check.
            RegistrationRules rules = RegistrationRules.Instance;
            DateTime last = Settings.Instance.LastUpdateCheck;
            DateTime now = DateTime.UtcNow;
            TimeSpan dif = now.Subtract(last);
            // The && binds tighter than ||. The alert is skipped when disabled, or when a check
            // has happened in the last 24 hours and the update is not forced. A forced update, or
            // no earlier check (MinValue), always shows the popup.
            if (rules.ShowUpdateAlert == false || last != DateTime.MinValue && dif.TotalMinutes < UpdateAppManager.MINUTES && rules.ForceUpdate == false)
            {
                return;
            }

            UpdateAppPopup popup = new UpdateAppPopup(context);
            popup.ShowLaterButton = !rules.ForceUpdate;
            popup.Show();
            popup.DismissEvent += (sender, args) =>
            {
                UpdateAppManager.popupIsShowwing = false;
            };
            // Nothing here writes LastUpdateCheck, so the 24-hour window depends on that setting
            // being updated elsewhere.
            UpdateAppManager.popupIsShowwing = true;
        }
    }
}
