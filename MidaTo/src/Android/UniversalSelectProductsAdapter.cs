/*
 * Feeds INamed items to a product picker as ProductsSelectItem rows. New rows wrap the products
 * subview layout and keep a UniversalSelectAdapterItemHolder in Tag; each bind sets the row's
 * position, name and selection state, marking the item whose Id equals SelectedId as selected and
 * recording that row as SelectedView.
 */
using System.Collections.Generic;

using MidaTo.Shared.Models;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;

namespace MidaTo.Android {
    public class UniversalSelectProductsAdapter : global::Android.Widget.BaseAdapter<INamed>, ISelectableViewAdapter, IUpdateAll {

        private global::Android.Views.LayoutInflater inflater;
        private global::Android.Content.Context context;

        private int selectedId = 0;

        private IList<INamed> objects;

        /// <summary>
        /// Stored for callers; GetView does not read it.
        /// </summary>
        private bool selectionEnabled = true;

        public MidaToUniversalSelectItem SelectedView { get; set; }
        public int SelectedId {
            get { return this.selectedId; }
            set { this.selectedId = value; }
        }

        public override int Count {
            get { return this.objects.Count; }
        }

        public bool SelectionEnabled {
            get { return this.selectionEnabled; }
            set { selectionEnabled = value; }
        }

        public override INamed this[int index] {
            get { return this.objects[index]; }
        }

        public INamed GetItem(int position) {
            return objects[position];
        }

        public UniversalSelectProductsAdapter(global::Android.Content.Context context, IList<INamed> source) {
            this.inflater = context.GetSystemService(global::Android.Content.Context.LayoutInflaterService) as global::Android.Views.LayoutInflater;
            this.context = context;
            this.objects = source;
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent) {
            // Only a ProductsSelectItem can be reused; anything else, or null, makes a new row.
            var layout = convertView as ProductsSelectItem;
            UniversalSelectAdapterItemHolder viewHolder = null;

            var item = this.objects[position];
            MidaToTextView titleView;

            if (layout == null) {
                layout = new ProductsSelectItem(this.context, this);
                var structureLayout = (global::Android.Widget.LinearLayout)this.inflater.Inflate(Resource.Layout.widget_select_subview_products, null);
                layout.AddView(structureLayout);

                viewHolder = new UniversalSelectAdapterItemHolder();
                titleView = structureLayout.FindViewById<MidaToTextView>(Resource.Id.name_main_text);
                structureLayout.FindViewById<MidaToTextView>(Resource.Id.name_units);
                // Measures with both specs 0, which is MeasureSpec UNSPECIFIED, so the subview is
                // sized to its content before it is first laid out.
                structureLayout.Measure(0, 0);

                viewHolder.title = titleView;
                layout.Tag = viewHolder;
            } else {
                viewHolder = (UniversalSelectAdapterItemHolder)layout.Tag;
                titleView = layout.FindViewById<MidaToTextView>(Resource.Id.name_main_text);
                layout.FindViewById<MidaToTextView>(Resource.Id.name_units);
            }

            layout.Position = position;

            // Item Ids are compared, not positions; a selected row also becomes SelectedView,
            // while a row set to Normal leaves any earlier SelectedView untouched.
            if (item.Id == this.selectedId) {
                layout.ChangeState(UniversalSelectItemState.Selected);
                this.SelectedView = layout;
            } else {
                layout.ChangeState(UniversalSelectItemState.Normal);
            }

            // The name is set after the state change; ProductsSelectItem's measure pass then
            // decides whether the units move to their own view.
            viewHolder.title.Text = item.Name;
            viewHolder.position = position;

            return layout;
        }

        /// <summary>
        /// Row ids are positions, not item Ids.
        /// </summary>
        public override long GetItemId(int position) {
            return position;
        }

        /// <summary>
        /// Swaps in the new list by reference and redraws; SelectedId is kept, so a matching item
        /// in the new list shows as selected.
        /// </summary>
        public virtual void UpdateAll(IList<INamed> collection) {
            this.objects = collection;
            this.NotifyDataSetChanged();
        }
    }
}
