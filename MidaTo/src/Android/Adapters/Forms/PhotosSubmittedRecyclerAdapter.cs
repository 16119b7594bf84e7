/*
 * Lists photo buckets in an EndlessRecyclerAdapter; each default-type row shows project, optional
 * subproject, date, author, comment and the picture. Pictures are loaded through the Glide
 * RequestManager passed in, center-cropped into the holder's ImageView, with this adapter as
 * request listener. A holder raises two separate callbacks, one for a tap on the row and one for a
 * tap on the photo. Each reaches OnItemClicked or OnPhotoClicked with the holder's adapter
 * position.
 */
using System;
using System.Collections.Generic;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Projects;
using MidaTo.Android.Adapters.Recycler;

namespace MidaTo.Android.Adapters.Forms
{
	public class PhotosSubmittedRecyclerAdapter : EndlessRecyclerAdapter<PhotoBucket, RecyclerView.ViewHolder>, IRequestListener
	{
		/// <summary>
		/// Supplied by the caller and used for every picture load.
		/// </summary>
		private readonly RequestManager _requestManager;

		public event Action<int> OnItemClicked;

		public PhotosSubmittedRecyclerAdapter(RequestManager requestManager, IList<PhotoBucket> photos)
		{
			_requestManager = requestManager;
			DataSource = photos;
		}

		/// <summary>
		/// Raised when the picture itself, not the rest of the row, is tapped.
		/// </summary>
		public event Action<int> OnPhotoClicked;

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			if (viewType == DefaultViewType)
			{
				var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_item_submitted_photos, parent, false);
				// Hands the holder both relays, so row and photo taps reach different events.
				return new SubmittedPhotosViewHolder(view, Item_Click_Internal, Photo_Click_Internal);
			}
			else
			{
				return base.OnCreateViewHolder(parent, viewType);
			}
		}

		void Item_Click_Internal(int position)
        {
			OnItemClicked?.Invoke(position);
        }

		private void Photo_Click_Internal(int position) =>
            OnPhotoClicked?.Invoke(position);

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			if (GetItemViewType(position) == DefaultViewType)
			{
				var pb = DataSource[position];

				var viewHolder = holder as SubmittedPhotosViewHolder;

				viewHolder.TxtProjectDescription.Text = pb.Project.Name;
				// The subproject caption follows the SubProject rule alone. The value is then
				// narrowed, so the name shows only for Project-type projects that have a
				// subproject. With the rule on and another project type, the caption is visible
				// and the name is hidden.
				var useSubpro = RegistrationRules.Instance.SubProject;
				if (useSubpro)
				{
					// Show subpro
					viewHolder.TxtSubProjectCaption.Visibility = ViewStates.Visible;
					useSubpro &= pb.Project.ProjectType == Shared.Models.ProjectBaseType.Project && pb.SubProject != null;
					if (useSubpro)
					{
						viewHolder.TxtSubProjectDescription.Text = pb.SubProject.Name;
						viewHolder.TxtSubProjectDescription.Visibility = ViewStates.Visible;
					}
					else
						viewHolder.TxtSubProjectDescription.Visibility = ViewStates.Gone;
				}
				else
				{
					// Don't show subpro
					viewHolder.TxtSubProjectDescription.Text = "";
					// With the rule off, both caption and name are hidden and the text is cleared,
					// so a recycled holder shows nothing stale.
					viewHolder.TxtSubProjectDescription.Visibility = viewHolder.TxtSubProjectCaption.Visibility = ViewStates.Gone;
				}

				viewHolder.TxtDateDescription.Text = TimeHelper.DisplayDateFormat(pb.Date);
				viewHolder.TxtByDescription.Text = pb.ByUser.Name;
				// Glide's Into replaces any earlier load aimed at the same ImageView, so a
				// recycled holder does not keep the previous row's picture.
				viewHolder.TxtCommentDescription.Text = pb.Comment;

				// Handling glide
				_requestManager.Load(pb.Picture.Url)
						.Apply(RequestOptions.CenterCropTransform())
						.Listener(this)
						.Into(viewHolder.PhotoContainer);
			}

			// Called after the row is filled, for default and other view types alike.
			base.OnBindViewHolder(holder, position);
		}

		public bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource)
		{
			// Returning false lets Glide continue its usual failure handling on the target.
			return false;
		}

		public bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, Bumptech.Glide.Load.DataSource dataSource, bool isFirstResource)
		{
			// Returning false lets Glide place the loaded image into the ImageView itself.
			return false;
		}

		/// <summary>
		/// Looks up every caption, value, the image and the progress view once, when the holder is
		/// created.
		/// </summary>
		internal class SubmittedPhotosViewHolder : RecyclerView.ViewHolder
		{
			public readonly MidaToTextView TxtProjectCaption;
			public readonly MidaToTextView TxtProjectDescription;

			public readonly MidaToTextView TxtSubProjectCaption;
			public readonly MidaToTextView TxtSubProjectDescription;

			public readonly MidaToTextView TxtDateCaption;
			public readonly MidaToTextView TxtDateDescription;

			public readonly MidaToTextView TxtByCaption;
			public readonly MidaToTextView TxtByDescription;

			public readonly MidaToTextView TxtCommentCaption;
			public readonly MidaToTextView TxtCommentDescription;

			public readonly ImageView PhotoContainer;
			public readonly SDProgressView ViewPhotoProgressBar;

			public SubmittedPhotosViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public SubmittedPhotosViewHolder(View itemView, Action<int> onClick, Action<int> onPhotoClick) : base(itemView)
			{
				this.TxtProjectCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.txtProjectCaption);
				this.TxtProjectDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.txtProjectDescription);

				this.TxtSubProjectCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.txtSubProjectCaption);
				this.TxtSubProjectDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.txtSubProjectDescription);

				this.TxtDateCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.txtDateCaption);
				this.TxtDateDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.txtDateDescription);

				this.TxtByCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.txtSubmittedBy);
				this.TxtByDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.txtSubmittedByDescription);

				this.TxtCommentCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.txtCommentCaption);
				this.TxtCommentDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.txtCommentDescription);

				this.PhotoContainer = itemView.FindViewById<ImageView>(Resource.Id.captured_img);
				this.ViewPhotoProgressBar = itemView.FindViewById<SDProgressView>(Resource.Id.sdProgressPhotos);
				// Hidden at creation; nothing in this adapter shows it again.
				this.ViewPhotoProgressBar.Visibility = global::Android.Views.ViewStates.Gone;

				// Captions are fixed translated labels followed by a colon, so they are set once
				// here rather than on every bind.
				this.TxtProjectCaption.Text = LocalizationManager.Translate("Project") + ":";
				this.TxtSubProjectCaption.Text = LocalizationManager.Translate("Subpro") + ":";
				this.TxtDateCaption.Text = LocalizationManager.Translate("Date") + ":";
				this.TxtByCaption.Text = LocalizationManager.Translate("By") + ":";
				this.TxtCommentCaption.Text = LocalizationManager.Translate("Comment") + ":";

				itemView.Click += (sender, args) => onClick(this.AdapterPosition);
				// The ImageView gets its own click handler, so a tap on the photo is handled there
				// and raises OnPhotoClicked instead of the row click.
				this.PhotoContainer.Click += (sender, args) => onPhotoClick(this.AdapterPosition);
			}
		}
	}
}
