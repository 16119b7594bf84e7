/*
 * Shows one subtask of a safe job analysis: its severity circle, serial number, title,
 * description, responsible participant, hazard list and preventive measures. The subtask arrives
 * through Update, which may run before or after the view is inflated. Initialize copies the stored
 * subtask into the views and is called from both Update and OnResume, so whichever happens last
 * fills the page. SetHazard rebuilds the hazard list as one styled text view per hazard.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJAReviewSubtaskPage : BaseScrollBottomReachedPage
    {
        private View circleView;
        private MidaToTextView subTaskIdTextView;
        private MidaToTextView subtaskTitleTextView;
        private MidaToTextView descriptionTextView;
        private MidaToTextView participantTextView;
        private LinearLayout hazardContainer;
        private MidaToTextView measuresTextView;
        /// <summary>
        /// This holds the last subtask passed to Update; while it is null, Initialize leaves the
        /// views untouched.
        /// </summary>
        private Subtask subtask;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(MidaTo.Android.Resource.Layout.sja_review_subtask_page, null);
            circleView = view.FindViewById(MidaTo.Android.Resource.Id.circleView);
            subTaskIdTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.subTaskIdTextView);
            subtaskTitleTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.subtaskTitleTextView);
            descriptionTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.descriptionTextView);
            participantTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.participantTextView);
            hazardContainer = view.FindViewById<LinearLayout>(MidaTo.Android.Resource.Id.hazardContainer);
            measuresTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.measuresTextView);

            return view;
        }

        public override void OnResume()
        {
            // The views are filled before the base resume work runs, so a subtask delivered before
            // inflation shows up now.
            Initialize();
            base.OnResume();
        }

        /// <summary>
        /// This page attaches no handlers, so both overrides are empty.
        /// </summary>
        protected override void AssignEvents()
        {
        }

        protected override void UnassignEvents()
        {
        }

        public void Update(Subtask subtask)
        {
            this.subtask = subtask;

            // The views are not inflated yet; OnResume applies the stored subtask later.
            if (subTaskIdTextView == null)
            {
                return;
            }

            Initialize();
        }

        private void Initialize()
        {
            if (subtask == null)
            {
                return;
            }

            // The severity drawable comes from SJAResourceHelper, which takes the subtask by ref.
            circleView.SetBackgroundResource(SJAResourceHelper.GetSubtaskSeverityResource(ref subtask));
            subTaskIdTextView.Text = subtask.SerialNumber;
            subtaskTitleTextView.Text = subtask.Title;
            descriptionTextView.Text = subtask.Description;
            participantTextView.Text = subtask.ResponsibleParticipant.Name;
            SetHazard(subtask.PotentialHazards, subtask.OtherHazardDescription);
            measuresTextView.Text = subtask.PreventiveMeasures;
        }

        private void SetHazard(Shared.ObservableList<SJAHazard> subtaskPotentialHazards, string otherHazardDescr = "")
        {
            // The container is cleared first so that repeated Initialize calls replace hazard rows
            // rather than append them. An empty hazard list leaves the container empty.
            hazardContainer.RemoveAllViews();

            for (int i = 0; i < subtaskPotentialHazards.Count; i++)
            {
                MidaToTextView hazardTextView = new MidaToTextView(Activity);
                // Each row fills the container width and wraps its text height, and is styled in
                // the Arial font at 16sp with RGB (54, 54, 54) text.
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                hazardTextView.LayoutParameters = layoutParams;
                hazardTextView.SetFont(FontsManager.arialName);
                hazardTextView.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 16);
                hazardTextView.SetTextColor(new Color(54, 54, 54));
                // A hazard whose Id is 9999 shows otherHazardDescr instead of its Name, but only
                // when that text is not blank; every other hazard shows its Name.
                string hazardName = subtaskPotentialHazards[i].Id == 9999 && !string.IsNullOrWhiteSpace(otherHazardDescr) ? otherHazardDescr : subtaskPotentialHazards[i].Name;
                hazardTextView.Text = hazardName;
                hazardContainer.AddView(hazardTextView);
            }
        }
    }
}
