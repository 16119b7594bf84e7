/*
 * A full-screen, focusable popup holding a ListView: the caller assigns Adapter, calls Initialize
 * to attach it, and gets the tapped position through ItemSelected before the popup closes itself.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class SelectorListPopup : PopupWindow
    {
        protected LayoutInflater inflater;
        protected ListView listView;
        public BreakSelectAdapter Adapter;
        protected Context context;

        public SelectorListPopup(Context context) : base(context)
        {
            this.context = context;
            Width = ViewGroup.LayoutParams.MatchParent;
            Height = ViewGroup.LayoutParams.MatchParent;
            // An empty BitmapDrawable gives the window a background that draws nothing.
            SetBackgroundDrawable(new BitmapDrawable());
            Focusable = true;
            SoftInputMode = SoftInput.AdjustNothing;
            AnimationStyle = 0;
            inflater = LayoutInflater.FromContext(context);
            var contentView = inflater.Inflate(Resource.Layout.selector_list_popup, null);
            ContentView = contentView;
            ContentView.SetLayerType(LayerType.Hardware, null);
            // Replaces the 0 set above, so the popup ends up using PopupAnimation.
            AnimationStyle = Resource.Style.PopupAnimation;
            listView = contentView.FindViewById<ListView>(Resource.Id.selector_list_popup_list);
            listView.ItemClick += ListViewOnItemClick;
        }

        /// <summary>
        /// Returns without touching the list when Adapter is null; it must be called after Adapter
        /// is assigned, and again after Adapter is replaced.
        /// </summary>
        public void Initialize()
        {
            if (Adapter == null)
            {
                return;
            }
            listView.Adapter = Adapter;
        }

        /// <summary>
        /// e.Position is the adapter index; the handler runs before Dismiss, and with no handler
        /// the popup just closes.
        /// </summary>
        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ItemSelected?.Invoke(e.Position);
            Dismiss();
        }

        public Action<int> ItemSelected { get; set; }
    }
}
