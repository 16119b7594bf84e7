/*
 * List adapter that renders each BoolControl as a check sub-view and turns a user toggle into
 * ItemSelected with the row's position. Views are recycled through convertView, so every bind
 * resets the value, text, position and color.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Android.Enums;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models.Forms.ControlsV2;
using static global::Android.Resource;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2.Adapters
{
    public class CheckBoxesAdapter : MonoAdapter<BoolControl>
    {
        public event EventHandler<int> ItemSelected;

        public CheckBoxesAdapter(Context context, System.Collections.Generic.IList<BoolControl> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MidaToFieldCheckSubView item = null;
            BoolControl current = objects[position];

            if (convertView == null)
            {
                item = new MidaToFieldCheckSubView(context);
                // Only new views get layout parameters: rows are full width, wrap their height and
                // have a 6 dp bottom gap.
                item.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { BottomMargin = ValueConverterManager.DpToPx(6) };
            }
            else
            {
                item = (MidaToFieldCheckSubView)convertView;
            }

            // The handler is removed before Value is set and added back after, so a change event
            // raised by binding does not reach ItemSelected, and a recycled view never holds the
            // handler twice.
            item.OnValueChanged_Event -= View_ValueChanged;
            item.Value = current.IsChecked;
            item.OnValueChanged_Event += View_ValueChanged;
            item.ValueText = current.Label;
            item.Position = position;
            item.ValueColor = context.Resources.GetColor(Resource.Color.secondaryColor2);
            return item;
        }

        private void View_ValueChanged(MidaToFieldCheckSubView sender)
        {
            OnItemSelected(sender.Position);
        }

        protected virtual void OnItemSelected(int e)
        {
            ItemSelected?.Invoke(this, e);
        }
    }
}
