/*
 * Displays a read-only summary of the SJAnalysis item held by SJAViewModel: title, project,
 * optional sub-project, description, participants, reasons and subtask count. OnCreateView only
 * binds the views. OnResume refills them each time before the base resume runs, so returning to
 * the page shows the view model's latest item. SetDynamicSection rebuilds the participant and
 * reason lists from scratch into their containers.
 */
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;
using System.Linq;

namespace MidaTo.Android
{
    public class SJAReviewSummaryPage : BaseScrollBottomReachedPage
    {
        private MidaToTextView sjaTitleTextView;
        private MidaToTextView projectTextView;
        private MidaToTextView subProjectTextView;
        private MidaToTextView descriptionTextView;
        private MidaToTextView subtasksTextView;

        private LinearLayout participantsContainer;
        private LinearLayout reasonsContainer;

        /// <summary>
        /// Reads through to the view model on each access, so the page keeps no item of its own.
        /// </summary>
        public SJAnalysis CurrentItem
        {
            get
            {
                return SJAViewModel.Instance.CurrentItem;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.frag_sja_review_summary, null);
            MainScrollView = v.FindViewById<ScrollView>(Resource.Id.mainScrollView);
            sjaTitleTextView = v.FindViewById<MidaToTextView>(Resource.Id.sjaTitleTextView);
            projectTextView = v.FindViewById<MidaToTextView>(Resource.Id.projectTextView);
            subProjectTextView = v.FindViewById<MidaToTextView>(Resource.Id.subProjectTextView);
            descriptionTextView = v.FindViewById<MidaToTextView>(Resource.Id.descriptionTextView);
            participantsContainer = v.FindViewById<LinearLayout>(Resource.Id.participantsContainer);
            reasonsContainer = v.FindViewById<LinearLayout>(Resource.Id.reasonsContainer);
            subtasksTextView = v.FindViewById<MidaToTextView>(Resource.Id.subtasksTextView);

            return v;
        }

        public override void OnResume()
        {
            Initialize();
            base.OnResume();
        }

        protected override void AssignEvents()
        {
        }

        protected override void UnassignEvents()
        {
        }

        private void Initialize()
        {
            // With no current item, the views keep whatever they showed before.
            if (CurrentItem == null)
            {
                return;
            }

            sjaTitleTextView.Text = CurrentItem.Title;
            projectTextView.Text = CurrentItem.Project?.Name;

            if (CurrentItem.SubProject != null)
            {
                subProjectTextView.Text = CurrentItem.SubProject.Name;
                subProjectTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                subProjectTextView.Visibility = ViewStates.Gone;
            }

            descriptionTextView.Text = CurrentItem.Description;

            // Sorting descending on the nullable IsSubmitter puts submitters first, then other
            // participants, then entries that are not SJAParticipant (null). The first entry is
            // then drawn bold.
            ObservableList<INamed> allParticipants = new ObservableList<INamed>(CurrentItem.Participants.OrderByDescending(p => (p as SJAParticipant)?.IsSubmitter).ToList());

            SetDynamicSection(ref participantsContainer, allParticipants, true);
            // Reasons are drawn without bold, and the other-reason description is passed in for
            // the special item.
            SetDynamicSection(ref reasonsContainer, CurrentItem.Reasons, false, CurrentItem.OtherReasonDescription);

            int count = CurrentItem.Subtasks.Count;
            // A count of 1 gives "1 subtask" and 3 gives "3 subtasks", using the lower-cased
            // translation.
            subtasksTextView.Text = string.Format("{0} {1}", count, LocalizationManager.Translate(count == 1 ? "Subtask" : "Subtasks").ToLower());
        }

        private void SetDynamicSection(ref LinearLayout container, ObservableList<INamed> items, bool firstItemBold = false, string otherReasonDescr = "")
        {
            // Old rows are removed first, so repeated resumes do not stack duplicates. An empty
            // list leaves the container empty.
            container.RemoveAllViews();

            for (int i = 0; i < items.Count; i++)
            {
                MidaToTextView tv = new MidaToTextView(Activity);
                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // Every row except the last gets an 8 dp bottom margin, converted to pixels.
                if (i != items.Count - 1)
                {
                    lp.BottomMargin = ValueConverterManager.DpToPx(8);
                }
                tv.LayoutParameters = lp;
                tv.SetFont(i == 0 && firstItemBold ? FontsManager.arialBoldName : FontsManager.arialName);
                tv.SetTextSize(ComplexUnitType.Sp, 16);
                tv.SetTextColor(new Color(54, 54, 54));
                // An item with Id 9999 shows otherReasonDescr instead of its name, but only when
                // that text is not blank.
                tv.Text = items[i].Id == 9999 && !string.IsNullOrWhiteSpace(otherReasonDescr) ? otherReasonDescr : items[i].Name;
                container.AddView(tv);
            }
        }
    }
}
