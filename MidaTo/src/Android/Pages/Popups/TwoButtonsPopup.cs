/*
 * Popup window with a title, an optional header and SVG icon, and two buttons that each run an
 * optional action before closing. Closing works two ways. Button clicks always close through
 * base.Dismiss, while the overridden Dismiss, which a tap on the outer host also reaches, closes
 * only when the stored outside-touchable flag is true. Show sets that flag, so a popup shown with
 * the default false ignores outside taps and other Dismiss calls and can be left only through its
 * buttons. The setter methods look up their views on each call and do nothing when the layout
 * lacks them.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using System;
using XamSvg;

namespace MidaTo.Android.Pages.Popups
{
    public class TwoButtonsPopup : PopupWindow
    {
        private MidaToButton firstButton;
        private MidaToButton secondButton;
        private RelativeLayout outsideHost;
        private Context context;
        private SvgImageView svgImageView;
        /// <summary>
        /// Backs the overridden OutsideTouchable and gates Dismiss; Show overwrites it on every
        /// call.
        /// </summary>
        private bool outsideTouchable;

        private event Action FirstButtonAction;
        private event Action SecondButtonAction;

        /// <summary>
        /// The setter stores only the local flag and does not call the base setter. Assigning it,
        /// as the constructor does, changes how Dismiss behaves, not the platform's outside-touch
        /// handling.
        /// </summary>
        public override bool OutsideTouchable
        {
            get => outsideTouchable;
            set
            {
                outsideTouchable = value;
            }
        }

        public TwoButtonsPopup(Context context,
            string firstButtonName = null,
            string secondButtonName = null,
            Action firstButtonAction = null,
            Action secondButtonAction = null) : base(context)
        {
            this.context = context;
            LayoutInflater inflater = LayoutInflater.FromContext(context);
            this.ContentView = inflater.Inflate(Resource.Layout.popup_two_buttons, null);
            this.outsideHost = this.ContentView.FindViewById<RelativeLayout>(Resource.Id.outsideHost);
            this.firstButton = this.ContentView.FindViewById<MidaToButton>(Resource.Id.firstButton);
            this.secondButton = this.ContentView.FindViewById<MidaToButton>(Resource.Id.secondButton);
            this.svgImageView = this.ContentView.FindViewById<SvgImageView>(Resource.Id.svgImage);

            // Null or empty captions fall back to the translated "Cancel" and "Ok" texts.
            this.firstButton.Text = string.IsNullOrEmpty(firstButtonName) ? LocalizationManager.Translate("Cancel") : firstButtonName;
            this.secondButton.Text = string.IsNullOrEmpty(secondButtonName) ? LocalizationManager.Translate("Ok") : secondButtonName;
            this.FirstButtonAction = firstButtonAction;
            this.SecondButtonAction = secondButtonAction;

            this.Width = ViewGroup.LayoutParams.MatchParent;
            this.Height = ViewGroup.LayoutParams.MatchParent;
            this.SetBackgroundDrawable(new BitmapDrawable());
            this.Focusable = true;
            this.SoftInputMode = SoftInput.AdjustNothing;
            this.OutsideTouchable = true;
            this.AnimationStyle = 0;

            AssignEvents();

            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.PopupAnimation;
        }

        /// <summary>
        /// Sets the title with html. Use <br/> to have a line break there. Use this method after the popup is created. Don't call <see cref="Show(bool)"/> after calling this method.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetTitleTextWithHtml(string text)
        {
            MidaToTextView title = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            if (title != null)
            {
                title.TextFormatted = global::Android.Text.Html.FromHtml(text);
            }
        }

        /// <summary>
        /// Sets the header with text or html. Use <br/> to have a line break there. Use this method after the popup is created. Don't call <see cref="Show(bool)"/> after calling this method.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetHeaderTextWithHtml(string text, bool html = false)
        {
            MidaToTextView header = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.headerTestView);
            if (header != null)
            {
                if (html)
                {
                    header.TextFormatted = global::Android.Text.Html.FromHtml(text);
                }
                else
                {
                    header.Text = text;
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the header.
        /// </summary>
        /// <param name="visibility">The visibility of the header.</param>
        public void SetHeaderVisibility(ViewStates visibility = ViewStates.Visible)
        {
            MidaToTextView header = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.headerTestView);
            if (header != null)
            {
                header.Visibility = visibility;
            }
        }

        /// <summary>
        /// Resource ids of zero or below are ignored and leave the current image in place.
        /// </summary>
        public void SetSvgRawIcon(int svgRawResourceId)
        {
            if (svgRawResourceId > 0)
            {
                this.svgImageView.SetSvg(context, svgRawResourceId);
            }
        }

        public void SetIconVisibility(ViewStates visibility = ViewStates.Visible)
        {
            if (this.svgImageView != null)
            {
                this.svgImageView.Visibility = visibility;
            }
        }

        private void AssignEvents()
        {
            outsideHost.Click += OutsideHost_Click;
            firstButton.Click += FirstButton_Click;
            secondButton.Click += SecondButton_Click;
        }

        private void UnassignEvents()
        {
            outsideHost.Click -= OutsideHost_Click;
            firstButton.Click -= FirstButton_Click;
            secondButton.Click -= SecondButton_Click;
        }

        private void OutsideHost_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// Handlers are removed first, so a repeated tap cannot run the action twice. base.Dismiss
        /// closes the popup even when the flag would block the overridden Dismiss.
        /// </summary>
        private async void FirstButton_Click(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.FirstButtonAction?.Invoke();
            base.Dismiss();
        }

        private async void SecondButton_Click(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.SecondButtonAction?.Invoke();
            base.Dismiss();
        }

        /// <summary>
        /// Anchored to the activity's decor view, so the context must be an Activity.
        /// outsideTouchable defaults to false, which turns off closing through Dismiss.
        /// </summary>
        public void Show(bool outsideTouchable = false)
        {
            this.outsideTouchable = outsideTouchable;
            ShowAtLocation(((Activity)context).Window.DecorView, GravityFlags.None, 0, 0);
        }

        public override void Dismiss()
        {
            if (outsideTouchable)
            {
                base.Dismiss();
            }
        }

        public void SetTitleGravity(GravityFlags flags)
        {
            MidaToTextView title = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            if (title != null)
            {
                title.Gravity = flags;
            }
        }
    }
}
