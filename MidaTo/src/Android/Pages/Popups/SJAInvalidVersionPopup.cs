/*
 * Full-screen popup window that shows a fixed message from its layout, with one OK button that
 * dismisses it. The constructor inflates and wires the layout; Show sets whether outside touches
 * count and places the popup over the activity's decor view.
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
    public class SJAInvalidVersionPopup : PopupWindow
    {
        Context context;
        LayoutInflater inflater;
        MidaToButton okButton;

        public SJAInvalidVersionPopup(Context context) : base(context)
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
            View view = inflater.Inflate(Resource.Layout.popup_sja_outdated_app, null);
            okButton = view.FindViewById<MidaToButton>(Resource.Id.okButton);
            this.ContentView = view;
            this.Initialize();

            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.PopupAnimation;
        }

        void Initialize()
        {
            okButton.Click += OkButtonOnClick;
        }

        private void OkButtonOnClick(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// outsideTouchable defaults to false, replacing the true set in the constructor. The
        /// constructor's context must be an Activity for the cast to succeed.
        /// </summary>
        public void Show(bool outsideTouchable = false)
        {
            this.OutsideTouchable = outsideTouchable;
            ShowAtLocation(((Activity)this.context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }
    }
}
