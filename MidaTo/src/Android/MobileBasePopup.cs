/*
 * The base class for full-screen popups. The constructor configures the window and inflates a
 * shared frame that holds a title, a content container and a close area. It then calls the virtual
 * Initialize, so subclasses can fill content. Tapping the frame or the close area and calling
 * Dismiss all go through OnClose, which by default calls the base Dismiss.
 */
using System;

using global::Android.Views;
using global::Android.Widget;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Text;

namespace MidaTo.Android
{
    public abstract class MobileBasePopup : PopupWindow
    {
        protected LayoutInflater inflater;
        protected Context context;
        protected LinearLayout content;
        protected LinearLayout header;
        private MidaToTextView titleTextView;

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

        public MobileBasePopup(Context context) : base(context)
        {
            this.context = context;
            this.Width = ViewGroup.LayoutParams.MatchParent;
            this.Height = ViewGroup.LayoutParams.MatchParent;
            // Fixes clickable items background
            this.SetBackgroundDrawable(new BitmapDrawable());
            this.Focusable = true;
            this.SoftInputMode = SoftInput.AdjustNothing;
            this.OutsideTouchable = true;
            // Animation is off during setup and is switched to the slide style only after
            // Initialize has run.
            this.AnimationStyle = 0;
            inflater = LayoutInflater.FromContext(context);
            View view = inflater.Inflate(Resource.Layout.popup_mobile_base, null, false);


            view.Click += OnClose;
            content = view.FindViewById<LinearLayout>(Resource.Id.content);
            header = view.FindViewById<LinearLayout>(Resource.Id.header);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            FrameLayout closeFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.closeFrameLayout);
            closeFrameLayout.Click += OnClose;

            // Note: This should be called after content initialization
            // For sub classes
            ContentView = view;
            // Initialize runs inside this constructor, so a subclass override executes before the
            // subclass's own constructor body.
            Initialize();

            ContentView.SetLayerType(LayerType.Hardware, null);
            this.AnimationStyle = Resource.Style.PopoutWindowSlideAnimationSafe;
        }

        protected virtual void Initialize()
        {

        }

        protected virtual void OnClose(object sender, EventArgs e)
        {
            base.Dismiss();
        }

        public void ShowAsDropDown()
        {
            ShowAsDropDown(MainPage.MenuView, 0, 0);
        }

        /// <summary>
        /// Routing through OnClose lets subclass overrides see programmatic closes too. OnClose
        /// must call base.Dismiss, not Dismiss, or it would call itself.
        /// </summary>
        public override void Dismiss()
        {
            OnClose(null, EventArgs.Empty);
        }
    }

}
