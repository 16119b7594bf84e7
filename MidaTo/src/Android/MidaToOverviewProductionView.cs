/*
 * Shows one production entry as a list row that slides sideways to reveal a delete control. The
 * constructors add nothing. The overridden Initialize inflates the row layout into this view,
 * caches its controls and wires the content and delete taps to RowClick and DeleteClick, then runs
 * the base setup. The string properties forward straight to the cached text views. When Adapter is
 * set, OnSlideStateChanged uses the adapter's ViewInDeleteMode, shared by rows pointing at that
 * adapter, to keep a single row open.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;

namespace MidaTo.Android
{
    /// <summary>
    /// Swipeable list row for a production entry; sliding left shows the delete button unless the
    /// row is locked.
    /// </summary>
    public class MidaToOverviewProductionView : MidaToHorizontalScrollView
    {
        /// <summary>
        /// Optional; while it is null, sliding this row records nothing and closes no other row, so
        /// the single-open-row rule only holds for rows given an adapter.
        /// </summary>
        public ProductionOverviewAdapter Adapter { get; set; }

        /// <summary>
        /// Raised with this row as sender and empty event data when the content area is tapped, so
        /// a handler tells rows apart by the sender, for example through its Position.
        /// </summary>
        public event EventHandler RowClick;
        /// <summary>
        /// Raised only from a tap on the delete area.
        /// </summary>
        public event EventHandler DeleteClick;

        /// <summary>
        /// Nothing in this class reads or updates it; it holds whatever the caller last assigned.
        /// </summary>
        public int Position { get; set; }

        private MidaToTextView nameTextView;
        /// <summary>
        /// Like the other text properties, it reads and writes the cached text view directly, so it
        /// throws NullReferenceException if used before Initialize has found the controls.
        /// </summary>
        public string Name
        {
            get { return nameTextView.Text; }
            set { nameTextView.Text = value; }
        }

        private MidaToTextView amountTextView;
        public string Amount
        {
            get { return amountTextView.Text; }
            set { amountTextView.Text = value; }
        }

        private MidaToTextView transportationTimeTextView;
        public string TransportationTime
        {
            get { return transportationTimeTextView.Text; }
            set { transportationTimeTextView.Text = value; }
        }

        private MidaToTextView projectTextView;
        public string Project
        {
            get { return projectTextView.Text; }
            set { projectTextView.Text = value; }
        }

        private MidaToTextView subProjectTextView;
        public string SubProject
        {
            get { return subProjectTextView.Text; }
            set { subProjectTextView.Text = value; }
        }

        private bool hasSubProject;
        public bool HasSubProject
        {
            get { return hasSubProject; }
            // Flag and visibility change together; false makes the sub-project line Gone, so it
            // takes no layout space, while its text is kept for when it is shown again.
            set { hasSubProject = value; subProjectTextView.Visibility = hasSubProject ? ViewStates.Visible : ViewStates.Gone; }
        }

        private MidaToTextView machineTextView;
        public string Machine
        {
            get { return machineTextView.Text; }
            set { machineTextView.Text = value; }
        }

        private bool showMachine;
        public bool ShowMachine
        {
            get { return showMachine; }
            // Hides or shows the machine line the same way, keeping its text.
            set { showMachine = value; machineTextView.Visibility = showMachine ? ViewStates.Visible : ViewStates.Gone; }
        }

        private FrameLayout deleteFrameLayout;
        private XamSvg.SvgImageView deleteImageView;
        private XamSvg.SvgImageView lockImageView;

        /// <summary>
        /// Swaps the delete icon for the lock icon, but only when the lock state actually changes.
        /// </summary>
        public override bool IsLock
        {
            get
            {
                return base.IsLock;
            }

            set
            {
                // The comparison uses the old base value, which is why base.IsLock is assigned
                // only after this block; assigning first would make both sides equal and the icons
                // would never swap.
                if (base.IsLock != value)
                {
                    if (value == true)
                    {
                        deleteImageView.Visibility = ViewStates.Gone;
                        lockImageView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lockImageView.Visibility = ViewStates.Gone;
                        deleteImageView.Visibility = ViewStates.Visible;
                    }
                }

                base.IsLock = value;
            }
        }

        public MidaToOverviewProductionView(Context context) : base(context)
        {
        }

        public MidaToOverviewProductionView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MidaToOverviewProductionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MidaToOverviewProductionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Controls are looked up before base.Initialize, so they exist when the base view runs its
        /// own setup.
        /// </summary>
        protected override void Initialize()
        {
            OverScrollMode = OverScrollMode.Never;

            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;

            // Inflating with this view as root attaches the layout's children to it and returns
            // this view, so the lookups below search this row's own tree.
            var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.MidaToOverviewProductionView, this);

            nameTextView = view.FindViewById<MidaToTextView>(Resource.Id.name);
            amountTextView = view.FindViewById<MidaToTextView>(Resource.Id.amount);
            transportationTimeTextView = view.FindViewById<MidaToTextView>(Resource.Id.transportationTime);
            projectTextView = view.FindViewById<MidaToTextView>(Resource.Id.project);
            subProjectTextView = view.FindViewById<MidaToTextView>(Resource.Id.subProject);
            machineTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine);
            deleteFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.deleteFrameLayout);
            deleteImageView = view.FindViewById<XamSvg.SvgImageView>(Resource.Id.deleteImageView);
            lockImageView = view.FindViewById<XamSvg.SvgImageView>(Resource.Id.lockImageView);

            // The content area is not kept in a field; only its click subscription is needed.
            var layoutWithContent = view.FindViewById<MidaToRelativeLayoutWidthOnScreen>(Resource.Id.contentLayout);

            layoutWithContent.Click += ContentLayout_Click;
            deleteFrameLayout.Click += DeleteFrameLayout_Click;

            base.Initialize();
        }

        protected void ContentLayout_Click(object sender, EventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            RowClick?.Invoke(this, EventArgs.Empty);
        }

        protected void DeleteFrameLayout_Click(object sender, EventArgs e)
        {
            // A locked row never raises DeleteClick, even if the delete area is tapped.
            if (IsLock)
                return;

            DeleteClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// At most one row per adapter stays slid open: opening this one slides the previously open
        /// row back.
        /// </summary>
        protected override void OnSlideStateChanged()
        {
            base.OnSlideStateChanged();

            // A locked row skips all bookkeeping: sliding it left neither records it as the open
            // row nor closes the row that is.
            if (Adapter != null && !IsLock)
            {
                // Example: row A is open and recorded, then row B slides left; B sets A's
                // SlideState to Right, A's handler clears ViewInDeleteMode, and B then records
                // itself, so only B stays open.
                if (SlideState == SlideStates.Left)
                {
                    if (Adapter.ViewInDeleteMode != null && Adapter.ViewInDeleteMode != this)
                    {
                        // Setting SlideState on the other row runs its own handler, which clears
                        // ViewInDeleteMode before it is set to this row.
                        Adapter.ViewInDeleteMode.SlideState = SlideStates.Right;
                    }
                    Adapter.ViewInDeleteMode = this;
                }
                else
                {
                    // Any state other than Left clears the adapter's open row, even if another row
                    // is the one recorded.
                    Adapter.ViewInDeleteMode = null;
                }
            }
        }
    }
}
