/*
 * Drives the sync screen: it starts the shared SyncViewModel sync when the page resumes, shows a
 * spinning icon and a percentage bar, and updates them from the view model's progress events. When
 * the status event reports the sync has finished, the page returns to the main page on success or
 * shows a sync error dialog. A screen wake lock is held from OnStart until the sync finishes or
 * the page stops. Back navigation is refused while a sync runs.
 */
using System;
using System.ComponentModel;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using System.Net.Http;
using System.Threading.Tasks;
using global::Android.Locations;
using global::Android.Runtime;
using MidaTo.Android.Controls;
using MidaTo.Android.Managers;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class SyncPage : BasePage
    {
        public static string SYNC_START_INTENT_KEY = "START_SYNC";

        private MidaToTextView newsTitleTextView;
        private MidaToTextView topSectionTitle;
        private MidaToTextView progressStatusTextView;
        private MidaToTextView statusTextView;
        private XamSvg.SvgImageView topIcon;
        private ProgressBar syncProgressBar;

        /// <summary>
        /// Held from OnStart until OnStop or sync completion; it is null before the first start.
        /// </summary>
        private PowerManager.WakeLock wakeLock;

        /// <summary>
        /// Every access returns the shared singleton, so handlers attached here stay on that
        /// instance until UnassignEvents runs.
        /// </summary>
        private SyncViewModel ViewModel => SyncViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.sync_page, null);

            newsTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.sectionTitle);
            topSectionTitle = view.FindViewById<MidaToTextView>(Resource.Id.topIconSectionTitle);
            progressStatusTextView = view.FindViewById<MidaToTextView>(Resource.Id.progressStatusTextView);
            statusTextView = view.FindViewById<MidaToTextView>(Resource.Id.statusTextView);
            topIcon = view.FindViewById<XamSvg.SvgImageView>(Resource.Id.topSectionIcon);
            syncProgressBar = view.FindViewById<ProgressBar>(Resource.Id.syncProgressBar);

            // Turns the icon a full circle around its own centre, using a pivot of 0.5, 0.5
            // relative to itself.
            RotateAnimation rotate = new RotateAnimation(
                0f,
                360f,
                Dimension.RelativeToSelf,
                0.5f,
                Dimension.RelativeToSelf,
                0.5f);
            // One turn every 2000 ms, at constant speed, repeated without end (-1).
            rotate.Duration = 2000;
            rotate.RepeatCount = -1;
            rotate.Interpolator = new LinearInterpolator();

            // Progress is a percentage from 0 to 100.
            syncProgressBar.Max = 100;
            syncProgressBar.Progress = 0;

            topIcon.StartAnimation(rotate);

            Initialize();

            return view;
        }

        /// <summary>
        /// async void, so OnCreateView does not wait; the labels and the bar are filled only after
        /// the view model has initialised.
        /// </summary>
        protected async void Initialize()
        {
            await ViewModel.GetInitializeAsync();

            topSectionTitle.Text = LocalizationManager.Translate("Syncing");
            progressStatusTextView.Text = string.Format(LocalizationManager.Translate("SyncRegistrations"), ViewModel.CurrentItemIndex, ViewModel.TotalItems);
            statusTextView.Text = LocalizationManager.Translate("PleaseWaitWhileSyncing");

            syncProgressBar.Progress = 0;
            if (ViewModel.TotalItems > 0)
            {
                // Example: item 3 of 8 gives 3/8*100 = 37.5, truncated to 37. The TotalItems check
                // keeps a zero total from producing a non-finite ratio; the bar then stays at 0.
                syncProgressBar.Progress = (int)((float)ViewModel.CurrentItemIndex / (float)ViewModel.TotalItems * 100.0f);
            }
        }

        /// <summary>
        /// Starting only when IsSyncing is false keeps a resume during a running sync from starting
        /// a second one.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!ViewModel.IsSyncing)
            {
                ViewModel.StartSyncing();
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            var pm = (PowerManager)Activity.GetSystemService(Context.PowerService);
            // A dim-screen lock is taken on every start so the screen stays on while syncing; it
            // is released when the sync status reports completion or when the page stops.
            ReleaseWakeLock();
            // ScreenDim keeps the screen on but lets it dim. OnAfterRelease resets the
            // user-activity timer on release, so the screen does not switch off at once.
            wakeLock = pm.NewWakeLock(WakeLockFlags.ScreenDim | WakeLockFlags.OnAfterRelease, "tag");
            wakeLock.Acquire();
        }

        public override void OnStop()
        {
            ReleaseWakeLock();
            base.OnStop();
        }

        /// <summary>
        /// Skips the release when there is no lock, when its handle is gone, or when it is no
        /// longer held, since releasing an unheld wake lock throws on Android.
        /// </summary>
        private void ReleaseWakeLock()
        {
            if (wakeLock != null && wakeLock.Handle != System.IntPtr.Zero && wakeLock.IsHeld)
            {
                wakeLock.Release();
            }
        }

        /// <summary>
        /// Attaches three handlers to the singleton. UnassignEvents must remove the same three so a
        /// closed page no longer receives updates.
        /// </summary>
        protected override void AssignEvents()
        {
            ViewModel.OnSyncProgress += OnSyncProgress;
            ViewModel.OnSyncStatus += OnSyncStatus;
            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
        }

        protected override void UnassignEvents()
        {
            ViewModel.OnSyncProgress -= OnSyncProgress;
            ViewModel.OnSyncStatus -= OnSyncStatus;
            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
        }

        /// <summary>
        /// Mirrors GoOnlineLoading into the global progress indicator: shown while it is true,
        /// ended when it turns false. Other property changes are ignored.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.GoOnlineLoading))
            {
                if (ViewModel.GoOnlineLoading)
                {
                    ProgressManager.Message(LocalizationManager.Translate("ChangingToOnlineMode"));
                }
                else
                {
                    ProgressManager.End();
                }
            }
        }

        /// <summary>
        /// Only a finished sync (InProgress false) is handled; intermediate status events do
        /// nothing.
        /// </summary>
        private void OnSyncStatus(SyncStatusEvent e)
        {
            if (e.InProgress == false)
            {
                // Je synkroniseringen är slut ska skärmsläckaren slås på igen
                if (wakeLock != null && wakeLock.Handle != System.IntPtr.Zero && wakeLock.IsHeld)
                {
                    wakeLock.Release();
                }

                // An OK status leaves the sync page for the main page. Any other status passes the
                // result to the sync error dialog.
                if (e.result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    GoToOnline();
                }
                else
                {
                    AppStateManager.ShowSyncErrorDialog(e.result);
                }
            }
        }

        /// <summary>
        /// Resets the dashboard's first-time flag before navigating back to the main page. A failed
        /// navigation throws.
        /// </summary>
        void GoToOnline()
        {
            TabletDashboardPage.IsNotFirstTime = false;

            if (!NavigationManager.BackwardToMainPage())
            {
                throw new System.Exception("Cant navigate");
            }
        }

        private void OnSyncProgress(SyncProgressEvent e)
        {
            // Posted to the UI thread because Android views may only be changed there. The
            // percentage is worked out as in Initialize; with a zero total, the bar keeps its last
            // value.
            Activity.RunOnUiThread(() => 
            {
                progressStatusTextView.Text = string.Format(LocalizationManager.Translate("SyncRegistrations"), ViewModel.CurrentItemIndex, ViewModel.TotalItems);
                if (ViewModel.TotalItems > 0)
                {
                    syncProgressBar.Progress = (int)((float)ViewModel.CurrentItemIndex / (float)ViewModel.TotalItems * 100.0f);
                }
            });
        }

        /// <summary>
        /// Back navigation is allowed only while no sync is running; the showCancelDialog argument
        /// does not affect the result.
        /// </summary>
        public override Task<bool> Backward(bool showCancelDialog = true)
        {
            return Task.FromResult(ViewModel.IsSyncing == false);
        }
    }
}
