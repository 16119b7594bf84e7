/*
 * Lists saved Form records with a caption, an optional subject, the filled-out date and author,
 * optional instance and sub-instance names, and serial and instance numbers. Rows are inflated
 * once and recycled through the nested holder kept in the view's Tag. Each optional field is
 * either filled and shown or set Gone for every record, so a recycled row never keeps a field from
 * its previous record visible. A tap raises ItemClicked with the position stored in the holder.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Android.Adapters
{
    public class FormsTemporarySavedProjectWithoutSubprojectAssignedListAdapter : MonoAdapter<Form>
    {
        public event EventHandler<int> ItemClicked;

        public FormsTemporarySavedProjectWithoutSubprojectAssignedListAdapter(Context context, IList<Form> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            FormsTeporarySavedItemHolder holder = null;
            var item = objects[position];

            if (convertView == null)
            {
                // Row height comes from the layout itself, because no fixed 55 dp layout
                // parameters are set here, unlike the other form adapters.
                convertView = inflater.Inflate(Resource.Layout.forms_item_with_name_and_description_and_submitted_and_instance, null);
                holder = new FormsTeporarySavedItemHolder();

                holder.TxtItemCaption = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_caption);
                holder.TxtItemSubject = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_subject);
                holder.TxtItemDescription = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_description);
                holder.TxtItemDate = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_date);
                holder.TxtItemSubmittedBy = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_submittedby);
                holder.TxtItemMainSerialNum = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_main_serial_num);
                holder.TxtItemInstanceNum = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_instance_num);
                holder.TxtItemInstance = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_instance_name);
                holder.TxtItemSubInstance = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_item_sub_instance_name);

                convertView.Tag = holder;
                // Attached only once per inflated view; the position comes from the holder at
                // click time.
                convertView.Click += ConvertView_Click;
            }
            else
            {
                holder = (FormsTeporarySavedItemHolder)convertView.Tag;
            }

            // Builds day.month.year hour:minute, with each part padded to at least two digits. For
            // example, day 3, month 7, hour 9 and minute 5 give "03.07.<year> 09:05", and a
            // four-digit year prints unchanged.
            string dateAndTime = $"{item.FilledOutDate.Day:00}.{item.FilledOutDate.Month:00}.{item.FilledOutDate.Year:00} {item.FilledOutDate.Hour:00}:{item.FilledOutDate.Minute:00}";
            holder.TxtItemCaption.Text = item.Name;

            // A null or empty subject is set Gone, so it takes no space, and its old text is left
            // in place but hidden.
            if (!string.IsNullOrEmpty(item.Subject))
            {
                holder.TxtItemSubject.Text = item.Subject;
                holder.TxtItemSubject.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.TxtItemSubject.Visibility = ViewStates.Gone;
            }

            // Combines the padded date with the author. The same date also goes through TimeHelper
            // into TxtItemDate, and the author goes into TxtItemSubmittedBy.
            holder.TxtItemDescription.Text = $"{dateAndTime} - {item.FilledOutBy}";
            holder.TxtItemDate.Text = TimeHelper.DisplayDateFormatWithTime(item.FilledOutDate);
            holder.TxtItemSubmittedBy.Text = item.FilledOutBy;

            // Instance and sub-instance names follow the same rule as the subject: hidden when
            // null or empty, otherwise filled and shown.
            if (string.IsNullOrEmpty(item.InstanceName))
            {
                holder.TxtItemInstance.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.TxtItemInstance.Text = item.InstanceName;
                holder.TxtItemInstance.Visibility = ViewStates.Visible;
            }

            if (string.IsNullOrEmpty(item.SubInstanceName))
            {
                holder.TxtItemSubInstance.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.TxtItemSubInstance.Text = item.SubInstanceName;
                holder.TxtItemSubInstance.Visibility = ViewStates.Visible;
            }

            // The serial and instance numbers are always visible and shown exactly as the display
            // properties give them.
            holder.TxtItemMainSerialNum.Text = item.SerialNumberDisplay;
            holder.TxtItemInstanceNum.Text = item.InstanceNumberDisplay;
            holder.position = position;

            return convertView;
        }

        private void ConvertView_Click(object sender, EventArgs e)
        {
            OnItemClicked(((FormsTeporarySavedItemHolder)((View)sender).Tag).position);
        }

        protected void OnItemClicked(int position)
        {
            ItemClicked?.Invoke(this, position);
        }

        /// <summary>
        /// Holds the nine text views of a row and the position it currently shows. It derives from
        /// Java.Lang.Object so it can be set as View.Tag.
        /// </summary>
        public class FormsTeporarySavedItemHolder : Java.Lang.Object
        {
            public MidaToTextView TxtItemCaption;
            public MidaToTextView TxtItemSubject;
            public MidaToTextView TxtItemDescription;
            public MidaToTextView TxtItemDate;
            public MidaToTextView TxtItemSubmittedBy;

            public MidaToTextView TxtItemInstance;
            public MidaToTextView TxtItemSubInstance;

            public MidaToTextView TxtItemMainSerialNum;
            public MidaToTextView TxtItemInstanceNum;

            public int position;
        }
    }
}
