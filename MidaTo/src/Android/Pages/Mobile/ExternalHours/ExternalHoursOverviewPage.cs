/*
 * Shows the external hour registrations awaiting approval, lets the user tick rows one at a time
 * or all at once, and forwards to the summary page to collect a signature. The page keeps no
 * selection state of its own; it reads the filter, the list and the selection from the shared
 * ExternalHoursViewModel singleton and mirrors them into views. OnCreateView binds the views and
 * calls Initialize, which fills the texts and creates the adapter. AssignEvents subscribes to that
 * adapter, so it has to run after OnCreateView. Every selection change ends by reading the count
 * and AllChecked back from the view model, so the views follow the model rather than the click.
 */
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.ViewModels;
using System;
using System.Threading.Tasks;
using MidaTo.Android.Adapters.ExternalHours;

namespace MidaTo.Android.Pages.Mobile.ExternalHours
{
    public class ExternalHoursOverviewPage : BaseCancalablePage
    {
        public static int PageNavigationId = 108;

        private LinearLayout getSignatureView;
        private LinearLayout filterView;
        private LinearLayout selectAllCheckView;

        private MidaToTextView getSignTextView;
        private MidaToTextView selectionCountTextView;
        private MidaToTextView TxtHeader;
        private MidaToTextView dateRangeTextView;
        private MidaToTextView projectTextView;
        private MidaToTextView subProjectTextView;
        private MidaToCheckBox selectAllCheckBox;

        private ListView ListView;
        private ExternalHoursOverviewAdapter adapter;
        
        /// <summary>
        /// Reads the singleton on each access, so this page and ExternalHoursThankYouPage work on
        /// the same filter, list and selection.
        /// </summary>
        private ExternalHoursViewModel ViewModel { get { return ExternalHoursViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.external_hours_overview, null);

            getSignatureView = view.FindViewById<LinearLayout>(Resource.Id.get_signature_view);
            filterView = view.FindViewById<LinearLayout>(Resource.Id.filter_view);
            selectAllCheckView = view.FindViewById<LinearLayout>(Resource.Id.select_all_check_view);

            ListView = view.FindViewById<ListView>(Resource.Id.list_view);

            getSignTextView = view.FindViewById<MidaToTextView>(Resource.Id.get_sign_text_view);

            selectionCountTextView = view.FindViewById<MidaToTextView>(Resource.Id.selection_count_text_view);
            TxtHeader = view.FindViewById<MidaToTextView>(Resource.Id.txt_header);
            dateRangeTextView = view.FindViewById<MidaToTextView>(Resource.Id.date_range_text_view);
            projectTextView = view.FindViewById<MidaToTextView>(Resource.Id.project_text_view);
            subProjectTextView = view.FindViewById<MidaToTextView>(Resource.Id.sub_project_text_view);
            selectAllCheckBox = view.FindViewById<MidaToCheckBox>(Resource.Id.select_all_check_box);
            // Touch on the box itself is turned off. Its state changes only in the select-all row
            // click handler and when it is re-synced from AllChecked.
            selectAllCheckBox.TouchEnabled = false;

            Initialize();

            return view;
        }

        private void Initialize()
        {
            TxtHeader.Text = LocalizationManager.Translate("ExternalApprovalOfHours");
            // UpdateFilterSection runs after these two and rewrites the same project and
            // subproject text views, so its wording is what ends up displayed.
            UpdateProjectSection();
            UpdateSubProjectSection();
            UpdateFilterSection();
            

            getSignTextView.Text = LocalizationManager.Translate("GetSignature");
            // Restores the signature bar and the select-all state from any selection the view
            // model already holds.
            UpdateSelectionCount(ViewModel.CurrentItem.SelectedWHRegistrations.Count);
            selectAllCheckBox.Checked = ViewModel.AllChecked;

            // The adapter is built once here. The selection handlers refresh it with
            // NotifyDataSetChanged instead of recreating it.
            adapter = new ExternalHoursOverviewAdapter(Activity, ViewModel.OverviewList, ViewModel.Filter.ElevatedUser, Resource.Layout.external_hours_overview_row);
            ListView.Adapter = adapter;

            // On cancel the selection is cleared and an already completed task with status OK is
            // returned.
            TryCancelModelCallback = () =>
            {
                ViewModel.ClearSelection();

                return Task.FromResult(new Shared.Models.Results.BaseResult()
                {
                    StatusCode = System.Net.HttpStatusCode.OK
                });
            };
        }
        
        private void UpdateFilterSection()
        {
            ExternalHourFilter filter = ViewModel.Filter;

            DateTime from = filter.From, to = filter.To;
            // Day and month are zero-padded to two digits and the year to four. For example, day 5
            // of month 7 renders as 05.07 followed by the year, and the To date is formatted the
            // same way.
            dateRangeTextView.Text = string.Format("{0:00}.{1:00}.{2:0000} - {3:00}.{4:00}.{5:0000}", from.Day, from.Month, from.Year, to.Day, to.Month, to.Year);
            projectTextView.Text = filter.Project == null ? LocalizationManager.Translate("NoProjectSelectedLower") : filter.Project.Name;
            subProjectTextView.Visibility = filter.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;

            // With no project, the subproject line shows a parenthesized not-selected hint. For a
            // Project-type project it shows the subproject name, or that hint when none is chosen
            // or its Id is -1, and "no subprojects available" when CurrentSubprojects is empty.
            // Any other project type also shows "no subprojects available".
            if (filter.Project != null)
            {
                if (filter.Project.ProjectType == Shared.Models.ProjectBaseType.Project)
                {
                    if (ViewModel.CurrentSubprojects.Count > 0)
                        subProjectTextView.Text = filter.SubProject == null || filter.SubProject.Id == -1 ? string.Format("({0})", LocalizationManager.Translate("NoSubprojectSelectedLower")) : filter.SubProject.Name;
                    else
                        subProjectTextView.Text = LocalizationManager.Translate("NoSubprojectsAvailable");
                }
                else
                    subProjectTextView.Text = LocalizationManager.Translate("NoSubprojectsAvailable");
            }
            else
                subProjectTextView.Text = string.Format("({0})", LocalizationManager.Translate("NoSubprojectSelectedLower"));
        }

        private void UpdateProjectSection()
        {
            projectTextView.Text = ViewModel.Filter.Project == null ? LocalizationManager.Translate("Select") : ViewModel.Filter.Project.Name;
        }

        private void UpdateSubProjectSection()
        {
            subProjectTextView.Visibility = ViewModel.Filter.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;
            subProjectTextView.Text = ViewModel.Filter.SubProject == null ? LocalizationManager.Translate("Select") : ViewModel.Filter.SubProject.Name;
        }

        /// <summary>
        /// A positive count shows the signature bar and formats the count into the translated text.
        /// Zero or less only hides the bar and leaves the old count text in place.
        /// </summary>
        private void UpdateSelectionCount(int count)
        {
            if (count > 0)
            {
                getSignatureView.Visibility = ViewStates.Visible;
                selectionCountTextView.Text = string.Format(LocalizationManager.Translate("CountSelected"), count);
            }
            else
                getSignatureView.Visibility = ViewStates.Gone;
        }

        private void GetSignatureView_Click(object sender, EventArgs e)
        {
            // Navigation happens only with at least one selected registration, the same rule that
            // controls whether the bar is visible. The summary and the info text are computed on
            // the view model before forwarding.
            if (ViewModel.CurrentItem.SelectedWHRegistrations.Count > 0)
            {
                ViewModel.CurrentItem.ComputeSummary();
                ViewModel.ComputeInfoText();
                NavigationManager.Forward(typeof(ExternalHoursOverviewSummaryPage));
            }
        }

        private void FilterView_Click(object sender, EventArgs e)
        {
            NavigationManager.Forward(typeof(ExternalHoursOverviewFilterPage));
        }

        private void SelectAllCheckView_Click(object sender, EventArgs e)
        {
            // The box is toggled first only to choose a direction. When checked, int.MaxValue is
            // passed to ChangeItemSelection in place of a row index; when unchecked, int.MinValue
            // is passed. Afterwards the box is reset from AllChecked so it shows what the view
            // model actually did.
            selectAllCheckBox.Checked = !selectAllCheckBox.Checked;
            int position = selectAllCheckBox.Checked ? int.MaxValue : int.MinValue;
            ViewModel.ChangeItemSelection(position);
            adapter.NotifyDataSetChanged();
            UpdateSelectionCount(ViewModel.CurrentItem.SelectedWHRegistrations.Count);
            selectAllCheckBox.Checked = ViewModel.AllChecked;
        }
        
        private void Adapter_ItemClicked(int position)
        {
            // The position is the row index reported by the adapter. After the toggle, both
            // select-all and the signature bar are derived again from the view model.
            ViewModel.ChangeItemSelection(position);
            adapter.NotifyDataSetChanged();
            selectAllCheckBox.Checked = ViewModel.AllChecked;
            UpdateSelectionCount(ViewModel.CurrentItem.SelectedWHRegistrations.Count);
        }

        private void Adapter_CommentClicked(int position)
        {
            // The position indexes OverviewList, the same list handed to the adapter, so each row
            // maps to its own comment.
            ToasterManager.Show(ToasterType.None, ViewModel.OverviewList[position].Comment, null,0,LocalizationManager.Translate("Comments"));
        }

        protected override void AssignEvents()
        {
            // These subscriptions rely on the adapter that Initialize created in OnCreateView.
            // UnassignEvents removes exactly the same five handlers.
            filterView.Click += FilterView_Click;
            selectAllCheckView.Click += SelectAllCheckView_Click;
            getSignatureView.Click += GetSignatureView_Click;

            adapter.ItemClicked += Adapter_ItemClicked;
            adapter.CommentClicked += Adapter_CommentClicked;
        }

        protected override void UnassignEvents()
        {
            filterView.Click -= FilterView_Click;
            selectAllCheckView.Click -= SelectAllCheckView_Click;
            getSignatureView.Click -= GetSignatureView_Click;

            adapter.ItemClicked -= Adapter_ItemClicked;
            adapter.CommentClicked -= Adapter_CommentClicked;
        }
    }
}
