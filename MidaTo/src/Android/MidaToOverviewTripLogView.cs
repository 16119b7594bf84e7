/*
 * Provides a trip-log row built on the horizontal-scroll base. Initialize inflates the row layout
 * into the view, keeps its text and icon children, and turns clicks on the content area into
 * RowClick and clicks on the delete area into DeleteClick. Callers fill the row through Date and
 * Mileage, and through the two trimming text views that FromTo and ProjectSubProject return.
 * IsLock swaps the delete icon for the lock icons and blocks DeleteClick. Slide-state changes
 * write this row into, or clear it from, the Adapter's ViewInDeleteMode entry, which all rows of
 * that adapter share.
 */
using System;

using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using XamSvg;

namespace MidaTo.Android
{
    /// <summary>
    /// Trip-log row that slides sideways to show a delete or lock area; Adapter links it to the
    /// other rows.
    /// </summary>
    public class MidaToOverviewTripLogView : MidaToHorizontalScrollView
    {
        #region Members
        private MidaToTextView dateTextView;
        private MidaToSpecialTrimTextView fromToTextView;
        private MidaToSpecialTrimTextView projectSubProjectTextView;
        private MidaToTextView mileageTextView;

        private FrameLayout deleteFrameLayout;
        private SvgImageView deleteImageView;
        private SvgImageView lockImageView;
        private SvgImageView lockEnabledIcon;
        #endregion

        protected override void Initialize()
        {
            // Overscroll effects and both scroll bars are switched off, so the sideways slide
            // shows only the row content.
            OverScrollMode = OverScrollMode.Never;
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;

            // Inflating with this view as the root attaches the layout as its children and returns
            // that root, so the FindViewById calls below search this row.
            var layout = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.MidaToOverviewTripLogView, this);
            
            dateTextView = layout.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
            fromToTextView = layout.FindViewById<MidaToSpecialTrimTextView>(Resource.Id.fromToTextView);
            projectSubProjectTextView = layout.FindViewById<MidaToSpecialTrimTextView>(Resource.Id.projectSubProjectTextView);
            mileageTextView = layout.FindViewById<MidaToTextView>(Resource.Id.mileageTextView);

            lockEnabledIcon = layout.FindViewById<SvgImageView>(Resource.Id.lockEnabledIcon);
            deleteFrameLayout = layout.FindViewById<FrameLayout>(Resource.Id.deleteFrameLayout);
            deleteImageView = layout.FindViewById<SvgImageView>(Resource.Id.deleteImageView);
            lockImageView = layout.FindViewById<SvgImageView>(Resource.Id.lockImageView);
            // The content layout is only subscribed for clicks and is not kept in a field.
            layout.FindViewById<MidaToRelativeLayoutWidthOnScreen>(Resource.Id.contentLayout).Click += ContentLayout_Click;
            deleteFrameLayout.Click += DeleteFrameLayout_Click;

            // Called after the children are found, so the base Initialize can already see the
            // inflated content.
            base.Initialize();
        }
        #region Events
        /// <summary>
        /// Both events pass EventArgs.Empty with this row as sender, so a handler gets the row, and
        /// its Position and Adapter, only from the sender.
        /// </summary>
        public event EventHandler RowClick;
        public event EventHandler DeleteClick;
        #endregion
        #region Event Handler
        protected void ContentLayout_Click(object sender, EventArgs e)
        {
            RowClick?.Invoke(this, EventArgs.Empty);
        }

        protected void DeleteFrameLayout_Click(object sender, EventArgs e)
        {
            // Delete clicks are ignored on a locked row even if the delete area is reachable.
            if (IsLock)
            {
                return;
            }

            DeleteClick?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Constructor
        public MidaToOverviewTripLogView(Context context)
            : base(context)
        {
        }

        public MidaToOverviewTripLogView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public MidaToOverviewTripLogView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public MidaToOverviewTripLogView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// This property is assigned from outside; while it is null, OnSlideStateChanged leaves the
        /// shared open-row entry alone.
        /// </summary>
        public Adapters.TripLogOverviewListAdapter Adapter
        {
            get;
            set;
        }

        public int Position
        {
            get;
            set;
        }

        public string Date
        {
            get
            {
                return dateTextView.Text;
            }
            set
            {
                dateTextView.Text = value;
            }
        }

        /// <summary>
        /// This property returns the view itself rather than a string, so callers set FirstValue,
        /// SecondValue and Separator, and the view shortens them to fit its measured width.
        /// </summary>
        public MidaToSpecialTrimTextView FromTo
        {
            get
            {
                return fromToTextView;
            }
        }

        public MidaToSpecialTrimTextView ProjectSubProject
        {
            get
            {
                return projectSubProjectTextView;
            }
        }

        public string Mileage
        {
            get
            {
                return mileageTextView.Text;
            }
            set
            {
                mileageTextView.Text = value;
            }
        }

        public override bool IsLock
        {
            get { return base.IsLock; }
            set
            {
                // The icons are switched only on a real change; base.IsLock is still written every
                // time.
                if (base.IsLock != value)
                {
                    // Locking hides the delete icon and shows both lock icons; unlocking shows
                    // only the delete icon.
                    if (value)
                    {
                        deleteImageView.Visibility = ViewStates.Gone;
                        lockImageView.Visibility = ViewStates.Visible;
                        lockEnabledIcon.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lockImageView.Visibility = ViewStates.Gone;
                        lockEnabledIcon.Visibility = ViewStates.Gone;
                        deleteImageView.Visibility = ViewStates.Visible;
                    }
                }

                base.IsLock = value;
            }
        }
        #endregion

        #region Runtime
        /// <summary>
        /// Keeps at most one row in the adapter slid open: opening this row closes the previously
        /// opened one.
        /// </summary>
        protected override void OnSlideStateChanged()
        {
            base.OnSlideStateChanged();

            // A locked row never changes Adapter.ViewInDeleteMode.
            if (Adapter != null && !IsLock)
            {
                // SlideStates.Left counts as the open state. Example: row A is recorded as open
                // and row B slides left, so A is set to SlideStates.Right and then B becomes
                // ViewInDeleteMode.
                if (SlideState == SlideStates.Left)
                {
                    // Comparing with this row skips closing the row that reports Left again while
                    // it is already the recorded one.
                    if (Adapter.ViewInDeleteMode != null && Adapter.ViewInDeleteMode != this)
                    {
                        Adapter.ViewInDeleteMode.SlideState = SlideStates.Right;
                    }

                    // This assignment runs after the old row is closed, so this row is the one
                    // left recorded, whatever closing the other row does to the entry.
                    Adapter.ViewInDeleteMode = this;
                }
                else
                {
                    // Any other state clears the shared entry, even when a different row is the
                    // one recorded as open.
                    Adapter.ViewInDeleteMode = null;
                }
            }
        }
        #endregion
    }
}
