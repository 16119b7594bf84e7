/*
 * A list row that shows a highlight colour and bold text while pressed or selected, and a
 * transparent background with normal text otherwise. A tap highlights the row, asks the shared
 * ISelectableViewAdapter to reset the previously selected row and record this one as SelectedView,
 * then forwards the tap to the parent list. Because SelectedView lives on the adapter, all rows
 * built with one adapter share a single selection. The adapter's SelectionEnabled flag decides
 * whether rows react visually at all.
 */
using System;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Util;
using global::Android.Widget;
using Color = global::Android.Graphics.Color;

namespace MidaTo.Android
{
    public class MidaToUniversalSelectItem : FrameLayout, ISelectableListViewItem
    {
        /// <summary>
        /// Null when the view is built by any of the three framework constructors, so
        /// SelectionEnabled reads false and taps never update a selection.
        /// </summary>
        readonly ISelectableViewAdapter adapter;

        UniversalSelectItemState state;

        Color backgroundColorSelected;
        Color backgroundColorNormal;

        /// <summary>
        /// The adapter sets this on every bind, so a recycled row reports the item it currently
        /// shows.
        /// </summary>
        public int Position { get; set; }

        public bool SelectionEnabled
        {
            get { return adapter != null && adapter.SelectionEnabled; }
        }

        public MidaToUniversalSelectItem(Context context, ISelectableViewAdapter adapter) : base(context)
        {
            this.adapter = adapter;
            Initialize();
        }

        public MidaToUniversalSelectItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToUniversalSelectItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToUniversalSelectItem(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            Background = null;

            backgroundColorSelected = Resources.GetColor(Resource.Color.midaToBackgroundContrast);
            backgroundColorNormal = Color.Transparent;

            // ChangeState casts Background to ColorDrawable and changes its Color in place, so
            // Background must stay a ColorDrawable after this line.
            Background = new ColorDrawable(backgroundColorNormal);

            // Subscribed once here, and every constructor calls Initialize, so each instance has
            // exactly one handler.
            this.Click += MidaToUniversalSelectItem_Click;
        }

        void MidaToUniversalSelectItem_Click(object sender, EventArgs e)
        {
            // The item highlights at once, before the adapter moves the selection to it.
            ChangeState(UniversalSelectItemState.Pressed);

            // With selection disabled, SelectedView still moves to this row; only the highlight is
            // skipped by ChangeState.
            if (adapter != null)
            {
                // Only the previously selected view is reset, so at most one item stays
                // highlighted at a time.
                if (adapter.SelectedView != this)
                {
                    adapter.SelectedView?.ChangeState(UniversalSelectItemState.Normal);
                    adapter.SelectedView = this;
                }

                AbsListView listViewParent = Parent as AbsListView;
                if (listViewParent != null)
                {
                    // Forwards the tap to the list so its ItemClick handlers run. Position is used
                    // as the id, matching GetItemId.
                    listViewParent.PerformItemClick(this, Position, Position);
                }
            }
        }

        public void ChangeState(UniversalSelectItemState state)
        {
            // When the adapter disables selection, every state change is ignored. Items with no
            // adapter always change.
            if (adapter != null && !adapter.SelectionEnabled)
            {
                return;
            }

            this.state = state;
            MidaToTextView textView = null;
            // Only the first MidaToTextView child gets the bold or normal font.
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i) as MidaToTextView;
                if (child != null)
                {
                    textView = child;
                    break;
                }
            }

            // Selected and Pressed look the same, so a tapped row needs no further change when the
            // adapter later rebinds it as Selected.
            switch (state)
            {
                case UniversalSelectItemState.Selected:
                {
                    ((ColorDrawable)Background).Color = backgroundColorSelected;
                    textView?.SetFont(FontsManager.arialBoldName);
                    break;
                }
                case UniversalSelectItemState.Pressed:
                {
                    ((ColorDrawable)Background).Color = backgroundColorSelected;
                    textView?.SetFont(FontsManager.arialBoldName);
                    break;
                }
                case UniversalSelectItemState.Normal:
                {
                    ((ColorDrawable)Background).Color = backgroundColorNormal;
                    textView?.SetFont(FontsManager.arialName);
                    break;
                }
            }
        }
    }
}
