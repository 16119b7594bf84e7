/*
 * Full-screen popup offering a yes and a no button, with its layout picked from five no-connection
 * variants. Each button runs its optional action and then closes the popup through base.Dismiss.
 * The public Dismiss is overridden to do nothing, so any path that calls Dismiss leaves the popup
 * open; only a button press closes it.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using Java.Util;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class NoConnectionPopup : PopupWindow
    {
        private Context context;

        public enum Types
        {
            Type1,
            Type2,
            Type3,
            Type4,
            Type5
        }

        private MidaToButton yesButton;
        private MidaToButton noButton;

        private event Action YesAction;
        private event Action NoAction;

        /// <summary>
        /// The context must be an Activity, since Show casts it to reach the window's decor view.
        /// </summary>
        public NoConnectionPopup(Context context, Types type, Action _yesAction = null, Action _noAction = null) : base(context)
        {
            this.context = context;

            YesAction = _yesAction;
            NoAction = _noAction;

            Width = ViewGroup.LayoutParams.MatchParent;
            Height = ViewGroup.LayoutParams.MatchParent;

            SetBackgroundDrawable(new BitmapDrawable());
            Focusable = true;
            SoftInputMode = SoftInput.AdjustNothing;
            OutsideTouchable = true;

            AnimationStyle = 0;

            LayoutInflater inflater = LayoutInflater.FromContext(context);

            // Every layout must contain yesButton and noButton, because AssignEvents subscribes to
            // both without a null check.
            switch (type)
            {
                case Types.Type1:
                    ContentView = inflater.Inflate(Resource.Layout.popup_noconnection_1, null);
                    break;
                case Types.Type2:
                    ContentView = inflater.Inflate(Resource.Layout.popup_noconnection_2, null);
                    break;
                case Types.Type3:
                    ContentView = inflater.Inflate(Resource.Layout.popup_noconnection_3, null);
                    break;
                case Types.Type4:
                    ContentView = inflater.Inflate(Resource.Layout.popup_noconnection_4, null);
                    break;
                case Types.Type5:
                    ContentView = inflater.Inflate(Resource.Layout.popup_noconnection_5, null);
                    break;
            }

            yesButton = ContentView.FindViewById<MidaToButton>(Resource.Id.yesButton);
            noButton = ContentView.FindViewById<MidaToButton>(Resource.Id.noButton);

            AssignEvents();

            // Need hardware layer to show 'ShadowProp' image
            ContentView.SetLayerType(LayerType.Hardware, null);

            AnimationStyle = Resource.Style.MyAnimation_Window;
        }

        public void SetTitleTextWithHtml(string text)
        {
            MidaToTextView title = ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);

            if (title != null)
            {
                // Html.FromHtml parses the string as HTML; layouts without a titleTextView ignore
                // the call.
                title.TextFormatted = Html.FromHtml(text);
            }
        }

        private void AssignEvents()
        {
            yesButton.Click += YesButton_Click;
            noButton.Click += NoButton_Click;
        }

        private void UnassignEvents()
        {
            yesButton.Click -= YesButton_Click;
            noButton.Click -= NoButton_Click;
        }

        private async void YesButton_Click(object sender, EventArgs e)
        {
            // Handlers are removed before the action runs, so a second tap while the popup closes
            // cannot invoke either action again.
            UnassignEvents();

            YesAction?.Invoke();

            base.Dismiss();
        }

        private async void NoButton_Click(object sender, EventArgs e)
        {
            UnassignEvents();

            NoAction?.Invoke();

            base.Dismiss();
        }

        public void Show()
        {
            ShowAtLocation(((Activity)context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }

        public override void Dismiss()
        {
        }
    }
}
