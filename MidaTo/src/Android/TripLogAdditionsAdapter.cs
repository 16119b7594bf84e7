/*
 * A list adapter for trip-log additions that picks one of two row layouts per item: a plain name
 * row when the addition has no amount, and a name-plus-value row otherwise. Rows are recycled
 * through a holder kept in each view's Tag. A shared enabled flag is applied to the row's text
 * views each time a row is bound.
 */
using System.Collections.Generic;

using global::Android.Content;
using global::Android.Views;

using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class TripLogAdditionsAdapter : MonoAdapter<TriplogAddition>
    {
        /// <summary>
        /// Changing the flag asks the list to rebind, because the flag only reaches the rows inside
        /// GetView.
        /// </summary>
        public bool Enabled { 
            get => enabled; 
            set
            {
                enabled = value;
                NotifyDataSetChanged();
            }
        }
        private bool enabled = true;

        public TripLogAdditionsAdapter(Context context, IList<TriplogAddition> source) : base(context, source) { }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TripLogAdditionsItemHolder holder = null;

            int type = GetItemViewType(position);

            // ListView only hands back a recycled view of the type reported by GetItemViewType, so
            // the holder in its Tag matches the layout.
            if (convertView == null)
            {
                switch (type)
                {
                    case ADDITION_TYPE:
                        convertView = (MidaToTextView)inflater.Inflate(Resource.Layout.MyTripOptionalsListItemButton, null);
                        break;
                    case UNIT_ADDITION_TYPE:
                        convertView = inflater.Inflate(Resource.Layout.MyTripOptionalsListItemDetail, null);
                        break;
                }

                holder = new TripLogAdditionsItemHolder();
                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.NameTextView);
                // The plain row layout has no value view, so valueTextView can be null here; the
                // null checks below rely on that.
                holder.valueTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.ValueTextView);
                    
                convertView.Tag = holder;
            }
            else
            {
                holder = (TripLogAdditionsItemHolder)convertView.Tag;
            }

            TriplogAddition addition = objects[position];

            holder.nameTextView.Text = addition.Name;

            if (type == UNIT_ADDITION_TYPE && holder.valueTextView != null)
            {
                holder.valueTextView.Text = NumbersManager.Convert(addition.Amount);
            }

            holder.nameTextView.Enabled = enabled;
            if (holder.valueTextView != null)
            {
                holder.valueTextView.Enabled = enabled;
            }

            return convertView;
        }

        private const int ADDITION_TYPE = 0;
        private const int UNIT_ADDITION_TYPE = 1;

        /// <summary>
        /// Must match the number of distinct values GetItemViewType returns, which are 0 and 1.
        /// </summary>
        public override int ViewTypeCount => 2;

        public override int GetItemViewType(int position)
        {
            var addition = objects[position];

            if (addition.HasAmount == false)
            {
                return ADDITION_TYPE;
            }
            else
            {
                return UNIT_ADDITION_TYPE;
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in View.Tag.
    /// </summary>
    public class TripLogAdditionsItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;
        public MidaToTextView valueTextView;
    }
}
