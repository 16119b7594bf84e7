/*
 * Fills each row of a road list from a Road: its display name, a distance line and a colour
 * scheme. GetView reuses convertView when given and inflates the row layout otherwise, then looks
 * up the three child views on every call. Auto-selected roads hide the distance line, and the
 * selected road is drawn black on yellow while all others are white on black.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.RoadRefV3;

namespace MidaTo.Android.Adapters.Camera
{
    public class RoadsAdapter : MonoAdapter<Road>
    {
        private static global::Android.Graphics.Color yellow = new global::Android.Graphics.Color(255, 220, 88);
        private static global::Android.Graphics.Color white = global::Android.Graphics.Color.White;
        private static global::Android.Graphics.Color transparent = global::Android.Graphics.Color.Transparent;
        private static global::Android.Graphics.Color black = global::Android.Graphics.Color.Black;

        public RoadsAdapter(Context context, IList<Road> objects) : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            var item = objects[position];

            if (view == null)
            {
                // Inflating with a null root happens only when there is no recycled row to reuse.
                view = inflater.Inflate(Resource.Layout.camera_road_list_item, null);
            }

            var textView = view.FindViewById<MidaToTextView>(Resource.Id.roadListName);
            var distanceTextView = view.FindViewById<MidaToTextView>(Resource.Id.roadListDistance);
            var layout = view.FindViewById<LinearLayout>(Resource.Id.listItemLayout);

            textView.Text = item.DisplayName;

            if (item.AutoSelected)
            {
                // Gone rather than Invisible, so the row collapses the space the distance text
                // would take.
                distanceTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                distanceTextView.Visibility = ViewStates.Visible;
                // The translated template is filled by string.Format with item.Distance as its
                // only argument.
                distanceTextView.Text = string.Format(LocalizationManager.Translate("DistanceFormatTemplate"), item.Distance);
            }

            // Both branches set all three colours, so a recycled row never carries over the
            // previous road's scheme.
            if (item.IsSelected)
            {
                layout.SetBackgroundColor(yellow);
                textView.SetTextColor(black);
                distanceTextView.SetTextColor(black);
            }
            else
            {
                layout.SetBackgroundColor(black);
                textView.SetTextColor(white);
                distanceTextView.SetTextColor(white);
            }

            return view;
        }


        public override int Count => base.Count;
    }
}
