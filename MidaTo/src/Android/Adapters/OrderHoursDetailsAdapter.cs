/*
 * Binds compact work hour entries to list rows using the view-holder pattern of the MonoAdapter
 * base. The list calls GetView for each visible position. For a new row it inflates the work hour
 * details layout, finds four text views once, and keeps them in a holder stored in the view's Tag;
 * for a reused row it reads that holder back. Every bind then rewrites all four texts from the
 * entry at that position, with the date and total time formatted through TimeHelper.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Android.Adapters
{
    /// <summary>
    /// Shows each logged work hour entry on an order as a row with date, worker, activity and total
    /// time.
    /// </summary>
    public class OrderHoursDetailsAdapter : MonoAdapter<WorkhourItemCompact>
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        #endregion

        #region ctor

        public OrderHoursDetailsAdapter(
            Context context,
            IList<WorkhourItemCompact> source)
            : base(context, source)
        {
        }

        #endregion

        #region methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            OrderHoursDetailsItemHolder holder = null;

            // The entry is read by index, so position must lie within the list the base class
            // holds.
            WorkhourItemCompact workhour = this.objects[position];

            // A null convertView means the list has no row to recycle, so a new one is built and
            // its views are looked up.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.list_item_workhour_details, null);
                // Rows have a fixed height of 70 dp.
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(70));
                holder = new OrderHoursDetailsItemHolder();

                // FindViewById runs only here, once per created row; reused rows get their views
                // from the holder instead.
                holder.dateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
                holder.userNameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.userNameTextView);
                holder.activityTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.activityTextView);
                holder.workhourAmountTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.workhourAmountTextView);

                // Storing the holder in Tag is what lets the else branch recover the views without
                // another lookup.
                convertView.Tag = holder;
            }
            else
            {
                // The cast assumes every recycled view was built by this method; a view with
                // another Tag would throw here.
                holder = (OrderHoursDetailsItemHolder)convertView.Tag;
            }

            holder.dateTextView.Text = TimeHelper.DisplayDateFormat(workhour.Date);
            var worker = workhour.Worker;
            // A missing worker or work description becomes empty text, and each bind always
            // overwrites what a recycled row showed.
            holder.userNameTextView.Text = worker != null ? worker.Name : string.Empty;
            var workDescription = workhour.WorkDescription;
            holder.activityTextView.Text = workDescription != null ? workDescription.Name : string.Empty;
            // The total time uses TimeHelper's time registration format, not the plain date format
            // used for Date.
            holder.workhourAmountTextView.Text = TimeHelper.DisplayTimeRegistrationFormat(workhour.TimeTotal);

            return convertView;
        }

        

        #endregion

        #region private methods

        #endregion
    }

    /// <summary>
    /// Cached views for a work hour row, stored in View.Tag so recycled rows reuse them.
    /// </summary>
    public class OrderHoursDetailsItemHolder : Java.Lang.Object
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        /// <summary>
        /// Set once when the row is created and read on every later bind of that row.
        /// </summary>
        public MidaToTextView dateTextView;
        public MidaToTextView userNameTextView;
        public MidaToTextView activityTextView;
        public MidaToTextView workhourAmountTextView;

        #endregion

        #region ctor

        #endregion

        #region methods

        #endregion

        #region private methods

        #endregion
    }
}
