/*
 * Shows a full-screen popup over the activity's decor view with a title, a message and a close
 * button, all inflated from one alert layout. The constructor finds the views and wires the click
 * handlers; callers then fill the text through the setters and open the popup with Show. Closing
 * goes through the overridden Dismiss, which acts only while the local outsideTouchable flag is
 * true. So the value passed to Show decides whether the close button and the backdrop can close
 * the popup.
 */
using System;
using global::Android.Content;
using global::Android.Gms.Maps;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using Exception = System.Exception;

namespace MidaTo.Android
{
    public class ExtHoursAproverInfoPopup : PopupWindow
    {
        private RelativeLayout outsideHost;
        private Context context;
        private MidaToTextView ContentTextView;
        private MidaToTextView TitleTextView;
        private XamSvg.SvgImageView svgImageView;
        /// <summary>
        /// Backs the overridden OutsideTouchable property. Dismiss reads it, and every Show call
        /// overwrites it.
        /// </summary>
        private bool outsideTouchable;
        private FrameLayout CloseButton;

        /// <summary>
        /// The value is stored locally and not passed to the base PopupWindow, so it controls
        /// Dismiss rather than the platform's own outside-touch handling.
        /// </summary>
        public override bool OutsideTouchable {
            get => outsideTouchable;
            set => outsideTouchable = value;
        }

        public ExtHoursAproverInfoPopup(Context context, string firstButtonName = null, string secondButtonName = null, Action firstButtonAction = null, Action secondButtonAction = null) : base(context)
        {
            this.context = context;

            var inflater = LayoutInflater.FromContext(context);
            ContentView = inflater.Inflate(Resource.Layout.alert_with_icon_and_ok_button, null);
            
            outsideHost = ContentView.FindViewById<RelativeLayout>(Resource.Id.outsideHost);
            ContentTextView = ContentView.FindViewById<MidaToTextView>(Resource.Id.messageTextView);
            TitleTextView = ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            CloseButton = ContentView.FindViewById<FrameLayout>(Resource.Id.closeButton);
            
            // MatchParent in both directions lets outsideHost cover the whole screen, so taps
            // around the dialog body reach OutsideHost_Click.
            Width = ViewGroup.LayoutParams.MatchParent;
            Height = ViewGroup.LayoutParams.MatchParent;

            this.SetBackgroundDrawable(new BitmapDrawable());
            // Focusable lets the popup take key input while it is shown. AdjustNothing keeps the
            // layout from resizing when a soft keyboard opens.
            this.Focusable = true;
            this.SoftInputMode = SoftInput.AdjustNothing;
            this.OutsideTouchable = true;
            AnimationStyle = 0;

            AssignEvents();

            ContentView.SetLayerType(global::Android.Views.LayerType.Hardware, null);
            // The slide animation is applied last, after the content has been moved to a hardware
            // layer for drawing.
            AnimationStyle = Resource.Style.PopupNslideAnimation;
        }

        /// <summary>
        /// Looks up the title view on each call and assigns the text unchanged. Nothing happens if
        /// the layout lacks that view.
        /// </summary>
        public void SetTitleTextWithHtml(string text)
        {
            var view = ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            if (view != null)
            {
                view.Text = text;
            }
        }

        /// <summary>
        /// With html true, the string is parsed by Html.FromHtml into styled text; otherwise it is
        /// shown as plain text. For example, "&lt;b&gt;Hi&lt;/b&gt;" appears with its tags when
        /// html is false.
        /// </summary>
        public void SetContentTextWithHtml(string text, bool html = false)
        {
            var view = ContentView.FindViewById<MidaToTextView>(Resource.Id.messageTextView);
            if (view != null)
            {
                if (html)
                {
                    view.TextFormatted = Html.FromHtml(text);
                }
                else
                {
                    view.Text = text;
                }
            }
        }

        /// <summary>
        /// Toggles the optional header view. Gone removes it from the layout, while Invisible keeps
        /// its space.
        /// </summary>
        public void SetHeaderVisibility(ViewStates visibility = ViewStates.Visible)
        {
            var view = ContentView.FindViewById<MidaToTextView>(Resource.Id.topIconSectionTitle);
            if (view != null)
            {
                view.Visibility = visibility;
            }
        }

        /// <summary>
        /// Called once from the constructor. UnassignEvents is the matching detach for both
        /// handlers.
        /// </summary>
        private void AssignEvents()
        {
            outsideHost.Click += OutsideHost_Click;
            CloseButton.Click += CloseButton_Click;
        }

        private void UnassignEvents()
        {
            outsideHost.Click -= OutsideHost_Click;
            CloseButton.Click -= CloseButton_Click;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void OutsideHost_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// With the default false, the close button and the backdrop cannot dismiss the popup after
        /// this call. Fill gravity at offset 0,0 places it over the whole decor view. The context
        /// must be an Activity, or the cast throws.
        /// </summary>
        public void Show(bool outsideTouchable = false)
        {
            this.outsideTouchable = outsideTouchable;
            ShowAtLocation(((global::Android.App.Activity)context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }

        /// <summary>
        /// Closes only when the flag is true; otherwise the call does nothing and the popup stays
        /// visible.
        /// </summary>
        public override void Dismiss()
        {
            if (outsideTouchable)
            {
                base.Dismiss();
            }
        }

        /// <summary>
        /// Sets how the title text is aligned inside its view. It has no effect if the layout has
        /// no title view.
        /// </summary>
        public void SetTitleGravity(GravityFlags flags)
        {
            var view = ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            if (view != null)
            {
                view.Gravity = flags;
            }
        }
    }
}
