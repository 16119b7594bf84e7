/*
 * Edits the filter on SubmittedPhotosViewModel (project, sub-project, period and include-forms)
 * and then loads the photos. Each Init* method renders one field from the filter, and each handler
 * changes the filter and then reruns the matching Init* method. Projects and sub-projects are
 * picked on the universal select page after the view model's collection context is set. The period
 * comes back from a calendar page through a callback. The scroll offset is kept in a static
 * property across detach and attach, and cancel behaviour is handed to the base page through two
 * callbacks.
 */
using System;
using System.Threading.Tasks;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.SubmittedPhoto;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Helpers;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Projects
{
	public class SubmittedPhotosChangeFilterPage : BaseCancalablePage, View.IOnAttachStateChangeListener
	{
		private RelativeLayout headerLayout;

		private MidaToFieldCheckView includeFormsSection;

		private MidaToButton loadPhotosButton;

		private MidaToFieldSelectView periodSection;

		private MidaToFieldSelectView projectSection;

		private MidaToStackTableView stackTableView;

		private MidaToFieldSelectView subProjectSection;

		private MidaToTextView txtHeader;

		protected SubmittedPhotosViewModel ViewModel => SubmittedPhotosViewModel.Instance;
		protected SubmittedPhotoFilter PhotosFilter => ViewModel.Filter;

		/// <summary>
		/// Static, so the offset outlives this page instance: it is saved on detach and restored on
		/// the next attach.
		/// </summary>
		public static int ScrollPosition { get; set; }
		public void OnViewAttachedToWindow(View attachedView)
		{
			// Post defers the scroll until after layout, when the content has its height and the
			// offset can take effect.
			attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
		}

		public void OnViewDetachedFromWindow(View detachedView)
		{
			ScrollPosition = detachedView.ScrollY;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.SubmittedPhotosChangeFilter, null);
			// Registers this page so the two callbacks above save and restore the scroll position.
			view.AddOnAttachStateChangeListener(this);
			this.headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			this.txtHeader = view.FindViewById<MidaToTextView>(Resource.Id.txtHeader);
			this.stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
			this.projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
			this.subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);
			this.periodSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.periodSection);
			this.includeFormsSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.includeFormsSection);
			this.loadPhotosButton = view.FindViewById<MidaToButton>(Resource.Id.loadPhotosButton);
			Initialize();

			return view;
		}

		private void Initialize()
		{
			InitHeader();
			InitProjectSection();
			InitSubProjectSection();
			InitPeriodSection();
			InitIncludeFormsSection();

			// The try callback passes false, false and the force callback passes true, true to
			// CancelFilterAsync.
			TryCancelModelCallback = () => Task.FromResult(ViewModel.CancelFilterAsync(false, false));
			ForceCancelModelCallback = () => Task.FromResult(ViewModel.CancelFilterAsync(true, true));
		}

		private void InitIncludeFormsSection()
		{
			includeFormsSection.Value = PhotosFilter.IncludeForms;
		}

		private void InitSubProjectSection()
		{
			// A null sub-project means no restriction and is shown as "All".
			subProjectSection.Value = PhotosFilter.SubProject == null
				? LocalizationManager.Translate("All")
				: PhotosFilter.SubProject.Name;
			subProjectSection.Visibility = RegistrationRules.Instance.SubProject
				? ViewStates.Visible
				: ViewStates.Gone;
			// The erase control is offered only when there is a sub-project to clear.
			subProjectSection.IsErasable = PhotosFilter.SubProject != null;
		}

		private void InitPeriodSection()
		{
			// Both dates are needed to show a range; if either one is missing, the field shows
			// "All".
			periodSection.Value = (PhotosFilter.FromDate.HasValue && PhotosFilter.ToDate.HasValue)
				? $"{TimeHelper.DisplayDateFormat(PhotosFilter.FromDate.Value)} - {TimeHelper.DisplayDateFormat(PhotosFilter.ToDate.Value)}"
				: LocalizationManager.Translate("All");
		}

		private void InitProjectSection()
		{
			projectSection.Value = PhotosFilter.Project == null
				? LocalizationManager.Translate("All")
				: PhotosFilter.Project.Name;
		}

		private void InitHeader()
		{

		}

		protected override void AssignEvents()
		{
			projectSection.RowClicked += ProjectSection_Click;
			subProjectSection.RowClicked += SubProjectSection_Click;
			subProjectSection.EraseClicked += OnEraseSubProject_Click;
			periodSection.RowClicked += PeriodSection_Click;
			includeFormsSection.ValueChanged += IncludeFormsSection_ValueChanged;
			loadPhotosButton.Click += loadPhotosButtonClick;
		}

		protected override void UnassignEvents()
		{
			projectSection.RowClicked -= ProjectSection_Click;
			subProjectSection.RowClicked -= SubProjectSection_Click;
			subProjectSection.EraseClicked -= OnEraseSubProject_Click;
			periodSection.RowClicked -= PeriodSection_Click;
			includeFormsSection.ValueChanged -= IncludeFormsSection_ValueChanged;
			loadPhotosButton.Click -= loadPhotosButtonClick;
		}

		private void OnEraseSubProject_Click(object sender, EventArgs e)
		{
			// Rerunning the init sets the text back to "All" and removes the erase control.
			PhotosFilter.SubProject = null;
			InitSubProjectSection();
		}

		private void PeriodSection_Click(object sender, EventArgs e)
		{
			// The calendar page returns both ends together; they are stored and the field is
			// rendered again.
			ResultPeriodCallback resultPeriodCallback = (from, to) =>
			{
				PhotosFilter.FromDate = from;
				PhotosFilter.ToDate = to;
				InitPeriodSection();
			};

			// With no period set, the calendar opens on today's date.
			DateTime fromDate = PhotosFilter.FromDate.HasValue ? PhotosFilter.FromDate.Value : DateTime.Now;
			DateTime toDate = PhotosFilter.FromDate.HasValue ? PhotosFilter.ToDate.Value : DateTime.Now;
			NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(fromDate, toDate, resultPeriodCallback);
		}

		private void SubProjectSection_Click(object sender, EventArgs e)
		{
			UniversalSelectPage(PhotosFilter.SubProject != null ? PhotosFilter.SubProject.Id : -1, SubmitedPhotoCollectionContext.SubProjects, NotificationType.SelectSubProject);
		}

		private void IncludeFormsSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			PhotosFilter.IncludeForms = e.IsChecked;
		}

		private async void loadPhotosButtonClick(object sender, EventArgs e)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			var task = await ViewModel.GetSubmittedPhotosAsync(true);
			// Any status other than OK or GatewayTimeout shows an alert and keeps the user on the
			// filter page. Those two statuses close the progress message and navigate backward.
			if (task.StatusCode != System.Net.HttpStatusCode.OK && task.StatusCode != System.Net.HttpStatusCode.GatewayTimeout)
			{
				ProgressManager.End();
				AlertManager.Show(task.Title, task.Error, LocalizationManager.Translate("Ok"));

				return;
			}
			ProgressManager.End();

			NavigationManager.Backward(false, 1);
		}

		#region Section events

		/// <summary>
		/// -1 is passed when the filter has no project, so the adapter marks no row.
		/// </summary>
		protected void ProjectSection_Click(object sender, EventArgs e)
		{
			UniversalSelectPage(PhotosFilter.Project != null ? PhotosFilter.Project.Id : -1, SubmitedPhotoCollectionContext.Projects, NotificationType.SelectProject);
		}

		#endregion

		#region Callbacks
		/// <summary>
		/// Works like the staff page's select flow but with SubmitedPhotoCollectionContext. Its
		/// refresh callback returns the collection without checking the refresh status.
		/// </summary>
		protected void UniversalSelectPage(
			int id,
			SubmitedPhotoCollectionContext collectionContext,
			NotificationType notificationType = NotificationType.None)
		{
			if (collectionContext != SubmitedPhotoCollectionContext.None)
			{
				ViewModel.CollectionContext = collectionContext;
			}

			if (notificationType != NotificationType.None)
			{
				ViewModel.CurrentNotificationType = notificationType;
			}

			// The select page reports a position, and the view model resolves it within the
			// current collection context.
			Action<int> selectedCallback = position =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
			};

			SearchTermCallback changeSearchTerm = searchTerm =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;

				return ViewModel.ContextAwareCollection;
			};

			RefreshCallback refreshTask = async () =>
			{
				await ViewModel.RefreshContextAwareCollectionAsync();
				return ViewModel.ContextAwareCollection;
			};

			// SelectedId makes the adapter highlight the filter's current choice by id.
			var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.SelectItemSD)
			{
				SelectedId = id
			};

			NavigationManager.ForwardToUniversalSelectPage(selectedCallback, adapter, changeSearchTerm, refreshTask, null, ViewModel, null);
		}
		#endregion
	}
}
