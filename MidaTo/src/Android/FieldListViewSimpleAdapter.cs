/*
 * Binds a list of machine parts to text rows, showing only each part's name. A recycled row is
 * reused when one is passed in, and a new row is inflated otherwise. When the adapter is built
 * disabled, newly inflated rows get grey text.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Android
{
    public class FieldListViewSimpleAdapter : MonoAdapter<MachinePart>
    {
        public bool IsEnabled { get; set; }

        public FieldListViewSimpleAdapter(Context context, IList<MachinePart> source, bool isEnabled)
            : base(context, source)
        {
            IsEnabled = isEnabled;
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
        {
            MachinePart machinePart = objects[position];
            MidaToTextView midaToTextView = null;
            if (convertView == null)
            {
                midaToTextView = (MidaToTextView)inflater.Inflate(Resource.Layout.include_field_list_item, null);
                // IsEnabled is read only when a new row is inflated. Changing it later leaves rows
                // that already exist, including recycled ones, with the colour they were created
                // with.
                if (!IsEnabled)
                {
                    midaToTextView.SetTextColor(Color.Rgb(121, 120, 121));
                }
                // Both -2 arguments are Android's WRAP_CONTENT, so the row sizes to its text in
                // both directions.
                midaToTextView.LayoutParameters = new LinearLayout.LayoutParams(-2, -2);
            }
            else
            {
                midaToTextView = (MidaToTextView)convertView;
            }
            midaToTextView.Text = machinePart.Name;
            return midaToTextView;
        }
    }
}
