/*
 * A full-screen popup that lists navigation options from SetSource. Tapping an option reports its
 * position through ItemClickedCallback. Tapping the popup's own view reports the last position
 * instead. In both cases the callback runs 200 ms later and the popup is then dismissed. SetSource
 * must run before the background can be tapped, because that tap reads the adapter's Count.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;

namespace MidaTo.Android
{
	public class RegistrationSavePopup : PopupWindow     
	{ 
		public Action<int> ItemClickedCallback;

		private MidaToMultiItemSimpleView buttonsSection;

		protected LayoutInflater inflater;
        protected Context context;

		public RegistrationSavePopup(Context context) : base(context)
		{
			this.context = context;

			Width = WindowManagerLayoutParams.MatchParent;
			Height = WindowManagerLayoutParams.MatchParent;

			SetBackgroundDrawable(new BitmapDrawable());
			Focusable = true;
			SoftInputMode = SoftInput.AdjustNothing;
			OutsideTouchable = true;
			AnimationStyle = 0;

			inflater = LayoutInflater.FromContext(context);

			var view = inflater.Inflate(Resource.Layout.Popup_Registration_Save, null);

			buttonsSection = view.FindViewById<MidaToMultiItemSimpleView>(Resource.Id.buttonsSection);

			view.Click += View_Click;
			ContentView = view;
            ContentView.SetLayerType(LayerType.Hardware, null);
			AnimationStyle = Resource.Style.PopupAnimation;
		}

		/// <summary>
		/// A new adapter is built on every call, and its ItemClicked event is routed to
		/// ButtonsSection_ItemClicked.
		/// </summary>
		public void SetSource(IList<SubsequentNavigationOption> source)
		{
			var navigationAdapter = new RegistrationNavigationsAdapter(context, source);
			navigationAdapter.ItemClicked += ButtonsSection_ItemClicked;
			buttonsSection.Adapter = navigationAdapter;
		}

		protected void View_Click(object sender, EventArgs e)
		{
			ContentView?.PostDelayed(() =>
			{ 
				// A background tap is treated as picking the last option. For example, three
				// options report 2.
				ItemClickedCallback?.Invoke(buttonsSection.Adapter.Count - 1);
				Dismiss();
			}, 200);
		}

		protected void ButtonsSection_ItemClicked(object sender, int position)
		{  
			ContentView?.PostDelayed(() =>
			{
				// The callback runs before Dismiss, inside the same delayed action.
				ItemClickedCallback?.Invoke(position);
				Dismiss();
			}, 200);
		}

	}
}
