/*
 * Full-screen popup that shows a project title, a time range and a duration; its text properties
 * write straight into the inflated views. The constructor inflates the layout and wires the
 * clicks. A tap on the background or on the close text only dismisses. The edit text dismisses and
 * then invokes EditRegistrationCallback. The properties work only after the constructor has found
 * their views.
 */
using System;
using global::Android.Views;
using global::Android.Graphics.Drawables;
using global::Android.Content;
using global::Android.Widget;
using global::Android.Graphics;

namespace MidaTo.Android
{
	public class ChartTimePopup : PopupWindow
	{
		private MidaToTextView titleTextView;
		private MidaToTextView timeFromToTextView;
		private MidaToTextView timeSpanTextView;
		private MidaToTextView editRegistrationTextView;
		private MidaToTextView closeTextView;

		protected LayoutInflater inflater;
		protected Context context;

		public string ProjectTitle
		{
			get { return titleTextView.Text; }
			set { titleTextView.Text = value; }
		}

		public string WorkhoursTitle
		{
			get { return timeFromToTextView.Text; }
			set { timeFromToTextView.Text = value; }
		}

		public string TimeTitle
		{
			get { return timeSpanTextView.Text; }
			set { timeSpanTextView.Text = value; }
		}

		public Action EditRegistrationCallback { get; set; }

		public ChartTimePopup(Context context) : base(context)
		{
			this.context = context;

			// -1 is the match-parent size, so the popup covers the whole window.
			Width = -1;
			Height = -1;

			// With a background set, a PopupWindow can be dismissed by touches outside it.
			SetBackgroundDrawable(new BitmapDrawable());
			Focusable = true;
			SoftInputMode = SoftInput.AdjustNothing | SoftInput.AdjustResize;
			OutsideTouchable = true;
			// Animation stays off during setup; the real animation style is applied as the last
			// step of the constructor.
			AnimationStyle = 0;
			inflater = LayoutInflater.FromContext(context);
			View view = inflater.Inflate(Resource.Layout.ChartTimePopup, null);

			// Assign layouts
			titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.chart_time_popup_title_textview);
			timeFromToTextView = view.FindViewById<MidaToTextView>(Resource.Id.chart_time_popup_time_from_to_textview);
			timeSpanTextView = view.FindViewById<MidaToTextView>(Resource.Id.chart_time_popup_time_span_textview); ;
			editRegistrationTextView = view.FindViewById<MidaToTextView>(Resource.Id.chart_time_popup_edit_registration_textview);
			closeTextView = view.FindViewById<MidaToTextView>(Resource.Id.chart_time_popup_close_textview);

			editRegistrationTextView.Click += EditRegistrationTextView_Click;
			closeTextView.Click += CloseTextViewView_Click;
			// A tap anywhere on the content that a child view does not take closes the popup.
			view.Click += View_Click;

			ContentView = view;
			ContentView.SetLayerType(LayerType.Hardware, null);
			AnimationStyle = Resource.Style.chart_time_popup_window_animation;
		}

		protected void View_Click(object sender, EventArgs e)
		{
			Dismiss();
		}

		protected void EditRegistrationTextView_Click(object sender, EventArgs e)
		{
			// Dismisses first, so the popup is already gone when the callback runs.
			Dismiss();
			EditRegistrationCallback?.Invoke();
		}

		protected void CloseTextViewView_Click(object sender, EventArgs e)
		{
			Dismiss();
		}
	}
}
