/*
 * Shows log entries as rows with content text colored by the entry's level and a status line. Rows
 * are inflated from logcon_item only when no recycled view is given. The constructors pass
 * straight to MonoAdapter, which supplies the objects list and inflater used here.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;

namespace MidaTo.Android.Adapters
{
    public class LogConAdapter : MonoAdapter<LogItem>
    {
        public LogConAdapter(Context context) : base(context)
        {
        }

        public LogConAdapter(Context context, IList<LogItem> objects) : base(context, objects)
        {
        }

        public LogConAdapter(Context context, int resourceId, IList<LogItem> objects) : base(context, resourceId, objects)
        {
        }

        /// <summary>
        /// Recycled views are reused without a holder, so both text views are looked up on every
        /// bind.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            // A recycled view already has the logcon_item layout, so it is rebound as it is.
            view = view ?? inflater.Inflate(Resource.Layout.logcon_item, null);

            var item = objects[position];

            var contentTextView = view.FindViewById<TextView>(Resource.Id.text1);
            var statusTextView = view.FindViewById<TextView>(Resource.Id.text2);

            contentTextView.Text = item.Content;
            // The color is set on every bind because a recycled row would otherwise keep the color
            // of an earlier entry.
            contentTextView.SetTextColor(GetColor(item.LogiInfo));
            statusTextView.Text = item.Status;

            return view;
        }

        /// <summary>
        /// Warnings are orange, errors red, and every other level black.
        /// </summary>
        Color GetColor(LogInfo logiInfo)
        {
            // Black is the starting value, so any level without a case below stays black.
            Color color = Color.Black;
            switch (logiInfo)
            {
                case LogInfo.warning:
                    {
                        color = Color.Orange;
                        break;
                    }
                case LogInfo.error:
                    {
                        color = Color.Red;
                        break;
                    }
            }

            return color;
        }
    }
}
