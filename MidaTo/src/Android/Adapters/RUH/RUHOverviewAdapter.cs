/*
 * Binds report rows for a list view, reusing a holder stored in each row view's Tag so view
 * lookups run once per inflated view. GetView fills the holder from the report at the given
 * position and rewires the message callout on every bind. Callout taps from all rows go to one
 * shared handler, which reads the row position that GetView left in the callout's Tag and raises
 * ItemMessagesClicked. A row must therefore be bound by GetView before its callout can report a
 * click.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Helpers;
using System;
using System.Collections.Generic;
using XamSvg;

using MidaTo.Shared.Models.RUH;

namespace MidaTo.Android.Adapters.RUH
{
    /// <summary>
    /// Incident and quality-deviation report list with a type label, status and a message-count
    /// callout.
    /// </summary>
    public class RUHOverviewAdapter : MonoAdapter<RUHReport>
    {
        /// <summary>
        /// Subscribers get the callout view as sender and the row position from its last bind, not
        /// the report itself.
        /// </summary>
        public event EventHandler<int> ItemMessagesClicked;

        public RUHOverviewAdapter(Context context, IList<RUHReport> source) : base(context, source)
        {

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RUHReportOverviewItemHolder holder = null;
            var item = objects[position];
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.ruh_overview_report_item, null);
                // List item views need AbsListView layout params.
                convertView.LayoutParameters = new global::Android.Widget.AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // The holder is built only for freshly inflated views; recycled views skip every
                // FindViewById call and reach the holder through the Tag.
                holder = new RUHReportOverviewItemHolder()
                {
                    eventTimeTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtReportTimeStamp),
                    projectTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtProject),
                    subProjectTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtSubProject),
                    additionalInfoTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtAdditionalInfo),
                    calloutHost = convertView.FindViewById<LinearLayout>(Resource.Id.saj_report_item_callout_listitem_msgs),
                    reportLabelTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtReportLabel),
                    msgNumberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtRUHMsgNumber),
                    displayIdTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtDisplayId),
                    titleTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.listitem_task_serialnumber),
                    statusTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txtIsClosed)
                };
                convertView.Tag = holder;
            }
            else
            {
                // The cast relies on convertView having come from the inflation branch above,
                // which always stores a holder in the Tag.
                holder = (RUHReportOverviewItemHolder)convertView.Tag;
            }

            holder.eventTimeTextView.Text = TimeHelper.DisplayDateFormatWithTime(item.EventTime);

            holder.projectTextView.Text = item.ProjectName;
            holder.subProjectTextView.Text = item.SubProjectName;

            // Anything other than QD is labelled as RUE.
            if (item.ReportType == ReportType.QD)
            {
                holder.reportLabelTextView.SetBackgroundResource(Resource.Drawable.rectangle_purple);
                holder.reportLabelTextView.Text = LocalizationManager.Translate("QD");
                // ContextCompat.GetColor returns a packed ARGB int, which is wrapped in a Color
                // for SetTextColor; the QD and RUE branches each set background, text and text
                // color so a recycled label never mixes styles.
                holder.reportLabelTextView.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.purple)));
            }
            else
            {
                holder.reportLabelTextView.SetBackgroundResource(Resource.Drawable.rectangle_yellow);
                holder.reportLabelTextView.Text = LocalizationManager.Translate("RUE");
                holder.reportLabelTextView.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.dark_goldenrod)));
            }

            holder.titleTextView.Text = item.Title;
            holder.additionalInfoTextView.Text = item.Info;
            holder.displayIdTextView.Text = item.DisplayId;

            // The position is stored in the tag each bind so the shared click handler reports the
            // row currently shown.
            holder.calloutHost.Tag = position;
            // Removing before adding keeps one subscription on recycled views, which would
            // otherwise fire once per past bind.
            holder.calloutHost.Click -= CalloutHost_Click;
            holder.calloutHost.Click += CalloutHost_Click;
            // The count is shown as plain digits, so a report with no messages shows "0" and the
            // callout stays visible.
            holder.msgNumberTextView.Text = item.MessageCount.ToString();

            // Both Closed and Rejected count here; every other status leaves the label hidden.
            var isClosedOrNotAccepted = item.Status == RUHReportStatus.Closed || item.Status == RUHReportStatus.Rejected;

            // The status label appears only for closed or rejected reports; other statuses hide
            // it.
            holder.statusTextView.Visibility = isClosedOrNotAccepted ? ViewStates.Visible : ViewStates.Gone;
            if (isClosedOrNotAccepted)
            {
                // The text is set only when the label is visible, so a hidden label may keep text
                // from an earlier bind, which is never shown.
                holder.statusTextView.Text = LocalizationManager.Translate(item.Status == RUHReportStatus.Closed ? "Closed" : "Rejected");
            }

            return convertView;
        }

        private void CalloutHost_Click(object sender, EventArgs e)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler to invoke.
            var handler = ItemMessagesClicked;
            // Unboxes the position written in GetView; the cast fails if the tag was never set.
            var position = (int)(sender as LinearLayout).Tag;
            handler?.Invoke(sender, position);
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag holds a Java object; a plain C# class could
    /// not be stored there.
    /// </summary>
    public class RUHReportOverviewItemHolder : Java.Lang.Object
    {
        public MidaToTextView eventTimeTextView;
        public MidaToTextView projectTextView;
        public MidaToTextView subProjectTextView;
        public MidaToTextView additionalInfoTextView;
        public LinearLayout calloutHost;
        public MidaToTextView msgNumberTextView;
        public MidaToTextView displayIdTextView;
        public MidaToTextView reportLabelTextView;
        public MidaToTextView titleTextView;
        public MidaToTextView statusTextView;
    }

}
