/*
 * Provides the shared frame for V2 dynamic form fields: a vertical layout with a title row, an
 * info icon, a photo button with a count badge, and a content area that subclasses fill. Every
 * constructor runs Initialize, which inflates the common layout, looks up its views and then calls
 * the virtual InitializeContainer. That override runs before the subclass constructor body, so
 * subclasses create their own views there and bind their model afterwards through SetModel.
 * SetModel pushes id, label, info and images through the property setters. The Pictures setter
 * rebuilds the gallery adapter that OnPhotosPressed later opens, and DisableContent decides
 * whether that gallery gets edit callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using global::Android.Content;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Text.Style;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using XamSvg;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
	public abstract class FormControlBaseView : LinearLayout, IValidationField
	{
		#region Fields

		protected MidaToTextView titleTextView;
		protected MidaToFrameLayout topSection;
		SvgImageView infoSection;
		protected FrameLayout photosSection;
		MidaToTextView badgeTextView;
		FrameLayout badgeSection;

		protected MidaToLinearLayout containerSection;

		string infoMessage;
		string infoImage;
        /// <summary>
        /// Shared with subclasses so DisableContent overrides can check the picture count; stays
        /// null until Pictures is assigned.
        /// </summary>
        protected IList<ImageMetaData> pictures;

		/// <summary>
		/// Rebuilt on every Pictures assignment, so the gallery opened later always shows the
		/// latest list.
		/// </summary>
		MidaTo.Android.Adapters.Recycler.GalleryAdapterRecycle adapter;
		/// <summary>
		/// Kept by SetModel; the Title setter reads it to decide whether to add the required-field
		/// asterisk.
		/// </summary>
		MidaTo.Shared.Models.Forms.ControlsV2.FormControlBase model;

		#endregion

		// Properties

		public int FieldId { get; set; }

		/// <summary>
		/// This and the other gallery callbacks below are handed to the gallery page only while
		/// content is enabled; a disabled field passes nulls instead.
		/// </summary>
		public Action<ImageMetaData> AddImageCallback { get; set; }

		public Action<int> DeleteImageCallback { get; set; }

		public BackwardCallback BackwardCallback { get; set; }

		public Action ResultCallback { get; set; }

		public Func<Task<BaseResult>> TryCancelCallback { get; set; }

		public Func<Task<BaseResult>> ForceCancelCallback { get; set; }



		public string Title
		{
			set
			{
				// A required field on a form that is not yet submitted gets a leading asterisk
				// coloured red; e.g. "Name" becomes "*Name" with only index 0 to 1 red, and
				// ExclusiveExclusive keeps text added at either edge from taking the colour.
				if (model != null && model.Required && !model.IsParentSubmitted)
				{
					var text = new SpannableString("*" + value);
					text.SetSpan(new ForegroundColorSpan(new Color(255, 0, 0)), 0, 1, SpanTypes.ExclusiveExclusive);
					titleTextView.SetText(text, TextView.BufferType.Spannable);
					return;
				}

				titleTextView.Text = value;
			}
		}

		public string InfoMessage
		{
			get { return infoMessage; }
			set
			{
				infoMessage = value;

				// The icon depends on both values, so each setter re-checks both: it stays visible
				// while either the message or the image URL is non-empty.
				if (!string.IsNullOrEmpty(infoMessage) || !string.IsNullOrEmpty(infoImage))
				{
					infoSection.Visibility = ViewStates.Visible;
				}
				else
				{
					infoSection.Visibility = ViewStates.Gone;
				}
			}
		}

		public string InfoImage
		{
			get { return infoImage; }
			set
			{
				infoImage = value;

				if (!string.IsNullOrEmpty(infoMessage) || !string.IsNullOrEmpty(infoImage))
				{
					infoSection.Visibility = ViewStates.Visible;
				}
				else
				{
					infoSection.Visibility = ViewStates.Gone;
				}
			}
		}

        public IList<ImageMetaData> Pictures
		{
            get { return pictures; }
			set
			{
				pictures = value;

				// Reads Count directly, so the assigned list must not be null.
				if (pictures.Count == 0)
				{
					badgeSection.Visibility = ViewStates.Gone;
					// Only a disabled field hides the photo button when there are no pictures; an
					// editable one keeps it so pictures can still be added.
					if (DisableContent)
					{
						photosSection.Visibility = ViewStates.Gone;
					}
				}
				else
				{
					badgeSection.Visibility = ViewStates.Visible;
					// The badge is capped at two characters: 3 pictures show "3", 12 show "9+".
					badgeTextView.Text = pictures.Count > 9 ? "9+" : pictures.Count.ToString();

					if (DisableContent)
					{
						photosSection.Visibility = ViewStates.Visible;
					}
				}

				adapter = new MidaTo.Android.Adapters.Recycler.GalleryAdapterRecycle(Context, pictures);
			}
		}

		// Events

		public event EventHandler InfoPressed;

		public event EventHandler PicturesPressed;

		// Getters / Setters

		public virtual bool DisableContent
		{
			// The disabled state lives in the content section's Enabled flag, stored inverted.
			get { return !containerSection.Enabled; }
			set
			{
				containerSection.Enabled = !value;

				// Only disabling adjusts the photo button, showing it just when there is something
				// to look at; enabling leaves its visibility unchanged.
				if (value)
				{
					if (pictures != null && pictures.Count > 0)
					{
						photosSection.Visibility = ViewStates.Visible;
					}
					else
					{
						photosSection.Visibility = ViewStates.Gone;
					}
				}
			}
		}

		// Life cycle methods

		#region Life Cycle

		public FormControlBaseView(Context context) : base(context)
		{
			Initialize();
		}

		public FormControlBaseView(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public FormControlBaseView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public FormControlBaseView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		protected void Initialize()
		{
			base.SetBackgroundResource(Resource.Color.LightGrayBorder_DarkGray_50p);

			Orientation = global::Android.Widget.Orientation.Vertical;
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

			// Keeps an empty field at least 57 dp tall.
			SetMinimumHeight(ValueConverterManager.DpToPx(57));

			// Initialize layout

			LayoutInflater.FromContext(Context).Inflate(Resource.Layout.AiFormControl, this);

			// These ids belong to the AiFormControl layout inflated just above, so the lookups
			// must follow the inflate.
			topSection = FindViewById<MidaToFrameLayout>(Resource.Id.section);
			titleTextView = FindViewById<MidaToTextView>(Resource.Id.title);
			infoSection = FindViewById<SvgImageView>(Resource.Id.infoImage);
			photosSection = FindViewById<FrameLayout>(Resource.Id.photosSection);
			badgeTextView = FindViewById<MidaToTextView>(Resource.Id.badgeTextView);
			badgeSection = FindViewById<FrameLayout>(Resource.Id.badgeSection);

			containerSection = FindViewById<MidaToLinearLayout>(Resource.Id.contentSection);

			FindViewById<ImageView>(Resource.Id.photosImage).Click += PhotosImageSection_Click;
			infoSection.Click += InfoSection_Click;

            // Virtual call from the constructor: a subclass override runs here, before the
            // subclass constructor body, so it must not rely on state that body sets later.
            InitializeContainer(0);
		}

		protected virtual void InitializeContainer(int id)
		{
            // An id of 0 means no extra layout; subclasses pass their own layout id through this
            // base method.
            if (id != 0)
            {
                LayoutInflater.FromContext(Context).Inflate(id, containerSection);
            }
		}

		#endregion

		#region SectionClicked

		void InfoSection_Click(object sender, EventArgs e)
		{
			OnInfoPressed();
		}

		void PhotosImageSection_Click(object sender, EventArgs e)
		{
			OnPhotosPressed();
		}

		#endregion

		#region EventCallbacks

		protected virtual void OnInfoPressed()
		{
			// Handlers run first, then the info popup is shown regardless of whether anyone
			// handled the event.
			InfoPressed?.Invoke(this, System.EventArgs.Empty);

			new InfoPopup(Context) { Message = infoMessage, ImageUrl = infoImage }.Show();
		}

		protected virtual void OnPhotosPressed()
		{
			PicturesPressed?.Invoke(this, System.EventArgs.Empty);

			// An editable field opens the gallery with all add, delete, result and cancel
			// callbacks; a disabled one passes nulls, giving a view-only gallery over the same
			// adapter.
			if (!DisableContent)
			{
				NavigationManager.ForwardToGalleryPageWRecycler(this.adapter, AddImageCallback, DeleteImageCallback, ResultCallback, TryCancelCallback, ForceCancelCallback);
			}
			else
			{
				NavigationManager.ForwardToGalleryPageWRecycler(this.adapter, null, null, null, null, null);
			}
		}

        #endregion

        // Event overrides

        #region Events

        public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// disable dragging
			return !Enabled ? true : base.OnInterceptTouchEvent(ev);
		}

		#endregion

		// Custom methods

		protected void HideIcons()
		{
			this.infoSection.Visibility = ViewStates.Gone;
			this.photosSection.Visibility = ViewStates.Gone;
		}

		protected void HideTopSection()
		{
			this.topSection.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// The model must not be null because its Id is read first. InfoMessage and InfoImage each
		/// recompute the info icon, and Pictures requires model.Images to be non-null since its
		/// setter reads Count.
		/// </summary>
		public virtual void SetModel(MidaTo.Shared.Models.Forms.ControlsV2.FormControlBase model)
		{
			this.model = model;
			FieldId = model.Id;
			InfoMessage = model.Information;
			InfoImage = model.InformationImageUrl;
			Pictures = model.Images;
			InfoMessage = model.Information;

			if (model != null && model.Required && !model.IsParentSubmitted)
			{
				var text = new SpannableString("*" + model.Label);
				text.SetSpan(new ForegroundColorSpan(new Color(255, 0, 0)), 0, 1, SpanTypes.ExclusiveExclusive);
				titleTextView.SetText(text, TextView.BufferType.Spannable);
			}
			else
			{
				titleTextView.Text = model.Label;
			}

			// A submitted form whose field has no label, no information and no images collapses
			// the whole top row and keeps only a 6 dp top padding.
			if (model.IsParentSubmitted && string.IsNullOrEmpty(titleTextView.Text) && string.IsNullOrEmpty(model.Information))
			{
				if (model.Images == null || model.Images.Count == 0)
				{
					// Hide section
					HideTopSection();

					// Minimize top padding
					SetPadding(0, ValueConverterManager.DpToPx(6), 0, 0);
				}
			}
		}

		#region Alarm

		/// <summary>
		/// Always passes true to the top section, whatever value is given for show.
		/// </summary>
		public void Alarm(bool show = true)
		{
			topSection.Alarm(true);
		}

		#endregion
	}
}
