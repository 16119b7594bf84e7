/*
 * Adapts a list of MachineParts into erasable field-select rows and turns each row's click or
 * erase tap into an ItemClicked or ItemEraseClicked event carrying the row's list position.
 * GetView builds or reuses a MidaToFieldSelectSubView, fills it from the item and stamps the
 * position that the click handlers read back.
 */
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;

using System;
using System.Collections.Generic;

using MidaTo.Shared.Models.Machines;

namespace MidaTo.Android {
    public class FieldListFieldViewSimpleAdapter : MonoAdapter<MachinePart> {

        public event EventHandler<int> ItemClicked;
        public event EventHandler<int> ItemEraseClicked;

        public FieldListFieldViewSimpleAdapter(Context context, IList<MachinePart> source) : base(context, source) {
        }
        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent) {

            MidaToFieldSelectSubView layout = null;
            var item = objects[position];
            if (convertView == null) {
                layout = new MidaToFieldSelectSubView(context);
                layout.IsErasable = true;
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(44));
                layoutParams.BottomMargin = ValueConverterManager.DpToPx(12);
                layout.LayoutParameters = layoutParams;
                // Handlers are attached only when a view is first built, so a recycled view never
                // gets a second subscription.
                layout.RowClicked += View_RowClicked;
                layout.EraseClicked += View_EraseClicked;
            } else {
                layout = (MidaToFieldSelectSubView)convertView;
            }

            // A part with an ErrorCode shows its name as the value; otherwise the name becomes the
            // hint and the value is cleared, which also wipes text left over from a recycled row.
            if (item.ErrorCode != null) {
                layout.Value = item.Name;
            } else {
                layout.ValueHint = item.Name;
                layout.Value = string.Empty;
            }

            // Refreshed on every bind because recycled views are reused for other positions, and
            // the click handlers report this value.
            layout.Position = position;
            return layout;

        }

        private void View_RowClicked(object sender, EventArgs e) {
            OnItemClicked(((MidaToFieldSelectSubView)sender).Position);
        }

        private void View_EraseClicked(object sender, EventArgs e) {
            OnItemEraseClicked(((MidaToFieldSelectSubView)sender).Position);
        }

        protected virtual void OnItemClicked(int e) {
            EventHandler<int> handler = ItemClicked;
            if (handler != null) {
                handler(this, e);
            }
        }

        protected virtual void OnItemEraseClicked(int e) {
            EventHandler<int> handler = ItemEraseClicked;
            if (handler != null) {
                handler(this, e);
            }
        }
    }
}
