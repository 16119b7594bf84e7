/*
 * Provides a bottom-sheet action menu for a document node, together with the list adapter that
 * draws its rows. The menu takes its rows from the shared IDCCapable's MenuItems when its view is
 * created, and drops MoveToRecycleBin when the node is the open folder. It shows the node's name
 * and icon as a header, or hides the header when the node is null. When a row is tapped, its item
 * type is passed with the node to the supplied callback, and the sheet then dismisses itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using Google.Android.Material.BottomSheet;
using Newtonsoft.Json.Linq;
using MidaTo.Android.Helpers;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.ViewModels;
using Debug = System.Diagnostics.Debug;

namespace MidaTo.Android.Pages.Mobile.Documents
{
    /// <summary>
    /// Each row shows an icon chosen by item type and, as its label, the translated enum member
    /// name. Entries in the list are cast to DCMenuItem.
    /// </summary>
    public class DocumentsPageOptionsMenuAdapter : ArrayAdapter
    {
        private Context context;
        private int resource;
        private IList menuItems;

        public DocumentsPageOptionsMenuAdapter(Context context, int resource, IList menuItems)
            : base(context, resource, menuItems)
        {
            this.context = context;
            this.resource = resource;
            this.menuItems = menuItems;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MenuItemHolder holder;

            // Fresh rows are inflated and their two child views cached in Tag; recycled rows reuse
            // that cached holder instead of searching the views again.
            if (convertView == null)
            {
                View view = LayoutInflater.From(context).Inflate(resource, parent, false);
                holder = new MenuItemHolder();
                holder.Icon = view.FindViewById<View>(Resource.Id.inspectorIcon);
                holder.Name = view.FindViewById<MidaToTextView>(Resource.Id.inspectorTitle);
                view.Tag = holder;
                convertView = view;
            }
            else
                holder = (MenuItemHolder)convertView.Tag;

            var menuItem = (DCMenuItem)menuItems[position];
            holder.Icon.SetBackgroundResource(DCIconHelper.GetMenuItemIconResource(menuItem.ItemType));
            holder.Name.Text = LocalizationManager.Translate(Enum.GetName(typeof(DCMenuItemType), menuItem.ItemType));
            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored in View.Tag.
        /// </summary>
        private class MenuItemHolder : Java.Lang.Object
        {
            public TextView Name;
            public View Icon;
            public int Position;
        }
    }

    public class DocumentsPageOptionsMenu : BottomSheetDialogFragment
    {
        private IDCCapable dcCapable;
        private bool isCurrentFolder;
        private GQLNode node;
        private List<DCMenuItem> menuItems;

        private ListView listView;
        private MidaToTextView titleTextView;
        private LinearLayout titleHost;
        private View titleIcon;
        private Action<GQLNode, DCMenuItemType> handleMenuItemClick;

        public DocumentsPageOptionsMenu(IDCCapable dCCapable, GQLNode node = null)
        {
            this.node = node;
            this.dcCapable = dCCapable;
            // Compared by id; a null node gives a null id, which matches only if the current
            // folder's id is also null.
            this.isCurrentFolder = (node?.Id) == dCCapable.CurrentFolder.Id;
        }

        public DocumentsPageOptionsMenu(IDCCapable dCCapable, GQLNode item = null, Action<GQLNode, DCMenuItemType> handleMenuItemClick = default) : this(dCCapable, item)
        {
            this.handleMenuItemClick = handleMenuItemClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.documents_page_options_menu, container, false);
            // Built here rather than in the constructor, so it reflects the MenuItems in place
            // when the sheet opens; the open folder is never offered MoveToRecycleBin.
            menuItems = isCurrentFolder ? dcCapable.MenuItems.Where(x => x.ItemType != DCMenuItemType.MoveToRecycleBin).ToList() : dcCapable.MenuItems;
            var adapter = new DocumentsPageOptionsMenuAdapter(this.Context, Resource.Layout.documents_page_options_menu_item, menuItems);
            listView = view.FindViewById<ListView>(Resource.Id.menuListView);
            listView.Adapter = adapter;
            listView.ItemClick += ItemClick;
            titleHost = view.FindViewById<LinearLayout>(Resource.Id.titleContainer);
            titleIcon = view.FindViewById<View>(Resource.Id.title_icon);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            if (node != null)
            {
                titleTextView.Text = node.Name;
                titleIcon.SetBackgroundResource(DCIconHelper.GetDCDrawableResourceForNode(node));
            }
            else
                titleHost.Visibility = ViewStates.Gone;

            return view;
        }

        /// <summary>
        /// Invokes the callback before dismissing; with no callback, a tap only closes the sheet.
        /// </summary>
        private void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var menuItem = menuItems[e.Position];
            handleMenuItemClick?.Invoke(node, menuItem.ItemType);
            this.Dismiss();
        }
    }
}
