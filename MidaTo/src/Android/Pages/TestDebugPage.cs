/*
 * Builds a page of controls that each exercise one part of the app. Most buttons await a shared
 * view model singleton's initialize call and, when its status code is OK, navigate to the matching
 * page or start an activity; some show an alert otherwise. Other controls report a handled
 * exception or throw an unhandled one through App Center Crashes, limit an edit text to decimal
 * input, and step a dots indicator. A picked document flows from PickFile through the system
 * picker into OnActivityResult, which gets a name from GetFilename and copies the stream into the
 * storage path from ExternalStorageManager. TestContainer owns a TestClass whose DoCrash throws.
 */
using System;
using global::Android.Content.Res;
using global::Android.Database;
using global::Android.Graphics;
using System.IO;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Android.Controls;
using MidaTo.Shared;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using global::Android.Widget;
using global::Android.Net;
using Java.IO;
using global::Android.Graphics.Drawables;
using global::Android.Views.InputMethods;
using global::Android.Locations;
using System.Diagnostics;
using global::Android.Text;
using MidaTo.Android.Helpers;
using MidaTo.Android.Controls.Filters;
using global::Android.App;
using MidaTo.Geopositioning;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Webkit;
using global::Android.Graphics.Pdf;
using global::Android.Preferences;
using global::Android.Provider;
using MidaTo.Android.Pages.Mobile.RUH;
using MidaTo.Shared.Models.RUH;
using MidaTo.Android.Pages.Mobile.SafeJobAnalysis;
using MidaTo.Android.Pages.Mobile.Handbook;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Android.Pages.Mobile.Contacts;
using MidaTo.Android.Pages.Mobile.IAS;
using MidaTo.Android.Controls;
using Com.Wootric.Androidsdk;
using Microsoft.AppCenter.Crashes;
using MidaTo.Android.Pages.Mobile.ExternalHours;
using MidaTo.Shared.Models;
using MidaTo.Android.Managers;
using ReportType = MidaTo.Shared.Models.RUH.ReportType;
using Switch = global::Android.Widget.Switch;

namespace MidaTo.Android.Pages
{
    /// <summary>
    /// Implements the attach-state listener interface so OnCreateView can register the page itself
    /// on its inflated root view.
    /// </summary>
    public class TestDebugPage : BasePage, global::Android.Views.View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Assigned in Initialize, so it stays null until OnViewCreated has run.
        /// </summary>
        MidaToEditText valueEditText = null;
        /// <summary>
        /// Passed to StartActivityForResult in PickFile; OnActivityResult ignores results that
        /// carry any other request code.
        /// </summary>
        const int READ_REQUEST_CODE = 42;

        TestContainer container = new TestContainer();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null root, so layout parameters on the layout's top element are not
            // resolved against the fragment container; the returned view is attached by the
            // fragment system.
            View view = inflater.Inflate(Resource.Layout.testdebugpage, null);
            view.AddOnAttachStateChangeListener(this);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Runs after base.OnViewCreated, once the inflated view is available as View, which
            // every FindViewById in Initialize reads from.
            this.Initialize();
        }


        void Initialize()
        {
            var severityView = View.FindViewById<MidaToFieldGradingSeverityView>(Resource.Id.severity_view);

            View.FindViewById<Button>(Resource.Id.show_user_guide_button).Click += delegate
            {
                var intent = new Intent(Activity, typeof(UserGuidePage));

                // ClearTop brings an existing UserGuidePage in the task to the front and removes
                // the activities above it, rather than stacking a second copy.
                intent.AddFlags(ActivityFlags.ClearTop);

                StartActivity(intent);
            };

            View.FindViewById<Button>(Resource.Id.show_offline_registration_popup_button).Click += delegate
            {
                NoConnectionPopup popup = new NoConnectionPopup(Activity, NoConnectionPopup.Types.Type1, null);

                // The translated title is used as a format string: placeholder 0 gets the text
                // with bold tags and placeholder 1 the string "7", and the tags are handed to
                // SetTitleTextWithHtml.
                popup.SetTitleTextWithHtml(string.Format(LocalizationManager.Translate("OfflineModeWithRegistrationPopupTitle"), "<b>HSA/QA</b> and <b>Goods</b>", "7"));
                popup.Show();
            };

            View.FindViewById<Button>(Resource.Id.goto_synchronization_page_button).Click += delegate
            {
                NavigationManager.Forward(typeof(SyncPage), false);
            };

            View.FindViewById<Button>(Resource.Id.goto_forms_page_button).Click += async delegate
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var initializeResult = await FormsViewModel.Instance.GetInitializeAsync(FormsMode.ProjectMode, FormType.New);
                
                if (initializeResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // On this failure branch, End is called before the alert shows the result's
                    // title and error.
                    ProgressManager.End();
                    AlertManager.Show(initializeResult.Title, initializeResult.Error, LocalizationManager.Translate("Ok"));

                    return;
                }

                // Erase runs only after initialize returned OK, just before the forms page is
                // pushed; on failure no forms state is cleared.
                FormsBasePage.Erase();
                
                NavigationManager.Forward(typeof(FormsBasePage), false);
            };

            Switch onlineSwitch = View.FindViewById<Switch>(Resource.Id.online_switch);
            onlineSwitch.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
            };

            Switch overdueSwitch = View.FindViewById<Switch>(Resource.Id.overdue_switch);
            overdueSwitch.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
            };

            
            // The switches mirror the current state when the page is built: online_switch is
            // checked when the app is offline, and overdue_switch is checked when AppState is
            // Overdue.
            onlineSwitch.Checked = ViewModelBase.IsOffline;
            overdueSwitch.Checked = ViewModelBase.AppState == MidaTo.Shared.Models.ApplicationState.Overdue;

            valueEditText = View.FindViewById<MidaToEditText>(Resource.Id.value_numbers_grading);

            // ClassNumber with NumberFlagDecimal brings up a numeric keyboard that allows a
            // decimal point; the filter below then limits the text by its arguments 9, 2 and true.
            var inputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            valueEditText.InputType = inputType;
            valueEditText.AddInputFilter(new DecimalDigitsInputFilter(9, 2, true));

            View.FindViewById<Button>(Resource.Id.send_non_fatal_exception_button).Click += delegate
            {
                var exception = new Exception("DEBUG! Shouldn't be in the App Center");

                // TrackError sends the exception to App Center as a handled error, and the app
                // keeps running.
                Crashes.TrackError(exception);
            };

            View.FindViewById<Button>(Resource.Id.crash_button).Click += delegate
            {
                // Nothing catches an exception thrown from a click handler, so it ends the process
                // and App Center records it as a crash.
                throw new Exception("Crash! Testing App Center crashes");
            };

            View.FindViewById<Button>(Resource.Id.goto_rue_create_page_button).Click += async delegate
            {
                // Initialize is called with false; a new RUE report is created and the edit page
                // opened only on OK, and any other status leaves the page unchanged with no alert.
                var initializeResult = await RUHViewModel.Instance.GetInitializeAsync(false);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await RUHViewModel.Instance.CreateNewAsync(ReportType.RUE);

                    NavigationManager.Forward(typeof(RUHEditPage), false);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_ruh_overview_page_button).Click += async delegate
            {
                var initializeResult = await RUHViewModel.Instance.GetInitializeAsync(false);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // After the first OK, initialize runs again with true and reports are loaded
                    // with arguments true, 0, 0; neither result is inspected before navigating.
                    await RUHViewModel.Instance.GetInitializeAsync(true);

                    await RUHViewModel.Instance.GetRUHReportsAsync(true, 0, 0);

                    NavigationManager.Forward(typeof(RUHOverviewPage), false);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_ruh_comments_page_button).Click += async delegate
            {
                NavigationManager.Forward(typeof(RUHCommentsPage), false);
            };

            View.FindViewById<Button>(Resource.Id.goto_external_hours_page_button).Click += async delegate
            {
                var initializeResult = await ExternalHoursViewModel.Instance.GetInitializeAsync(true);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    NavigationManager.Forward(typeof(ExternalHoursOverviewPage), false);
                }
                else
                {
                    // The whole result object goes to AlertManager.Show here, while the forms
                    // button passes its title and error separately.
                    AlertManager.Show(initializeResult);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_sja_overview_page_button).Click += async delegate
            {
                // Two requests in sequence: the overview is fetched only after initialize returns
                // OK, and each failure shows the alert for the step that failed.
                var initializeResult = await SJAViewModel.Instance.GetInitializeAsync(true);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var retrieveResult = await SJAViewModel.Instance.GetOverviewAsync(true);

                    if (retrieveResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        NavigationManager.Forward(typeof(SJAOverviewPage), false);
                    }
                    else
                    {
                        AlertManager.Show(retrieveResult);
                    }
                }
                else
                {
                    AlertManager.Show(initializeResult);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_sja_create_sja_page_button).Click += async delegate
            {
                var initializeResult = await SJAViewModel.Instance.GetInitializeAsync(true);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // A new SJA is created after a successful initialize; the subtask overview
                    // opens only when the create also returns OK.
                    var createResult = await SJAViewModel.Instance.CreateNewAsync();

                    if (createResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        NavigationManager.Forward(typeof(SJASubtaskOverviewPage), false);
                    }
                    else
                    {
                        AlertManager.Show(createResult);
                    }
                }
                else
                {
                    AlertManager.Show(initializeResult);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_sja_create_subtask_page_button).Click += async delegate
            {
                var initializeResult = await SJAViewModel.Instance.GetInitializeAsync(true);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var createResult = await SJAViewModel.Instance.CreateNewAsync();

                    // CreateNewSubtask is called only once the create has succeeded.
                    if (createResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        SJAViewModel.Instance.CreateNewSubtask();

                        NavigationManager.Forward(typeof(SJASubTaskPage), false);
                    }
                    else
                    {
                        AlertManager.Show(createResult);
                    }
                }
                else
                {
                    AlertManager.Show(initializeResult);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_handbook_page_button).Click += async delegate
            {
                // The progress message appears before loading starts, and End after the if runs on
                // both outcomes, so the message is cleared whether or not the activity starts.
                ProgressManager.Message(LocalizationManager.Translate("PleaseWaitWhileDocumentIsPrepared"), true);

                // The handbook opens as a separate activity through an intent, not through
                // NavigationManager.
                Intent handbookIntent = new Intent(global::Android.App.Application.Context, typeof(HandbookMainPage));

                var result = await HSEHandbookViewModel.Instance.GetInitializeAsync(true);

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Null is awaited as the current item before the activity starts, so
                    // HandbookMainPage starts after the view model has been given null.
                    await HSEHandbookViewModel.Instance.SetCurrentItemAsync(null);

                    StartActivity(handbookIntent);
                }

                ProgressManager.End();
            };

            View.FindViewById<Button>(Resource.Id.goto_sja_review_page_button).Click += delegate
            {
                NavigationManager.ForwardToSJAReviewPage(false);
            };

            View.FindViewById<Button>(Resource.Id.goto_contacts_page_button).Click += async delegate
            {
                // An empty message still shows progress; it is ended right after the await, so
                // both the navigation and the alert happen with it already closed.
                ProgressManager.Message("");

                var initializeResult = await ContactsViewModel.Instance.GetInitializeAsync(true);

                ProgressManager.End();

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    NavigationManager.Forward(typeof(ContactsOverviewPage), false);
                }
                else
                {
                    AlertManager.Show(initializeResult);
                }
            };

            View.FindViewById<Button>(Resource.Id.goto_ias_page_button).Click += async delegate
            {
                ProgressManager.Message("");

                var initializeResult = await IASViewModel.Instance.GetInitializeAsync(true);

                if (initializeResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Unlike the contacts button, End is called in each branch, and on success
                    // only after the overview has loaded.
                    await IASViewModel.Instance.GetIASOverviewAsync(true);

                    ProgressManager.End();

                    NavigationManager.Forward(typeof(IASOverviewPage), false);
                }
                else
                {
                    ProgressManager.End();
                    AlertManager.Show(initializeResult);
                }
            };

            var dotsIndicator = View.FindViewById<MidaToDotsIndicator>(Resource.Id.midato_dots_indicator);
            // Six dots, with the fourth one (index 3) selected at start.
            dotsIndicator.ItemsCount = 6;
            dotsIndicator.SelectedIndex = 3;

            View.FindViewById<Button>(Resource.Id.move_dot_button).Click += delegate
            {
                // Moves the selection forward and wraps: with 6 items, index 5 becomes 6, and
                // since 6 >= 6 it is reset to 0.
                int index = dotsIndicator.SelectedIndex;

                index++;

                if (index >= dotsIndicator.ItemsCount)
                {
                    index = 0;
                }

                dotsIndicator.SelectedIndex = index;
            };

            View.FindViewById<Button>(Resource.Id.goto_deconstruction_page_button).Click += delegate
            {
            };

            View.FindViewById<Button>(Resource.Id.test_userapi_button).Click += async delegate
            {
            };

            View.FindViewById<Button>(Resource.Id.goto_test_sharedfiles_button).Click += delegate
            {
                PickFile();
            };           
        }

        void PickFile()
        {
            var intent = new Intent(global::Android.Content.Intent.ActionOpenDocument);
            intent.AddCategory(global::Android.Content.Intent.CategoryOpenable);
            intent.SetType("*/*");


            StartActivityForResult(intent, READ_REQUEST_CODE);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // A resultCode of -1 is Activity RESULT_OK, so a cancelled pick (0) or a result for
            // another request is ignored.
            if (requestCode == READ_REQUEST_CODE && resultCode == -1)
            {
                global::Android.Net.Uri uri = null;

                if (data != null)
                {
                    uri = data.Data;

                    var contentResolver = Activity.ContentResolver;

                    // The stream is opened before the name is checked, so the early return below
                    // has to close it.
                    Stream inputStream = contentResolver.OpenInputStream(uri);

                    // GetFileName keeps only the last path segment of the display name, so any
                    // folder parts in it are dropped and the copy lands directly in the storage
                    // folder; a null display name stays null.
                    string filename = System.IO.Path.GetFileName(GetFilename(contentResolver, uri));

                    // Without a name there is no file to copy to, and names of "." or ".." would
                    // refer to the storage folder itself or its parent instead of a file inside it,
                    // so the copy is abandoned and the already opened input stream is closed first.
                    if (string.IsNullOrEmpty(filename) || filename == "." || filename == "..")
                    {
                        inputStream.Close();

                        return;
                    }

                    // The target file is the picked name inside
                    // ExternalStorageManager.AvailableStoragePath.
                    var file = new Java.IO.File(new Java.IO.File(ExternalStorageManager.AvailableStoragePath), filename);

                    // FileMode.Create truncates an existing target, so the copy holds only the
                    // bytes of the picked document.
                    FileStream outputStream = new FileStream(file.Path, FileMode.Create, FileAccess.ReadWrite);

                    // Length is read before and after the copy; the first read is 0 because the
                    // file was truncated on open.
                    long size = file.Length();

                    // CopyTo moves the whole picked stream into the file; afterward the input is
                    // closed first and then the output.
                    inputStream.CopyTo(outputStream);

                    inputStream.Close();

                    outputStream.Close();

                    long size2 = file.Length();

                }
            }
        }

        /// <summary>
        /// Queries the provider for the single DisplayName column and returns the value in the
        /// first row, or null when the query gives no cursor or no rows. The cursor is closed in
        /// finally, so it is released even if reading fails.
        /// </summary>
        public string GetFilename(ContentResolver resolver, global::Android.Net.Uri uri)
        {
            string[] projection =
            {
                    MediaStore.MediaColumns.DisplayName,
                };

            string filename = null;

            ICursor c = resolver.Query(uri, projection, null, null, null);
            if (c != null)
            {
                try
                {
                    if (c.MoveToFirst())
                    {
                        filename = c.GetString(0);
                    }
                }
                finally
                {
                    c.Close();
                }
            }

            return filename;
        }

        /// <summary>
        /// Left empty because this page wires its handlers once in Initialize and does not use the
        /// base class's assign and unassign hooks.
        /// </summary>
        protected override void AssignEvents() { }

        protected override void UnassignEvents() { }

        /// <summary>
        /// Required by the attach-state listener registered in OnCreateView; neither callback does
        /// anything.
        /// </summary>
        public void OnViewAttachedToWindow(global::Android.Views.View attachedView) { }
        public void OnViewDetachedFromWindow(global::Android.Views.View detachedView) { }
    }

    /// <summary>
    /// Holds no state; DoCrash throws a plain Exception each time it is called.
    /// </summary>
    public class TestClass
    {
        public TestClass()
        {

        }

        public void DoCrash()
        {
            throw new Exception("SomeTestException");
        }
    }

    /// <summary>
    /// Creates its TestClass when it is constructed; DoCrashInContainer forwards to it, so the
    /// exception surfaces with the container's frame above TestClass on the stack.
    /// </summary>
    public class TestContainer
    {
        TestClass test = new TestClass();

        public TestContainer()
        {
        }

        public void DoCrashInContainer()
        {
            test.DoCrash();
        }
    }
}
