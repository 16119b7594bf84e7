/*
 * Feeds TabletWidgetDataBase items to a list as MidaToUniversalSelectItem rows showing each
 * widget's name. New rows wrap an inflated layout, hide its favorites area and store a
 * UniversalSelectAdapterItemHolder in Tag; recycled rows reuse that holder. Rows are always drawn
 * in the Normal state, and selection is always reported as enabled.
 */
using System.Collections.Generic;

using MidaTo.Shared.Models.Widgets.TabletWidgets;

namespace MidaTo.Android {
    public class TabletWidgetsAdapter : global::Android.Widget.BaseAdapter<TabletWidgetDataBase>, ISelectableViewAdapter {
        /// <summary>
        /// Row height in dp; GetView converts it to pixels for each new row. Being static and
        /// writable, a change affects every instance.
        /// </summary>
        public static int ITEM_HEIGHT = 55;

        private global::Android.Views.LayoutInflater inflater;
        private global::Android.Content.Context context;

        private int selectedId = 0;

        private IList<TabletWidgetDataBase> objects;

        private readonly int layoutResource;

        public MidaToUniversalSelectItem SelectedView { get; set; }
        public int SelectedId {
            get { return this.selectedId; }
            set { this.selectedId = value; }
        }

        public override int Count {
            get { return this.objects.Count; }
        }

        /// <summary>
        /// Always true; the setter discards its value.
        /// </summary>
        public bool SelectionEnabled {
            get { return true; }
            set { }
        }

        public override TabletWidgetDataBase this[int index] {
            get { return this.objects[index]; }
        }

        public TabletWidgetDataBase GetItem(int position) {
            return objects[position];
        }

        /// <summary>
        /// layoutResource picks the inflated row layout; it must contain the name_main_text and
        /// favorites views that GetView looks up.
        /// </summary>
        public TabletWidgetsAdapter(global::Android.Content.Context context, IList<TabletWidgetDataBase> source, int layoutResource = Resource.Layout.widget_select_subview) {
            this.inflater = context.GetSystemService(global::Android.Content.Context.LayoutInflaterService) as global::Android.Views.LayoutInflater;
            this.context = context;
            this.objects = source;
            this.layoutResource = layoutResource;
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent) {
            // A null or foreign convertView yields null here, so a fresh row is built.
            var layout = convertView as MidaToUniversalSelectItem;
            UniversalSelectAdapterItemHolder viewHolder = null;

            var item = this.objects[position];

            if (layout == null) {
                layout = new MidaToUniversalSelectItem(this.context, this);
                // Inflated with no parent, so the layout's own root layout params are not applied;
                // the wrapper row gets explicit params below.
                global::Android.Views.View structureLayout = this.inflater.Inflate(this.layoutResource, null);

                var titleView = structureLayout.FindViewById<MidaToTextView>(Resource.Id.name_main_text);
                var favorites = structureLayout.FindViewById<MidaToFavoriteLayout>(Resource.Id.favorites);
                favorites.Visibility = global::Android.Views.ViewStates.Gone;
                
                layout.AddView(structureLayout);
                layout.LayoutParameters = new global::Android.Widget.AbsListView.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ITEM_HEIGHT));

                viewHolder = new UniversalSelectAdapterItemHolder();
                viewHolder.title = titleView;
                layout.Tag = viewHolder;
            } else {
                viewHolder = (UniversalSelectAdapterItemHolder)layout.Tag;
            }

            layout.Position = position;
            // Every bind resets the state, so a recycled row does not keep a selected look;
            // SelectedId plays no part here.
            layout.ChangeState(UniversalSelectItemState.Normal);

            viewHolder.title.Text = item.Name;
            viewHolder.position = position;

            return layout;
        }

        /// <summary>
        /// Ids are just positions, so they change whenever the list does.
        /// </summary>
        public override long GetItemId(int position) {
            return position;
        }

        public virtual void UpdateAll(IList<TabletWidgetDataBase> collection) {
            this.objects = collection;
            this.NotifyDataSetChanged();
        }
    }
}
