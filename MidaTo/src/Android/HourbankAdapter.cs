/*
 * Shows hour bank transactions in a list, one HourbankCell row per transaction with its
 * DisplayDate as the title and its DisplaySpan as the value. Rows are reused through a holder kept
 * in the view's Tag, so FindViewById runs only when a row is first inflated. Update swaps the
 * backing list and notifies the list view.
 */
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.WorkHours.HourBank;
using System.Collections.Generic;

namespace MidaTo.Android
{
    public class HourbankAdapter : BaseAdapter
    {
        LayoutInflater inflater;
        List<Transaction> list;

        public HourbankAdapter(LayoutInflater inflater, List<Transaction> list)
        {
            this.inflater = inflater;
            this.list = list;
        }

        public void Update(List<Transaction> newList)
        {
            // A null list is ignored and the previous rows stay on screen.
            if (newList == null)
                return;

            list = newList;
            NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Always returns null, so callers can't read a transaction through the adapter.
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            HourbankItemViewholder holder = null;

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.HourbankCell, null);

                holder = new HourbankItemViewholder();
                holder.TitleTV = view.FindViewById<MidaToTextView>(Resource.Id.title);
                holder.ValueTV = view.FindViewById<MidaToTextView>(Resource.Id.value);

                view.Tag = holder;
            }
            else
            {
                holder = (HourbankItemViewholder)view.Tag;
            }

            // The list must hold at least Count entries; the holder is reused, so both texts are
            // overwritten on every bind.
            var item = list[position];
            holder.TitleTV.Text = item.DisplayDate;
            holder.ValueTV.Text = item.DisplaySpan;

            return view;
        }

        public override int Count
        {
            // Reads the list given to the constructor or to Update, so it must not be null when
            // the list view first asks.
            get { return list.Count; }
        }
        /// <summary>
        /// Caches both text views of a row so recycled rows skip the lookups.
        /// </summary>
        public class HourbankItemViewholder : Java.Lang.Object
        {
            public MidaToTextView TitleTV { get; set; }
            public MidaToTextView ValueTV { get; set; }
        }
    }
}
