/*
 * Full-screen confirmation popup with cancel and continue buttons and a "don't show again" option.
 * Cancel only dismisses; continue dismisses and then reports the option's state through
 * ContinueClickedCallback. The constructor inflates and wires the layout, and Show places the
 * popup over the activity's decor view.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android;
using System;

namespace MidaTo.Android.Pages.Popups
{
    public class SJARequestSignaturesPopup : PopupWindow
    {
        Context context;
        LayoutInflater inflater;
        LinearLayout dontShowAgainLayout;
        MidaToCheckBox dontShowAgainCheckBox;
        MidaToButton cancelButton;
        MidaToButton continueButton;

        /// <summary>
        /// Receives the "don't show again" value; only the continue button invokes it, never
        /// cancel.
        /// </summary>
        public Action<bool> ContinueClickedCallback;

        /// <summary>
        /// Holds the option's state; the checkbox only mirrors it. Starts as false for each new
        /// popup.
        /// </summary>
        bool dontShowAgainValue = false;

        public SJARequestSignaturesPopup(Context context) : base(context)
        {
            this.context = context;
            this.Width = ViewGroup.LayoutParams.MatchParent;
            this.Height = ViewGroup.LayoutParams.MatchParent;
            this.SetBackgroundDrawable(new BitmapDrawable());
            this.Focusable = true;
            this.SoftInputMode = SoftInput.AdjustNothing;
            this.OutsideTouchable = true;
            this.AnimationStyle = 0;

            inflater = LayoutInflater.FromContext(context);
            View view = inflater.Inflate(Resource.Layout.popup_sja_request_signatures, null);
            dontShowAgainLayout = view.FindViewById<LinearLayout>(Resource.Id.dontShowAgainLayout);
            dontShowAgainCheckBox = view.FindViewById<MidaToCheckBox>(Resource.Id.dontShowAgainCheckBox);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);
            continueButton = view.FindViewById<MidaToButton>(Resource.Id.continueButton);
            this.ContentView = view;
            this.Initialize();

            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.PopupAnimation;
        }

        void Initialize()
        {
            dontShowAgainLayout.Click += DontShowAgainLayoutOnClick;
            cancelButton.Click += CancelButtonOnClick;
            continueButton.Click += ContinueButtonOnClick;
        }

        /// <summary>
        /// Tapping the whole row toggles the value and updates the checkbox to match; for example,
        /// two taps bring it back to false.
        /// </summary>
        private void DontShowAgainLayoutOnClick(object sender, EventArgs e)
        {
            dontShowAgainValue = !dontShowAgainValue;
            dontShowAgainCheckBox.Checked = dontShowAgainValue;
        }

        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void ContinueButtonOnClick(object sender, EventArgs e)
        {
            Dismiss();
            ContinueClickedCallback?.Invoke(dontShowAgainValue);
        }

        public void Show(bool outsideTouchable = false)
        {
            this.OutsideTouchable = outsideTouchable;
            ShowAtLocation(((Activity)this.context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }
    }
}
