/*
 * Shows break-length choices in a dropdown list, one fixed-height row per WorkhourDayBreak. Each
 * row displays the break's Name, and rows are reused once inflated.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;

namespace MidaTo.Android
{
    /// <summary>
    /// BreakLengthAdapter adapter.
    /// </summary>
    public class BreakLengthAdapter : MonoAdapter<WorkhourDayBreak>
    {
        public BreakLengthAdapter(Context context, IList<WorkhourDayBreak> source)
            : base(context, source)
        {
            this.context = context;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var objRow = GetItem(position);

            if (convertView == null)
            {
                // The view is inflated with no parent, so the layout's own size settings are not
                // applied. The explicit 55dp LayoutParams on the next line therefore give every
                // row the same height.
                convertView = inflater.Inflate(Resource.Layout.view_dropdown_item_more_padding, null);

                //will ensure that items are equal in height no matter the content
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
            }

            (convertView as MidaToTextView).Text = objRow.Name;    

            return convertView;
        }
    }
}
