/*
 * Acts as the app's launcher screen and decides, each time it starts, whether to show the sign-in
 * form, open a pre-login screen, or (when a session already exists) run startup initialization and
 * move on to the main page or the user guide. OnStart picks the path. Initialize builds the form
 * and ties its fields to the shared LoginViewModel instance. DashboardInitialize,
 * StartNextActivity, TryToGoOffline and TryConnectAgain form a retry loop guarded by the static
 * InitializeInProcess flag. Login and password-change results both pass through
 * FinishLoginOrChange, which either swaps in the new-password layout or navigates. Alongside the
 * activity sits MidaToMenuItem, a menu row view with an icon, a title and a count badge.
 */
using System;
using System.Threading.Tasks;

using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using XamSvg;
using System.Text.RegularExpressions;
using MidaTo.Shared.Models;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Screen-size and orientation changes are declared as handled, so rotating the device does not
    /// recreate the activity or rerun OnCreate and OnStart.
    /// </summary>
    [Activity(Label = "MidaTo", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/SplashTheme", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class LoginPage : Activity, View.IOnTouchListener
    {
        /// <summary>
        /// Set to true in OnCreate and never reset in this class; static, so it stays true for the
        /// life of the process once any instance has been created.
        /// </summary>
        public static bool LoginPageLoaded { get; set; }

        /// <summary>
        /// The console overlay exists only in layouts that contain ConsoleHost, so it stays null
        /// otherwise and every use checks for null first.
        /// </summary>
        MidaToTouchMovableView conHost;
        ListView listView;
        LogConAdapter logAdapter;

        MidaToButton loginButton;
        MidaToTextView forgotPasswordTextView;
        MidaToEditText usernameEditText;
        MidaToEditText passwordEditText;
        MidaToTextView versionTextView;
        MidaToCheckBoxVectorView rememberPasswordCheckBox;
        SvgImageView logo;

        /// <summary>
        /// True from OnPause until the next OnStart or OnResume; both navigation paths check it so
        /// that a result arriving in the background does not start an activity.
        /// </summary>
        bool isPaused;
        /// <summary>
        /// Returns the shared singleton on every access, so values typed here survive across
        /// instances of this activity.
        /// </summary>
        MidaTo.Shared.ViewModels.LoginViewModel ViewModel
        {
            get { return MidaTo.Shared.ViewModels.LoginViewModel.Instance; }
        }

        /// <summary>
        /// Views of the set-new-password layout; they are assigned only after InitSetNewPassword
        /// has replaced the content view.
        /// </summary>
        MidaToTextView messageTextView;
        MidaToEditText newPasswordEditText;
        MidaToEditText confirmPasswordEditText;
        MidaToButton saveButton;

        /// <summary>
        /// When a running instance receives a new intent, its bundle is read again so IDS and
        /// storedBundle follow the latest launch.
        /// </summary>
        protected override void OnNewIntent(global::Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            ProcessIntent(ref intent);
        }

        // Bundle of saved IDS after dashboard is destroyed
        int[] IDS;
        /// <summary>
        /// Keeps the whole "bundle" extra in storedBundle for StartNextActivity, and its "IDS"
        /// array in IDS for NavigateToTarget. A missing bundle leaves both fields as they were. A
        /// null or empty array leaves IDS unchanged.
        /// </summary>
        void ProcessIntent(ref global::Android.Content.Intent intent)
        {
            Bundle bundle = intent.GetBundleExtra("bundle");
            if (bundle != null)
            {
                storedBundle = bundle;
                int[] ids = bundle.GetIntArray("IDS");
                if (ids != null && ids.Length > 0)
                {
                    IDS = ids;
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            var intent = this.Intent;
            // The survey service is initialized with this activity before the intent is read and
            // before base.OnCreate runs.
            ViewModelBase.SurveyService.Init(this, "YOUR_SURVEY_CLIENT_SECRET", "YOUR_SURVEY_ACCOUNT_TOKEN");
            ProcessIntent(ref intent);

            // No content view is set here; the layout comes later from Initialize or
            // InitSetNewPassword, so until then the window shows only the theme named in the
            // Activity attribute.
            base.OnCreate(bundle);

            LoginPageLoaded = true;

            // Phones are locked to portrait, while tablets keep free rotation.
            if (!DeviceManager.IsTablet)
                RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;

            // Fonts are loaded before OnStart inflates any layout.
            FontsManager.Load();
        }

        protected override void OnResume()
        {
            base.OnResume();
            isPaused = false;

            // Initialize always makes the console visible; on resume its visibility is corrected
            // from the ConsoleLogger setting, so a setting changed on another screen takes effect
            // on return.
            if (conHost != null)
            {
                conHost.Visibility = MidaTo.Shared.Settings.Instance.ConsoleLogger
                    ? ViewStates.Visible
                    : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Keeps DashboardInitialize from running twice at once across all instances. It is set at
        /// entry and cleared on every exit path, including the exits inside StartNextActivity.
        /// </summary>
        public static bool InitializeInProcess { get; private set; }

        /// <summary>
        /// Callers start this through Task.Run, so it begins off the UI thread; that is why the
        /// font-scale change is posted with RunOnUiThread.
        /// </summary>
        protected async void DashboardInitialize()
        {
            if (InitializeInProcess)
                return;
            InitializeInProcess = true;

            // Cached images are deleted in the background, without awaiting, and only when online
            // and when storage permission is granted.
            if (!ViewModelBase.IsOffline)
                if (Managers.PermissionManager.Instance.IsPermissionAllowed(global::Android.Manifest.Permission.WriteExternalStorage))
                    Task.Run(() => FileManager.DeleteImages());

            AlertManager.HideAll();
            ProgressManager.Message(LocalizationManager.Translate("LoggingIn"));

            var settingsMode = ProfileViewModel.Instance.Settings;
            RunOnUiThread(() => FontScaleManager.OnFontScaleChanged(settingsMode.Scale == Shared.Models.Settings.FontScale.Large ? FontScaleType.Large : FontScaleType.Normal));

            // With no connection while the app state is Online, a Try again alert is shown and a
            // connectivity handler is attached. It is removed first so repeated failures never
            // attach it twice. The flag is cleared so the retry can run.
            if (!NetMon.IsConnected && ViewModelBase.AppState == Shared.Models.ApplicationState.Online)
            {
                ProgressManager.End();
                AlertManager.Show(LocalizationManager.Translate("Error"), LocalizationManager.Translate("NoInternet"), LocalizationManager.Translate("TryAgain"), () => TryConnectAgain(), false);

                NetMon.ConnectionStateChanged -= Connection_StateChanged;
                NetMon.ConnectionStateChanged += Connection_StateChanged;

                InitializeInProcess = false;
                return;
            }

            BaseResult result = await MainViewModel.Instance.GetInititalizeAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                // A gateway timeout or service unavailable, when offline support is enabled,
                // offers a go-offline dialog instead. In every other case, including when offline
                // support is off, control falls through to the generic alert.
                if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    if(MidaTo.Shared.RegistrationRules.Instance.OfflineSupport)
                    {
                        Managers.AppStateManager.ShowNoInternetConnectionDialog(this, () => TryToGoOffline(), () => TryConnectAgain());
                        InitializeInProcess = false;
                        return;
                    }
                }
                // An Unauthorized result shows no alert from this method; only the progress
                // indicator is ended and the flag is cleared.
                if (result.StatusCode != System.Net.HttpStatusCode.Unauthorized)
                {
                    AlertManager.Show(
                        result.Title,
                        result.Error,
                        LocalizationManager.Translate("TryAgain"),
                        () => TryConnectAgain(), false);
                }
                InitializeInProcess = false;
                return;
            }
           // On OK the flag stays set; StartNextActivity clears it.
           StartNextActivity();
        }

        /// <summary>
        /// Chooses between the user guide and the main page. A missing user id counts as an
        /// unfinished guide. Otherwise the completion state is read from the local database for
        /// that id.
        /// </summary>
        async void StartNextActivity()
        {
            bool ugCompleted = true;
            string userId = Shared.Settings.Instance.UserObject?.User.Id.ToString();
            if(String.IsNullOrEmpty(userId))
                ugCompleted = false;
            else
                ViewModelBase.DBService.GetUGState(ref userId, out ugCompleted);

            //Never show ugCompleted if role == Admin
            if (Settings.Instance.UserObject?.User?.Role == 7)
            {
                // The role check runs after the database lookup, so it overrides whatever state
                // was stored.
                ugCompleted = true;
            }

            // Guide data is fetched only when the guide is unfinished and the session is not
            // impersonated. On failure an alert is shown (except for Unauthorized), the flag is
            // cleared and no navigation happens.
            if (ugCompleted == false && Settings.Instance.IsImpersonated == false)
            {
                var response = await UserGuideViewModel.Instance.GetInitializeAsync();

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();

                    if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
                    {
                        AlertManager.Show(
                            response.Title,
                            response.Error,
                            LocalizationManager.Translate("Ok"),
                            null,
                            false);
                    }

                    InitializeInProcess = false;
                    return;
                }
            }

            // Cleared before navigation is posted, so a new initialization may start from this
            // point on.
            InitializeInProcess = false;

            // If the activity was paused in the meantime, the progress indicator is still ended
            // but no activity is started.
            RunOnUiThread(() =>
            {
                ProgressManager.End();
                if (isPaused)
                    return;
                if (!ugCompleted && !MidaTo.Shared.Settings.Instance.IsImpersonated)
                {
                    // ClearTop together with Finish keeps this login page from remaining under the
                    // next screen.
                    Intent nextActivityIntent = new Intent(this, typeof(UserGuidePage));
                    nextActivityIntent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(nextActivityIntent);
                    Finish();
                }
                else
                {
                    Intent nextActivityIntent = new Intent(this, typeof(MainPage));
                    //Start sync directly
                    if (!string.IsNullOrEmpty(this.Intent.GetStringExtra(SyncPage.SYNC_START_INTENT_KEY)))
                    {
                        nextActivityIntent.PutExtra(SyncPage.SYNC_START_INTENT_KEY, SyncPage.SYNC_START_INTENT_KEY);
                    }
                    else
                    {
                        nextActivityIntent.PutExtra("bundle", storedBundle);
                    }
                    nextActivityIntent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(nextActivityIntent);
                    Finish();
                }
            });
        }

        /// <summary>
        /// Called from the no-internet dialog. On success it continues through StartNextActivity,
        /// so the user-guide decision still applies. The progress indicator is ended on both paths.
        /// </summary>
        async void TryToGoOffline()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var result = await Managers.AppStateManager.DoGoOfflineWithoutRedirect();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(
                        result.Title,
                        result.Error,
                        LocalizationManager.Translate("Ok"),
                        null);
            }
            else
            {
                StartNextActivity();
            }

            ProgressManager.End();
        }

        /// <summary>
        /// Runs initialization again on the thread pool; if a run is already in progress, the guard
        /// in DashboardInitialize makes this call return at once.
        /// </summary>
        void TryConnectAgain()
        {
            Task.Run(() => DashboardInitialize());
        }

        /// <summary>
        /// The handler detaches itself before retrying, so a single reconnect triggers only one
        /// retry.
        /// </summary>
        void Connection_StateChanged(Shared.Internals.ConnectionStatus status)
        {
            if (status == ConnectionStatus.Active)
            {
                NetMon.ConnectionStateChanged -= Connection_StateChanged;
                Task.Run(() => DashboardInitialize());
            }
        }

        /// <summary>
        /// Replaces the login form with the new-password layout on the UI thread, shows the
        /// password policy from the view model and wires Save. Each call inflates fresh views and
        /// attaches the Save handler to the new button.
        /// </summary>
        void InitSetNewPassword()
        {
            RunOnUiThread(() =>
            {
                SetContentView(Resource.Layout.PageSetNewPassword);

                var scrollView = FindViewById<ScrollView>(Resource.Id.ScrollView);
                if (scrollView != null)
                    scrollView.SetOnTouchListener(this);

                messageTextView = FindViewById<MidaToTextView>(Resource.Id.messageTextView);

                newPasswordEditText = FindViewById<MidaToEditText>(Resource.Id.newPasswordEditText);
                // The password variation hides the characters, and the no-suggestions flag keeps
                // the keyboard from offering or learning words.
                newPasswordEditText.InputType = InputTypes.TextFlagNoSuggestions | InputTypes.ClassText | InputTypes.TextVariationPassword;

                confirmPasswordEditText = FindViewById<MidaToEditText>(Resource.Id.confirmPasswordEditText);
                confirmPasswordEditText.InputType = InputTypes.TextFlagNoSuggestions | InputTypes.ClassText | InputTypes.TextVariationPassword;
                saveButton = FindViewById<MidaToButton>(Resource.Id.saveButton);

                messageTextView.Text = ViewModel.PasswordPolicy;

                saveButton.Click += SaveButton_Click;
            });
        }

        /// <summary>
        /// Runs from OnStart each time the activity becomes visible while logged out, so every call
        /// inflates a fresh layout, wires handlers on the new views and creates a new timer.
        /// </summary>
        public void Initialize()
        {
            if (!DeviceManager.IsTablet)
            {
                SetContentView(Resource.Layout.PageLogin);
            }
            else
            {
                SetContentView(Resource.Layout.PageLoginTablet);
            }

            Window.SetBackgroundDrawableResource(Resource.Drawable.login_bg_blue);

            var scrollView = FindViewById<ScrollView>(Resource.Id.ScrollView);

            conHost = FindViewById<MidaToTouchMovableView>(Resource.Id.ConsoleHost);

            if (conHost != null)
            {
                // Shown unconditionally here; OnResume, which runs after OnStart, applies the
                // ConsoleLogger setting.
                conHost.Visibility = ViewStates.Visible;

                listView = FindViewById<ListView>(Resource.Id.LogListView);
                // The adapter wraps the shared log collection; each NewLogItem event refreshes the
                // list through Instance_NewLogItem.
                logAdapter = new LogConAdapter(this, ConsoleLogger.Instance.Log);
                listView.Adapter = logAdapter;

                ConsoleLogger.Instance.NewLogItem += Instance_NewLogItem;
            }

            if (scrollView != null)
                scrollView.SetOnTouchListener(this);

            logo = FindViewById<SvgImageView>(Resource.Id.logo_image);
            usernameEditText = FindViewById<MidaToEditText>(Resource.Id.usernameEditText);

            passwordEditText = FindViewById<MidaToEditText>(Resource.Id.passwordEditText);
            passwordEditText.InputType = InputTypes.TextFlagNoSuggestions | InputTypes.ClassText | InputTypes.TextVariationPassword;
            rememberPasswordCheckBox = FindViewById<MidaToCheckBoxVectorView>(Resource.Id.rememberPasswordCheckBox);

            // Saved values are written before the TextChanged handlers are attached; otherwise
            // loading the username would trigger the handler and wipe the stored password.
            usernameEditText.Text = ViewModel.Username;
            usernameEditText.TextChanged += UsernameEditText_TextChanged;

            passwordEditText.Text = ViewModel.Password;
            passwordEditText.TextChanged += PasswordEditText_TextChanged;

            rememberPasswordCheckBox.IsChecked = ViewModel.RememberPassword;

            loginButton = FindViewById<MidaToButton>(Resource.Id.loginButton);
            loginButton.Click += LoginButton_Click;

            logo.Click += Logo_Click;

            // A one-second repeating timer drives the reset of the logo tap sequence in
            // Timer_Elapsed.
            timer = new System.Timers.Timer();
            timer.Interval = 1000f;
            timer.AutoReset = true;
            timer.Elapsed += Timer_Elapsed;

            rememberPasswordCheckBox.ValueChanged += RememberPasswordCheckBox_CheckedChange;

            forgotPasswordTextView = FindViewById<MidaToTextView>(Resource.Id.forgotPasswordTextView);
            forgotPasswordTextView.Click += ForgotPasswordButton_Click;

            try
            {
                if (ViewModelBase.SystemInfo != null)
                {
                    versionTextView = FindViewById<MidaToTextView>(Resource.Id.versionTextView);

                    string pattern = "(^\\d{1,3}\\.\\d{1,3}(\\.\\d{1,6})*)"; //Allows up to 6 characters trunkated repo revision 
                    MatchCollection matchCollection = Regex.Matches(ViewModelBase.SystemInfo.ApplicationVersion, pattern);
                    string ver = ViewModelBase.SystemInfo.ApplicationVersion;
                    if (matchCollection.Count > 0)
                        ver = matchCollection[0].Groups[0].Value;

                    versionTextView.Text = string.Format("Ver. {0}", ver);

                    versionTextView.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                // Any failure here is wrapped with a message and rethrown, so it propagates out of
                // Initialize and OnStart.
                throw new Exception("Error in version info.\n", ex);
            }

            // A Large setting in the profile maps to the Large type; every other value maps to
            // Normal.
            FontScaleManager.OnFontScaleChanged(ProfileViewModel.Instance.Settings.Scale == Shared.Models.Settings.FontScale.Large ? FontScaleType.Large : FontScaleType.Normal);
        }

        /// <summary>
        /// Log items can arrive from any thread, so the adapter refresh is posted to the UI thread.
        /// </summary>
        void Instance_NewLogItem()
        {
            this.RunOnUiThread(() => logAdapter.NotifyDataSetChanged());
        }

        System.Timers.Timer timer;
        /// <summary>
        /// tapCpount counts logo taps in the current sequence; elapsed counts timer ticks since the
        /// last tap.
        /// </summary>
        int tapCpount = 0, elapsed = 0;
        /// <summary>
        /// Runs on a thread-pool thread. Two ticks without a tap reset the sequence. For example, a
        /// tap sets elapsed to 0, the next tick sets it to 1, and the one after sets it to 2, which
        /// clears both counters. The timer keeps running after a reset.
        /// </summary>
        void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            elapsed++;
            if (elapsed >= 2 && tapCpount > 0)
            {
                tapCpount = 0;
                elapsed = 0;
            }
        }

        /// <summary>
        /// Seven taps, each within about two seconds of the previous one, stop the timer, load the
        /// development server URLs and open the server-change screen.
        /// </summary>
        async void Logo_Click(object sender, EventArgs e)
        {
            if (!timer.Enabled)
                timer.Start();

            elapsed = 0;
            tapCpount++;
            if (tapCpount >= 7)
            {
                timer.Stop();
                tapCpount = 0;
                elapsed = 0;

                ProgressManager.Message(string.Empty);

                await ViewModel.GetDevUrlsAsync();

                ProgressManager.End();

                StartActivity(typeof(Pages.PreLoginServerChangeActivity));
            }
        }

        /// <summary>
        /// If step one of password recovery was already completed, the user resumes on the restore
        /// page; otherwise the recovery state is cleared and the flow starts at the SMS step.
        /// </summary>
        protected void ForgotPasswordButton_Click(object sender, EventArgs e)
        {
            Intent nextActivityIntent = null;

            if (PasswordRecoveryViewModel.Instance.Step1Completed)
                nextActivityIntent = new Intent(this, typeof(RestorePasswordPage));
            else
            {
                PasswordRecoveryViewModel.Instance.Clear();
                nextActivityIntent = new Intent(this, typeof(RestorePasswordSMSPage));
            }

            StartActivity(nextActivityIntent);
        }

        /// <summary>
        /// Any change to the username empties a non-empty password field. That fires
        /// PasswordEditText_TextChanged, which then copies the empty text into ViewModel.Password.
        /// </summary>
        void UsernameEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.Username = usernameEditText.Text;
            if (!string.IsNullOrEmpty(passwordEditText.Text))
                passwordEditText.Text = null;
        }

        void PasswordEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.Password = passwordEditText.Text;
        }

        /// <summary>
        /// Field text is copied again before login because OnPause may have detached the
        /// TextChanged handlers. The token-failed flag is reset before the call. The font scale is
        /// reapplied from the profile after the login completes.
        /// </summary>
        protected async void LoginButton_Click(object sender, EventArgs e)
        {
            ViewModel.Username = usernameEditText.Text;
            ViewModel.Password = passwordEditText.Text;

            ProgressManager.Message(LocalizationManager.Translate("LoggingIn"));

            AlertManager.IsAccessTokenFailed = false;
            LoginResult result = await ViewModel.LoginAsync();

            FontScaleManager.OnFontScaleChanged(ProfileViewModel.Instance.Settings.Scale == Shared.Models.Settings.FontScale.Large ? FontScaleType.Large : FontScaleType.Normal);

            ProgressManager.End();

            FinishLoginOrChange(result);
        }

        /// <summary>
        /// Mirrors the checkbox into the view model on every change; Initialize seeds the checkbox
        /// from the same property.
        /// </summary>
        void RememberPasswordCheckBox_CheckedChange(object sender, CheckBox.CheckedChangeEventArgs e)
        {
            ViewModel.RememberPassword = rememberPasswordCheckBox.IsChecked;
        }

        /// <summary>
        /// Temporary folders are deleted before the change request. The result takes the same path
        /// as a login, so a password that is still unacceptable brings the new-password form back.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Saving"));

            await FileManager.DeleteTempFoldersAsync();

            ViewModel.NewPassword1 = newPasswordEditText.Text;
            ViewModel.NewPassword2 = confirmPasswordEditText.Text;
            LoginResult result = await ViewModel.ChangePasswordAsync();

            ProgressManager.End();

            FinishLoginOrChange(result);
        }

        /// <summary>
        /// A non-OK result shows an alert and stays on the current layout. An OK result with
        /// UnacceptablePassword set switches to the new-password form. Any other OK result
        /// navigates to the target the result names.
        /// </summary>
        void FinishLoginOrChange(LoginResult result)
        {
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(
                    result.Title,
                    result.Error,
                    LocalizationManager.Translate("Ok"),
                    null,
                    false);
            }
            else
            {
                if (Settings.Instance.UnacceptablePassword)
                {
                    InitSetNewPassword();
                }
                else
                {
                    NavigateToTarget(result.NavigationTarget);
                }
            }
        }

        /// <summary>
        /// Does nothing while paused, and does nothing for any target other than Dashboard,
        /// Suggestions or UserGuide, because the default case returns.
        /// </summary>
        void NavigateToTarget(SubsequentNavTarget target)
        {
            if (isPaused)
                return;

            Intent nextActivityIntent;

            switch (target)
            {
                default:
                    return;

                case SubsequentNavTarget.Dashboard:
                case SubsequentNavTarget.Suggestions:
                    nextActivityIntent = new Intent(this, typeof(MainPage));
                    nextActivityIntent.AddFlags(ActivityFlags.ClearTop);
                    //Start sync directly
                    if (!string.IsNullOrEmpty(this.Intent.GetStringExtra(SyncPage.SYNC_START_INTENT_KEY)))
                    {
                        nextActivityIntent.PutExtra(SyncPage.SYNC_START_INTENT_KEY, SyncPage.SYNC_START_INTENT_KEY);
                    }
                    else if (IDS != null && IDS.Length > 0)
                    {
                        //Restore IDS if they are saved
                        Bundle bundle = new Bundle();
                        bundle.PutIntArray("IDS", IDS);
                        nextActivityIntent.PutExtra("bundle", bundle);
                    }

                    StartActivity(nextActivityIntent);
                    Finish();
                    break;

                case SubsequentNavTarget.UserGuide:
                    nextActivityIntent = new Intent(this, typeof(UserGuidePage));
                    nextActivityIntent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(nextActivityIntent);
                    Finish();
                    break;
            }
        }

        #region IOnTouchListener implementation

        /// <summary>
        /// The last bundle read by ProcessIntent; it stays null if no launch carried one.
        /// </summary>
        Bundle storedBundle;

        /// <summary>
        /// A touch on anything other than an EditText (here, the scroll view) hides the keyboard
        /// and clears focus. Returning false lets the scroll view still handle the touch.
        /// </summary>
        public bool OnTouch(View view, MotionEvent e)
        {
            if (!(view is EditText))
            {
                global::Android.Views.InputMethods.InputMethodManager inputMethodManager = (global::Android.Views.InputMethods.InputMethodManager)global::Android.App.Application.Context.GetSystemService("input_method");
                if (inputMethodManager.IsActive)
                    inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);

                var focus = Window.CurrentFocus;
                if (focus != null)
                    focus.ClearFocus();
            }

            return false;
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Runs each time the activity becomes visible. While logged out, a remembered password or
        /// the BeenThereSawThat flag shows the form; otherwise the pre-login screen opens, and this
        /// activity is not finished. While logged in, initialization runs on the thread pool unless
        /// a run is already in progress.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            isPaused = false;
            AlertManager.IsAccessTokenFailed = false;

            if (!Shared.Settings.Instance.IsLoggedIn)
            {
                if (Shared.Settings.Instance.RememberPassword || Shared.Settings.Instance.BeenThereSawThat)
                {
                    Initialize();
                }
                else
                    StartActivity(typeof(Pages.PreLoginAdActivity));
            }
            else if (!InitializeInProcess)
            {
                Task.Run(() => DashboardInitialize());
            }
        }

        /// <summary>
        /// Both text handlers are removed together because Initialize assigns both fields. The
        /// login button, checkbox and forgot-password handlers stay attached.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            isPaused = true;
            if (usernameEditText != null)
            {
                usernameEditText.TextChanged -= UsernameEditText_TextChanged;

                passwordEditText.TextChanged -= PasswordEditText_TextChanged;
            }

            if (logo != null)
                logo.Click -= Logo_Click;
        }

        /// <summary>
        /// The connectivity handler is detached here because the NetMon event is static and would
        /// otherwise keep calling into this destroyed activity.
        /// </summary>
        protected override void OnDestroy()
        {
            loginButton = null;
            forgotPasswordTextView = null;

            usernameEditText = null;
            passwordEditText = null;

            messageTextView = null;
            newPasswordEditText = null;
            confirmPasswordEditText = null;
            saveButton = null;

            NetMon.ConnectionStateChanged -= Connection_StateChanged;

            base.OnDestroy();
        }
        #endregion
    }

    /// <summary>
    /// A RelativeLayout that inflates a menu row into itself. Its setters are write-only and do
    /// nothing when the matching child view was not found.
    /// </summary>
    public class MidaToMenuItem : RelativeLayout
    {
        SvgImageView iconImageView;
        MidaToTextView titleTextView;
        MidaToTextView notificationTextView;

        public string Title { set { if (this.titleTextView != null) this.titleTextView.Text = value; } }
        public int Icon { set { if (this.iconImageView != null) this.iconImageView.SetSvg(this.Context, value); } }

        public SvgImageView ImageView { get { return this.iconImageView; } }

        /// <summary>
        /// A positive count shows the number. Zero or a negative value hides the badge and clears
        /// its text.
        /// </summary>
        public int NotificationCount
        {
            set
            {
                if (notificationTextView != null)
                {
                    if (value > 0)
                    {
                        notificationTextView.Text = value.ToString();
                        notificationTextView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        notificationTextView.Visibility = ViewStates.Gone;
                        notificationTextView.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Every constructor runs Initialize. Those that take attributes apply them afterwards,
        /// because ParseAttributes needs the icon view that Initialize looks up.
        /// </summary>
        public MidaToMenuItem(global::Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        public MidaToMenuItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToMenuItem(global::Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToMenuItem(global::Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            this.SetGravity(GravityFlags.CenterVertical);

            // Inflating with this view as the parent attaches the row's children directly to it,
            // so the returned root is this item and the lookups below search its children.
            var root = ((LayoutInflater)base.Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.UI_RelativeLayoutMenuItem, this);


            // Adds 16 dp of left padding, converted to pixels for the current screen density.
            SetPadding(ValueConverterManager.DpToPx(16), 0, 0, 0);

            this.iconImageView = root.FindViewById<SvgImageView>(Resource.Id.imageView);
            this.titleTextView = root.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            this.notificationTextView = root.FindViewById<MidaToTextView>(Resource.Id.notificationTextView);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var localization = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                localization.Recycle();
            }

            // From include_icon, index 0 is read as the icon resource, 1 as the height and 2 as
            // the width. A default of -1 means the attribute is absent, and then the inflated
            // layout's value is kept.
            using (var styleable = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.include_icon))
            {
                var icon = styleable.GetResourceId(0, -1);
                if (icon > -1)
                    this.Icon = icon;

                // The icon's existing layout parameters are changed in place rather than replaced.
                var iconLP = this.iconImageView.LayoutParameters;

                var iconWidth = (int) styleable.GetDimension(2, -1);
                if (iconWidth > -1)
                    iconLP.Width = iconWidth;

                var iconHeight = (int)styleable.GetDimension(1, -1);
                if (iconHeight > -1)
                    iconLP.Height = iconHeight;

                styleable.Recycle();
            }
        }
    }
}
