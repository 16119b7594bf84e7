/*
 * A frame-layout list row whose ColorDrawable background shows its state: Normal is transparent,
 * while Pressed and Selected both use custom_item_background_color. The Pressed override recolors
 * the row on press transitions and, when pressed, resets the row that WageAdapter last marked as
 * selected, so just one row looks highlighted. Its own Click handler forwards to the parent
 * AbsListView's PerformItemClick with Position, which the adapter sets on each bind.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Util;
using global::Android.Widget;
using MidaTo.Shared.Models;
using System;

namespace MidaTo.Android
{
    /// <summary>
    /// Custom Layout Item for lsiting. Simple for selecting and performing
    /// </summary>
    public class MidaToListViewItem : FrameLayout, ISelectableListViewItem
    {
        ListViewItemState state;

        Color backgroundColorSelected;
        Color backgroundColorNormal;

        public int Position { get; set; }

        public override bool Pressed
        {
            get
            {
                return base.Pressed;
            }
            set
            {
                // helds the version of old pressed state
                bool wasPressed = base.Pressed;
                // Acts only on transitions, so setting the same value again does not recolor the
                // row.
                if (wasPressed != value)
                {
                    // if state changed
                    if (value)
                    {
                        var selected = WageAdapter.selectedView;

                        // if not slected view - then reset style of it 
                        if (selected != null && selected != this)
                        {
                            // The previous selected row is put back to Normal before this one is
                            // highlighted as Pressed.
                            selected.ChangeState(ListViewItemState.Normal);
                        }

                        ChangeState(ListViewItemState.Pressed);
                    }
                    else
                    {
                        // On release the row goes to Normal even if it shows the selected item;
                        // the Selected color returns when the adapter binds it again.
                        ChangeState(ListViewItemState.Normal);
                    }
                }

                base.Pressed = value;
            }
        }

        public MidaToListViewItem(Context context) : base(context) { Initialize(); }

        public MidaToListViewItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }

        public MidaToListViewItem(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }

        public MidaToListViewItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        /// <summary>
        /// Every constructor calls this, so each row starts with a ColorDrawable background and a
        /// click handler.
        /// </summary>
        protected void Initialize()
        {
            Background = null;

            // Reads the color once at creation, so later theme changes do not affect existing
            // rows.
            backgroundColorSelected = Resources.GetColor(Resource.Color.custom_item_background_color);
            backgroundColorNormal = Color.Transparent;

            // init background
            Background = new ColorDrawable(backgroundColorNormal);

            //set events
            Click += MidaToListViewItem_Click;
        }

        protected void MidaToListViewItem_Click(object sender, EventArgs e)
        {
            if (Parent is AbsListView parent)
            {
                // Position is passed as both position and id, matching adapter ids that equal
                // positions.
                parent.PerformItemClick(this, Position, Position);
            }
        }

        /// <summary>
        /// The cast needs Background to stay a ColorDrawable; if another drawable type is assigned,
        /// the cast yields null and setting Color throws.
        /// </summary>
        public void ChangeState(ListViewItemState state)
        {
            this.state = state;
            switch (state)
            {
                case ListViewItemState.Normal:
                    {
                        (Background as ColorDrawable).Color = backgroundColorNormal;
                        break;
                    }
                case ListViewItemState.Pressed:
                case ListViewItemState.Selected:
                    {
                        (Background as ColorDrawable).Color = backgroundColorSelected;
                        break;
                    }
            }
        }
    }
}
