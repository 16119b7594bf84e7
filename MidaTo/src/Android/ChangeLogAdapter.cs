/*
 * Binds change-log entries to two-line rows: the trimmed log text, then who made the change and
 * when. Setting IsFieldsLocked stores the flag and rebinds the rows through NotifyDataSetChanged,
 * which disables both text views. The row layout is inflated only when there is no view to reuse,
 * and every field is rewritten on each bind.
 */
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared;
using System;
using System.Collections.Generic;

namespace MidaTo.Android
{
    public class ChangeLogAdapter : MonoAdapter<WorkhourChangeLog>
    {
        private bool _isFieldsLocked;

        public ChangeLogAdapter(Context context, IList<WorkhourChangeLog> source) : base(context, source)
        {
        }

        public bool IsFieldsLocked
        {
            get => _isFieldsLocked; set
            {
                _isFieldsLocked = value;
                NotifyDataSetChanged();
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = objects[position];

            if (convertView == null)
            {
                // A reused row keeps its layout, and both of its text views are filled again
                // below.
                convertView = inflater.Inflate(Resource.Layout.TextViewLogging, null);
            }

            MidaToTextView tvLoggText = convertView.FindViewById<MidaToTextView>(Resource.Id.loggingTextView);
            // Surrounding whitespace is trimmed from the log text. A null text would throw here.
            tvLoggText.Text = item.ChangeLogText.Trim();
            // Enabled is reapplied on each bind, so a reused row always follows the current lock.
            tvLoggText.Enabled = !_isFieldsLocked;

            MidaToTextView tvChanger = convertView.FindViewById<MidaToTextView>(Resource.Id.changerTextView);
            // Format: "name - 05.03.2021 02:07:09". "HH" is a 24-hour clock,
            // so morning and afternoon times read differently.
            tvChanger.Text = string.Format("{0} - {1:dd'.'MM'.'yyyy' 'HH':'mm':'ss}", item.ChangedBy, item.TimeStamp);
            tvChanger.Enabled = !_isFieldsLocked;

            return convertView;
        }
    }
}
