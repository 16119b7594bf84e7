/*
 * Lets the user choose a project, and a sub-project when the SubProject registration rule is on,
 * before loading an emergency staff report. Every field is read from the shared StaffViewModel
 * singleton. Picking goes through the universal select page: CollectionContext and
 * CurrentNotificationType are set on the view model first, and the page then writes back through
 * its context-aware properties. The report button is enabled only when a current project exists;
 * pressing it loads the staff list behind a progress message and then moves on to
 * EmergencyReportPage.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Shared;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;
using System;
using AndroidX.Fragment.App;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using Object = Java.Lang.Object;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Projects
{
	public class EmergencyProjectSelectPage : BasePage
	{
		private MidaToTextView titleTextView;
		private MidaToFieldSelectView projectSection;
		private MidaToFieldSelectView subProjectSection;
		private MidaToButton getReportButton;

		/// <summary>
		/// Expression-bodied, so each access reads the current singleton and sees selections made
		/// on other pages.
		/// </summary>
		private StaffViewModel viewModel => StaffViewModel.Instance;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.EmergencyProjectSelect, null);

			this.titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
			this.projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
			this.subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);
			this.getReportButton = view.FindViewById<MidaToButton>(Resource.Id.getReportButton);


			// Must run after the FindViewById lookups, because each section method writes to those
			// fields.
			Initialize();
			return view;
		}

		private void Initialize()
		{
			TitleSection();
			ProjectSection(); 
			SubprojectSection();
			GetReportButtonSection();
		}

		protected override void AssignEvents()
		{
			projectSection.RowClicked += ProjectSection_Click;
			subProjectSection.RowClicked += SubProjectSection_Click;
			getReportButton.Click += GetReportButtonOnClick;
		}

		protected override void UnassignEvents()
		{
			projectSection.RowClicked -= ProjectSection_Click;
			subProjectSection.RowClicked -= SubProjectSection_Click;
			getReportButton.Click -= GetReportButtonOnClick;

		}

		private void TitleSection()
		{
			// When the SubProject rule is on, the title joins the two translated strings with " /
			// " and lowercases the second one.
			titleTextView.Text = RegistrationRules.Instance.SubProject ? $"{LocalizationManager.Translate("SelectProject")} / {LocalizationManager.Translate("SubProject").ToLower()}" : LocalizationManager.Translate("SelectProject");
		}

		private void ProjectSection()
		{
			// The hint shows the current project's name or the "Select" prompt, and Value stays
			// null when no project is chosen.
			projectSection.ValueHint = viewModel.CurrentProject != null ? viewModel.CurrentProject.Name : LocalizationManager.Translate("Select");
			projectSection.Value = viewModel.CurrentProject?.Name;
		}

		private void SubprojectSection()
		{
			// With the rule off, the row is hidden and left unconfigured.
			if (!RegistrationRules.Instance.SubProject)
			{
				subProjectSection.Visibility = ViewStates.Gone;
				return;
			}

			// The hint is chosen in order: with no project, "SelectProjectFirst"; with a project
			// that has no sub-projects, "None"; otherwise empty, so the Value shows on its own.
			subProjectSection.ValueHint = viewModel.CurrentProject == null ? LocalizationManager.Translate("SelectProjectFirst") : !viewModel.CurrentProject.HasSubProjects ? LocalizationManager.Translate("None") : string.Empty;
			subProjectSection.Value = viewModel.CurrentSubProject?.Name;
			subProjectSection.IsErasable = false;
		}

		private void GetReportButtonSection()
		{
			// The enabled state is computed when Initialize runs from OnCreateView.
			getReportButton.Enabled = viewModel.CurrentProject != null;
		}

		#region Section events

		protected void ProjectSection_Click(object sender, EventArgs e)
		{
			// -1 is passed when nothing is selected, so the adapter marks no row as chosen.
			UniversalSelectPage(viewModel.CurrentProject != null ? viewModel.CurrentProject.Id : -1, CollectionContext.Projects, NotificationType.SelectProject);
		}

		protected void SubProjectSection_Click(object sender, EventArgs e)
		{
			// A tap is ignored unless a project is chosen and it has sub-projects, which matches
			// the hint shown for those cases.
			if (viewModel.CurrentProject != null && viewModel.CurrentProject.HasSubProjects)
			{
				UniversalSelectPage(viewModel.CurrentSubProject != null ? viewModel.CurrentSubProject.Id : -1, CollectionContext.SubProjects, NotificationType.SelectSubProject);
			}
		}

		private async void GetReportButtonOnClick(object sender, EventArgs eventArgs)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			await viewModel.GetStuffListAsync();
			ProgressManager.End();

			NavigationManager.Forward(typeof(EmergencyReportPage));
		}


		#endregion

		#region Callbacks
		/// <summary>
		/// Setting CollectionContext first is what makes the ContextAware* properties refer to
		/// projects or to sub-projects. Passing None leaves the previous context and notification
		/// type in place.
		/// </summary>
		protected void UniversalSelectPage(int id, CollectionContext collectionContext = CollectionContext.None, NotificationType notificationType = NotificationType.None)
		{
			if (collectionContext != CollectionContext.None)
			{
				viewModel.CollectionContext = collectionContext;
			}

			if (notificationType != NotificationType.None)
			{
				viewModel.CurrentNotificationType = notificationType;
			}

			Action<int> selectedCallback = position =>
			{
				viewModel.ContextAwareSelectedIndex = position;
			};

			// Stores the new term, then returns the collection read again, so the select page
			// shows the filtered list.
			SearchTermCallback changeSearchTerm = (searchTerm) =>
			{
				viewModel.ContextAwareSearchTerm = searchTerm;

				return viewModel.ContextAwareCollection;
			};

			// On a non-OK refresh an alert is shown, but the current collection is still returned
			// to the select page.
			RefreshCallback refreshTask = async () =>
			{
				var task = await viewModel.RefreshContextAwareCollectionAsync();
				if (task.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(task.Title, task.Error, LocalizationManager.Translate("Ok"));
				}

				return viewModel.ContextAwareCollection;
			};

			// SelectedId lets the adapter highlight the current choice by id and not by position.
			UniversalSelectAdapter adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.SelectItemSD)
			{
				SelectedId = id
			};

			NavigationManager.ForwardToUniversalSelectPage(selectedCallback, adapter, changeSearchTerm, refreshTask, null, viewModel, null);
		}
		#endregion
	}


}
