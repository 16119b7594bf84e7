/*
 * Serves as the base for full-screen icon-and-message popups built on PopupWindow. The constructor
 * inflates a shared layout, finds the icon, title, message, separator and content container, and
 * hides the title and message. It then sets the content view and calls the virtual Initialize so
 * subclasses can add views and text. The text properties show their view only for non-empty text.
 * Every dismissal, including a tap on the root view, is routed through the virtual OnClose.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using static global::Android.Graphics.Bitmap;
using XamSvg;

namespace MidaTo.Android
{
    public abstract class MobileBasePopupWithIconMessage : PopupWindow
    {

        protected MidaToTextView captionMessageTxt;

        protected MidaToTextView messageTxt;

        /// <summary>
        /// Inflater created in the constructor; subclasses reuse it in Initialize to inflate their
        /// own content.
        /// </summary>
        protected LayoutInflater inflater;

        protected Context context;

        /// <summary>
        /// Container into which subclasses add their specific views.
        /// </summary>
        protected LinearLayout content;


        protected SvgImageView iconPopup;

        protected View separatorView;

        /// <summary>
        /// Setting null or "" hides the title view; any other text shows it.
        /// </summary>
        public string Title
        {
            get
            {
                return this.captionMessageTxt.Text;
            }
            set
            {
                this.captionMessageTxt.Text = value;
                this.captionMessageTxt.Visibility = (string.IsNullOrEmpty(value)) ? ViewStates.Gone : ViewStates.Visible;
               
            }
        }

        public string Message
        {
            get
            {
                return this.messageTxt.Text;
            }
            set
            {
                this.messageTxt.Text = value;
                this.messageTxt.Visibility = (string.IsNullOrEmpty(value)) ? ViewStates.Gone : ViewStates.Visible;
                
            }
        }

        /// <summary>
        /// Write-only HTML variant; null becomes an empty string before parsing, and the view is
        /// hidden in that case.
        /// </summary>
        public string TitleHtml
        {
            set
            {
                this.captionMessageTxt.TextFormatted = global::Android.Text.Html.FromHtml(value ?? string.Empty);
                this.captionMessageTxt.Visibility = (string.IsNullOrEmpty(value)) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public string MessageHtml
        {
            set
            {
                this.messageTxt.TextFormatted = global::Android.Text.Html.FromHtml(value ?? string.Empty);
                this.messageTxt.Visibility = (string.IsNullOrEmpty(value)) ? ViewStates.Gone : ViewStates.Visible;
              
            }
        }


        public MobileBasePopupWithIconMessage(Context context) : base(context)
        {
            this.context = context;


            // Both dimensions fill the parent, so the popup covers the whole window.
            Width = ViewGroup.LayoutParams.MatchParent;
            Height = ViewGroup.LayoutParams.MatchParent;

            // An empty bitmap drawable gives the window a background, which outside-touch handling
            // on PopupWindow relies on.
            SetBackgroundDrawable(new global::Android.Graphics.Drawables.BitmapDrawable());
            Focusable = true;
            SoftInputMode = SoftInput.AdjustNothing;
            OutsideTouchable = true;
            // Animation is off during setup; the popup animation style is applied only after
            // Initialize.
            AnimationStyle = 0;
            

            this.inflater = LayoutInflater.FromContext(context);
            View view = inflater.Inflate(Resource.Layout.mobile_popup_icon_message, null);
            // Any tap on the root view closes the popup through OnClose.
            view.Click += this.OnClose;

            this.content = view.FindViewById<LinearLayout>(Resource.Id.mobile_popup_icon_message_content);
            this.iconPopup = view.FindViewById<SvgImageView>(Resource.Id.mobile_popup_message_icon);
            this.captionMessageTxt = view.FindViewById<MidaToTextView>(Resource.Id.mobile_popup_message_content_title);
            this.captionMessageTxt.Visibility = ViewStates.Gone;
            this.messageTxt = view.FindViewById<MidaToTextView>(Resource.Id.mobile_popup_message_content_message);
            this.messageTxt.Visibility = ViewStates.Gone;
            this.separatorView = view.FindViewById<View>(Resource.Id.mobile_popup_message_separator);


            this.ContentView = view;
            // Runs while the subclass is still being constructed, so subclass overrides must rely
            // only on fields set above.
            this.Initialize();

            this.ContentView.SetLayerType(LayerType.Hardware, null);
            this.AnimationStyle = Resource.Style.PopupAnimation;

        }

        protected virtual void Initialize()
        {

        }

        /// <summary>
        /// Calls base.Dismiss directly, which avoids recursing through the overridden Dismiss
        /// below.
        /// </summary>
        protected virtual void OnClose(object sender, EventArgs e)
        {
            base.Dismiss();
        }


        /// <summary>
        /// Anchors the popup to the main page's menu view at offset 0,0.
        /// </summary>
        public void ShowAsDropDown()
        {
            base.ShowAsDropDown(MainPage.MenuView, 0, 0);
        }

        /// <summary>
        /// Routes programmatic dismissal through OnClose, so an override of OnClose sees every
        /// close.
        /// </summary>
        public override void Dismiss()
        {
            OnClose(null, EventArgs.Empty);
        }
    }
}
