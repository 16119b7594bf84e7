/*
 * Shows captured images in a RecyclerView as center-cropped thumbnails. OnCreateViewHolder
 * inflates a row, and its ViewHolder finds the thumbnail ImageView once; OnBindViewHolder then has
 * Glide load the item's Url into that view. The adapter keeps the list it was given, so ItemCount
 * follows that list's current size.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.OS;
using global::Android.Provider;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using Java.Lang;
using Java.Text;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Models;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android.Adapters.PickCaptureAdapters
{
    public class CameraCapturedAdapter : RecyclerView.Adapter
    {

        /// <summary>
        /// Holds the caller's list reference itself; the adapter only reads it, by index in
        /// OnBindViewHolder and by count in ItemCount.
        /// </summary>
        private IList<ImageMetaData> mDataset;
        private Context mContext;

        public CameraCapturedAdapter(Context context, List<ImageMetaData> myDataset)
        {
            mDataset = myDataset;
            mContext = context;
        }

        public override int ItemCount => mDataset.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder itemHolder, int position)
        {
            // OnCreateViewHolder creates only this ViewHolder type, so the cast gives the holder
            // with the looked-up thumbnail view.
            var viewHolder = itemHolder as ViewHolder;
            var imageProxy = mDataset[position];

            Glide.With(mContext).Load(imageProxy.Url)
                 .Apply(RequestOptions.CenterCropTransform())
                 .Into(viewHolder.imgView);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            ViewHolder vh = new ViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.camera_capture_list_item, parent, false));
            // The row view carries its holder in Tag, so code that has only the View can get back
            // to the holder.
            vh.ItemView.Tag = vh;
            return vh;
        }
    }

    public class ViewHolder : RecyclerView.ViewHolder
    {
        public ImageView imgView;

        public ViewHolder(View itemView) : base(itemView)
        {
            imgView = (ImageView)itemView.FindViewById(Resource.Id.imgThumbnail);
        }
    }

    public class ImageProxy : Java.Lang.Object
    {
        public bool IsChecked { get; set; }
        public string ArrPath { get; set; }
        public int Id { get; set; }
    }
}
