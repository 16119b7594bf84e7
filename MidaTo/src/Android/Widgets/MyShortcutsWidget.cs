/*
 * Shows a titled dashboard of shortcuts backed by a ShortcutsAdapter. Initialize inflates the
 * layout, caches the title view and dashboard, and registers the dashboard with
 * WidgetHelper.AddSelectListener. SetSource must run after Initialize, since it fills the title
 * and builds the adapter from an IMyShortcutsData. A tap on a shortcut resolves its index in the
 * stored items and goes to ShortcutsHelper.ShortcutClik, while delete taps go to ShortcutsHelper
 * along with the current adapter.
 */
using System;
using System.Collections.ObjectModel;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Pages.Helpers;
using MidaTo.Android.Widgets.Interfaces;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using IShortcutsWidget = MidaTo.Android.Widgets.Interfaces.IShortcutsWidget;

namespace MidaTo.Android.Widgets
{
    public class MyShortcutsWidget : MidaToWidgetBase, IShortcutsWidget
    {
        private MidaToTextView titleTextView;
        private ObservableCollection<Shortcut> items;
        private MidaToShortcutDashboard shortcutDashboard;

        public MyShortcutsWidget(Context context) : base(context)
        {
        }

        public MyShortcutsWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MyShortcutsWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MyShortcutsWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(Resource.Layout.MyShortcutsWidget, this);

            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.TitleTextView);
            shortcutDashboard = view.FindViewById<MidaToShortcutDashboard>(Resource.Id.shortcutDashboard);
            WidgetHelper.AddSelectListener(shortcutDashboard, this);
        }

        /// <summary>
        /// The null check lets this run before Initialize has found the dashboard, in which case it
        /// has no effect. The cast holds because SetSource is the only place here that assigns the
        /// adapter, and it always assigns a ShortcutsAdapter.
        /// </summary>
        protected override void SetInteractiveElementsEnabled(bool enabled)
        {
            if (shortcutDashboard != null)
            {
                shortcutDashboard.Clickable = enabled;
                shortcutDashboard.Enabled = enabled;

                if (shortcutDashboard.Adapter != null)
                {
                    ((ShortcutsAdapter)shortcutDashboard.Adapter).SetEnabled(enabled);
                }
            }
        }

        public string Title
        {
            get => titleTextView.Text;
            set => titleTextView.Text = value;
        }

        /// <summary>
        /// Each call builds a new adapter and subscribes to its Click afresh. DeleteClick lives on
        /// the long-lived dashboard, so it is removed before being added, and repeated calls leave
        /// exactly one handler. items keeps the same collection reference handed to the adapter, so
        /// a click index maps directly to its Shortcut.
        /// </summary>
        public void SetSource(IMyShortcutsData source)
        {
            Title = source.Name;
            items = source.Items;

            shortcutDashboard.MaxCount = 4;
            shortcutDashboard.Adapter = new ShortcutsAdapter(Context, source.Items, AddSelectListener);
            ((ShortcutsAdapter)shortcutDashboard.Adapter).Click += Adapter_Click;

            shortcutDashboard.DeleteClick -= ShortcutDashboard_DeleteClick;
            shortcutDashboard.DeleteClick += ShortcutDashboard_DeleteClick;
        }

        /// <summary>
        /// Given to the adapter as a callback, so the adapter can register views it creates with
        /// WidgetHelper against this widget, like the dashboard itself.
        /// </summary>
        private void AddSelectListener(View view)
        {
            WidgetHelper.AddSelectListener(view, this);
        }

        private void ShortcutDashboard_DeleteClick(object sender, int index)
        {
            var adapter = (ShortcutsAdapter)shortcutDashboard.Adapter;
            ShortcutsHelper.ShortcutDashboard_DeleteClick(sender, index, adapter);
        }

        /// <summary>
        /// The index e comes from the adapter's Click and is used directly as a position in items.
        /// </summary>
        private void Adapter_Click(object sender, int e)
        {
            ShortcutsHelper.ShortcutClik(items[e], Context);
        }
    }
}
