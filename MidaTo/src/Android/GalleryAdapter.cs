/*
 * Shows a list of ImageMetaData as square grid cells and loads each image into its cell through
 * Glide. Cells are inflated once and then recycled through a holder kept in the view's Tag. For
 * images with Local or Offline status, Glide's cache is keyed by the file's last-modified time, so
 * a file rewritten at the same path loads again. Images with other statuses load by URL alone.
 * UpdateAll writes new items into the same list the adapter was built with and then redraws.
 */
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;
using Bumptech.Glide.Load;
using Bumptech.Glide.Request;
using Bumptech.Glide.Signature;
using Java.IO;
using MidaTo.Shared.Models;
using System;
using System.Collections.Generic;

namespace MidaTo.Android
{
    public class GalleryAdapter : BaseAdapter<ImageMetaData>
    {
        private LayoutInflater inflater;
        private Context context;

        /// <summary>
        /// This is the caller's list itself, not a copy, so changes made by UpdateAll are visible
        /// to the caller too.
        /// </summary>
        private IList<ImageMetaData> objects;

        public override ImageMetaData this[int index]
        {
            get { return objects[index]; }
        }

        public override int Count
        {
            get { return objects.Count; }
        }

        public ImageMetaData GetItem(int position)
        {
            return objects[position];
        }

        public GalleryAdapter(Context context, IList<ImageMetaData> source)
        {
            this.inflater = LayoutInflater.FromContext(context);
            this.context = context;
            this.objects = source;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            GalleryAdapterItemHolder holder = null;
            ImageMetaData image = objects[position];
            if (convertView == null)
            {
                View view = null;
                view = inflater.Inflate(Resource.Layout.galleryGridCell, null);

                holder = new GalleryAdapterItemHolder();

                holder.photo = view.FindViewById<MidaToSquaredImageView>(Resource.Id.photo);

                view.Tag = holder;

                convertView = view;
            }
            else
            {
                holder = (GalleryAdapterItemHolder)convertView.Tag;
            }

            if (image.Status == ImageStatus.Local || image.Status == ImageStatus.Offline)
            {
                var file = new File(image.Url);
                Bumptech.Glide.Glide
                              .With(context)
                              .Load(image.Url)
                              .Apply(RequestOptions.CenterCropTransform().SetSignature(new ObjectKey(file.LastModified().ToString())))
                              .Into(holder.photo);
            }
            else
            {
                Bumptech.Glide.Glide
                              .With(context)
                              .Load(image.Url)
                              .Apply(RequestOptions.CenterCropTransform())
                              .Into(holder.photo);
            }

            holder.position = position;

            return convertView;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Items are overwritten index by index and appended past the end, and items beyond the
        /// collection's length stay in place; with 5 held and 3 passed, the first 3 are replaced
        /// and the last 2 remain.
        /// </summary>
        public virtual void UpdateAll(IList<ImageMetaData> collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if ((objects.Count - 1) < i)
                {
                    objects.Add(collection[i]);
                }
                else
                {
                    objects[i] = collection[i];
                }
            }

            this.NotifyDataSetChanged();
        }

        public override int GetItemViewType(int position)
        {
            // ListView expects each view type to lie within 0 to ViewTypeCount - 1, so the
            // ImageStatus values cast here must stay within 0 to 3; a recycled convertView then
            // comes from a cell of the same status.
            return (int)objects[position].Status;
        }

        public override int ViewTypeCount
        {
            get { return 4; }
        }
    }

    /// <summary>
    /// The Java.Lang.Object base lets the holder live in a View's Tag.
    /// </summary>
    public class GalleryAdapterItemHolder : Java.Lang.Object
    {
        public int position;
        public MidaToSquaredImageView photo;
    }
}
