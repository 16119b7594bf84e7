/*
 * Lists the device's external media-store images as a grid of checkable cells for picking.
 * OpenConnection queries ID and MIME type ordered by date taken. It walks the cursor backwards so
 * the list runs newest first, and keeps only supported formats as ImageProxy entries holding
 * content URIs. GetView binds each cell with a Glide thumbnail and a checkbox whose CheckId is the
 * list index. The checked-change handler flips that entry's IsChecked and raises IsChecked, and
 * CheckCount reports how many entries are selected.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Database;
using global::Android.Graphics;
using global::Android.Net;
using global::Android.Provider;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using System;
using System.Collections.Generic;
using System.Linq;
using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;
using static global::Android.Provider.MediaStore;
namespace MidaTo.Android.Adapters.PickCaptureAdapters
{
    public class ImageAdapter : BaseAdapter
    {
        /// <summary>
        /// Receives the new checked state of whichever image was toggled; raised through the
        /// IsChecked event.
        /// </summary>
        public delegate void OnIsChecked(bool isChecked);

        /// <summary>
        /// Backing list for Count, GetItem and GetView, rebuilt on every OpenConnection call; only
        /// supported MIME types are added, so it can be shorter than the cursor's row count.
        /// </summary>
        public List<ImageProxy> images = new List<ImageProxy>();

        private Context context;

        private LayoutInflater mInflater;
        private string[] columns;
        private int count;
        public string[] arrPath;
        private int[] ids;
        private ICursor imagecursor;
        public bool[] thumbnailsselection;
        private string orderBy;
        /// <summary>
        /// Matched against the cursor's MIME type after lower-casing it, so "IMAGE/PNG" still
        /// matches "image/png".
        /// </summary>
        private readonly string[] supportedMimes = new string[] { "image/jpeg", "image/jpg", "image/bmp", "image/x-ms-bmp", "image/png" };

        public event OnIsChecked IsChecked;

        public ImageAdapter(Context context)
        {
            this.context = context;
            mInflater = (LayoutInflater)context.GetSystemService("layout_inflater");
            // The query runs during construction, so the list is filled before the first Count
            // call.
            OpenConnection();
        }

        /// <summary>
        /// Used when the runtime recreates the managed wrapper from a Java handle; no Context is
        /// passed in, so the current activity is taken from the resolver instead.
        /// </summary>
        protected ImageAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            context = Resolver.Resolve<ICurrentActivity>().Activity;
            mInflater = (LayoutInflater)context.GetSystemService("layout_inflater");
            OpenConnection();
        }

        public void OpenConnection()
        {
            columns = new string[] {MediaStore.Images.Media.InterfaceConsts.Id,
                    MediaStore.Images.Media.InterfaceConsts.MimeType };

            orderBy = MediaStore.Images.Media.InterfaceConsts.DateTaken;

            // The context is cast to Activity to reach its ContentResolver, so the adapter must be
            // built from an Activity. With no ordering keyword, DATE_TAKEN sorts ascending, oldest
            // first.
            imagecursor = (context as global::Android.App.Activity).ContentResolver.Query(Images.Media.ExternalContentUri,
                columns, null, null, orderBy);

            int image_column_index = imagecursor.GetColumnIndex(Images.Media.InterfaceConsts.Id);
            this.count = imagecursor.Count;
            this.arrPath = new string[this.count];

            this.images = new List<ImageProxy>();
            ids = new int[count];
            this.thumbnailsselection = new bool[this.count];
            // Walking from the last row to the first reverses the ascending order: rows taken on
            // days 1, 2 and 3 end up in the list as 3, 2, 1.
            for (int i = this.count - 1; i >= 0; i--)
            {
                imagecursor.MoveToPosition(i);
                int column_index = imagecursor.GetColumnIndex(Images.Media.InterfaceConsts.MimeType);
                var mimeType = imagecursor.GetString(column_index);
                if(supportedMimes.Contains(mimeType.ToLower()))
                {
                    int id = imagecursor.GetInt(image_column_index);
                    // ids is sized to the cursor and indexed by cursor row, not by position in
                    // images.
                    ids[i] = id;
                    // Produces the collection URI with the row ID appended (ID 42 gives ".../42");
                    // Glide loads this string directly in SetBitmap.
                    var uri = ContentUris.WithAppendedId(Images.Media.ExternalContentUri, id);
                    this.images.Add(new ImageProxy() { ArrPath = uri.ToString(), Id = id });
                }
            }
        }

        /// <summary>
        /// Number of entries currently selected; 0 when the list is null or empty.
        /// </summary>
        public int CheckCount
        {
            get
            {
                if (images == null || images.Count == 0)
                {
                    return 0;
                }

                return images.Count(x => x.IsChecked);
            }
        }

        public void CloseConnection()
        {

        }

        public override int Count
        {
            get { return images.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return images[position];
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the row ID, so IDs change whenever the list is rebuilt.
            return position;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public Controls.ImageCheckBox imgCheck;
            public int id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var view = convertView;

            if (view == null)
            {
                // Only a new view is inflated; a recycled one keeps its layout and is rebound
                // below.
                view = mInflater.Inflate(Resource.Layout.gallery_item, null);
            }

            MidaToSquaredImageView iv = view.FindViewById<MidaToSquaredImageView>(Resource.Id.ivImage);
            SetBitmap(iv, images[position].Id, images[position].ArrPath);
            var checkBox = view.FindViewById<Controls.ImageCheckBox>(Resource.Id.chkImage);
            // The handler is detached before Checked is set from the model, so rebinding a
            // recycled cell doesn't fire it and flip the stored state. It is attached again once
            // the cell matches its entry.
            checkBox.CheckedChange -= CheckBox_CheckedChange;
            checkBox.Focusable = false;
            checkBox.Checked = images[position].IsChecked;
            // Links the checkbox to this list index; the handlers use it to find which entry to
            // toggle.
            checkBox.CheckId = position;
            checkBox.Invalidate();
            checkBox.CheckedChange += CheckBox_CheckedChange;
            return view;
        }

        private void CheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var checkBox = sender as Controls.ImageCheckBox;
            var id = checkBox.CheckId;
            // The new value is the inverse of the stored state, not the event argument, and is
            // pushed back to the checkbox so view and model agree.
            var value = !images[id].IsChecked;
            images[id].IsChecked = value;
            checkBox.Checked = value;
            checkBox.Invalidate();
            if (IsChecked != null)
            {
                // Listeners get only the new state, not which image changed; CheckCount gives the
                // total.
                IsChecked(value);
            }
        }

        /// <summary>
        /// Same toggle as CheckBox_CheckedChange, keyed by the checkbox's CheckId.
        /// </summary>
        private void ChkImage_Click(object sender, EventArgs e)
        {
            var checkBox = sender as Controls.ImageCheckBox;
            var id = checkBox.CheckId;
            var value = !images[id].IsChecked;
            images[id].IsChecked = value;
            checkBox.Checked = value;
            checkBox.Invalidate();

            if (IsChecked != null)
            {
                IsChecked(value);
            }
        }

        private void SetBitmap(ImageView iv, int id, string path)
        {
            // Glide decodes the thumbnail at 200 by 200 pixels with a center crop, which keeps
            // grid memory small whatever the source size.
            Glide.With(context)
                  .Load(path)
                  .Apply(RequestOptions.CenterCropTransform().Override(200, 200))
                  .Into(iv);
        }

        /// <summary>
        /// Example: a 640 by 480 bitmap gives 480, the side of the largest square that fits inside
        /// it.
        /// </summary>
        public int GetSquareCropDimensionForBitmap(Bitmap bitmap)
        {
            //Use the smallest dimension of the image to crop to
            return System.Math.Min(bitmap.Width, bitmap.Height);
        }
    }
}
