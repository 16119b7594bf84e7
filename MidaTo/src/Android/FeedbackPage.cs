/*
 * Shows a feedback form whose text box copies its text into the shared feedback view model's
 * current comment on every edit, and whose button sends that comment. The base page's AssignEvents
 * and UnassignEvents overrides attach and detach the two handlers in pairs. While a send is in
 * flight the button is disabled and progress is shown; the page then either reports the error or
 * clears the form and confirms.
 */
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Pages;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class FeedbackPage : BaseCancalablePage
    {
		MidaToEditText feedbackSection;
		MidaToButton sendButton;

		protected FeedbackViewModel ViewModel { get { return FeedbackViewModel.Instance; } }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View rootView = inflater.Inflate(Resource.Layout.feedback_page, null);

			feedbackSection = rootView.FindViewById<MidaToEditText>(Resource.Id.feedback_section);
			sendButton = rootView.FindViewById<MidaToButton>(Resource.Id.button_send_feedback);

			Initialize();
			return rootView;
		}

		protected void Initialize()
		{

		}

		protected override void AssignEvents()
		{
			feedbackSection.TextChanged += FeedbackSection_TextChanged;
			sendButton.Click += SendButton_Click;
		}

		protected override void UnassignEvents()
		{
			feedbackSection.TextChanged -= FeedbackSection_TextChanged;
			sendButton.Click -= SendButton_Click;
		}

		void FeedbackSection_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
			ViewModel.CurrentItem.Comment = feedbackSection.Text;
        }

		/// <summary>
		/// On a non-OK status the error alert is shown and the button is re-enabled so the user can
		/// retry, and the typed text is kept.
		/// </summary>
		async void SendButton_Click(object sender, EventArgs e)
		{
			sendButton.Enabled = false;
			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
			var result = await ViewModel.SendFeedbackAsync();

			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				sendButton.Enabled = true;
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}

			sendButton.Enabled = true;
			ProgressManager.End();

			// Clearing the box also fires TextChanged while events are assigned, so the view
			// model's comment is emptied as well.
			feedbackSection.Text = null;

			// The confirmation waits 200 ms and is skipped if the page's view is already gone.
			View?.PostDelayed(() =>
			{
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"),
							   LocalizationManager.Translate("FeedbackSent"),
							   LocalizationManager.Translate("Ok"));
			}, 200);
		}
	}
}
