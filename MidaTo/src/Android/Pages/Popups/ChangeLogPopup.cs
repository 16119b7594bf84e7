/*
 * Full-screen popup window that shows a title, a description and an optional date, and is closed
 * by its OK button. The constructor inflates the layout and wires the button; Show fills the texts
 * and places the popup over the activity's decor view.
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
    public class ChangeLogPopup : PopupWindow
    {
        private Context context;
        private LayoutInflater inflater;
        private MidaToTextView titleTextView;
        private MidaToTextView descriptionTextView;
        private MidaToTextView dateTextView;
        private MidaToButton okButton;

        public ChangeLogPopup(Context context) : base(context)
        {
            this.context = context;
            this.Width = ViewGroup.LayoutParams.MatchParent;
            this.Height = ViewGroup.LayoutParams.MatchParent;
            this.SetBackgroundDrawable(new BitmapDrawable());
            this.Focusable = true;
            this.SoftInputMode = SoftInput.AdjustNothing;
            this.OutsideTouchable = true;
            // Reset here, then replaced by the popup animation style at the end of the
            // constructor, which is the value that stays.
            this.AnimationStyle = 0;

            inflater = LayoutInflater.FromContext(context);
            View view = inflater.Inflate(Resource.Layout.popup_change_log, null);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            descriptionTextView = view.FindViewById<MidaToTextView>(Resource.Id.descriptionTextView);
            dateTextView = view.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
            okButton = view.FindViewById<MidaToButton>(Resource.Id.okButton);
            this.ContentView = view;
            this.Initialize();

            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.PopupAnimation;
        }

        /// <summary>
        /// The constructor's context must be an Activity, because its window's decor view anchors
        /// the popup. A null or whitespace date hides the date row; for example, "  " gives Gone.
        /// outsideTouchable defaults to false, replacing the true set in the constructor.
        /// </summary>
        public void Show(string title, string description, string date = null, bool outsideTouchable = false)
        {
            titleTextView.Text = title;
            descriptionTextView.Text = description;
            dateTextView.Visibility = string.IsNullOrWhiteSpace(date) ? ViewStates.Gone : ViewStates.Visible;
            dateTextView.Text = date;
            this.OutsideTouchable = outsideTouchable;
            ShowAtLocation(((Activity)context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }

        private void Initialize()
        {
            okButton.Click += OkButtonOnClick;
        }

        private void OkButtonOnClick(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
