/*
 * Three list adapters turn additions, unit additions and machines into rows, and each keeps a lock
 * flag that disables its rows' text views. Setting IsFieldsLocked stores the flag and calls
 * NotifyDataSetChanged, so the list calls GetView again and the flag is applied once more. Each
 * GetView inflates a layout only when no view is given to reuse, then always rewrites text and
 * enabled state, so a reused row never shows an earlier item. The objects list and inflater come
 * from the MonoAdapter base.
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
    public class AdditionsAdapter : MonoAdapter<Addition>
    {
        private bool _isFieldsLocked;

        public AdditionsAdapter(Context context, IList<Addition> source) : base(context, source)
        {
        }

        /// <summary>
        /// Changing the lock rebinds every row so the enabled state follows it.
        /// </summary>
        public bool IsFieldsLocked
        {
            get => _isFieldsLocked; set
            {
                _isFieldsLocked = value;
                // Rows bound before the change are only updated when they are bound again; this
                // call triggers that for the visible rows.
                NotifyDataSetChanged();
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The position indexes objects directly, so a position outside the list throws.
            var item = objects[position];

            if (convertView == null)
            {
                // Only the outer view is inflated, so the whole row's enabled state follows the
                // lock.
                convertView = (MidaToTextView)inflater.Inflate(Resource.Layout.TextViewHeading, null);
                // Wrap-content sizing is set only when a row is created; a reused row keeps the
                // parameters it already has.
                convertView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent);
            }

            ((MidaToTextView)convertView).Text = item.Name;
            // This is set on every bind, not just on creation, so a reused row takes the current
            // lock state.
            convertView.Enabled = !_isFieldsLocked;

            return convertView;
        }
    }

    /// <summary>
    /// Each row shows an addition's name next to its amount, using the shared two-column layout.
    /// </summary>
    public class UnitAdditionsAdapter : MonoAdapter<UnitAddition>
    {
        private bool _isFieldsLocked;

        public UnitAdditionsAdapter(Context context, IList<UnitAddition> source) : base(context, source)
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
                // Shares its row layout with MachineHoursAdapter; both read the nameTextView and
                // hoursTextView ids.
                convertView = inflater.Inflate(Resource.Layout.TextViewHoursBoxesSave, null);
            }

            // Both text views are looked up on every bind, because no holder is stored in Tag.
            MidaToTextView tv = convertView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);
            tv.Text = item.Name;
            tv.Enabled = !_isFieldsLocked;

            MidaToTextView tvHours = convertView.FindViewById<MidaToTextView>(Resource.Id.hoursTextView);
            // The amount is formatted by NumbersManager rather than with ToString.
            tvHours.Text = NumbersManager.Convert<double>(item.Amount);
            // Both columns follow the lock, so a locked row greys out its name and its amount
            // together.
            tvHours.Enabled = !_isFieldsLocked;
            return convertView;
        }
    }

    /// <summary>
    /// Each row shows a machine's name and its driving time, using the same row layout as
    /// UnitAdditionsAdapter.
    /// </summary>
    public class MachineHoursAdapter : MonoAdapter<Shared.Models.Machines.Machine>
    {
        private bool _isFieldsLocked;

        public MachineHoursAdapter(Context context, IList<Shared.Models.Machines.Machine> source) : base(context, source)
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
                convertView = inflater.Inflate(Resource.Layout.TextViewHoursBoxesSave, null);
            }

            MidaToTextView tv = convertView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);
            tv.Text = item.Name;
            tv.Enabled = !_isFieldsLocked;

            MidaToTextView tvHours = convertView.FindViewById<MidaToTextView>(Resource.Id.hoursTextView);
            // The driving time is shown as the model already formats it.
            tvHours.Text = item.DisplayDrivingTime;
            // The lock applies to both columns here as well.
            tvHours.Enabled = !_isFieldsLocked;

            return convertView;
        }
    }
}
