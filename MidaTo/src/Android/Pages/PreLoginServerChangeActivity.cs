/*
 * Screen for choosing the backend URLs the app talks to. It starts from the three URLs in
 * Settings. Those can then be replaced from a dropdown of endpoints provided by the login view
 * model, or edited by hand in three fields. The edits are held in private fields until Save writes
 * them all back to Settings. The same screen also switches on the diagnostics console, but only
 * after an explicit confirmation. Event handlers are attached in OnResume and detached in OnPause,
 * and InitUI refills the fields on each resume from the held values.
 */
using System;
using System.Net.NetworkInformation;
using Android;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using global::Android.Graphics;
using global::Android.Text;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Android.Controls;
using MidaTo.Shared.ViewModels;
using global::Android.Runtime;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages
{
    [Activity(Label = "PreLoginServerChnageActivity")]
    public class PreLoginServerChangeActivity : Activity
    {
        private LoginViewModel ViewModel => LoginViewModel.Instance;

        /// <summary>
        /// Working copies of the URLs. They survive pause and resume, and only SaveButton_Click
        /// copies them into Settings.
        /// </summary>
        private string mainUrl;
        private string webUrl;
        private string bffUrl;        

        private NoSelSpinner serversDropDown;

        private ServersAdapter serversAdapter;

        private MidaToButton saveButton;        

        private SpinnerClickListener spinnerListener;
        private SpinnerState spinnerState = SpinnerState.ForceReset;

        private MidaToFieldCheckView consoleCheckBox;
        private MidaToFieldMultiLineEditView mobileApiEditText;
        private MidaToFieldMultiLineEditView webEditText;
        private MidaToFieldMultiLineEditView bffEditText;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);            

            mainUrl = Settings.Instance.MainUrl;
            webUrl = Settings.Instance.WebUrl;
            bffUrl = Settings.Instance.BffUrl;

            SetContentView(Resource.Layout.PreLoginServerChangeLayout);

            mobileApiEditText = FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.mobileApiUrlEditText);
            webEditText = FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.webUrlEditText);
            bffEditText = FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.bffUrlEditText);            
            saveButton = FindViewById<MidaToButton>(Resource.Id.saveButton);
            serversDropDown = FindViewById<NoSelSpinner>(Resource.Id.serversDropdown);
            consoleCheckBox = FindViewById<MidaToFieldCheckView>(Resource.Id.consoleCheckbox);            
            
            consoleCheckBox.Value = Settings.Instance.ConsoleLogger;
            consoleCheckBox.LabelText = "Console output";
            
            serversAdapter = new ServersAdapter(this, ViewModel.Endpoints);
            serversAdapter.ItemResourceId = Resource.Layout.ServerSimpleSpinnerItem;
            serversDropDown.Adapter = serversAdapter;

            spinnerListener = new SpinnerClickListener();
            serversDropDown.OnItemSelectedListener = spinnerListener;

            spinnerState = SpinnerState.ForceReset;
            // Starts the dropdown on the view model's current endpoint. The ItemSelected handler
            // is attached only later, in OnResume.
            serversDropDown.SetSelection(ViewModel.EndpointIndex);            
        }

        protected override void OnResume()
        {
            base.OnResume();
            AssignEvents();
            // Runs after AssignEvents, so the field values are set while their change handlers are
            // attached.
            InitUI();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnAssignEvents();
        }

        private void AssignEvents()
        {
            this.saveButton.Click += this.SaveButton_Click;
            consoleCheckBox.ValueChanged += ConsoleCheckBox_CheckedChange;
            spinnerListener.ItemSelected += SpinnerListener_ItemSelected;
            mobileApiEditText.ValueChanged += MobileApiEditText_TextChanged;
            webEditText.ValueChanged += WebEditText_TextChanged;
            bffEditText.ValueChanged += BffEditText_TextChanged;
        }        

        private void InitUI()
        {
            mobileApiEditText.Value = mainUrl;
            webEditText.Value = webUrl;
            bffEditText.Value = bffUrl;
        }

        private void UnAssignEvents()
        {
            this.saveButton.Click -= this.SaveButton_Click;
            consoleCheckBox.ValueChanged -= ConsoleCheckBox_CheckedChange;
            spinnerListener.ItemSelected -= SpinnerListener_ItemSelected;
            mobileApiEditText.ValueChanged -= MobileApiEditText_TextChanged;
            webEditText.ValueChanged -= WebEditText_TextChanged;
            bffEditText.ValueChanged -= BffEditText_TextChanged;
        }

        private void ConsoleCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // A check is first undone here and shown as a warning. Only the confirm button sets
            // ConsoleLogger and re-checks the box, so backing out leaves the setting off.
            if (consoleCheckBox.Value)
            {
                AlertManager.Show("DRAGONS AHEAD!!!",
                    "Oops, looks like you've accidentially checked the \"Console output\" checkbox.\n\n" +
                    "Checking this checkbox will enable floating diagnostics console window, that will show backend request urls and status codes of responses. " +
                    "If you are not sure you want this, press back button.\n\n\n" +
                    "Otherwise press \"I know what I'm doing, let me pass!\" button.",
                    "I know what I'm doing, let me pass!", () => {
                    Settings.Instance.ConsoleLogger = true;
                    consoleCheckBox.Value = Settings.Instance.ConsoleLogger;
                }, false);
                consoleCheckBox.Value = false;
            }
            else
            {
                // Unchecking takes effect at once with no prompt.
                Settings.Instance.ConsoleLogger = consoleCheckBox.Value;
            }            
        }        

        private void SpinnerListener_ItemSelected(int endpointIndex)
        {
            var endpoint = ViewModel.Endpoints[endpointIndex] as APIEndPoint;

            // Entries with Id -1 leave the current URLs and fields as they are.
            if (endpoint.Id == -1)
            {
                return;
            }
            // An endpoint without Urls keeps the held URLs, but the fields are still refreshed.
            if (endpoint.Urls != null)
            {
                mainUrl = endpoint.Urls.Url;
                webUrl = endpoint.Urls.WebUrl;
                bffUrl = endpoint.Urls.BffUrl;
            }
            InitUI();
        }

        /// <summary>
        /// Checks main, then web, then bff URL in that order, and stops at the first empty one.
        /// Dismissing its alert highlights the matching field. Only null or empty values are
        /// rejected.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(mainUrl))
            {
                AlertManager.Show("Error", "MobileAPI url does not seem to be valid", "OK", () =>
                {
                    mobileApiEditText.Alarm();
                });
                return;
            }
            if (string.IsNullOrEmpty(webUrl))
            {
                AlertManager.Show("Error", "Web url does not seem to be valid", "OK", () =>
                {
                    webEditText.Alarm();
                });
                return;
            }
            if (string.IsNullOrEmpty(bffUrl))
            {
                AlertManager.Show("Error", "Bff url does not seem to be valid", "OK", () =>
                {
                    bffEditText.Alarm();
                });
                return;
            }
            Settings.Instance.MainUrl = mainUrl;
            Settings.Instance.WebUrl = webUrl;
            Settings.Instance.BffUrl = bffUrl;
            // Also sets SuppressUrlLookup in Settings alongside the three URLs.
            Settings.Instance.SuppressUrlLookup = true;
            this.Finish();
        }

        /// <summary>
        /// The three text handlers keep the held URLs equal to what is typed, so Save sees manual
        /// edits.
        /// </summary>
        private void BffEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            bffUrl = bffEditText.Value;
        }

        private void WebEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            webUrl = webEditText.Value;
        }

        private void MobileApiEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            mainUrl = mobileApiEditText.Value;
        }
    }
}
