/*
 * Adapter for the right-hand menu that shows user rows and ordinary rows with separate layouts.
 * GetView inflates a row when no recycled one is passed in, then fills it according to whether it
 * is a MidaToMenuItem or a MidaToMenuBitmapItem. Both kinds share one icon cache keyed by icon
 * name. When the source list is an ObservableCollection, its changes refresh the list on the UI
 * thread.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;

namespace MidaTo.Android
{
    public class RightMenuAdapter : MonoAdapter<Instance>
    {
        /// <summary>
        /// These hold the last avatar bytes and the bitmap decoded from them, so the same array is
        /// not decoded on every GetView call.
        /// </summary>
        private byte[] userAvatarBytes;
        private Bitmap userAvatar;
        private Dictionary<string, XamSvg.SvgBitmapDrawable> icons = new Dictionary<string, XamSvg.SvgBitmapDrawable>();

        public RightMenuAdapter(Context context, IList<Instance> source)
            : base(context, source)
        {
            icons = new Dictionary<string, XamSvg.SvgBitmapDrawable>();
            SubscribeForCollectionChange();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = objects[position];

            // Rows match the list width and are 80 dp high. The layout choice lines up with
            // GetItemViewType, so a recycled view always has the right layout for its item.
            if (convertView == null)
            {
                if (item.ItemType == ItemType.User)
                {
                    convertView = inflater.Inflate(Resource.Layout.RightMenuListUserItem, null);
                }
                else
                {
                    convertView = inflater.Inflate(Resource.Layout.RightMenuListItem, null);
                }

                convertView.LayoutParameters = new global::Android.Widget.AbsListView.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(80));
            }
            
            XamSvg.SvgBitmapDrawable svg = null;

            MidaToMenuItem itemView = convertView as MidaToMenuItem;

            if(itemView != null)
            {
                // Each icon loads once per name. An unknown name falls back to the noicon
                // drawable, which is cached under the requested name so the failed lookup is not
                // repeated.
                if(!icons.TryGetValue(item.IconName, out svg))
                {
                    svg = XamSvg.SvgFactory.GetDrawable(context, item.IconName);

                    if (svg == null)
                    {
                        svg = XamSvg.SvgFactory.GetDrawable(context, "noicon");
                    }

                    if (!icons.ContainsKey(item.IconName))
                    {
                        icons.Add(item.IconName, svg);
                    }
                }

                itemView.ImageView.ImageDrawable = svg;
                itemView.Title = item.Name;
                itemView.NotificationCount = item.NotificationCount;
            }

            MidaToMenuBitmapItem itemViewBitmap = convertView as MidaToMenuBitmapItem;

            if (itemViewBitmap != null)
            {
                if (!icons.TryGetValue(item.IconName, out svg))
                {
                    svg = XamSvg.SvgFactory.GetDrawable(context, item.IconName);

                    if (svg == null)
                    {
                        svg = XamSvg.SvgFactory.GetDrawable(context, "noicon");
                    }

                    if (!icons.ContainsKey(item.IconName))
                    {
                        icons.Add(item.IconName, svg);
                    }
                }

                itemViewBitmap.ImageView.ImageDrawable = svg;

                if (item.ItemType == ItemType.User)
                {
                    if (item.IconBytes != null)
                    {
                        // The arrays are compared by reference: the same array is reused, while a
                        // new array with equal contents is decoded again.
                        if (item.IconBytes != userAvatarBytes)
                        {
                            userAvatarBytes = item.IconBytes;
                            userAvatar = BitmapFactory.DecodeByteArray(userAvatarBytes, 0, userAvatarBytes.Length);
                        }
                    }
                    else
                    {
                        // With no bytes, the cached avatar is cleared and the row shows no image.
                        userAvatarBytes = null;
                        userAvatar = null;
                    }

                    itemViewBitmap.SetBitmap(userAvatar);
                }
                else
                {
                    // This clears any avatar a recycled view kept from an earlier row.
                    itemViewBitmap.SetBitmap(null);
                }

                itemViewBitmap.Title = item.Name;
                itemViewBitmap.NotificationCount = item.NotificationCount;
            }

            return convertView;
        }

        private void SubscribeForCollectionChange()
        {
            var collection = objects as System.Collections.ObjectModel.ObservableCollection<Instance>;
            if (collection != null)
            {
                // Removing the handler before adding it keeps it attached at most once.
                collection.CollectionChanged -= OnMenuCollectionChanged;
                collection.CollectionChanged += OnMenuCollectionChanged;
            }
        }

        private void OnMenuCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // NotifyDataSetChanged is posted to the UI thread through the activity; with any other
            // kind of context, collection changes are not reported.
            if (context is Pages.MidaToActivityBase)
            {
                ((Pages.MidaToActivityBase)context).RunOnUiThread(() => { NotifyDataSetChanged(); });
            }
        }

        public override int GetItemViewType(int position)
        {
            // The values 1 and 0 are the two types declared by ViewTypeCount, and each must stay
            // below that count.
            return objects[position].ItemType == ItemType.User ? 1 : 0;
        }

        public override int ViewTypeCount
        {
            get { return 2; }
        }
    }
}
