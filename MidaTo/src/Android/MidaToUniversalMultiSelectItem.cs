/*
 * A list row whose click flips its own selected flag and then reports the click to its parent list
 * view using the stored Position. Each real change of IsSelected switches the title between the
 * bold and regular font names and refreshes the drawable state, so the background selector picks
 * up the selected state. It then raises SelectChanged with the new value. The row never sets
 * Position itself, so whoever binds the row must keep it current before clicks arrive.
 */
namespace MidaTo.Android
{
    using global::Android.Content;
    using global::Android.Runtime;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using System;

    /// <summary>
    /// List row that toggles its own selected state on click, shown through a bold font and the
    /// selected drawable state.
    /// </summary>
    public class MidaToUniversalMultiSelectItem : FrameLayout, ISelectableListViewItem
    {
        private bool isSelected;

        MidaToTextView titleTextView;

        public event EventHandler<bool> SelectChanged;

        /// <summary>
        /// Passed as both the position and the id of the item click, so a row at Position 3 reports
        /// id 3.
        /// </summary>
        public int Position { get; set; }

        public string Title
        {
            get
            {
                return this.titleTextView.Text;
            }
            set
            {
                this.titleTextView.Text = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                // Only a real change updates the font and drawable state, so setting the same
                // value again is cheap.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    // The field is updated first, so OnCreateDrawableState, which this call
                    // triggers, already sees the new value.
                    this.RefreshDrawableState();

                    if (this.isSelected == true)
                    {
                        var selectedTypeface = FontsManager.arialBold;

                        this.titleTextView.SetFont(FontsManager.arialBoldName);
                   
                        this.Invalidate();

                        // Keeps the title's own selected state in step with the row's.
                        titleTextView.IsSelected = true;
                    }
                    else
                    {
                        this.titleTextView.SetFont(FontsManager.arialName);

                        titleTextView.IsSelected = false;

                        this.Invalidate();
                    }

                    // Raised after the visuals change and only on a real change, with this row as
                    // sender.
                    this.OnSelectChanged(this.isSelected);
                }
            }
        }

        public MidaToUniversalMultiSelectItem(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToUniversalMultiSelectItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public MidaToUniversalMultiSelectItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
        }

        public MidaToUniversalMultiSelectItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize();
        }

        protected void Initialize()
        {
            // The selector background reacts to the drawable state, which is why selection changes
            // refresh it.
            this.SetBackgroundResource(Resource.Drawable.mselector);

            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.MidaToUniversalMultiSelectItem, this);
            
            this.titleTextView = this.FindViewById<MidaToTextView>(Resource.Id.TitleTextView);

            this.Click += MidaToUniversalSelectItem_Click;
        }

        /// <summary>
        /// The toggle happens before the list is told of the click, so item-click handlers already
        /// see the new state.
        /// </summary>
        protected void MidaToUniversalSelectItem_Click(object sender, EventArgs e)
        {
            this.IsSelected = !this.IsSelected;

            var listView = this.Parent as AbsListView;
            // When the parent is not an AbsListView, or there is no parent, the toggle still
            // happens but no item click is reported.
            if (listView != null)
            {
                listView.PerformItemClick(this, this.Position, this.Position);
            }
        }

        #region Override

        /// <summary>
        /// One extra slot is reserved for the selected state when it applies.
        /// </summary>
        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            if (this.isSelected == true)
            {
                int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
                View.MergeDrawableStates(drawableState, STATE_SELECTED);
                return drawableState;
            }

            return base.OnCreateDrawableState(extraSpace);
        }

        #endregion Override

        protected void OnSelectChanged(bool selected)
        {
            var handler = this.SelectChanged;

            if (handler != null)
            {
                handler(this, selected);
            }
        }

        /// <summary>
        /// The single entry fills the one extra slot reserved by extraSpace + 1.
        /// </summary>
        private static int[] STATE_SELECTED = new[] { Resource.Attribute.state_selected };
    }
}
