/*
 * Edits the competence held as CurrentItem: each section is filled from it in Initialize, and
 * every handler writes its change straight back into that object rather than into a copy held by
 * the page. The category goes through the universal select page with a search filter, and each
 * date through the single-choice calendar page. The comment is written on every text change, and
 * the documents go through the gallery page, whose callbacks call the view model's image methods.
 * Saving calls SaveCurrentItemAsync and, only if that returns OK, UploadImages; it then shows a
 * toast and goes back one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Managers;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Mobile.CompetenceOverview
{
	/// <summary>
	/// Edits the competence held as CurrentItem on the CompetenceViewModel singleton (the overview sets
	/// that item before it opens this page): its category, dates, comment and documents, saved with the
	/// save button; back asks before unsaved changes are lost.
	/// </summary>
	public class CompetenceDetailsPage : BaseCancalablePage
	{
		#region Controls

		private MidaToTextView NameTextView;

		private MidaToFieldSelectView CategorySection;
		private MidaToFieldSelectView CompletionDateSection;
		private MidaToFieldSelectView ExpiryDateSection;
		private MidaToFieldSelectView NotificationDateSection;
		private MidaToFieldMultiLineEditView CommentSection;
		private MidaToFieldGalleryView DocumentsSection;
		private MidaToButton SaveButton;

		#endregion

		#region Properties

		private CompetenceViewModel viewModel => CompetenceViewModel.Instance;

		/// <summary>
		/// Looked up on every access, so it always means whatever CurrentItem is at that moment;
		/// Initialize and the handlers need it to be non-null.
		/// </summary>
		private Competence source => viewModel.CurrentItem;

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.CompetenceDetailsLayout, null);

			NameTextView = view.FindViewById<MidaToTextView>(Resource.Id.NameTextView);
			CategorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsCategoryFieldSelectView);
			CompletionDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsCompletionDateFieldSelectView);
			ExpiryDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsExpiryDateFieldSelectView);
			NotificationDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsNotificationDateFieldSelectView);
			CommentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.CompetenceDetailsCommentSection);
			DocumentsSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.CompetenceDetailsDocumentsSection);
			SaveButton = view.FindViewById<MidaToButton>(Resource.Id.CompetenceDetailsSaveButton);

			Initialize();

			return view;
		}

		private void Initialize()
		{
			NameTextView.Text = source.Name;

			CategorySection.LabelText = LocalizationManager.Translate("Category");
			CategorySection.ValueHint = LocalizationManager.Translate("Select");
			CategorySection.Value = source.CategoryName;

			CompletionDateSection.LabelText = LocalizationManager.Translate("CompletionDate");
			CompletionDateSection.Value = DateText(source.CompletionDate);

			ExpiryDateSection.LabelText = LocalizationManager.Translate("ExpirationDate");
			ExpiryDateSection.Value = DateText(source.ExpiryDate);

			NotificationDateSection.LabelText = LocalizationManager.Translate("NotificationDate");
			NotificationDateSection.Value = DateText(source.NotifyDate);

			CommentSection.LabelText = LocalizationManager.Translate("Comment");
			CommentSection.ValueHint = LocalizationManager.Translate("Enter");
			CommentSection.Value = source.Comment;

			DocumentsSection.LabelText = LocalizationManager.Translate("Photos");
			// Shows the image count, for example "3" for three images, or null when there are
			// none. Images must not be null here.
			DocumentsSection.Value = source.Images.Count > 0 ? source.Images.Count.ToString() : null;

			SaveButton.Text = LocalizationManager.Translate("Save");
			// Set from ShowSaveButton when the view is built and again on each comment change; the
			// other handlers leave it as it is.
			SaveButton.Enabled = viewModel.ShowSaveButton;

			// Back asks before unsaved changes are lost; "yes" drops them and the images never sent.
			this.TryCancelModelCallback = () => Task.FromResult(viewModel.CancelCurrentItem());
			this.ForceCancelModelCallback = () => Task.FromResult(viewModel.CancelCurrentItem(true));
		}

		/// <summary>
		/// The date in the app's display format, or the translated "None" when it is not set.
		/// </summary>
		private static string DateText(DateTime? date)
		{
			return date.HasValue ? TimeHelper.DisplayDateFormat(date.Value) : LocalizationManager.Translate("None");
		}

		protected override void AssignEvents()
		{
			CategorySection.RowClicked += CategorySection_RowClicked;
			CompletionDateSection.RowClicked += CompletionDateSection_RowClicked;
			ExpiryDateSection.RowClicked += ExpiryDateSection_RowClicked;
			NotificationDateSection.RowClicked += NotificationDateSection_RowClicked;
			CommentSection.ValueChanged += CommentSection_ValueChanged;
			DocumentsSection.RowClicked += DocumentsSection_RowClicked;
			SaveButton.Click += SaveButton_Click;
		}

		protected override void UnassignEvents()
		{
			CategorySection.RowClicked -= CategorySection_RowClicked;
			CompletionDateSection.RowClicked -= CompletionDateSection_RowClicked;
			ExpiryDateSection.RowClicked -= ExpiryDateSection_RowClicked;
			NotificationDateSection.RowClicked -= NotificationDateSection_RowClicked;
			CommentSection.ValueChanged -= CommentSection_ValueChanged;
			DocumentsSection.RowClicked -= DocumentsSection_RowClicked;
			SaveButton.Click -= SaveButton_Click;
		}

		private async void CategorySection_RowClicked(object sender, EventArgs e)
		{
			// Categories are fetched again on every tap. On a failed fetch an alert is shown and
			// no picker opens.
			var result = await viewModel.GetCompteneceCategories();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}

			// The picked position is one of the categories shown, which the search narrows.
			IList<INamed> shown = viewModel.Categories.Cast<INamed>().ToList();

			// Reads shown as it is when the pick is made, not as it was when the lambda was built.
			// Example: with categories A, B and C, the search "b" makes shown [B], so position 0
			// picks B rather than A.
			Action<int> handleResult = position =>
			{
				source.Category = (CompetenceCategory)shown[position];
			};

			SearchTermCallback searchTerm = value =>
			{
				// A null or empty term brings back all categories; otherwise the name is matched
				// as a case-insensitive substring, so "ma" keeps both "Machines" and "Formal".
				shown = viewModel.Categories.Where(c => string.IsNullOrEmpty(value) || c.Name.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0).Cast<INamed>().ToList();
				return shown;
			};

			// -1 is passed as the selection when the competence has no category yet.
			var adapter = new UniversalSelectAdapter(Activity, shown, Resource.Layout.universalselect_page_list_item) { SelectedId = source.Category != null ? source.Category.Id : -1 };

			NavigationManager.ForwardToUniversalSelectPage(handleResult, adapter, searchTerm, null, null, viewModel, null, LocalizationManager.Translate("Category"), null);
		}

		private void CompletionDateSection_RowClicked(object sender, EventArgs e)
		{
			// An unset date opens the calendar at DateTime.MinValue. The lambda awaits nothing and
			// only stores the picked date on the competence.
			NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(source.CompletionDate ?? DateTime.MinValue, async date =>
			{
				source.CompletionDate = date;
			});
		}

		private void ExpiryDateSection_RowClicked(object sender, EventArgs e)
		{
			NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(source.ExpiryDate ?? DateTime.MinValue, async date =>
			{
				source.ExpiryDate = date;
			});
		}

		private void NotificationDateSection_RowClicked(object sender, EventArgs e)
		{
			NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(source.NotifyDate ?? DateTime.MinValue, async date =>
			{
				source.NotifyDate = date;
			});
		}

		private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			// The comment is copied on every keystroke, so the competence always holds the text as
			// typed.
			source.Comment = CommentSection.Value;
			SaveButton.Enabled = viewModel.ShowSaveButton;
		}

		private void DocumentsSection_RowClicked(object sender, EventArgs e)
		{
			// The gallery adds and removes the competence's images through the view model; those not
			// yet sent go to the server with the save.
			NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycleEx(this.Activity, source.Images),
				image => viewModel.AppendImage(image),
				position => viewModel.RemoveImage(position),
				() => viewModel.SaveImages(),
				() => Task.FromResult(viewModel.ResetImages(false)),
				() => Task.FromResult(viewModel.ResetImages(true)),
				LocalizationManager.Translate("Photos"));
		}

		private async void SaveButton_Click(object sender, EventArgs e)
		{
			// Events are detached while saving so the user cannot tap save a second time mid-request.
			UnassignEvents();

			// The progress overlay is shown with no message text.
			ProgressManager.Message(string.Empty, false);
			// The result variable is reused, so the alert below reports the save's error if the
			// save failed, or else the upload's.
			Shared.Models.Results.BaseResult result = await viewModel.SaveCurrentItemAsync();
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				// The images not yet sent are uploaded and attached; then the list and the item are read again.
				result = await viewModel.UploadImages();
			}

			ProgressManager.End();

			// Handlers are reattached on both outcomes, so after a failure the user can edit and
			// save again.
			AssignEvents();

			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				// The toast is given a duration of 2000, and its callback then goes back one page.
				ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Saved"), () =>
				{
					NavigationManager.Backward(false, 1);
				}, 2000, null);
			}
			else
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
			}
		}
	}
}
