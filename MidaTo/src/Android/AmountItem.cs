/*
 * Supplies wage outputs to an Android list. Each row is a MidaToListViewItem that holds one
 * inflated text view showing the item's Name, and recycled rows reach their text view through a
 * holder kept in the row's Tag. The row bound to SelectedItem is drawn as Selected and kept in the
 * static selectedView field, which MidaToListViewItem reads when a row is pressed so it can clear
 * the old highlight. UpdateAll swaps the backing list and asks the list to redraw.
 */
using global::Android.Content;
using global::Android.Database;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using System;
using System.Collections.Generic;

namespace MidaTo.Android
{
    public class WageAdapter : BaseAdapter<MidaTo.Shared.Models.Wage.Output>
    {
        #region Fields
        LayoutInflater inflater;
        private Context context;
        private MidaTo.Shared.Models.Wage.Output selectedItem;

        IList<MidaTo.Shared.Models.Wage.Output> objects;

        /// <summary>
        /// Row height in dp, converted to pixels for every new row; being static and public, a
        /// change affects all WageAdapter instances.
        /// </summary>
        public static int ITEM_HEIGHT = 55;

        /// <summary>
        /// Last row bound to the selected item; shared by every adapter instance and read by
        /// MidaToListViewItem.Pressed.
        /// </summary>
        public static MidaToListViewItem selectedView;

        public MidaTo.Shared.Models.Wage.Output SelectedItem { get { return selectedItem; } set { selectedItem = value; } }
        #endregion

        public override int Count
        {
            get { return objects.Count; }
        }

        public override MidaTo.Shared.Models.Wage.Output this[int index]
        {
            get { return objects[index]; }
        }

        public MidaTo.Shared.Models.Wage.Output GetItem(int position)
        {
            return objects[position];
        }

        public WageAdapter(Context context, IList<MidaTo.Shared.Models.Wage.Output> source)
        {
            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            this.context = context;
            this.objects = source;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A convertView of any other type casts to null, so a fresh row is built instead of
            // reused.
            var view = (convertView as MidaToListViewItem);

            WageAdapterItemHolder viewHolder = null;

            var item = objects[position];

            if (view == null)
            {
                view = new MidaToListViewItem(context);

                MidaToTextView title = (MidaToTextView)inflater.Inflate(Resource.Layout.TextViewAmount, null);
                view.AddView(title);

                view.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ITEM_HEIGHT));

                viewHolder = new WageAdapterItemHolder();
                viewHolder.title = title;

                view.Tag = viewHolder;
            }
            else
            {
                viewHolder = ((WageAdapterItemHolder)view.Tag);
            }

            // The state is set on every bind, so a recycled row does not keep the highlight of the
            // item it showed before.
            if (item == selectedItem)
            {
                view.ChangeState(ListViewItemState.Selected);
                selectedView = view; // saving it for future use
            }
            else
            {
                view.ChangeState(ListViewItemState.Normal);
            }

            viewHolder.title.Text = item.Name;

            // Position is stored on the row because its own click handler reports this index to
            // the list.
            viewHolder.position = position;
            view.Position = position;

            return view;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Keeps the given reference rather than a copy; NotifyDataSetChanged makes the list call
        /// GetView again for visible rows.
        /// </summary>
        public virtual void UpdateAll(IList<MidaTo.Shared.Models.Wage.Output> collection)
        {
            objects = collection;
            NotifyDataSetChanged();
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    public class WageAdapterItemHolder : Java.Lang.Object
    {
        public int position;

        public MidaToTextView title;
    }
}
