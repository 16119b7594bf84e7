/*
 * Binds a grid of gallery entries described by IMetaData, loading image thumbnails with Glide and
 * showing a fixed 360 drawable for every other type. A tap on a thumbnail sends the holder's
 * LayoutPosition to the adapter's OnClick. OnClick raises ItemClick from RecyclerAdapterBase with
 * the adapter as sender. A listener can then call GetItem to turn that position back into the
 * metadata entry.
 */
using global::Android.Content;
using global::Android.Views;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Signature;
using Java.IO;
using MidaTo.Shared.Models;
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android.Adapters.Recycler
{
    public class GalleryAdapterRecycleEx : RecyclerAdapterBase
    {
        private IList<IMetaData> sources;
        private Context context;

        public GalleryAdapterRecycleEx(Context context, IList<IMetaData> sources)
        {
            this.context = context;
            this.sources = sources;
        }

        void OnClick(int position)
        {
            OnItemClick(this, position);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as GalleryAdapterViewHolderEx;
            
            var imageInfo = sources[position];

            //Check if picture is 360 image
            if(imageInfo.MetaType == MetaDataType.Image)
            {
                var imageMetaData = imageInfo as ImageMetaData;
                if(imageMetaData == null)
                {
                    // An entry typed as Image that isn't an ImageMetaData is left unbound, so a
                    // recycled cell keeps its previous picture.
                    return;
                }
                // Local and offline images are files whose content can change under the same path.
                // Keying Glide's cache on the file's last-modified time makes an edited file load
                // fresh instead of from the cached copy.
                if (imageMetaData.Status == ImageStatus.Local || imageMetaData.Status == ImageStatus.Offline)
                {
                    var imgFile = new File(imageMetaData.Url);
                    Glide.With(context)
                        .Load(imageMetaData.Url)
                        .Apply(RequestOptions.CenterCropTransform().SetSignature(new ObjectKey(imgFile.LastModified().ToString())))
                        .Into(vh.photo);
                }
                else
                {
                    // Other statuses load the URL under Glide's default cache key.
                    Glide.With(context)
                        .Load(imageMetaData.Url)
                        .Apply(RequestOptions.CenterCropTransform())
                        .Into(vh.photo);
                }
            }
            else
            {
                // Every metadata type other than Image gets this same drawable.
                vh.photo.SetImageResource(Resource.Drawable.image_360);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing OnClick lets the holder report taps back to this adapter.
            var vh = new GalleryAdapterViewHolderEx(LayoutInflater.From(parent.Context).
                       Inflate(Resource.Layout.grid_item_image_gallery, null), OnClick);
            vh.ItemView.Tag = vh;
            return vh;
        }

        public override int ItemCount => sources.Count;

        public override IMetaData GetItem(int position)
        {
            return sources[position];
        }
    }

    public class GalleryAdapterViewHolderEx : RecyclerView.ViewHolder
    {
        public int position;
        public MidaToSquaredImageView photo;

        public GalleryAdapterViewHolderEx(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public GalleryAdapterViewHolderEx(global::Android.Views.View itemView, Action<int> clickListener) : base(itemView)
        {
            photo = itemView.FindViewById<MidaToSquaredImageView>(Resource.Id.ivImage);
            // LayoutPosition is read when the tap happens, so a recycled holder reports the row it
            // currently shows.
            photo.Click += (sender, args) => { clickListener(LayoutPosition); };
        }
    }

    public abstract class RecyclerAdapterBase : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;

        protected virtual void OnItemClick(object sender, int position)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call can't leave a null delegate to invoke.
            var handler = ItemClick;
            handler?.Invoke(sender, position);
        }

        public abstract IMetaData GetItem(int position);
    }
}
