/*
 * Lists the subtasks of the safe job analysis held by the shared SJAViewModel singleton and routes
 * the user to the subtask editor. OnCreateView finds the list, plus and OK views, then binds a
 * SubtasksAdapter to CurrentItem.Subtasks. AssignEvents and UnassignEvents attach and detach the
 * three click handlers as a pair. The plus path and the row path both set the view model's current
 * subtask before navigating forward to SJASubTaskPage, which reads that subtask when it builds its
 * fields. OK goes back.
 */
using System;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJASubtaskOverviewPage : BasePage
    {
        private MidaToListView listView;
        private MidaToButton okButton;
        private FrameLayout plusButton;
        private SubtasksAdapter adapter;

        /// <summary>
        /// Every read goes through the singleton, so this page and SJASubTaskPage share the same
        /// CurrentItem and CurrentSubtask.
        /// </summary>
        private SJAViewModel ViewModel => SJAViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var outerView = inflater.Inflate(Resource.Layout.SJASubtaskOverviewPage, null);
            this.plusButton = outerView.FindViewById<FrameLayout>(Resource.Id.sjaSubtaskOverviewPage_plusButton);
            this.okButton = outerView.FindViewById<MidaToButton>(Resource.Id.sjaSubtaskOverviewPage_okButton);
            this.listView = outerView.FindViewById<MidaToListView>(Resource.Id.sjaSubtaskOverviewPage_listView);
            this.Initialize();
            return outerView;
        }

        private void Initialize()
        {
            // The adapter is handed the Subtasks collection object itself rather than a snapshot
            // of its rows.
            this.adapter = new SubtasksAdapter(
                this.Activity,
                this.ViewModel.CurrentItem.Subtasks);

            this.listView.Adapter = this.adapter;
            // The subtasks arrive from the view model in one piece, so paging on scroll is
            // switched off.
            this.listView.IsLoadMore = false;
            this.listView.AllowLoadMore = false;
        }

        protected override void AssignEvents()
        {
            this.listView.ItemClick += this.ListView_ItemClick;
            this.plusButton.Click += this.PlusButton_Click;
            this.okButton.Click += this.OkButton_Click;
        }

        protected override void UnassignEvents()
        {
            this.listView.ItemClick -= this.ListView_ItemClick;
            this.plusButton.Click -= this.PlusButton_Click;
            this.okButton.Click -= this.OkButton_Click;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            NavigationManager.Backward();
        }

        private void PlusButton_Click(object sender, EventArgs e)
        {
            // This must run before Forward, because SJASubTaskPage reads CurrentSubtask in its
            // Initialize.
            this.ViewModel.CreateNewSubtask();
            NavigationManager.Forward(typeof(SJASubTaskPage), false);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes Subtasks directly, so list rows must stay in the collection's
            // order, with one row per subtask.
            this.ViewModel.SetCurrentSubtask(this.ViewModel.CurrentItem.Subtasks[e.Position]);
            NavigationManager.Forward(typeof(SJASubTaskPage), false);
        }
    }
}
