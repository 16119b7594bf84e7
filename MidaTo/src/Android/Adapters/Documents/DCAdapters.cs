/*
 * Holds the RecyclerView and list pieces for browsing document folders. EndOffsetItemDecoration
 * adds space after the last item of a LinearLayoutManager list, either as a fixed pixel gap or as
 * the size of a drawable that it also paints. CrumbsAdapter shows a folder breadcrumb trail and
 * reports clicked positions, and FolderSelectionAdapter lists folder names for a classic adapter
 * view. StructureAdapter shows folder nodes with separate events for the row and for its options
 * button. Each RecyclerView adapter's UpdateAll replaces its list and refreshes every row.
 */
using global::Android.Content;
using global::Android.Graphics.Drawables;
using AndroidX.RecyclerView.Widget;
using global::Android.Views;
using global::Android.Widget;
using System;
using System.Collections.Generic;
using MidaTo.Android.Helpers;
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Android.Adapters.Documents
{
    /// <summary>
    /// Built with either a pixel gap or a drawable. With the drawable, the gap equals the
    /// drawable's intrinsic size and OnDraw also paints it into that gap.
    /// </summary>
    public class EndOffsetItemDecoration : RecyclerView.ItemDecoration
    {
        public EndOffsetItemDecoration(int offsetPx)
        {
            this.offsetPx = offsetPx;
        }

        public EndOffsetItemDecoration(Drawable offsetDrawable)
        {
            this.offsetDrawable = offsetDrawable;
        }

        private int offsetPx;
        private Drawable offsetDrawable;

        /// <summary>
        /// Written by GetItemOffsets and read by OnDraw, so drawing follows the orientation seen at
        /// the last offset pass. Its default of 0 equals LinearLayoutManager.Horizontal.
        /// </summary>
        private int mOrientation;

        public override void GetItemOffsets(global::Android.Graphics.Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            int itemCount = state.ItemCount;
            // Only the last adapter position gets an offset: with 5 items, position 4 is padded
            // and positions 0 to 3 keep the base offsets.
            if (parent.GetChildAdapterPosition(view) != itemCount - 1)
            {
                return;
            }

            // The cast requires a LinearLayoutManager or a subclass of it; any other layout
            // manager throws InvalidCastException here.
            mOrientation = ((LinearLayoutManager)parent.GetLayoutManager()).Orientation;

            if (mOrientation == LinearLayoutManager.Horizontal)
            {
                // A positive pixel offset takes precedence: offsetPx 24 gives the last item 24 px
                // on its right. Otherwise the drawable's intrinsic width is used.
                if (offsetPx > 0)
                {
                    outRect.Right = offsetPx;
                }
                else if (offsetDrawable is not null)
                {
                    outRect.Right = offsetDrawable.IntrinsicWidth;
                }
            }
            else if (mOrientation == LinearLayoutManager.Vertical)
            {
                if (offsetPx > 0)
                {
                    outRect.Bottom = offsetPx;
                }
                else if (offsetDrawable is not null)
                {
                    outRect.Bottom = offsetDrawable.IntrinsicHeight;
                }
            }
        }

        public override void OnDraw(global::Android.Graphics.Canvas c, RecyclerView parent)
        {
            base.OnDraw(c, parent);

            // Only the drawable form paints anything; a pixel-only decoration just leaves empty
            // space.
            if (offsetDrawable is null)
                return;

            if (mOrientation == LinearLayoutManager.Horizontal)
            {
                DrawOffsetHorizontal(c, parent);
            }
            else if (mOrientation == LinearLayoutManager.Vertical)
            {
                DrawOffsetVertical(c, parent);
            }
        }

        private void DrawOffsetHorizontal(global::Android.Graphics.Canvas canvas, RecyclerView parent)
        {
            int top = parent.PaddingTop;
            int bottom = parent.Height - parent.PaddingBottom;
            // The drawable is placed after the last attached child view, and nothing is drawn when
            // there are no children.
            var view = parent.GetChildAt(parent.ChildCount - 1);
            if (view is null)
                return;
            RecyclerView.LayoutParams lp = (RecyclerView.LayoutParams)view.LayoutParameters;
            // Example: a child ending at x 300 with a right margin of 8 and a 40 px wide drawable
            // gives bounds from 308 to 348, spanning the parent's height minus its padding.
            int left = view.Right + lp.RightMargin;
            int right = left + offsetDrawable.IntrinsicWidth;

            offsetDrawable.SetBounds(left, top, right, bottom);
            offsetDrawable.Draw(canvas);
        }

        private void DrawOffsetVertical(global::Android.Graphics.Canvas canvas, RecyclerView parent)
        {
            int left = parent.PaddingLeft;
            int right = parent.Width - parent.PaddingRight;
            var view = parent.GetChildAt(parent.ChildCount - 1);
            if (view is null)
                return;
            RecyclerView.LayoutParams lp = (RecyclerView.LayoutParams)view.LayoutParameters;
            // Same placement as the horizontal case, turned vertical: the drawable starts below
            // the child's bottom margin and spans the width between the parent's paddings.
            int top = view.Bottom + lp.BottomMargin;
            int bottom = top + offsetDrawable.IntrinsicHeight;

            offsetDrawable.SetBounds(left, top, right, bottom);
            offsetDrawable.Draw(canvas);
        }
    }

    /// <summary>
    /// ItemClick carries the adapter position of the tapped crumb, resolved through the
    /// RecyclerView given to the constructor.
    /// </summary>
    public class CrumbsAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;

        RecyclerView recyclerView;
        IList<GQLFolder> items;

        public CrumbsAdapter(IList<GQLFolder> items, RecyclerView recyclerView)
        {
            this.recyclerView = recyclerView;
            this.items = items;
        }

        public override int ItemCount => items.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var view = (BreadcrumbHolder)holder;
            var item = items[position];
            view.nameView.Text = item.Name;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_crumb_view, parent, false);
            // One handler per created view, so rebinding a recycled holder adds no further
            // handlers.
            itemView.Click += View_Click;

            return new BreadcrumbHolder(itemView);
        }

        public void UpdateAll(IList<GQLFolder> items)
        {
            this.items = items;
            NotifyDataSetChanged();
        }

        void View_Click(object sender, EventArgs e)
        {
            OnItemClick(recyclerView.GetChildAdapterPosition((View)sender));
        }

        void OnItemClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }

    public class BreadcrumbHolder : RecyclerView.ViewHolder
    {
        public MidaToTextView nameView;

        public BreadcrumbHolder(View view) : base(view)
        {
            this.nameView = view.FindViewById<MidaToTextView>(Resource.Id.item_crumb_name);
        }
    }

    /// <summary>
    /// Reuses convertView when one is given and sets only the folder name on it.
    /// </summary>
    public class FolderSelectionAdapter : MonoAdapter<MidaTo.Shared.Models.Documents.DCNode>
    {
        public FolderSelectionAdapter(Context context, IList<MidaTo.Shared.Models.Documents.DCNode> objects) : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            if (view == null)
                view = inflater.Inflate(Resource.Layout.item_folder_selection, null);

            var item = objects[position];

            view.FindViewById<MidaToTextView>(Resource.Id.folder_name).Text = item.Name;

            return view;
        }
    }

    /// <summary>
    /// Click positions come from the Tags written at bind time, so the RecyclerView argument is
    /// optional here.
    /// </summary>
    public class StructureAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> OptionsClick;

        IList<GQLNode> items;
        RecyclerView recyclerView = null;

        public StructureAdapter(IList<GQLNode> items, RecyclerView recyclerView = null)
        {
            this.recyclerView = recyclerView;
            this.items = items;
        }

        public override int ItemCount => items.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = items[position];
            var view = (DCNodeHolder)holder;
            view.ItemName.Text = item.Name;
            // Tags are rewritten on every bind so that a recycled holder reports the position it
            // currently shows, not the one it was created for.
            view.OptionsButton.Tag = position;
            view.ItemLayout.Tag = position;

            view.ItemIcon.SetBackgroundResource(DCIconHelper.GetDCDrawableResourceForNode(item));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_dc_node, parent, false);

            var holder = new DCNodeHolder(itemView);
            holder.OptionsButton.Click += OptionsButton_Click;
            holder.ItemLayout.Click += View_Click;



            return holder;
        }

        void OptionsButton_Click(object sender, EventArgs e)
        {
            var button = sender as Button;

            if (button is null || button.Tag is null)
                return;

            // Tag is a Java object, so the position is read back through its string form. A
            // missing or non-integer tag drops the click silently.
            var isInteger = int.TryParse(button.Tag.ToString(), out int position);

            if (!isInteger)
                return;

            OnOptionsClicked(position);
        }

        void OnOptionsClicked(int position)
        {
            OptionsClick?.Invoke(this, position);
        }

        void View_Click(object sender, EventArgs e)
        {
            // The row click is handled only when the sender is a FrameLayout, which ItemLayout is.
            var host = sender as FrameLayout;

            if (host is null || host.Tag is null)
                return;

            var isInteger = int.TryParse(host.Tag.ToString(), out int position);

            if (!isInteger)
                return;

            OnItemClick(position);
        }

        void OnItemClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }

        public void UpdateAll(IList<GQLNode> items)
        {
            this.items = items;
            NotifyDataSetChanged();
        }
    }

    public class DCNodeHolder : RecyclerView.ViewHolder
    {
        public DCNodeHolder(View view) : base(view)
        {
            ItemLayout = view.FindViewById<FrameLayout>(Resource.Id.dc_node_item_layout);
            ItemName = view.FindViewById<MidaToTextView>(Resource.Id.dc_node_item_name);
            ItemIcon = view.FindViewById<View>(Resource.Id.dc_node_icon);
            OfflineIcon = view.FindViewById<View>(Resource.Id.dc_node_offline_icon);
            OptionsButton = view.FindViewById<Button>(Resource.Id.dc_node_options);
        }

        public MidaToTextView ItemName { get; }
        public View ItemIcon { get; }
        public FrameLayout ItemLayout { get; }

        public Button OptionsButton { get; }

        public View OfflineIcon { get; }
    }
}
