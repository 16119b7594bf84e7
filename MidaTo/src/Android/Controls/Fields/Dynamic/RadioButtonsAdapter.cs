/*
 * Backs a list of radio-style rows built from BoolControl items. The constructor picks the first
 * selected index from the items' IsChecked flags. GetView draws each row as checked only when its
 * position equals SelectedId. A user toggle on any row is passed on as that row's position through
 * the ItemSelected event.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using MidaTo.Shared.Models.Forms.ControlsV2;

namespace MidaTo.Android.Controls.Fields.Dynamic
{
    public class RadioButtonsAdapter : MonoAdapter<BoolControl>
    {
        public event EventHandler<int> ItemSelected;

        public int SelectedId { get; set; } = -1;


        private int selectedPosition;

        public RadioButtonsAdapter(Context context, IList<BoolControl> source) : base(context, source)
        {
            // Scans every item without stopping, so when several are checked the last one wins:
            // for flags false, true, true, SelectedId ends as 2. With none checked it stays -1.
            for (var i = 0; i < source.Count; i++)
            {
                if (source[i].IsChecked)
                {
                    SelectedId = i;
                }
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MidaToFieldRadioSubView button = null;

            var item = this.objects[position];

            if (convertView is null)
            {
                button = new MidaToFieldRadioSubView(this.context);
                button.LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent) { BottomMargin = ValueConverterManager.DpToPx(6) };
            }
            else { button = (MidaToFieldRadioSubView)convertView; }

            // The handler is detached while Value is assigned, so redrawing a recycled row does
            // not raise ItemSelected. It is then reattached so that user toggles still do.
            button.ValueChanged -= View_ValueChanged;
            button.Value = position == this.SelectedId;
            button.ValueChanged += View_ValueChanged;
            button.ValueText = item.Label;
            button.Position = position;
            button.ValueColor = context.Resources.GetColor(Resource.Color.primaryTextColor);

            return button;
        }

        void View_ValueChanged(object sender, global::Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            var rb = (MidaToFieldRadioSubView)sender;
            this.OnItemSelected(rb.Position);
        }

        protected virtual void OnItemSelected(int e)
        {
            this.ItemSelected?.Invoke(this, e);
        }
    }
}
