/*
 * Shows a list of ImageMetaData as a grid of photos. OnCreateViewHolder inflates a cell and gives
 * its holder the adapter's OnClick. A tap on the photo passes the holder's current layout position
 * to OnClick, which raises the base ItemClick event, and a listener can then call GetItem with
 * that position to get the item. OnBindViewHolder loads each item's Url into the holder's photo
 * with Glide, center-cropped. ItemCount and GetItem read the list the caller passed in, so both
 * follow later changes to that list.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Signature;
using Java.IO;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Adapters.Recycler
{
    /// <summary>
    /// Grid adapter for image items only, with the same loading rules as GalleryAdapterRecycleEx.
    /// </summary>
    public class GalleryAdapterRecycle : RecyclerAdapterBase
    {
        private IList<ImageMetaData> sources;

        private Context context;

        public GalleryAdapterRecycle(Context context, IList<ImageMetaData> sources)
        {
            this.context = context;
            this.sources = sources;
        }

        /// <summary>
        /// Sends the tapped position on to ItemClick with this adapter as the sender.
        /// </summary>
        void OnClick(int position)
        {
            OnItemClick(this, position);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast finds the photo view because OnCreateViewHolder creates only
            // GalleryAdapterViewHolder instances.
            var vh = holder as GalleryAdapterViewHolder;
            
            var imageInfo = sources[position];
            // Local (New/Offline) files are keyed by last-modified time, so an edited file at an
            // unchanged path is not served stale from the cache.
            if (imageInfo.Status == ImageStatus.Local || imageInfo.Status == ImageStatus.Offline)
            {
                var imgFile = new File(imageInfo.Url);
                Glide.With(context)
                    .Load(imageInfo.Url)
                    .Apply(RequestOptions.CenterCropTransform().SetSignature(new ObjectKey(imgFile.LastModified().ToString())))
                    .Into(vh.photo);
            }
            else
            {
                // Remote images are cached by URL only.
                Glide.With(context)
                    .Load(imageInfo.Url)
                    .Apply(RequestOptions.CenterCropTransform())
                    .Into(vh.photo);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // OnClick is handed to the holder here, which wires each cell's taps to ItemClick.
            var vh = new GalleryAdapterViewHolder(LayoutInflater.From(parent.Context).
                       Inflate(Resource.Layout.grid_item_image_gallery, null), OnClick);
            // The view's Tag points back to its holder, so code that has only the view can reach
            // the holder.
            vh.ItemView.Tag = vh;
            return vh;
        }

        public override int ItemCount => sources.Count;

        /// <summary>
        /// Maps a position from ItemClick back to the item at the same index in sources.
        /// </summary>
        public override IMetaData GetItem(int position)
        {
            return sources[position];
        }
    }

    public class GalleryAdapterViewHolder : RecyclerView.ViewHolder
    {
        public int position;
        public MidaToSquaredImageView photo;

        public GalleryAdapterViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public GalleryAdapterViewHolder(global::Android.Views.View itemView, Action<int> clickListener) : base(itemView)
        {
            photo = itemView.FindViewById<MidaToSquaredImageView>(Resource.Id.ivImage);

            // The position comes from LayoutPosition when the tap happens, not from the bind.
            photo.Click += (sender, args) => { clickListener(LayoutPosition); };
        }
    }
}
