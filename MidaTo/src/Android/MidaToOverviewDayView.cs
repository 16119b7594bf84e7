/*
 * Shows one day in the overview list as a header row (circle chart, title, arrow, and comment,
 * note and lock icons) with a collapsible dashboard of registrations underneath. Tapping the
 * header flips IsExpanded, which either fills the dashboard from the adapter or returns its
 * children to OverviewAdapterBasket, and then reports the change to the adapter by LongId and
 * Position. Registration views are pooled: ScrapAllViews files each one under a type key, and
 * UpdateRegistrations pulls one by the adapter's child type before asking the adapter for the
 * view. Adapter, GroupPosition and Position must be set before the row is expanded.
 */
using System;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToOverviewDayView : LinearLayout
    {
        protected bool isHasLock;
        protected bool isExpanded = false;
        protected bool isHasNotes;
        protected MidaToOverviewRegistrationDashboard content;
        protected bool isHasComments;
        protected ValueAnimator animator;
        protected MidaToTextView titleTextView;
        protected ImageView arrowImageView;
        protected ImageView commentsImageView;
        protected ImageView notesImageView;
        protected ImageView lockImageView;
        protected Color expandedColor;
        protected MidaToOverviewCircleChart circleChart;
        protected IThreeLevelsExpandableListAdapter adapter;

        public int GroupPosition { get; set; }

        /// <summary>
        /// This identifier is passed to the adapter's ChildExpanded and ChildCollapsed.
        /// </summary>
        public long LongId { get; set; }

        public int Position { get; set; }

        public string Title
        {
            get
            {
                return titleTextView.Text;
            }
            set
            {
                titleTextView.Text = value;
            }
        }

        /// <summary>
        /// Each flag setter swaps the icon between its normal and disabled bitmap before storing
        /// the value.
        /// </summary>
        public bool IsHasComments
        {
            get
            {
                return isHasComments;
            }
            set
            {
                if (value)
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsNormal);
                }
                else
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsDisable);
                }
                isHasComments = value;
            }
        }

        public bool IsHasNotes
        {
            get
            {
                return isHasNotes;
            }
            set
            {
                if (value)
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesNormal);
                }
                else
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesDisable);
                }
                isHasNotes = value;
            }
        }

        public bool IsHasLock
        {
            get
            {
                return isHasLock;
            }
            set
            {
                if (value)
                {
                    lockImageView.SetImageBitmap(OverviewAdapterIcons.LockNormal);
                }
                else
                {
                    lockImageView.SetImageBitmap(OverviewAdapterIcons.LockDisable);
                }
                isHasLock = value;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                isExpanded = value;
                // UpdateRegistrations runs before the visibility switch, so an expanded row is
                // filled while the dashboard is still hidden, and a collapsed row is emptied.
                // Expanded rows also get the light grey background.
                UpdateRegistrations();
                if (isExpanded)
                {
                    arrowImageView.SetImageBitmap(OverviewAdapterIcons.ArrowUp);
                    content.Visibility = ViewStates.Visible;
                    SetBackgroundColor(expandedColor);
                }
                else
                {
                    arrowImageView.SetImageBitmap(OverviewAdapterIcons.ArrowDown);
                    content.Visibility = ViewStates.Gone;
                    SetBackgroundColor(Color.White);
                }
            }
        }

        public MidaToOverviewCircleChart CircleChart
        {
            get
            {
                return circleChart;
            }
        }

        public IThreeLevelsExpandableListAdapter Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                adapter = value;
            }
        }

        public MidaToOverviewDayView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToOverviewDayView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToOverviewDayView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToOverviewDayView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void OnFinishTemporaryDetach()
        {
            base.OnFinishTemporaryDetach();
        }

        public override void OnStartTemporaryDetach()
        {
            // When the row is temporarily detached, its registration views go back to the pool
            // first. isExpanded is kept, so UpdateRegistrations has to run again to refill the
            // dashboard.
            ScrapAllViews();
            base.OnStartTemporaryDetach();
        }

        /// <summary>
        /// Pools each registration child under key 0 or 1, then detaches every child, including the
        /// divider line, which is not pooled. The keys have to match what the adapter's
        /// GetChildChildType returns, because UpdateRegistrations pulls scraped views by that type.
        /// </summary>
        public void ScrapAllViews()
        {
            int childCount = content.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                View childView = content.GetChildAt(i) ;
                if (childView is MidaToOverviewRegistrationView)
                {
                    OverviewAdapterBasket.AddScrapedView(childView, 0);
                }
                else if (childView is MidaToOverviewRegistrationNewView)
                {
                    OverviewAdapterBasket.AddScrapedView(childView, 1);
                }
            }
            content.RemoveChilds();
        }

        protected void Initialize()
        {
            SaveEnabled = true;
            SaveFromParentEnabled = true;

            expandedColor = Color.Rgb(247, 247, 247);

            Orientation = Orientation.Vertical;

            // Inflation runs while content is still null, so the overridden AddView sends the
            // inflated layout to the base LinearLayout. Once content is assigned, added views go
            // into the dashboard instead.
            View root = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.SmartClockOverviewDay, this);
            LinearLayout headerView = root.FindViewById<LinearLayout>(Resource.Id.overviewDayLinerLayout);
            circleChart = root.FindViewById<MidaToOverviewCircleChart>(Resource.Id.overviewDayCircleChart);
            titleTextView = root.FindViewById<MidaToTextView>(Resource.Id.overviewDayTitleTextView);
            arrowImageView = root.FindViewById<ImageView>(Resource.Id.overviewDayArrowImageView);
            commentsImageView = root.FindViewById<ImageView>(Resource.Id.overviewDayCommentsImageView);
            notesImageView = root.FindViewById<ImageView>(Resource.Id.overviewDayNotesImageView);
            lockImageView = root.FindViewById<ImageView>(Resource.Id.overviewDayLockImageView);
            content = root.FindViewById<MidaToOverviewRegistrationDashboard>(Resource.Id.overviewDayContent);

            headerView.Click += headerView_Click;

            InitializeAnimation();
        }

        protected void InitializeAnimation()
        {
            
        }

        /// <summary>
        /// When expanded, clears the dashboard and rebuilds it: first a 1 dp divider, then one view
        /// per registration, each built by the adapter from a pooled view of the same type, with
        /// the last flag set on the final index. For 3 registrations this gives the divider plus
        /// indexes 0 to 2, with last true at 2. When there are none, not even the divider is added.
        /// </summary>
        public void UpdateRegistrations()
        {
            if (isExpanded)
            {
                // RemoveAllViews drops the current children without returning them to the pool.
                content.RemoveAllViews();
                int registrationsCount = adapter.GetChildrenChildCount(GroupPosition, Position);
                if (registrationsCount > 0)
                {
                    View line = new View(Context);
                    line.SetBackgroundResource(Resource.Color.SmartClockResource_iconDefault);
                    content.AddView(line, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(1)));
                    for (int i = 0; i < registrationsCount; i++)
                    {
                        View scrapView = OverviewAdapterBasket.PullScrapedView(adapter.GetChildChildType(GroupPosition, Position, i));
                        content.AddView(adapter.GetChildChildView(GroupPosition, Position, i, i == registrationsCount - 1, scrapView, content));
                    }
                }
            }
            else
            {
                ScrapAllViews();
            }
        }

        public override void AddView(View child, ViewGroup.LayoutParams @params)
        {
            // Once content exists, views added from outside, including children declared inside
            // this view in XML, go into the dashboard rather than next to the header.
            if (content != null)
            {
                content.AddView(child, @params);
            }
            else
            {
                base.AddView(child, @params);
            }
        }

        protected void headerView_Click(object sender, EventArgs e)
        {
            // The property flip does the rebuild. The adapter is then told the new state, and the
            // keyboard is hidden.
            IsExpanded = !IsExpanded;
            if (isExpanded)
            {
                adapter.ChildExpanded(LongId, Position);
            }
            else
            {
                adapter.ChildCollapsed(LongId, Position);
            }

            KeyboardManager.HideSoftKeyboard(WindowToken);
        }

        protected override IParcelable OnSaveInstanceState()
        {
            // This and the other save and restore overrides below only forward to the base class.
            return base.OnSaveInstanceState();
        }

        public override void SaveHierarchyState(SparseArray container)
        {
            base.SaveHierarchyState(container);
        }

        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            base.DispatchSaveInstanceState(container);
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            base.OnRestoreInstanceState(state);
        }

        public override void RestoreHierarchyState(SparseArray container)
        {
            base.RestoreHierarchyState(container);
        }

        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            base.DispatchRestoreInstanceState(container);
        }
    }
}
