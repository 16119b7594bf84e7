/*
 * Provides a frame layout that wraps widget content with two overlay views inflated at
 * construction: an edit overlay holding move and delete icons, and a progress overlay. Setting
 * Mode shows or hides these overlays according to its Edit and Loading flags, and a new widget
 * starts in Loading. Once attached, the widget looks up its parent dashboard and reports its
 * measured size, focus, move presses and selection changes to it. Without a dashboard those calls
 * do nothing. Taps on the delete icon are raised as DeleteClick with the widget as sender.
 */
using System;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using XamSvg;

namespace MidaTo.Android
{
	public class MidaToWidgetBase : FrameLayout, View.IOnTouchListener
	{
		MidaToWidgetDashboard dashboard;
		WidgetsMode mode;
		int column;
		int row;
		View editView;
		View progressView;
		SvgImageView moveImageView;
		SvgImageView deleteImageView;

		public int Index { get; set; }

		public int Id { get; set; }

		public WidgetsMode Mode {
			get {
				return mode;
			}
			set {
				mode = value;
				if (mode.HasFlag (WidgetsMode.Edit)) {
					// The blurred snapshot of the widget is taken only on the first switch into
					// Edit and reused afterwards; if BlurBuilder returns null the overlay keeps no
					// background, and the blur is tried again on the next switch.
					if (editView.Background == null) {
						var bitmap = BlurBuilder.Blur (this);
						if (bitmap != null) {
							editView.Background = new BitmapDrawable (bitmap);
						}
					}
					editView.Visibility = ViewStates.Visible;
					// Bringing the overlay to the front keeps it above content children added
					// after Initialize.
					BringChildToFront (editView);
					SetInteractiveElementsEnabled (false);
				} else {
					moveImageView.Pressed = false;
					editView.Visibility = ViewStates.Invisible;
					SetInteractiveElementsEnabled (true);
				}
				// Loading is checked separately from Edit, so both overlays can show at once; when
				// both flags are set the progress view ends up on top.
				if (mode.HasFlag (WidgetsMode.Loading)) {
					progressView.Visibility = ViewStates.Visible;
					BringChildToFront (progressView);
				} else {
					progressView.Visibility = ViewStates.Invisible;
				}
			}
		}

		public int Column {
			get {
				return column;
			}
			set {
				column = value;
			}
		}

		public int Row {
			get {
				return row;
			}
			set {
				row = value;
			}
		}

		public event EventHandler DeleteClick;

		public MidaToWidgetBase (Context context) : base (context)
		{
			Initialize ();
		}

		public MidaToWidgetBase (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Initialize ();
		}

		public MidaToWidgetBase (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		public MidaToWidgetBase (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize ();
		}

		public virtual void Initialize ()
		{
			LayoutTransition = new LayoutTransition ();
			SetLayerType (LayerType.Hardware, null);
			var layoutInflater = (LayoutInflater)Context.GetSystemService (Context.LayoutInflaterService);
			editView = layoutInflater.Inflate (Resource.Layout.WidgetSaveModeView, null);
			moveImageView = editView.FindViewById<SvgImageView> (Resource.Id.moveImageView);
			moveImageView.SetOnTouchListener (this);
			deleteImageView = editView.FindViewById<SvgImageView> (Resource.Id.deleteImageView);
			deleteImageView.Click += DeleteImageView_Click;
			editView.Visibility = ViewStates.Invisible;
			AddView (editView);
			progressView = layoutInflater.Inflate (Resource.Layout.WidgetProgressView, null);
			progressView.Visibility = ViewStates.Invisible; ;
			AddView (progressView);
			// This must run last because the Mode setter dereferences editView, moveImageView and
			// progressView, which have to exist by then.
			Mode = WidgetsMode.Loading;
		}

		protected void DeleteImageView_Click (object sender, EventArgs e)
		{
			var handler = DeleteClick;
			if (handler != null) {
				handler (this, EventArgs.Empty);
			}
		}

		public override void RequestLayout ()
		{
			base.RequestLayout ();
			// Skipped until a measure pass has produced a nonzero size and the widget sits in a
			// dashboard, so the dashboard only places widgets whose size is known.
			if (dashboard != null && MeasuredWidth != 0 && MeasuredHeight != 0) {
				dashboard.OnMeasureWidget (this, MeasuredWidth, MeasuredHeight);
				dashboard.OnLayoutWidget (this, dashboard.Left, dashboard.Top);
			}
		}

		public bool OnTouch (View v, MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down) {
				// Move is set on the field directly, so the overlay updates in the Mode setter
				// don't run. Returning false leaves the event unconsumed for the move icon's own
				// handling.
				mode |= WidgetsMode.Move;
				if (dashboard != null) {
					dashboard.FocusedWidget = this;
					moveImageView.Pressed = true;
				}
			}
			return false;
		}

		/// <summary>
		/// Subclasses override this to switch their own controls while the edit overlay is up; the
		/// base version does nothing.
		/// </summary>
		protected virtual void SetInteractiveElementsEnabled (bool enabled)
		{
		}

		public override bool OnTouchEvent (MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down) {
				FocusWidget ();
			}
			return base.OnTouchEvent (e);
		}

		internal void FocusWidget ()
		{
			if (dashboard != null) {
				dashboard.FocusedWidget = this;
				if (dashboard.SelectedWidget != null && dashboard.SelectedWidget != this) {
					// Only one widget stays selected: touching a different widget puts the
					// previous selection back to Normal and clears it.
					dashboard.SelectedWidget.Mode = WidgetsMode.Normal;
					dashboard.SelectedWidget = null;
				}
			}
		}

		internal void SelectWidget ()
		{
			if (dashboard != null) {
				dashboard.PressedWidget ();
			}
		}

		/// <summary>
		/// Never intercepts, so touches always reach child views such as the overlay icons first.
		/// </summary>
		public override bool OnInterceptTouchEvent (MotionEvent ev)
		{
			return false;
		}

		protected override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();
			// Stays null unless the parent is a MidaToWidgetDashboard, and every dashboard
			// callback is then skipped.
			dashboard = Parent as MidaToWidgetDashboard;
		}
	}
}
