/*
 * Builds a popup window that fills the screen and holds a header with a title, a close button and
 * a content area inflated from the popup layout. The constructor sets up the window, finds those
 * views and then calls the virtual Initialize, so subclasses fill content and set Title there. On
 * each ShowAsDropDown the content is resized to a share of the screen whenever the device
 * orientation differs from the one last used. UpdateContentSize sets the width and takes the
 * smaller of OptimalHeight and the available height, so short content is not stretched.
 */
using System;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Animation;
using MidaTo.Shared;
using global::Android.Content.Res;
using global::Android.Graphics;
using Orientation = global::Android.Content.Res.Orientation;

namespace MidaTo.Android
{
    public abstract class BasePopup : PopupWindow
    {
        #region members

        #region Protected

        /// <summary>
        /// Used as divisors in ShowAsDropDown to turn a screen dimension into pixels per percent.
        /// </summary>
        protected const int MAX_WIDTH = 100;
        protected const int MAX_HEIGHT = 100;

        protected LayoutInflater inflater;
        protected global::Android.Content.Context context;

        protected LinearLayout content;
        protected LinearLayout header;

        #endregion

        #region Private

        private MidaToTextView titleTextView;

        private ValueAnimator animator;

        #endregion

        #endregion

        #region properties

        #region Public

        /// <summary>
        /// Reads and writes the title view found in the constructor, so it works from Initialize
        /// onward.
        /// </summary>
        public string Title
        {
            get { return titleTextView.Text; }
            set { titleTextView.Text = value; }
        }

        public virtual int WidthInPercentsPortrait { get { return 100; } }
        public virtual int HeightInPercentsPortrait { get { return 100; } }
        public virtual int WidthInPercentsLandscape { get { return 100; } }
        public virtual int HeightInPercentsLandscape { get { return 100; } }

        public virtual int OptimalHeight { get { return 100; } }

        /// <summary>
        /// Orientation the content was last sized for; it starts at the enum default, which differs
        /// from both portrait and landscape, so the first show always sizes the content.
        /// </summary>
        public Orientation Orientation { get; set; }

        #endregion

        #endregion

        #region .ctor

        public BasePopup(global::Android.Content.Context context) : base(context)
        {
            this.context = context;



            // -1 is the platform's match-parent value, so the window covers the whole screen and
            // only the content area inside it is sized.
            this.Width = -1;
            this.Height = -1;

            this.SetBackgroundDrawable(new BitmapDrawable());
            this.Focusable = true;
            this.SoftInputMode = SoftInput.AdjustNothing;
            this.OutsideTouchable = true;
            this.AnimationStyle = 0;

            inflater = LayoutInflater.FromContext(context);
            var view = inflater.Inflate(Resource.Layout.Popup, null);
            // A tap on the backdrop around the content closes the popup, as the close button does.
            view.Click += OnClose;

            content = view.FindViewById<LinearLayout>(Resource.Id.popupContent);
            header = view.FindViewById<LinearLayout>(Resource.Id.popupHeader);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.popupTitle);

            FrameLayout closeButton = view.FindViewById<FrameLayout>(Resource.Id.CloseDrawerMenuButton);
            closeButton.Click += OnClose;
            ContentView = view;
            // Runs after content, header and title are looked up, so overrides can add views and
            // set Title; it runs before any subclass constructor body.
            Initialize();


            ContentView.SetLayerType(LayerType.Hardware, null);

            this.AnimationStyle = Resource.Style.popupAnimationStyle;
        }

        #endregion

        #region methods

        public override void ShowAsDropDown(View anchor, int xoff, int yoff)
        {
            Orientation ort = context.Resources.Configuration.Orientation;
            // Example: a 1080×1920 px portrait screen gives 10.8 and 19.2 px per percent, so the
            // content is 820×1497 px after truncation.
            if (ort != Orientation)
            {
                float width = context.Resources.DisplayMetrics.WidthPixels / (float)MAX_WIDTH;
                float height = context.Resources.DisplayMetrics.HeightPixels / (float)MAX_HEIGHT;

                if (ort == Orientation.Portrait)
                {
                    width *= 76;
                    height *= 78;
                }
                else
                {
                    width *= 67;
                    height *= 72;
                }

                UpdateContentSize((int)width, (int)height);
            }

            Orientation = ort;
            base.ShowAsDropDown(anchor, xoff, yoff);
        }

        protected virtual void UpdateContentSize(int width, int height)
        {
            if (content != null)
            {
                content.LayoutParameters.Width = width;

                // Content needing less than the available height keeps OptimalHeight; taller
                // content is capped and scrolls inside its view.
                if (OptimalHeight <= height)
                    content.LayoutParameters.Height = OptimalHeight;
                else
                    content.LayoutParameters.Height = height;
            }
        }

        protected virtual void Initialize() { }

        protected virtual void OnClose(object sender, EventArgs e)
        {
            Dismiss();
        }

        #endregion
    }
}
