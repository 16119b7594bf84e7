/*
 * Shows a list bound to whatever adapter the caller assigned, for picking one row. When a row is
 * tapped, it hides the soft keyboard and passes the row position to ResultCallback. It then runs
 * NavigationCallback if one is set, or otherwise navigates back. Adapter must be set before the
 * view is created.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using global::Android.App;
using global::Android.Content;
using MidaTo.Android.Adapters;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class BreakSelectPage : BasePage
    {
        ListView listView;

        public Action<int> ResultCallback { get; set; }

        public Action NavigationCallback { get; set; }

        public IListAdapter Adapter { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.generic_basiclist, null);
            listView = view.FindViewById<ListView>(Resource.Id.listView);
            // Initialize copies Adapter into the list only once, here, so a later change to
            // Adapter does not reach the list.
            Initialize();
            return view;
        }
        
        protected void Initialize()
        {
            listView.Adapter = Adapter;
        }

        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            ResultCallback?.Invoke(e.Position);
            // A non-null NavigationCallback replaces the default back navigation.
            if (NavigationCallback != null)
                NavigationCallback();
            else
                NavigationManager.Backward();
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
        }
    }
}
