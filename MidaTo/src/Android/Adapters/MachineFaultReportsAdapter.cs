/*
 * Fills a fault report row with the machine name, fault number, creation date with submitter,
 * status text, internal number and an optional comment, plus an icon shown only for reports
 * flagged as unusable. Child views are looked up once when a row is inflated and kept in a holder
 * stored in the row's Tag. Every bind then overwrites all of them, so a recycled row never shows
 * values left over from another report.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.Machines.FaultReports;
using XamSvg;

namespace MidaTo.Android.Adapters
{
    public class MachineFaultReportsAdapter : MonoAdapter<FaultReport>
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

        public MachineFaultReportsAdapter(
            Context context,
            IList<FaultReport> source)
            : base(context, source)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// No LayoutParameters are set here, so the row's size is left to the inflated layout and
        /// the list's defaults, unlike the fixed-height rows elsewhere.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MachineMyFaultReportsItemHolder holder = null;

            FaultReport report = this.objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.list_item_my_faults, null);

                holder = new MachineMyFaultReportsItemHolder();

                holder.machineNameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.machineNameTextView);
                holder.faultNumberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.faultNumberTextView);
                holder.dateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
                holder.statusImageView = convertView.FindViewById<SvgImageView>(Resource.Id.statusImageView);
                holder.internalNumberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.internalNumberTextView);
                holder.commentContainer = convertView.FindViewById<LinearLayout>(Resource.Id.commentContainer);
                holder.commentTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.commentTextView);
                holder.currentStatusTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.currentStatusTextView);

                convertView.Tag = holder;
            }
            else
            {
                holder = (MachineMyFaultReportsItemHolder)convertView.Tag;
            }

            holder.machineNameTextView.Text = report.Machine != null ? report.Machine.Name : string.Empty;
            holder.faultNumberTextView.Text = NumbersManager.Convert<int>(report.ErrorMessageNumber);
            // A report without a submitter still gets the separator, so the date text ends in " -
            // ".
            var createdBy = report.SubmittedBy != null ? report.SubmittedBy.Name : string.Empty;
            holder.dateTextView.Text = TimeHelper.DisplayDateFormat(report.DateCreated) + " - " + createdBy;
            holder.currentStatusTextView.Text = report.Status;
            // With no machine, the null-conditional yields null, which concatenates as empty, so
            // the row shows the label and ": " with nothing after it.
            holder.internalNumberTextView.Text = LocalizationManager.Translate("InternalNumberShort2") + ": " + report.Machine?.InternalNumber;
            holder.commentTextView.Text = report.Comments;
            // The comment container is hidden for a null or empty comment, but a comment of only
            // spaces still shows it.
            holder.commentContainer.Visibility = string.IsNullOrEmpty(report.Comments) ? ViewStates.Gone : ViewStates.Visible;
            // The status icon is shown only when the report is flagged CanNotBeUsed and is
            // collapsed otherwise, so it takes no space.
            holder.statusImageView.Visibility = report.CanNotBeUsed ? ViewStates.Visible : ViewStates.Gone;

            return convertView;
        }

        #endregion

        #region private methods

        #endregion
    }

    /// <summary>
    /// Caches the row's child views so a recycled row is rebound without repeated FindViewById
    /// lookups; it derives from Java.Lang.Object so it can be stored in a view's Tag.
    /// </summary>
    public class MachineMyFaultReportsItemHolder : Java.Lang.Object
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

        public MidaToTextView machineNameTextView;
        public MidaToTextView faultNumberTextView;
        public MidaToTextView dateTextView;
        public SvgImageView statusImageView;
        public MidaToTextView internalNumberTextView;
        public LinearLayout commentContainer;
        public MidaToTextView commentTextView;
        public MidaToTextView currentStatusTextView;

        #endregion

        #region ctor

        #endregion

        #region methods

        #endregion

        #region private methods

        #endregion
    }
}
