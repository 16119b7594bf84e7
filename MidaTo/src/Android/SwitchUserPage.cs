/*
 * Lets the signed-in user act as another account or switch back. The page shows the configured
 * mobile API, web and BFF addresses, a username field, and buttons to log in as that user, switch
 * back, or choose a server. Both switch buttons ask for confirmation first and, on yes, call the
 * shared MainViewModel behind a progress message. On success they refresh the user on the current
 * main activity, reset the tablet dashboard's first-time flag, and call NavigationManager.Backward
 * and then EraseBackStack. Handlers are attached and detached as a set through AssignEvents and
 * UnassignEvents.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared;
using MidaTo.Android.Managers;
using MidaTo.Android.Popups;
using MidaTo.Android.Adapters;

namespace MidaTo.Android
{
    public class SwitchUserPage : BasePage
    {
        #region "Private properties"

        private MainViewModel ViewModel
        {
            get { return MainViewModel.Instance; }
        }

        private MidaToEditText usernameEditText;
        private MidaToButton logInAsButton;
        private MidaToButton switchToSuperButton;
        private MidaToButton serverSection;
        private MidaToTextView mobileApiTextView;
        private MidaToTextView webTextView;
        private MidaToTextView bffTextView;

        private static bool isServerChanged;
        private static int serverPosition;

        private string mobileApiUrl;
        private string webUrl;
        private string bffUrl;

        #endregion

        #region "Constructors"

        #endregion

        #region "Public methods"

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The three addresses are read once, when the view is created; Initialize only copies
            // these fields into the text views.
            mobileApiUrl = Settings.Instance.MainUrl;
            webUrl = Settings.Instance.WebUrl;
            bffUrl = Settings.Instance.BffUrl;

            View view = inflater.Inflate(Resource.Layout.page_impersonate, null);

            mobileApiTextView = view.FindViewById<MidaToTextView>(Resource.Id.mobileApiTextView);
            webTextView = view.FindViewById<MidaToTextView>(Resource.Id.webTextView);
            bffTextView = view.FindViewById<MidaToTextView>(Resource.Id.bffTextView);

            serverSection = view.FindViewById<MidaToButton>(Resource.Id.serverSection);

            usernameEditText = view.FindViewById<MidaToEditText>(Resource.Id.usernameEditText);
            logInAsButton = view.FindViewById<MidaToButton>(Resource.Id.logInAsButton);
            switchToSuperButton = view.FindViewById<MidaToButton>(Resource.Id.switchToSuperButton);
            Initialize();

            return view;
        }

        protected void Initialize()
        {
            mobileApiTextView.Text = mobileApiUrl;
            webTextView.Text = webUrl;
            bffTextView.Text = bffUrl;

            // The switch-back button is shown only while the view model reports an impersonated
            // session.
            if (ViewModel.IsImpersonated)
            {
                switchToSuperButton.Visibility = ViewStates.Visible;
            }
            else
            {
                switchToSuperButton.Visibility = ViewStates.Gone;
            }
        }

        protected void LogInAsButton_Click(object sender, EventArgs e)
        {
            // The username is read at click time and captured by the callback, so edits made while
            // the confirmation is open are not used.
            var username = usernameEditText.Text;

            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), string.Format(LocalizationManager.Translate("AreYouSureUserSwitch"), username), LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("UserSwitching"), false);

                ViewModel.Username = username;
                var result = await ViewModel.ImpersonateAsync();
                // On failure the progress message is closed and the error shown, and no navigation
                // happens.
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }
                else
                {
                    ProgressManager.End();

                    (BaseManager.CurrentActivity as MainPage)?.ChangeUser();
                    TabletDashboardPage.IsNotFirstTime = false;

                    NavigationManager.Backward(false, 1);
                    NavigationManager.EraseBackStack(0);
                }
            }, null);
        }

        protected void SwitchToSuperButton_Click(object sender, EventArgs e)
        {
            // The confirmation names the user stored in settings, while the view model receives
            // the text of the username field.
            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), string.Format(LocalizationManager.Translate("AreYouSureUserSwitch"), Settings.Instance.Username), LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("UserSwitching"), false);

                ViewModel.Username = usernameEditText.Text;
                var result = await ViewModel.RestoreImperosnationAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }
                else
                {
                    ProgressManager.End();

                    TabletDashboardPage.IsNotFirstTime = false;
                    (BaseManager.CurrentActivity as MainPage)?.ChangeUser();

                    NavigationManager.Backward(false, 1);
                    NavigationManager.EraseBackStack(0);
                }
            }, null);
        }

        #endregion

        #region "Protected methods"

        /// <summary>
        /// Must stay the exact mirror of UnassignEvents, or a handler would be attached twice.
        /// </summary>
        protected override void AssignEvents()
        {
            this.logInAsButton.Click += LogInAsButton_Click;
            this.switchToSuperButton.Click += SwitchToSuperButton_Click;
            this.serverSection.Click += ServerSection_Click;
        }

        protected override void UnassignEvents()
        {
            this.logInAsButton.Click -= LogInAsButton_Click;
            this.switchToSuperButton.Click -= SwitchToSuperButton_Click;
            this.serverSection.Click -= ServerSection_Click;
        }

        private async void ServerSection_Click(object sender, EventArgs e)
        {
            // Endpoints are fetched first, so the adapter is built over the refreshed
            // ViewModel.Endpoints list. The server page receives it using the cell_server row
            // layout.
            await ViewModel.GetDevUrlsAsync();

            var adapter = new ServersAdapter(Activity, ViewModel.Endpoints);
            adapter.ItemResourceId = Resource.Layout.cell_server;

            NavigationManager.ForwardToChangeServerPage(null, adapter, LocalizationManager.Translate("Server"));
        }

        #endregion
    }
}
