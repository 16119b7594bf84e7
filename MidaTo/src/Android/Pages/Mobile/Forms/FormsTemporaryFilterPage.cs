/*
 * Edits the temporary forms filter that FormsViewModel keeps in TempFilter. Each row shows the
 * filter's current value. Its handler either writes straight into the filter (search text,
 * submitted-by-me switch) or opens a calendar or selection page whose callbacks write the choice
 * back to the view model. The Load button asks the view model for temporary forms and goes back on
 * success. Cancelling is routed to CancelTempFilterAsync through the two callbacks set in
 * Initialize. Filter is read from the singleton on each access, so edits live on the view model,
 * not on the page.
 */
using System;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Forms
{
	public class FormsTemporaryFilterPage : BaseCancalablePage, View.IOnAttachStateChangeListener
	{
		RelativeLayout headerLayout;
		MidaToTextView txtHeader, noteTextView;
		MidaToStackTableView stackTableView;
		MidaToFieldSelectView categorySection, periodSection;
		MidaToFieldCheckView submittedByMeSection;
		MidaToEditText searchEditText;
		FrameLayout clearSearchButton;
		MidaToButton btnLoadForms;

		/// <summary>
		/// Static, so the saved offset is shared by every instance of this page and outlives any
		/// single view.
		/// </summary>
		public static int ScrollPosition { get; set; }
		protected FormsViewModel ViewModel => FormsViewModel.Instance;
		protected FormsFilter Filter => ViewModel.TempFilter;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.FormsFilterLayout, null);


			headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			noteTextView = view.FindViewById<MidaToTextView>(Resource.Id.noteTextView);
			txtHeader = view.FindViewById<MidaToTextView>(Resource.Id.txtHeader);
			stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
			categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);
			periodSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.periodSection);
			submittedByMeSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.submittedByMeSection);
			btnLoadForms = view.FindViewById<MidaToButton>(Resource.Id.btnLoadForms);
			searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.btnSearch);
			clearSearchButton = view.FindViewById<FrameLayout>(Resource.Id.clearSearchBtn);

			Initialize();

			return view;
		}

		void Initialize()
		{
			InitHeader();
			InitNoteSection();
			InitCategorySection();
			InitPeriodSection();
			InitSubmittedByMeSection();
			searchEditText.Text = Filter.SearchTerm;
			// The clear button is visible only when a search term exists; for example, a null or
			// empty term gives Gone.
			clearSearchButton.Visibility = string.IsNullOrEmpty(Filter.SearchTerm) ? ViewStates.Gone : ViewStates.Visible;
			// Two cancel actions for the base page: the try variant passes (false, false) to
			// CancelTempFilterAsync and the force variant passes (true, true).
			TryCancelModelCallback = () => ViewModel.CancelTempFilterAsync(false, false);
			ForceCancelModelCallback = () => ViewModel.CancelTempFilterAsync(true, true);
		}

		void InitNoteSection()
		{
			// The note is visible only when all three hold: project mode, the SubProject
			// registration rule, and a current form type of Temp.
			noteTextView.Visibility = (ViewModel.Mode == FormsMode.ProjectMode && RegistrationRules.Instance.SubProject && ViewModel.CurrentFormType == FormType.Temp) ? ViewStates.Visible : ViewStates.Gone;
		}

		void InitCategorySection()
		{
			// A null category shows the translated "All"; otherwise the category's name is shown.
			categorySection.Value = Filter.Category == null ? LocalizationManager.Translate("All") : Filter.Category.Name;
		}

		void InitPeriodSection()
		{
			// A range is shown only when both dates are set; if either one is missing, the row
			// shows "All", even when the other has a value.
			periodSection.Value = !Filter.StartDate.HasValue || !Filter.EndDate.HasValue ? LocalizationManager.Translate("All") : $"{TimeHelper.DisplayDateFormat(Filter.StartDate.Value)} - {TimeHelper.DisplayDateFormat(Filter.EndDate.Value)}";
		}

		void InitSubmittedByMeSection()
		{
			submittedByMeSection.Value = Filter.ByCurrentUser;
		}

		void InitHeader()
		{
		}

		public void OnViewAttachedToWindow(View attachedView)
		{
			// Posted to the view's queue so the scroll runs after layout, when the content height
			// is known.
			attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
		}

		public void OnViewDetachedFromWindow(View detachedView)
		{
			// Saves the vertical offset for the next attach.
			ScrollPosition = detachedView.ScrollY;
		}

		protected override void AssignEvents()
		{
			categorySection.RowClicked += CategorySection_Click;
			periodSection.RowClicked += PeriodSection_Click;
			submittedByMeSection.ValueChanged += SubmittedByMeSectionOnValueChanged;
			searchEditText.TextChanged += SearchEditText_TextChanged;
			btnLoadForms.Click += BtnLoadForms_Click;
			clearSearchButton.Click += ClearSearchBtn_Click;
		}

		protected override void UnassignEvents()
		{
			categorySection.RowClicked -= CategorySection_Click;
			periodSection.RowClicked -= PeriodSection_Click;
			submittedByMeSection.ValueChanged -= SubmittedByMeSectionOnValueChanged;
			searchEditText.TextChanged -= SearchEditText_TextChanged;
			clearSearchButton.Click -= ClearSearchBtn_Click;
			btnLoadForms.Click -= BtnLoadForms_Click;
		}

		private void SearchEditText_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Visibility follows the event text, while the filter takes the edit box's current
			// text.
			clearSearchButton.Visibility = string.IsNullOrEmpty(e?.Text.ToString()) ? ViewStates.Gone : ViewStates.Visible;
			Filter.SearchTerm = searchEditText.Text;
		}

		private void ClearSearchBtn_Click(object sender, EventArgs e)
		{
			// Setting the text fires TextChanged, which hides this button and stores the empty
			// term in the filter.
			searchEditText.Text = string.Empty;
		}

		void PeriodSection_Click(object sender, EventArgs e)
		{
			var resultPeriodCallback = new ResultPeriodCallback((from, to) =>
			{
				Filter.StartDate = from;
				Filter.EndDate = to;
				// The callback writes both dates and then redraws the row with the new range.
				InitPeriodSection();
			});
			var fromDefaulDate = Filter.StartDate ?? DateTime.Now;
			// Unset dates open the calendar on today; the filter itself stays unchanged until the
			// callback runs.
			var toDefaulDate = Filter.EndDate ?? DateTime.Now;
			NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(fromDefaulDate, toDefaulDate, resultPeriodCallback);
		}

		void CategorySection_Click(object sender, EventArgs e)
		{
			ViewModel.CollectionContext = FormsCollectionContext.TempFilterCategory;
			// The context is set just above and None is passed, so UniversalSelectPage leaves it
			// unchanged; -1 is passed as the selected id when no category is set.
			UniversalSelectPage(Filter.Category?.Id ?? -1, FormsCollectionContext.None, NotificationType.None);
		}

		private void SubmittedByMeSectionOnValueChanged(object sender, CheckBox.CheckedChangeEventArgs checkedChangeEventArgs)
		{
			Filter.ByCurrentUser = checkedChangeEventArgs.IsChecked;
		}

		private async void BtnLoadForms_Click(object sender, EventArgs e)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			var result = await ViewModel.GetTemporaryFormsAsync(true);
			// OK and NotAcceptable both count as success: the spinner closes and the page goes
			// back. Any other status shows an alert and keeps the page open.
			if (!(result.StatusCode == System.Net.HttpStatusCode.OK || result.StatusCode == System.Net.HttpStatusCode.NotAcceptable))
			{
				ProgressManager.End();
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}
			ProgressManager.End();
			NavigationManager.Backward();
		}

		/// <summary>
		/// Opens the shared selection page over ViewModel.ContextAwareCollection. Context and
		/// notification type are overwritten only when not None, so callers can set them
		/// beforehand. The callbacks write the picked position to ContextAwareSelectedIndex, filter
		/// by setting ContextAwareSearchTerm, and refresh through the view model.
		/// </summary>
		protected void UniversalSelectPage(int id, FormsCollectionContext collectionContext = FormsCollectionContext.None, NotificationType notificationType = NotificationType.None)
		{
			if (collectionContext != FormsCollectionContext.None)
			{
				ViewModel.CollectionContext = collectionContext;
			}
			if (notificationType != NotificationType.None)
			{
				ViewModel.CurrentNotificationType = notificationType;
			}
			var resultCallback = new Action<int>(position =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
			});
			var searchTermCallback = new SearchTermCallback(searchTerm =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			});
			var refreshCallback = new RefreshCallback(async () =>
			{
				var result = await ViewModel.RefreshContextAwareCollectionAsync();
				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				}
				// The collection is returned even after a failed refresh, so the select page still
				// has rows to show.
				return ViewModel.ContextAwareCollection;
			});
			var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelect)
			{
				SelectedId = id
			};
			NavigationManager.ForwardToUniversalSelectPage(resultCallback, adapter, searchTermCallback, refreshCallback, null, ViewModel);
		}
	}
}
