using System;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Mobile.CompetenceOverview
{
	/// <summary>
	/// Read-only detail view of the competence held as CurrentItem on the CompetenceViewModel
	/// singleton; the overview sets that item before it opens this page.
	/// </summary>
	public class CompetenceDetailsPage : BasePage
	{
		#region Controls

		private MidaToTextView NameTextView;

		private MidaToFieldSelectView CategorySection;
		private MidaToFieldSelectView CompletionDateSection;
		private MidaToFieldSelectView ExpiryDateSection;
		private MidaToFieldSelectView CommentSection;

		#endregion

		#region Properties

		private CompetenceViewModel viewModel => CompetenceViewModel.Instance;

		private Competence source => viewModel.CurrentItem;

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.CompetenceDetailsLayout, null);

			NameTextView = view.FindViewById<MidaToTextView>(Resource.Id.NameTextView);
			CategorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsCategoryFieldSelectView);
			CompletionDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsCompletionDateFieldSelectView);
			ExpiryDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsExpiryDateFieldSelectView);
			CommentSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompetenceDetailsCommentFieldSelectView);

			Initialize();

			return view;
		}

		private void Initialize()
		{
			NameTextView.Text = source.Name;

			CategorySection.Value = !string.IsNullOrWhiteSpace(source.CategoryName) ? source.CategoryName : LocalizationManager.Translate("None");
			CategorySection.Enabled = false;

			CompletionDateSection.Value = DateText(source.CompletionDate);
			CompletionDateSection.Enabled = false;

			ExpiryDateSection.Value = DateText(source.ExpiryDate);
			ExpiryDateSection.Enabled = false;

			CommentSection.Value = !string.IsNullOrWhiteSpace(source.Comment) ? source.Comment : LocalizationManager.Translate("None");
			CommentSection.Enabled = false;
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
		}

		protected override void UnassignEvents()
		{
		}
	}
}
