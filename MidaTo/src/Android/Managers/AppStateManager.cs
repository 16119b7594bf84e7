/*
 * Moves the app between its syncing (online) and offline states on Android, and shows the
 * connection and sync-error popups around those moves. TryToGoOnline asks MainViewModel for the
 * Syncing state, then runs sync initialization and opens SyncPage. On failure it passes the result
 * to ShowSyncStartErorDialog, or, for Unauthorized, to a logout alert. The offline paths all call
 * ChangeApplicationStatus(Offline) behind a loading indicator, and DoGoOffline also returns to the
 * main page. Popups are built on the current activity's UI thread after hiding other alerts, and
 * are held in static fields; every builder except SyncStartErrorDialog returns early while its
 * popup is still showing.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Media;
using Newtonsoft.Json;
using MidaTo.Android.Pages;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;

namespace MidaTo.Android.Managers
{
    public class AppStateManager
    {
        /// <summary>
        /// Each field keeps the popup last built by its method, so the next call can test
        /// IsShowing; noInternetConnectionDialog is shared by all three no-internet variants, so
        /// any one of them blocks the others while it is open.
        /// </summary>
        private static NoConnectionPopup syncStartErrorDialog;
        private static NoConnectionPopup syncConnectionErrorDialog;
        private static NoConnectionPopup poorPopUp;
        private static NoConnectionPopup noInternetConnectionDialog;

        /// <summary>
        /// UTC time when ShowNoInternetConnectionDialogWhenStateChanged last asked for its popup;
        /// null until the first time, and used to limit that popup to once per hour.
        /// </summary>
        private static DateTime? ConnectionStateChangedDialogShown = null;

        /// <summary>
        /// Returns the ChangeApplicationStatus(Syncing) result on every path, including the path
        /// where initialization fails afterwards.
        /// </summary>
        public static async Task<BaseResult> TryToGoOnline()
        {
            // The loading indicator covers only the status change and ends before any dialog or
            // alert appears.
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Syncing);
            ProgressManager.End();

            // Any status other than OK or Unauthorized counts as a failed start: for example 503
            // leads to the retry/offline popup, while 500 leads to a plain OK alert.
            if (result.StatusCode != HttpStatusCode.OK && result.StatusCode != HttpStatusCode.Unauthorized)
            {
                // The dialog is shown from a continuation after a 200 ms delay that is not
                // awaited, so the method returns the result straight away.
                Task.Delay(200).ContinueWith(async task =>
                {
                    ShowSyncStartErorDialog(result);
                });

                return result;
            }
            else if (result.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The alert's OK action casts the current activity to MainPage and logs out
                // through it.
                AlertManager.ShowSingleInstance(result.Title, result.Error, LocalizationManager.Translate("Ok"), () => 
                {
                    (BaseManager.CurrentActivity as MainPage).Logout();
                }, false);

                return result;
            }
            
            // Initialization runs only after the app has reached the Syncing state with an OK
            // status.
            var initResult = await SyncViewModel.Instance.GetInitializeAsync(false);
            if (initResult.StatusCode != HttpStatusCode.OK)
            {
                Task.Delay(200).ContinueWith(async task =>
                {
                    ShowSyncStartErorDialog(initResult);
                });

                return result;
            }

            // SyncPage is opened only when both the status change and initialization return OK.
            NavigationManager.EraseBackStack(0);
            NavigationManager.Forward(typeof(SyncPage), false);

            return result;
        }

        /// <summary>
        /// Chooses the popup for a sync that failed part-way. A 504 or 503 gives the connection
        /// popup, whose first action retries syncing with RetryOnFail set and whose second goes
        /// offline and returns to the main page. A 300 (Ambiguous) gives a Retry/Delete alert,
        /// where Delete removes leftovers. Any other status gives a plain OK alert.
        /// </summary>
        public static void ShowSyncErrorDialog(BaseResult result)
        {
            if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
            {
                AppStateManager.SyncConnectionErrorDialog(BaseManager.CurrentActivity, new Action(async () => {
                    

                    // The retry action dismisses the popup and clears the field if it is still
                    // showing, so a later failure can pass the IsShowing guard in
                    // SyncConnectionErrorDialog and open a fresh popup.
                    if (syncConnectionErrorDialog != null && syncConnectionErrorDialog.IsShowing)
                    {
                        syncConnectionErrorDialog.Dismiss();
                        syncConnectionErrorDialog = null;
                    }


                    SyncViewModel.Instance.RetryOnFail = true;
                    await SyncViewModel.Instance.StartSyncing();

                }), new Action(async () => {

                    ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                    await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Offline);
                    ProgressManager.End();
                    TabletDashboardPage.IsNotFirstTime = false;
                    NavigationManager.BackwardToMainPage(false);
                }));
            }
            else if (result.StatusCode == System.Net.HttpStatusCode.Ambiguous)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Retry"), LocalizationManager.Translate("Delete"), new Action(async () =>
                {
                    SyncViewModel.Instance.RetryOnFail = true;
                    await SyncViewModel.Instance.StartSyncing();
                }), new Action(async () =>
                {
                    await SyncViewModel.Instance.DeleteLeftoversAsync();
                }));
            } else
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
            }
        }

        /// <summary>
        /// Same status split as ShowSyncErrorDialog, but for a failed start. For 504 or 503, the
        /// popup's first action goes offline and back to the main page, and its second calls
        /// TryToGoOnline again. A retry that fails again therefore comes back here through
        /// TryToGoOnline's own failure path.
        /// </summary>
        public static void ShowSyncStartErorDialog(BaseResult result)
        {
            if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
            {
                AppStateManager.SyncStartErrorDialog(BaseManager.CurrentActivity, new Action(async () => {

                    ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                    await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Offline);
                    ProgressManager.End();
                    TabletDashboardPage.IsNotFirstTime = false;
                    NavigationManager.BackwardToMainPage(false);
                }), new Action(async () => {

                    // Before retrying, a connection-error popup that is still showing is dismissed
                    // and its field is cleared.
                    if (syncConnectionErrorDialog != null && syncConnectionErrorDialog.IsShowing)
                    {
                        syncConnectionErrorDialog.Dismiss();
                        syncConnectionErrorDialog = null;
                    }

                    await TryToGoOnline();
                }));
            }
            else
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
            }
        }

        /// <summary>
        /// While the offline cache prefill runs, only an explanatory alert is shown. Otherwise a
        /// Type1 confirmation popup opens, whose confirm action is DoGoOffline.
        /// </summary>
        public static void TryToGoOffline(Context context)
        {
            if (MidaTo.Shared.ViewModels.ViewModelBase.Cache.PrefillInProgress)
            {
                AlertManager.Show(LocalizationManager.Translate("OfflineCacheInProgressTitle"), LocalizationManager.Translate("OfflineCacheInProgressMessage"), LocalizationManager.Translate("Ok"), null);

                return;
            }

            var dialog = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type1, DoGoOffline, null);
            // The localized title is a format string filled with the offline module names in bold
            // HTML and the maximum number of offline days.
            dialog.SetTitleTextWithHtml(string.Format(LocalizationManager.Translate("OfflineModeWithRegistrationPopupTitle"), "<b>" + MainViewModel.Instance.OfflineModules + "</b>", MidaTo.Shared.ViewModels.ViewModelBase.MaxDaysInOfline));
            dialog.Show();
        }

        /// <summary>
        /// Builds and shows the Type5 popup on the UI thread. Each button dismisses the popup first
        /// and then runs its optional action. Each call stores a new popup in the field.
        /// </summary>
        public static void SyncStartErrorDialog(Context context, Action okAction = null, Action noAction = null)
        {
            BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {
              
                // Open alerts are hidden first, so this popup does not appear on top of one.
                AlertManager.HideAll();

                syncStartErrorDialog = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type5, new Action(() =>
                {
                    syncStartErrorDialog.Dismiss();
                    if (okAction != null)
                        okAction();
                }), new Action(() =>
                {
                    syncStartErrorDialog.Dismiss();
                    if (noAction != null)
                        noAction();
                }));
                syncStartErrorDialog.Show();
            }));
        }

        /// <summary>
        /// The IsShowing check runs on the caller's thread before the UI-thread post, so a second
        /// call while the Type4 popup is open does nothing.
        /// </summary>
        public static void SyncConnectionErrorDialog(Context context, Action okAction = null, Action noAction = null)
        {
            if ((syncConnectionErrorDialog != null && syncConnectionErrorDialog.IsShowing))
                return;

            BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {

                AlertManager.HideAll();

                syncConnectionErrorDialog = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type4, new Action(() =>
                {
                    syncConnectionErrorDialog.Dismiss();
                    if (okAction != null)
                        okAction();
                }), new Action(() =>
                {
                    syncConnectionErrorDialog.Dismiss();
                    if (noAction != null)
                        noAction();
                }));
                syncConnectionErrorDialog.Show();
            }));
        }

        /// <summary>
        /// Switches to Offline behind the loading indicator and returns the result, leaving
        /// navigation and error display to the caller; ShowPoorInternetDialog uses it this way.
        /// </summary>
        public static async Task<BaseResult> DoGoOfflineWithoutRedirect()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var result = await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Offline);
            ProgressManager.End();

            return result;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. On OK it resets the tablet dashboard
        /// flag and returns to the main page; on any other status it shows the result as an alert
        /// and stays put.
        /// </summary>
        public async static void DoGoOffline()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var result = await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Offline);
            ProgressManager.End();
            if (result.StatusCode != HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
            }
            else
            {
                TabletDashboardPage.IsNotFirstTime = false;
                NavigationManager.BackwardToMainPage(false);
            }
        }

        /// <summary>
        /// The Type2 popup's confirm action goes offline without navigating, and runs okAction only
        /// when the status change returns OK; otherwise it shows the result as an alert. noAction
        /// is handed to the popup as it is.
        /// </summary>
        public static void ShowPoorInternetDialog(Context context, Action okAction = null, Action noAction = null)
        {
            if ((poorPopUp != null && poorPopUp.IsShowing) )
                return;

            BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {

                AlertManager.HideAll();

                poorPopUp = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type2, new Action(async () =>
                {
                    var result = await DoGoOfflineWithoutRedirect();

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                    }
                    else
                    {
                        if (okAction != null)
                            okAction();
                    }
                }), noAction);
                poorPopUp.Show();
            }));
        }

        /// <summary>
        /// Shows the no-internet popup only while a mobile or tablet dashboard page is current, and
        /// at most once an hour. For example, if it was shown at 10:00 UTC, a change at 10:40 is
        /// ignored and one at 11:05 shows it again. The time is recorded even if
        /// ShowNoInternetConnectionDialog then returns early because its popup is already open.
        /// </summary>
        public static void ShowNoInternetConnectionDialogWhenStateChanged(Context context)
        {
            if (NavigationManager.CurrentPageType == typeof(MobileDashboardPage) || NavigationManager.CurrentPageType == typeof(TabletDashboardPage))
            {
                if(ConnectionStateChangedDialogShown.HasValue && DateTime.UtcNow - ConnectionStateChangedDialogShown.Value < TimeSpan.FromHours(1))
                {
                    return;
                }
                ConnectionStateChangedDialogShown = DateTime.UtcNow;
                ShowNoInternetConnectionDialog(context, null, null);
            }
        }

        /// <summary>
        /// With no okAction given, confirming calls DoGoOffline, which also returns to the main
        /// page on success.
        /// </summary>
        public static void ShowNoInternetConnectionDialog(Context context, Action okAction = null, Action noAction = null)
        {
            if ((noInternetConnectionDialog != null && noInternetConnectionDialog.IsShowing) )
                return;

            BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {

                AlertManager.HideAll();

                if (okAction == null)
                    okAction = new Action(() =>
                    {
                        DoGoOffline();
                    });


                noInternetConnectionDialog = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type3, okAction, noAction);
                noInternetConnectionDialog.Show();
            }));
        }

        /// <summary>
        /// Registration variant with no cancel action. Confirm starts DoGoOffline without awaiting
        /// it, and 200 ms later posts BackwardToMainPage to the UI thread whatever the status
        /// change returns.
        /// </summary>
        public static void ShowNoInternetConnectionDialogFomRegistration(Context context)
        {
            if ((noInternetConnectionDialog != null && noInternetConnectionDialog.IsShowing) )
                return;

            BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {

                AlertManager.HideAll();

                noInternetConnectionDialog = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type3, new Action(() =>
                {
                    DoGoOffline();

                    Task.Delay(200).ContinueWith((task) => {

                        BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {
                            NavigationManager.BackwardToMainPage(false);
                        }));
                    });
                }), null);
                noInternetConnectionDialog.Show();
            }));
        }

        /// <summary>
        /// Navigation variant: confirm goes offline through DoGoOffline, and cancel returns to the
        /// main page with true, where the other callers pass false.
        /// </summary>
        public static void ShowNoInternetConnectionDialogFromNavigation(Context context)
        {
            if ((noInternetConnectionDialog != null && noInternetConnectionDialog.IsShowing) )
                return;

            BaseManager.CurrentActivity.RunOnUiThread(new Action(() => {

                AlertManager.HideAll();

                noInternetConnectionDialog = new NoConnectionPopup(BaseManager.CurrentActivity, NoConnectionPopup.Types.Type3, new Action(() =>
                {
                    DoGoOffline();
                }), new Action(() =>
                {
                    NavigationManager.BackwardToMainPage(true);
                }));
                noInternetConnectionDialog.Show();
            }));
        }

        /// <summary>
        /// Walks the running app processes and returns the importance of the first one whose name
        /// equals packageName exactly. It returns Importance.Gone if the list is null, if no name
        /// matches, or if the lookup throws.
        /// </summary>
        public static global::Android.App.Importance GetAppState(Context context, string packageName)
        {
            try
            {
                var runningAppProcesses = ((ActivityManager)context.GetSystemService(Context.ActivityService)).RunningAppProcesses;
                if (runningAppProcesses != null)
                {
                    foreach (var processInfo in runningAppProcesses)
                    {
                        if (processInfo.ProcessName.Equals(packageName))
                        {
                            return processInfo.Importance;
                        }
                    }
                }
            }
            catch
            {
            }

            return Importance.Gone;
        }
    }
}
