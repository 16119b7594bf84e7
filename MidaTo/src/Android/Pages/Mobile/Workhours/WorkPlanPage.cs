/*
 * Shows the user's work plan as a pull-to-refresh list and opens a detail popup for an entry when
 * it has more to show. OnCreateView finds the views, and Initialize binds a ListAdapter directly
 * to the view model's WorkPlanCollection, so rows show whatever that collection holds. A row tap
 * goes from ItemViewHolder through the adapter's OnClickEvent to Item_Click, which loads the
 * entry, its project and its sub-project through the singleton WorkHoursViewModel before filling
 * WorkPlanInfoPopup. Reload detaches the handlers and fetches the plan again; on success it builds
 * a new adapter and popup before reattaching the handlers. AssignEvents and UnassignEvents use the
 * adapter, so they need Initialize to have run first.
 */
using System;

using global::Android.Content;
using global::Android.Runtime;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.ViewModels;
using XamSvg;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Workhours
{
    public class WorkPlanPage : BasePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Replaced by every Initialize call, so the event handlers have to move with it (see
        /// Reload).
        /// </summary>
        private ListAdapter adapter;

        private MidaToTextView headerTextView;
        private RecyclerView entriesListView;
        private SwipeRefreshLayout swipeRefreshLayout;

        private WorkPlanInfoPopup infoPopup;

        /// <summary>
        /// Each access returns WorkHoursViewModel.Instance, so the list, the current work plan and
        /// its related resources all come from that one shared object.
        /// </summary>
        private WorkHoursViewModel ViewModel => WorkHoursViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.workhours_WorkPlanPage, null);
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanPage_HeradeTxt);
            entriesListView = view.FindViewById<RecyclerView>(Resource.Id.workHoursWorkPlanPage_ValuesList);
            var entriesListViewLLM = new LinearLayoutManager(Activity);
            entriesListView.SetLayoutManager(entriesListViewLLM);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.workHoursWorkPlanPage_RefreshLayout);

            Initialize();

            return view;
        }

        /// <summary>
        /// Creates the adapter over the view model's collection and a fresh info popup. It runs
        /// once from OnCreateView and again after each successful Reload, which replaces both
        /// objects.
        /// </summary>
        private void Initialize()
        {
            adapter = new ListAdapter(ViewModel.WorkPlanCollection);
            entriesListView.SetAdapter(adapter);
            infoPopup = new WorkPlanInfoPopup(Activity);
        }

        /// <summary>
        /// Subscribes the row-tap and pull-to-refresh handlers; adapter must already exist.
        /// </summary>
        protected override void AssignEvents()
        {
            adapter.OnClickEvent += Item_Click;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
        }

        /// <summary>
        /// Must unsubscribe from the same adapter instance AssignEvents used; if Initialize ran in
        /// between, the old adapter would keep its handler.
        /// </summary>
        protected override void UnassignEvents()
        {
            adapter.OnClickEvent -= Item_Click;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
        }

        /// <summary>
        /// Starts Reload without awaiting it; Reload itself stops the spinner.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            Reload();
        }

        #region IOnAttachStateChangeListener implementation

        public void OnViewAttachedToWindow(View attachedView)
        {
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
        }

        #endregion

        #region List handdlers

        /// <summary>
        /// Opens the detail popup for a tapped entry in stages, so each network call is made only
        /// while there may still be something to show.
        /// </summary>
        private async void Item_Click(Shared.Models.WorkHours.WorkhourItemCompact model)
        {
            // Cheap first check on the compact item: an entry with no related resources, no
            // comment and no project has no details, so nothing is loaded.
            if (
                !model.HasRelatedResources 
                && string.IsNullOrEmpty(model.Comment)
                && model.Project == null)
            {
                return;
            }

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // The check below reads CurrentWorkPlanRelatedResources after this call, so it must
            // describe this entry.
            var result = await ViewModel.SetCurrentWorkPlanAsync(model.Id);

            // Any non-OK status ends the progress indicator and shows the result's own title and
            // error.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            // Second check with the loaded data: HasRelatedResources can be true while both the
            // user and machine lists are empty, and then no popup is shown.
            if (string.IsNullOrEmpty(model.Comment) && 
                ViewModel.CurrentWorkPlanRelatedResources.Users.Count == 0 && 
                ViewModel.CurrentWorkPlanRelatedResources.Machines.Count == 0 && 
                model.Project == null)
            {
                ProgressManager.End();
                return;
            }

            Shared.Models.Projects.FullProject project = null;
            Shared.Models.SubProjects.FullSubProject subproject = null;

            // Project and sub-project are optional for the popup: a failed lookup leaves them null
            // instead of aborting.
            if (model.Project != null)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var projectResult = await ViewModel.GetProjectByIdAsync(model.Project.Id);
                if(projectResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    project = projectResult.Project;
                }

                // A sub-project is looked up only inside the project branch, so with no project it
                // stays null even if model.SubProject is set.
                if (model.SubProject != null)
                {
                    var subProjectResult = await ViewModel.GetSubProjectByIdAsync(model.SubProject.Id);

                    if(subProjectResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        subproject = subProjectResult.FullSubProject;
                    }
                }
            }

            // Every path that reaches the popup ends the progress indicator first, as do both
            // early returns after it started.
            ProgressManager.End();
            infoPopup.SetData(model, ViewModel, project, subproject);
            infoPopup.Show();
        }

        /// <summary>
        /// Holds one row's views, found once per inflated row, and turns a row tap into a position
        /// callback.
        /// </summary>
        class ItemViewHolder : RecyclerView.ViewHolder
        {
            public readonly global::Android.Widget.RelativeLayout ItemContainer;
			public readonly MidaToTextView DateTextView;
			public readonly MidaToTextView HoursTextView;
            public readonly MidaToTextView TxtCommentValue;
            public readonly MidaToTextView TxtProjectNameValue;
            public readonly MidaToTextView TxtSubProjectNameValue;

			public readonly SvgImageView icArrowRight;

			/// <summary>
			/// Constructor for the runtime to wrap an existing Java object; it leaves every view
			/// field null.
			/// </summary>
			public ItemViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{

			}

            public ItemViewHolder(View itemView, Action<int> onClick) : base(itemView)
            {
                ItemContainer = itemView.FindViewById<global::Android.Widget.RelativeLayout>(Resource.Id.workHoursWorkPlanRow_Container);
				DateTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanRow_Date);
				HoursTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanRow_Hours);
				TxtProjectNameValue = itemView.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanRow_ProjectName);
				TxtSubProjectNameValue = itemView.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanRow_SubProjectName);
				TxtCommentValue = itemView.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanRow_Comment);
				icArrowRight = itemView.FindViewById<SvgImageView>(Resource.Id.searchItemPage_Icon);

				// AdapterPosition is read at tap time, not at creation, so a recycled holder
				// reports the row it currently shows.
				itemView.Click += (sender, args) => onClick(AdapterPosition);
			}
        }

        /// <summary>
        /// Binds the shared collection to rows and turns tap positions back into items for
        /// OnClickEvent.
        /// </summary>
        class ListAdapter : RecyclerView.Adapter
        {
            private readonly System.Collections.ObjectModel.ObservableCollection<Shared.Models.WorkHours.WorkhourItemCompact> _list;

            public ListAdapter(System.Collections.ObjectModel.ObservableCollection<Shared.Models.WorkHours.WorkhourItemCompact> list)
            {
                // Keeps a reference to the caller's collection, so ItemCount and binding follow
                // its current contents.
                _list = list;
            }

            public override int ItemCount => _list.Count;

            public event Action<Shared.Models.WorkHours.WorkhourItemCompact> OnClickEvent;

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var item = _list[position];

                // The cast assumes every holder came from OnCreateViewHolder below.
                var itemViewHolder = holder as ItemViewHolder;
				itemViewHolder.DateTextView.Text = item.Date.DisplayDateFormat();
				itemViewHolder.HoursTextView.Text = $"{item.TimeFrom.DisplayTimeFormat()} - {item.TimeTo.DisplayTimeFormat()}";
				// A missing project or sub-project still shows its translated label, followed by
				// an empty value.
				itemViewHolder.TxtProjectNameValue.Text = $"{LocalizationManager.Translate("Project")}: {(item.Project != null ? item.Project.Name : string.Empty)}";
				itemViewHolder.TxtSubProjectNameValue.Text = $"{LocalizationManager.Translate("SubProject")}: {(item.SubProject != null ? item.SubProject.Name : string.Empty)}";
				itemViewHolder.TxtCommentValue.Text = $"{LocalizationManager.Translate("Comment")}: {item.Comment}";
			}

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Inflated with attachToRoot set to false, so the RecyclerView attaches the row
                // itself.
                return new ItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.workhours_Workhour_WorkPlanRow, parent, false), OnItemClickInternal);
            }

            private void OnItemClickInternal(int adapterPosition)
            {
                // The item is looked up by position only when the tap is handled.
                OnClickEvent?.Invoke(_list[adapterPosition]);
            }
        }

        #endregion

        /// <summary>
        /// Fetches the work plan again. Events stay detached while it waits, so taps and further
        /// refresh gestures reach no handler.
        /// </summary>
        public async void Reload()
        {
            UnassignEvents();
            entriesListView.Enabled = false;
            var result = await ViewModel.GetWorkPlanAsync(true);

            // The refresh spinner stops even on failure; events are then reattached to the
            // existing adapter.
            swipeRefreshLayout.Refreshing = false;
            entriesListView.Enabled = true;

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                AssignEvents();
                return;
            }

            // Only after success is the adapter rebuilt, with handlers reattached to it, keeping
            // exactly one subscription.
            Initialize();
            AssignEvents();
            // Returns the view to the first row of the reloaded list.
            entriesListView.ScrollToPosition(0);
        }
    }
}
