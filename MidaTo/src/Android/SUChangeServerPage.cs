/*
 * Lets the user point the app at another server by editing three URLs, for the mobile API, the web
 * and the BFF, either by hand or by picking a preset endpoint from a spinner. The page keeps
 * working copies of the URLs: they are seeded from Settings, updated by the edit fields' change
 * events and overwritten by spinner picks through Initialize. Saving checks that each URL is
 * non-empty, then opens a login dialog against the mobile API URL. The copies reach Settings only
 * when that dialog closes with OK.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class SUChangeServerPage : BasePage
    {
        SpinnerClickListener spinnerListener;
        MidaToTextView titleTextView;
        MidaToFieldMultiLineEditView mobileApiEditText;
        MidaToFieldMultiLineEditView webEditText;
        MidaToFieldMultiLineEditView bffEditText;
        MidaToButton SaveButton;
        Controls.NoSelSpinner serversDropDown;

        MainViewModel ViewModel { get { return MainViewModel.Instance; } }

        public string Title { get; set; }

        public Action<int> ResultCallback { get; set; }

        /// <summary>
        /// Must be an Adapters.ServersAdapter; the as cast leaves the spinner with no adapter for
        /// any other type.
        /// </summary>
        public IUpdateAll Adapter { get; set; }

        /// <summary>
        /// Working copies of the URLs. Settings keeps the old values until a login against the new
        /// mobile API URL succeeds.
        /// </summary>
        private string mobileApiUrl;
        private string webUrl;
        private string bffUrl;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mobileApiUrl = Settings.Instance.MainUrl;
            webUrl = Settings.Instance.WebUrl;
            bffUrl = Settings.Instance.BffUrl;
            
            View view = inflater.Inflate(Resource.Layout.page_change_server, null);

            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.serverNameTextView);
            mobileApiEditText = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.mainUrlEditText);
            webEditText = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.webUrlEditText);
            bffEditText = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.bffUrlEditText);
            serversDropDown = view.FindViewById<Controls.NoSelSpinner>(Resource.Id.serversDropDown);
            serversDropDown.Adapter = Adapter as Adapters.ServersAdapter;

            // Spinner selections arrive through this listener's ItemSelected event, which is wired
            // in AssignEvents.
            spinnerListener = new SpinnerClickListener();
            serversDropDown.OnItemSelectedListener = spinnerListener;

            SaveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            mobileApiUrl = Settings.Instance.MainUrl;
            webUrl = Settings.Instance.WebUrl;
            bffUrl = Settings.Instance.BffUrl;
            // Copies Title and the URL copies into the views. A spinner pick calls it again to
            // show the endpoint's URLs.
            Initialize();
            return view;
        }

        void Initialize()
        {
            titleTextView.Text = Title;
            mobileApiEditText.Value = mobileApiUrl;
            webEditText.Value = webUrl;
            bffEditText.Value = bffUrl;
        }

        /// <summary>
        /// Every handler added here is removed in UnassignEvents, so the two methods must change
        /// together.
        /// </summary>
        protected override void AssignEvents()
        {
            SaveButton.Click += SaveButton_Click;
            mobileApiEditText.ValueChanged += MobileApiEditText_TextChanged;
            webEditText.ValueChanged += WebEditText_TextChanged;
            bffEditText.ValueChanged += BffEditText_TextChanged;
            spinnerListener.ItemSelected += SpinnerListener_ItemSelected;
        }

        protected override void UnassignEvents()
        {
            SaveButton.Click -= SaveButton_Click;
            mobileApiEditText.ValueChanged -= MobileApiEditText_TextChanged;
            webEditText.ValueChanged -= WebEditText_TextChanged;
            bffEditText.ValueChanged -= BffEditText_TextChanged;
            spinnerListener.ItemSelected -= SpinnerListener_ItemSelected;
        }

        void SpinnerListener_ItemSelected(int position)
        {
            // position indexes ViewModel.Endpoints directly, so the adapter must list servers in
            // the same order. An endpoint with Id -1 is ignored.
            var endpoint = ViewModel.Endpoints[position] as Shared.Models.APIEndPoint;
            if (endpoint.Id == -1)
                return;
            // An endpoint without Urls keeps the current copies, so the fields are only redrawn.
            if (endpoint.Urls != null)
            {
                mobileApiUrl = endpoint.Urls.Url;
                webUrl = endpoint.Urls.WebUrl;
                bffUrl = endpoint.Urls.BffUrl;
            }
            Initialize();
        }

        /// <summary>
        /// Each field writes straight into its copy, so typed edits and spinner picks override each
        /// other in whatever order they happen.
        /// </summary>
        void BffEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            bffUrl = bffEditText.Value;
        }

        void WebEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            webUrl = webEditText.Value;
        }

        void MobileApiEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            mobileApiUrl = mobileApiEditText.Value;
        }

        void SaveButton_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            // Checks run in the order mobile API, web, BFF. The first empty URL shows an alarm
            // toast with a callback that marks that field, and stops the save.
            if (string.IsNullOrEmpty(mobileApiUrl))
            {
                ToasterManager.Show(ToasterType.Alarm, "MobileAPI url does not seem to be valid", () => { mobileApiEditText.Alarm(true); }, 2000);
                return;
            }

            if (string.IsNullOrEmpty(webUrl))
            {
                ToasterManager.Show(ToasterType.Alarm, "Web url does not seem to be valid", () => { webEditText.Alarm(true); }, 2000);
                return;
            }

            if (string.IsNullOrEmpty(bffUrl))
            {
                ToasterManager.Show(ToasterType.Alarm, "Bff url does not seem to be valid", () => { bffEditText.Alarm(true); }, 2000);
                return;
            }

            // The login is tried against the new mobile API URL before anything is stored.
            var dlg = new Pages.Dialogs.LoginDialog(Activity, mobileApiUrl);
            dlg.Closed += (dlgRes) =>
            {
                // Only OK saves all three URLs together and navigates back. Any other result
                // leaves Settings unchanged and the page still showing the edits.
                if (dlgRes == Pages.Dialogs.DialogResult.OK)
                {
                    Settings.Instance.MainUrl = mobileApiUrl;
                    Settings.Instance.WebUrl = webUrl;
                    Settings.Instance.BffUrl = bffUrl;
                    NavigationManager.Backward();
                }
            };
            dlg.ShowDialog(null);
        }
    }
}
