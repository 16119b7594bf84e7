/*
 * Binds Competence records to list rows using the view holder pattern. A newly inflated row gets a
 * holder whose child views are looked up once and stored in the row's Tag, and a recycled row
 * reads that holder back. Each bind writes the labelled completion and expiry dates, the name, a
 * coloured status dot chosen by HandleStatusViewDrawable, the category name and the attachment
 * count.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Helpers;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Adapters.CompetenceOverview
{
    public class CompetenceOverviewAdapter : MonoAdapter<Competence>
    {
        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds Java objects, which is what lets
        /// the holder travel with its row.
        /// </summary>
        public class CompetenceOverviewItemHolder : Java.Lang.Object
        {
            public MidaToTextView categoryNameTextView;
            public MidaToTextView completedDateTextView;
            public MidaToTextView expiryDateTextView;
            public MidaToTextView nameTextView;

            public MidaToTextView attachmentCountTextView;
            public View statusView;

            public LinearLayout iconCountHost;
        }

        public CompetenceOverviewAdapter(Context context, IList<Competence> objects)
                : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CompetenceOverviewItemHolder item = null;
            var competence = objects[position];


      
            var view = convertView;
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.competence_overview_list_item, null);
                item = new CompetenceOverviewItemHolder();
                item.completedDateTextView = view.FindViewById<MidaToTextView>(Resource.Id.competence_overview_list_completed_date);
                item.expiryDateTextView = view.FindViewById<MidaToTextView>(Resource.Id.competence_overview_list_expire_date);
                item.nameTextView = view.FindViewById<MidaToTextView>(Resource.Id.competence_overview_list_name);
                item.statusView = view.FindViewById<View>(Resource.Id.competence_overview_list_expire_state);
                item.categoryNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.competence_overview_list_file_category);
                item.iconCountHost = view.FindViewById<LinearLayout>(Resource.Id.categoryicon_container);
                item.attachmentCountTextView = view.FindViewById<MidaToTextView>(Resource.Id.competence_overview_list_attachment_count);
                view.Tag = item;
            }
            else
            {
                // The cast assumes every convertView passed here was created by this adapter and
                // so carries a holder in its Tag.
                item = ((CompetenceOverviewItemHolder)view.Tag);
            }


            // A missing date still prints the label and colon: a null CompletionDate gives the
            // label followed by ": " and nothing after it.
            item.completedDateTextView.Text = $"{ViewModelBase.StringService.CompletionDate}: {(competence.CompletionDate != null ? TimeHelper.DisplayDateFormat(competence.CompletionDate.Value) : string.Empty)}";
            item.expiryDateTextView.Text = $"{ViewModelBase.StringService.ExpirationDate}: {(competence.ExpiryDate != null ? TimeHelper.DisplayDateFormat(competence.ExpiryDate.Value) : string.Empty)}";

            item.nameTextView.Text = competence.Name;
            // Relies on the numeric order of ExpiryStatus. Only values above Inactive show a dot,
            // and the rest use Invisible so the dot's space stays reserved.
            if (competence.Status > ExpiryStatus.Inactive)
            {
                item.statusView.Visibility = ViewStates.Visible;
                HandleStatusViewDrawable(ref item.statusView, competence.Status);
            }
            else
            {
                item.statusView.Visibility = ViewStates.Invisible;
            }

            // A null Documents list counts as zero attachments, which hides the icon container
            // with Gone.
            int attachmentCount = 0;
            if(competence.Documents != null)
            {
                attachmentCount = competence.Documents.Count;
            }

            item.categoryNameTextView.Text = competence.CategoryName;
            item.attachmentCountTextView.Text = attachmentCount.ToString();
            item.iconCountHost.Visibility = attachmentCount > 0 ? ViewStates.Visible : ViewStates.Gone;

            return view;
        }

        /// <summary>
        /// Expired maps to a red circle, Notify to a yellow one and Normal to resource 0, which
        /// clears the background. Any other status leaves the background as it was.
        /// </summary>
        private void HandleStatusViewDrawable(ref View statusView, ExpiryStatus status)
        {
            switch(status)
            {
                case ExpiryStatus.Expired:
                    statusView.SetBackgroundResource(Resource.Drawable.circle_red);
                    break;
                case ExpiryStatus.Notify:
                    statusView.SetBackgroundResource(Resource.Drawable.circle_yellow);
                    break;
                case ExpiryStatus.Normal:
                    statusView.SetBackgroundResource(0);
                    break;
            }

        }
    }
}
