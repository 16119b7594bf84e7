/*
 * An empty-day row for the overview list. It is a LinearLayout that inflates a title and a cross
 * image into itself and delays its clicks. GroupPosition and Position only store indexes for the
 * caller.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToOverviewDayEmptyView : LinearLayout
    {
        protected bool isInClick = false;
        protected MidaToTextView titleTextView;
        protected ImageView crossImageView;

        public int GroupPosition { get; set; }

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

        public MidaToOverviewDayEmptyView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToOverviewDayEmptyView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToOverviewDayEmptyView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToOverviewDayEmptyView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            SetBackgroundResource(Resource.Drawable.SmartClockResource_clockCell);
            // Inflating with this view as the root attaches the layout's contents directly to it,
            // so FindViewById can find them immediately afterwards.
            View root = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.SmartClockOverviewDayEmpty, this);
            titleTextView = root.FindViewById<MidaToTextView>(Resource.Id.overviewDayTitleTextView);
            crossImageView = root.FindViewById<ImageView>(Resource.Id.overviewDayCrossImageView);
            crossImageView.SetImageBitmap(OverviewAdapterIcons.CrossAddEmpty);
        }

        /// <summary>
        /// Debounces clicks. While a click is pending, further calls do nothing, and the real
        /// PerformClick runs 200 ms after the first one and then clears the flag. The method
        /// returns true at once, even for swallowed clicks, and hides the soft keyboard on every
        /// call.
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
                    isInClick = false;
                }, 200);
            }
            return true;
        }
    }
}
