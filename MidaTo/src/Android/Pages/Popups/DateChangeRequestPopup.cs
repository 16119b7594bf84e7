/*
 * Full-screen yes/no popup that runs one of two optional actions and then closes. The constructor
 * inflates the layout, applies the texts and wires both buttons, and Show places the popup over
 * the activity's decor view. Each button click unhooks both handlers, runs its own action and
 * dismisses.
 */
using System;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Views;
using global::Android.Runtime;
using global::Android.Widget;
using static global::Android.Views.ViewGroup;
using global::Android.Graphics;
using MidaTo.Android.Managers;
using MidaTo.Android.Adapters;

namespace MidaTo.Android.Pages.Popups
{
    public class DateChangeRequestPopup : PopupWindow
    {
        private Context context;
        private MidaToButton yesButton;
        private MidaToButton noButton;
        private MidaToTextView titleTextView;

        public delegate Task<bool> PopupResultDelegate(bool isPositive);

        private event Action YesAction;
        private event Action NoAction;

        /// <summary>
        /// The message fills the title text view. Button captions replace the layout's defaults
        /// only when non-empty; null or empty keeps the defaults. Either action may be null, and
        /// then that button only closes the popup.
        /// </summary>
        public DateChangeRequestPopup(Context context, string title, string message, string yesButtonText, string noButtonText, Action _yesAction = null, Action _noAction = null) : base(context)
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
            this.AnimationStyle = 0;

            LayoutInflater inflater = LayoutInflater.FromContext(context);
            this.ContentView = inflater.Inflate(Resource.Layout.popup_date_change_request, null);
            this.yesButton = this.ContentView.FindViewById<MidaToButton>(Resource.Id.yesButton);
            if (!string.IsNullOrEmpty(yesButtonText))
            {
                this.yesButton.Text = yesButtonText;
            }
            this.noButton = this.ContentView.FindViewById<MidaToButton>(Resource.Id.noButton);
            if (!string.IsNullOrEmpty(noButtonText))
            {
                this.noButton.Text = noButtonText;
            }
            this.titleTextView = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            this.titleTextView.Text = message;
            AssignEvents();
            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.PopupAnimation;
        }

        void AssignEvents()
        {
            yesButton.Click += YesButton_Click;
            noButton.Click += NoButton_Click;
        }

        void UnassignEvents()
        {
            yesButton.Click -= YesButton_Click;
            noButton.Click -= NoButton_Click;
        }

        /// <summary>
        /// Both handlers are removed before the action runs, so a second tap that arrives before
        /// the dismissal cannot run an action again.
        /// </summary>
        private async void YesButton_Click(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.YesAction?.Invoke();
            base.Dismiss();
        }

        private async void NoButton_Click(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.NoAction?.Invoke();
            base.Dismiss();
        }

        /// <summary>
        /// The constructor's context must be an Activity, because its decor view anchors the popup.
        /// </summary>
        public void Show()
        {
            ShowAtLocation(((Activity)context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }

        public override void Dismiss()
        {
            base.Dismiss();
        }
    }
}
