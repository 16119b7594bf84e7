/*
 * Inflates a vertical "add" row with a title, a fixed add icon and a top separator that can be
 * shown or hidden, and routes its click through a keyboard hide and a short delay. The position
 * properties only hold values for whoever fills the row; the separator flag and the click flag are
 * the only state its own methods read.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// A row that offers adding a registration. In the basket it is recycled under type 1.
    /// </summary>
    public class MidaToOverviewRegistrationNewView : LinearLayout
    {
        /// <summary>
        /// Set when a click is queued and cleared inside the posted callback, so it stays true for
        /// the whole 200 ms wait and blocks every call made during it.
        /// </summary>
        protected bool isInClick = false;
        protected MidaToTextView titleTextView;
        protected ImageView crossImageView;
        protected global::Android.Views.View topSeparatorView;
        /// <summary>
        /// The separator's visibility is written only when this flag changes, so this starting
        /// value of false must match the separator's initial visibility in the layout.
        /// </summary>
        protected bool isTopSeparator = false;

        public int GroupPosition { get; set; }

        public int ChildPosition { get; set; }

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

        public bool IsTopSeparator
        {
            get
            {
                return isTopSeparator;
            }
            set
            {
                // Setting false on a fresh row writes nothing, so the separator keeps whatever
                // visibility the layout gave it.
                if (isTopSeparator != value)
                {
                    if (value)
                    {
                        topSeparatorView.Visibility = global::Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        topSeparatorView.Visibility = global::Android.Views.ViewStates.Gone;
                    }
                }
                isTopSeparator = value;
            }
        }

        public MidaToOverviewRegistrationNewView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToOverviewRegistrationNewView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToOverviewRegistrationNewView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToOverviewRegistrationNewView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            SetBackgroundResource(Resource.Drawable.SmartClockResource_clockCell);

            Orientation = Orientation.Vertical;

            // Inflating with this row as the root adds the layout's views as children of the row,
            // and the lookups below search that tree, so crossImageView must be found there before
            // its icon is set.
            global::Android.Views.View root = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.SmartClockOverviewRegistrationNew, this);
            topSeparatorView = root.FindViewById<global::Android.Views.View>(Resource.Id.overviewRegistrationTopSeparator);
            titleTextView = root.FindViewById<MidaToTextView>(Resource.Id.overviewRegistrationTitleTextView);
            crossImageView = root.FindViewById<ImageView>(Resource.Id.overviewRegistrationCrossImageView);
            crossImageView.SetImageBitmap(OverviewAdapterIcons.CrossAddEmpty);
        }

        /// <summary>
        /// Only one click is let through per 200 ms window. The real click is deferred until after
        /// the keyboard is hidden, and every call returns true.
        /// </summary>
        public override bool PerformClick()
        {
            KeyboardManager.HideSoftKeyboard(WindowToken);
            if (!isInClick)
            {
                isInClick = true;
                PostDelayed(delegate
                {
                    base.PerformClick();
                    // The flag is cleared only after the base click has run, so if a click handler
                    // calls PerformClick again, that nested call is ignored too.
                    isInClick = false;
                }, 200);
            }
            return true;
        }
    }
}
