/*
 * Shows the comment thread held by the shared RUH view model and lets the user append a message to
 * it. OnCreateView binds the views and runs Initialize, which sets the header and wraps the
 * model's Items in an adapter. AssignEvents wires the send button, the input's text changes and
 * the model's ListChanged event, and UnassignEvents detaches the same handlers. Sending awaits
 * AppendMessageAsync, and on an OK status clears the input and rebinds the list. A ListChanged
 * event refreshes the list too, on the UI thread.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using System;
using System.Collections.Generic;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Style;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Util;
using Java.IO;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Adapters.RUH;
using MidaTo.Shared.Models.RUH;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.RUH
{
    public class RUHCommentsPage : BasePage
    {
        #region Fields

        RUHCommentsPageAdapter adapter;
        MidaToTextView headerTextView;
        ListView entriesListView;
        LinearLayout sendMessageLayout;
        MidaToButton sendButton;
        MidaToEditText txtInput;

        #endregion

        #region Properties

        RUHViewModel ViewModel => RUHViewModel.Instance;

        #endregion

        #region Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            try
            {
                view = inflater.Inflate(Resource.Layout.View_Page_RUH_Entries, null);
            }
            catch (global::System.Exception)
            {
            }

            entriesListView = view.FindViewById<ListView>(Resource.Id.lv_entries);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.header);
            sendMessageLayout = view.FindViewById<LinearLayout>(Resource.Id.sendMessageLayout);
            sendButton = view.FindViewById<MidaToButton>(Resource.Id.btn_send);
            txtInput = view.FindViewById<MidaToEditText>(Resource.Id.txt_input);
            // The input is only editable when the model allows new comments; the flag is read once
            // here, at view creation.
            txtInput.Enabled = ViewModel.CommentControlDataModel.AllowAddComment;

            Initialize();

            return view;
        }

        private void TxtInput_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            IsSendButtonEnabled();
        }

        /// <summary>
        /// Used both for its side effect and its value: it sets the button from whether the input
        /// holds text and returns that result, e.g. empty text gives false and a disabled button.
        /// </summary>
        private bool IsSendButtonEnabled()
        {
            var isEnabled = !string.IsNullOrEmpty(txtInput.Text);
            sendButton.Enabled = isEnabled;
            return isEnabled;
        }

        private void Initialize()
        {
            InitializeHeader();
            InitializeEntries();
        }

        private void InitializeHeader()
        {
            headerTextView.Text = LocalizationManager.Translate("Messages");
        }

        private void InitializeEntries()
        {
            var items = ViewModel.CommentControlDataModel?.Items;

            // A null Items list is replaced with an empty list, so the adapter always gets a list.
            adapter = new RUHCommentsPageAdapter(Activity, items == null ? new List<RUHReportComment>() : items);
            entriesListView.Adapter = adapter;

            // Sets the starting button state from the input, which is empty on a fresh view.
            IsSendButtonEnabled();
        }

        protected override void AssignEvents()
        {
            sendButton.Click += SendButton_Click;
            // IsSendButtonEnabled sets the button itself, but this assignment overrides it so both
            // the model's permission and non-empty text are required.
            sendButton.Enabled = ViewModel.CommentControlDataModel.AllowAddComment && IsSendButtonEnabled();
            txtInput.TextChanged += TxtInput_TextChanged;

            if (ViewModel.CommentControlDataModel != null)
            {
                ViewModel.CommentControlDataModel.ListChanged += CommentControlDataModel_ListChanged;
            }
        }

        private void CommentControlDataModel_ListChanged()
        {
            // Android views may only be touched on the UI thread, so the refresh is marshalled
            // there wherever the event is raised.
            Activity.RunOnUiThread(() => UpdateList());
        }

        protected override void UnassignEvents()
        {
            sendButton.Click -= SendButton_Click;
            txtInput.TextChanged -= TxtInput_TextChanged;

            if (ViewModel.CommentControlDataModel != null)
            {
                ViewModel.CommentControlDataModel.ListChanged -= CommentControlDataModel_ListChanged;
            }
        }

        private async void SendButton_Click(object sender, System.EventArgs e)
        {
            // The button is disabled before the await so that a second tap cannot send the same
            // text again while the request runs.
            sendButton.Enabled = false;
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var result = await ViewModel.AppendMessageAsync(txtInput.Text);

            // Only an OK result clears the text and refreshes; on any other status the typed text
            // stays in the box, and no error is shown here.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                txtInput.Text = string.Empty;
                UpdateList();
            }

            // The progress indicator is ended on both outcomes.
            ProgressManager.End();

            //Enable if command control allows and text is present.
            sendButton.Enabled = ViewModel.CommentControlDataModel.AllowAddComment && IsSendButtonEnabled();
        }

        private void UpdateList()
        {
            // The adapter's list is swapped for the model's current Items before notifying, then
            // the view scrolls to the newest entry, e.g. position 4 for five comments.
            adapter.objects = ViewModel.CommentControlDataModel.Items;
            adapter.NotifyDataSetChanged();
            entriesListView.SmoothScrollToPosition(ViewModel.CommentControlDataModel.Items.Count - 1);
        }

        #endregion
    }
}
