/*
 * Binds a list of Shortcut models to rows of MidaToShortcut views inside a MidaToShortcutDashboard
 * list. The dashboard sizes rows so that MaxCount of them fill its height, and it relays delete
 * taps. The adapter caches one SVG icon drawable per icon name, forwards row title taps as Click
 * with the row position, and can enable or disable every row it has created. Removal is animated
 * as a fade followed by a height collapse before the item leaves the source. BeginRemove and
 * EndRemove hold one item and its index so that it can be put back.
 */
using System;
using System.Collections.Generic;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.ViewModels;
using XamSvg;
using XamSvg.Shared.Cross;

namespace MidaTo.Android
{
	public class MidaToShortcutDashboard : ListView
	{
		public int MaxCount { get; set; }

		public event EventHandler<int> DeleteClick;

		public MidaToShortcut ShortcutInDeleteMode { get; set; }

		public MidaToShortcutDashboard (Context context) : base (context)
		{
			Initialize ();
		}

		public MidaToShortcutDashboard (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Initialize ();
		}

		public MidaToShortcutDashboard (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
			ParseAttributes (attrs);
		}

		public MidaToShortcutDashboard (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize ();
			ParseAttributes (attrs);
		}

		protected void Initialize ()
		{
		}

		public override bool OnInterceptTouchEvent (MotionEvent ev)
		{
			return false;
		}

		/// <summary>
		/// The shortcut view itself is passed as sender, with the list position as the event
		/// argument.
		/// </summary>
		public void PerformDeleteClick (MidaToShortcut shortcut, int position)
		{
			var handler = DeleteClick;
			if (handler != null) {
				handler (shortcut, position);
			}
		}

		protected void ParseAttributes (IAttributeSet attrs)
		{
		}

		public int ItemHeight ()
		{
			// Returns 0 before measurement or when MaxCount is not positive, which also avoids
			// dividing by zero. Example: height 500, MaxCount 5 and divider 2 give (500 - 3*2)/5 =
			// 98 after integer division.
			if (MeasuredHeight > 0 && MaxCount > 0) {
				return (MeasuredHeight - (MaxCount - 2) * DividerHeight) / MaxCount;
			}
			return 0;
		}
	}

	public class ShortcutsAdapter : MonoAdapter<Shortcut>
	{
		public event EventHandler<int> Click;

		private readonly Action<View> _viewFactoryCallback;

		private List<MidaToShortcut> _shortcuts = new List<MidaToShortcut> ();
		private KeyValuePair<int, Shortcut> itemForRemove;
		private Dictionary<string, SvgBitmapDrawable> icons;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShortcutsAdapter"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="source">Source.</param>
		/// <param name="viewFactoryCallback">View factory callback.</param>
		public ShortcutsAdapter (Context context, IList<Shortcut> source, Action<View> viewFactoryCallback = null) : base (context, source)
		{
			_viewFactoryCallback = viewFactoryCallback;
			icons = new Dictionary<string, SvgBitmapDrawable> ();
			// Icons are loaded once per distinct IconName up front; a name with no drawable gets
			// the noicon drawable, cached under the original name.
			foreach (var item in source) {
				SvgBitmapDrawable drawable = null;
				if (!icons.TryGetValue (item.IconName, out drawable)) {
					drawable = SvgFactory.GetDrawable (context, item.IconName, SvgColorMapperFactory.FromString ("FFDC59=4b4c4c;4b4c4c=FFDC59"));
					if (drawable == null) {
						drawable = SvgFactory.GetDrawable (context, "noicon", SvgColorMapperFactory.FromString ("FFDC59=4b4c4c;4b4c4c=FFDC59"));
					}
					icons.Add (item.IconName, drawable);
				}
			}
		}

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <returns>The view.</returns>
		/// <param name="position">Position.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var shortcut = objects [position];
			MidaToShortcutDashboard dashboard;
			// New rows are kept in _shortcuts so that SetEnabled reaches every row created. The
			// cast assumes the list is a MidaToShortcutDashboard.
			if (convertView == null) {
				dashboard = (MidaToShortcutDashboard)parent;
				var item = new MidaToShortcut (context) { Dashboard = dashboard };
				item.AddViewFactoryCallback (_viewFactoryCallback);
				item.TitleClick += Shourtcut_Click;
				convertView = item;
				_shortcuts.Add (item);
			}
			var holder = (MidaToShortcut)convertView;
			SvgBitmapDrawable drawable = null;
			// Icon names that were not in the constructor's source are loaded and cached on first
			// use.
			if (!icons.TryGetValue (shortcut.IconName, out drawable)) {
				drawable = SvgFactory.GetDrawable (context, shortcut.IconName, SvgColorMapperFactory.FromString ("FFDC59=4b4c4c;4b4c4c=FFDC59"));
				icons.Add (shortcut.IconName, drawable);
			}
			dashboard = (MidaToShortcutDashboard)parent;
			// The height comes from ItemHeight so that rows share the list height evenly; it is 0
			// until the list has been measured.
			holder.LayoutParameters = new AbsListView.LayoutParams (ViewGroup.LayoutParams.MatchParent, dashboard.ItemHeight ());
			holder.ImageView.ImageDrawable = drawable;
			holder.Title = shortcut.Name;
			holder.Position = position;
			// A recycled row may arrive in any slide state, so each bind sets it back to Right and
			// recomputes whether delete is allowed, which requires the app to be Online.
			holder.UpdateState (SlideStates.Right);
			holder.DeleteEnabled = ViewModelBase.AppState == ApplicationState.Online;
			if (_viewFactoryCallback != null) {
				_viewFactoryCallback (convertView);
			}
			return convertView;
		}

		protected void Shourtcut_Click (object sender, EventArgs e)
		{
			var handler = Click;
			if (handler != null) {
				// Position is the one set by the latest GetView bind, so it names the item the row
				// currently shows.
				handler (sender, ((MidaToShortcut)sender).Position);
			}
		}

		public void BeginRemove (int index)
		{
			// Keeps the index together with the item so that EndRemove can reinsert it at the same
			// place.
			itemForRemove = new KeyValuePair<int, Shortcut> (index, objects [index]);
		}

		public void SetEnabled (bool enabled)
		{
			foreach (var s in _shortcuts) {
				s.Enabled = enabled;
				s.Clickable = enabled;
			}
		}

		public void EndRemove ()
		{
			// Value is null after ClearRemove and before any BeginRemove, so in those cases
			// EndRemove only resets.
			if (itemForRemove.Value != null) {
				objects.Insert (itemForRemove.Key, itemForRemove.Value);
			}
			ClearRemove ();
		}

		public void ClearRemove ()
		{
			// Index -1 with a null item marks that no removal is pending.
			itemForRemove = new KeyValuePair<int, Shortcut> (-1, null);
		}

		public void Remove (Shortcut source, MidaToShortcut shortcut)
		{
			// With a null view nothing happens, and the source item is not removed.
			if (shortcut != null) {
				var anim = ValueAnimator.OfFloat (new float [] { 1, 0 });
				anim.SetDuration (200);
				anim.Update += (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs) => {
					shortcut.Alpha = (float)animatorUpdateEventArgs.Animation.AnimatedValue;
				};
				anim.AnimationEnd += (object obj, EventArgs args) => {
					// The collapse starts only after the fade ends, and the height is read at that
					// moment so it can be restored afterwards.
					var originalHeight = shortcut.Height;

					var collapseAnim = ValueAnimator.OfInt (new int [] { originalHeight, 0 });
					collapseAnim.SetDuration (200);

					collapseAnim.Update += (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs) => {
						shortcut.LayoutParameters.Height = (int)animatorUpdateEventArgs.Animation.AnimatedValue;
						shortcut.RequestLayout ();
					};
					collapseAnim.AnimationEnd += (object o, EventArgs eventArgs) => {
						// After the item is removed, the view's height, alpha and state are
						// restored because the list may reuse this view for another row.
						Remove (source);
						shortcut.LayoutParameters.Height = originalHeight;
						shortcut.Alpha = 1;
						shortcut.Reset ();
						shortcut.IsFromFullScroll = true;
					};
					collapseAnim.Start ();
				};
				anim.Start ();
			}
		}
	}
}
