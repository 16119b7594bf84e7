/*
 * Fills each safe job analysis overview row with the submit date and time, owner, title, project,
 * serial number, translated phase, and participant and subtask counts. Only the inflated view is
 * reused; child views are looked up by id on every bind. The subproject line is shown only when
 * the item has a subproject name and the registration rules enable subprojects.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    public class SJAOverviewListAdapter : MonoAdapter<SJAnalysis>
    {
        public SJAOverviewListAdapter(Context context, IList<SJAnalysis> objects) : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = objects[position];

            var view = convertView;
            if (view == null)
                view = inflater.Inflate(Resource.Layout.listitem_sja_overview, null);

            view.FindViewById<MidaToTextView>(Resource.Id.dateTextView).Text = TimeHelper.DisplayDateFormatWithTime(item.DateSubmitted);
            view.FindViewById<MidaToTextView>(Resource.Id.authorTextView).Text = item.OwnerName;
            view.FindViewById<MidaToTextView>(Resource.Id.textTextView).Text = item.Title;
            // A null or empty project name is written as an empty string.
            view.FindViewById<MidaToTextView>(Resource.Id.projectTextView).Text = string.IsNullOrEmpty(item.ProjectName) ? string.Empty : item.ProjectName;
            var subProjectContainer = view.FindViewById<LinearLayout>(Resource.Id.subprojectContainer);
            var subProjectTextView = view.FindViewById<MidaToTextView>(Resource.Id.subprojectTextView);

            // Both branches set visibility because a reused row may come from a row in the other
            // state; when hidden, the subproject text is left as it was since the container is
            // gone.
            if (string.IsNullOrEmpty(item.SubProjectName) || !RegistrationRules.Instance.SubProject)
            {
                subProjectContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                subProjectContainer.Visibility = ViewStates.Visible;
                subProjectTextView.Text = item.SubProjectName;
            }
            view.FindViewById<MidaToTextView>(Resource.Id.sjaidTextView).Text = item.SerialNumber;
            // The phase enum's name serves as the translation key.
            view.FindViewById<MidaToTextView>(Resource.Id.statusTextView).Text = LocalizationManager.Translate(item.Phase.ToString());
            view.FindViewById<MidaToTextView>(Resource.Id.participantsCountTextView).Text = item.ParticipantsCount.ToString();
            view.FindViewById<MidaToTextView>(Resource.Id.subtasksCountTextView).Text = item.SubtaskCount.ToString();

            return view;
        }
    }
}
