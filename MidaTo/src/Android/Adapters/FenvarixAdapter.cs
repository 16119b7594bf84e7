/*
 * Lists GoodsItem entries as selectable rows of a fixed height, each built as a
 * MidaToUniversalSelectItem that wraps an inflated text view. The row whose item Id equals
 * SelectedId is drawn in the selected state and remembered as SelectedView, and every other row is
 * drawn normal. Items are exposed as INamed through the indexer and GetItem. UpdateAll replaces
 * the backing list and redraws.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Android.Adapters
{
    public class FenvarixAdapter : BaseAdapter<INamed>, ISelectableViewAdapter
    {
        /// <summary>
        /// Row height in dp, converted to pixels each time a new row is built. It is static and
        /// writable, so a change affects every later row.
        /// </summary>
        public static int ITEM_HEIGHT = 55;

        LayoutInflater inflater;
        Context context;
        /// <summary>
        /// Compared against GoodsItem.Id, not the position; setting it does not redraw the list by
        /// itself.
        /// </summary>
        int selectedId;
        bool selectionEnabled = true;

        public int SelectedId
        {
            get
            {
                return selectedId;
            }
            set
            {
                selectedId = value;
            }
        }

        IList<GoodsItem> objects;

        public override int Count
        {
            get
            {
                return objects.Count;
            }
        }

        public MidaToUniversalSelectItem SelectedView { get; set; }
        public bool SelectionEnabled { get => selectionEnabled; set => selectionEnabled = value; }

        public override INamed this[int index]
        {
            get
            {
                return objects[index];
            }
        }

        /// <summary>
        /// Returns the same item as the indexer.
        /// </summary>
        public INamed GetItem(int position)
        {
            return objects[position];
        }

        public FenvarixAdapter(Context context, IList<GoodsItem> source)
            : base()
        {
            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            this.context = context;
            objects = source;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as MidaToUniversalSelectItem;
            UniversalSelectAdapterItemHolder holder = null;
            var item = objects[position];

            if (view == null)
            {
                // Rows are built in code: a wrapper that holds a reference to this adapter, the
                // inflated text view as its child, and full width by ITEM_HEIGHT dp layout
                // parameters.
                view = new MidaToUniversalSelectItem(context, this);

                var textView = (MidaToTextView)inflater.Inflate(Resource.Layout.universal_select_adapter_item, null);
                view.AddView(textView);

                view.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ITEM_HEIGHT));

                holder = new UniversalSelectAdapterItemHolder();
                holder.title = textView;

                view.Tag = holder;
            }
            else
            {
                holder = (UniversalSelectAdapterItemHolder)view.Tag;
            }

            // The state is set on every bind because a recycled view may still be in the selected
            // state. SelectedView changes only when the selected item is bound, so it keeps
            // pointing at the last view that showed it.
            if(item.Id == selectedId)
            {
                view.ChangeState(UniversalSelectItemState.Selected);
                SelectedView = view;
            }
            else
            {
                view.ChangeState(UniversalSelectItemState.Normal);
            }

            holder.title.Text = item.Name;
            holder.position = position;

            view.Position = position;
            return view;
        }

        /// <summary>
        /// The row id is the position, unlike the selection check, which uses GoodsItem.Id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public virtual void UpdateAll(IList<GoodsItem> col)
        {
            objects = col;
            NotifyDataSetChanged();
        }
    }
}
