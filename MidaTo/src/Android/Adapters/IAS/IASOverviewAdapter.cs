/*
 * Binds ObservationSuggestion objects into IASOverviewView rows, reusing convertView when given
 * and looking every field up by id on each call. Dates, owner, title, project, serial number,
 * status and type are written as text, with status and type passed through LocalizationManager.
 * The sub-project, images and messages sections are shown or hidden from the item's data, and
 * sub-project also from the RegistrationRules setting.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Controls;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.IAS;

namespace MidaTo.Android.Adapters.IAS
{
    public class IASOverviewAdapter : MonoAdapter<ObservationSuggestion>
    {
        public IASOverviewAdapter(Context context, IList<ObservationSuggestion> objects) : base(context, objects) { }

        /// <summary>
        /// Each visibility is set on every path, so a reused view never keeps the previous row's
        /// shown or hidden sections.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var observationSuggestion = objects[position];
            // A new view is inflated without a parent only when none is recycled.
            View view = convertView ?? inflater.Inflate(Resource.Layout.IASOverviewView, null);
            
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionDateTimeSubmittedTextView).Text = TimeHelper.DisplayDateFormatWithTime(observationSuggestion.DateSubmitted);
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionSubmitterTextView).Text = observationSuggestion.OwnerName;
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionTitleTextView).Text = observationSuggestion.Title;
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionProjectNameTextView).Text = observationSuggestion.ProjectName;

            var subProjectLayout = view.FindViewById<LinearLayout>(Resource.Id.subProjectSectionLayout);
            var subProjectTextView = view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionSubProjectTextView);
            // The sub-project line shows only when sub-projects are enabled and the item has a
            // non-empty name; when hidden its text is left unchanged.
            if (!RegistrationRules.Instance.SubProject)
            {
                subProjectLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                if (string.IsNullOrEmpty(observationSuggestion.SubProjectName))
                {
                    subProjectLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    subProjectLayout.Visibility = ViewStates.Visible;
                    subProjectTextView.Text = observationSuggestion.SubProjectName;
                }
            }
            
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionSerialNumTextView).Text = observationSuggestion.SerialNumber;
            var statusTextView = view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionStatusTextView);
            // The layout may lack a status view, so it is only set when found; a null Status
            // passes null to Translate.
            if (statusTextView != null)
                statusTextView.Text =
                    $"{LocalizationManager.Translate(StringResources.Status)}: {LocalizationManager.Translate(observationSuggestion.Status?.Status.ToString())}";
            
            // Hidden only for an empty Images list; with null Images the comparison is false and
            // the container stays visible.
            view.FindViewById<LinearLayout>(Resource.Id.observationSuggestionsImageButtonContainer).Visibility = observationSuggestion.Images?.Count == 0
                    ? ViewStates.Gone
                    : ViewStates.Visible;
            // A null Images list sets the text to null.
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionPicturesButtonTextView).Text = observationSuggestion.Images?.Count.ToString();
            view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionTypeTextView).Text = LocalizationManager.Translate(observationSuggestion.IASType.Type.ToString());

            var messageButtonContainer = view.FindViewById<RelativeLayout>(Resource.Id.observationSuggestionsMessageButtonContainer);

            // Zero or a negative count hides the message button.
            if (observationSuggestion.MessagesCount > 0)
            {
                messageButtonContainer.Visibility = ViewStates.Visible;
                view.FindViewById<MidaToTextView>(Resource.Id.observationSuggestionMessagesCountTextView).Text =
                    observationSuggestion.MessagesCount.ToString();
            }
            else
            {
                messageButtonContainer.Visibility = ViewStates.Gone;
            }
            
            return view;
        }
    }
}
