/*
 * Shows a project name and an activity name on one line as "project, activity", and shortens one
 * or both with "..." when the pair is wider than the view. The Project and Activity setters store
 * the value and, once the view has a measured width, rebuild the text and redraw. OnMeasure
 * rebuilds the text on every measure pass. The text size is the starting size plus
 * FontScaleManager.Scale, and it is reapplied when FontScaleManager raises FontScaleChanged while
 * the view is attached. XML attributes can set a translated text and a named font, and can trim
 * the bottom padding.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Android;
using global::Android.Views;

namespace MidaTo.Android
{
	public class MidaToSpecialForRegistrationTextView : TextView
	{
		/// <summary>
		/// Unscaled text size read in Initialize. Font scale is always added to this base value and
		/// never to the current size, so repeated scale changes do not pile up.
		/// </summary>
		private float originalTextSize;

		/// <summary>
		/// Name of the project.
		/// </summary>
		private string project;
		public string Project  
		{
			get { return project; }

			set
			{
				project = value;

				// Before the first measure MeasuredWidth is 0 and there is no width to fit
				// against. OnMeasure builds the text later in that case.
				if (MeasuredWidth > 0)
				{
					UpdateText();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Name of the activity.
		/// </summary>
		private string activity;
		public string Activity  
		{
			get { return activity; }

			set
			{
				activity = value;

				if (MeasuredWidth > 0)
				{
					UpdateText();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Shares of the measured width that each part may use before it is picked for shortening,
		/// and they add up to 1. For example, a 500 px width gives 310 px to the project and 190 px
		/// to the activity.
		/// </summary>
		private const float PROJECT_MAX = 0.62f;
		private const float ACTIVITY_MAX = 0.38f;

		private Paint paint;

		public MidaToSpecialForRegistrationTextView(Context context) : base(context)
        {
			Initialize();
		}

		public MidaToSpecialForRegistrationTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
			Initialize();
		}

		public MidaToSpecialForRegistrationTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		public MidaToSpecialForRegistrationTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		/// <summary>
		/// Captures TextSize before any scale is applied. In the attribute constructors the base
		/// constructor has already applied the XML size, so that size becomes the base.
		/// </summary>
		protected void Initialize()
		{
            originalTextSize = TextSize;
			// Scale is added in pixels because the unit is Px. A base of 40 px with a Scale of 4
			// gives 44 px.
			SetTextSize(ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);

			// Text is measured with this paint; UpdateText copies the current typeface and size
			// into it.
			paint = new Paint();
			paint.SetTypeface(Typeface);
			paint.TextSize = TextSize;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			UpdateText();
		}

		/// <summary>
		/// When only one name is set, it is shown whole and is never shortened. Only when both are
		/// set does the joined text get measured against MeasuredWidth.
		/// </summary>
		private void UpdateText()
		{
			//В случаи если не определены имена проекта и деятельности
            if (string.IsNullOrEmpty(project) && string.IsNullOrEmpty(activity))
			{
				Text = string.Empty;
				return;
			}
        	
			//В случаи если определено только имя проекта
            if (!string.IsNullOrEmpty(project) && string.IsNullOrEmpty(activity))
			{
				Text = project;
				return;
			}
        	
			//В случаи если определено только имя секции
			if (string.IsNullOrEmpty(project) && !string.IsNullOrEmpty(activity))
    		{
				Text = activity;
				return;
			}

			// The paint is refreshed on every call because the typeface and size can change after
			// Initialize, through ParseAttributes or a font scale event.
			paint.SetTypeface(Typeface);
			paint.TextSize = TextSize;

			var text = string.Format("{0}, {1}", project, activity);
			var textWidth = paint.MeasureText(text);
			var measured = MeasuredWidth;
			
			//В случаи если ширина текста поместилась
    		if (textWidth <= measured)
   		 	{
				Text = text;
				return;
			}

			var projectWidth = paint.MeasureText(project);
			var activityWidth = paint.MeasureText(activity);
			var projectMax = measured * PROJECT_MAX;
			var activityMax = measured * ACTIVITY_MAX;

			// Both parts are over their share, so both lose one trailing character per pass and
			// each gets "...". For example, "Alpha"/"Beta" tries "Alpha..., Beta...", then
			// "Alph..., Bet...", and so on. The loop stops at the first candidate that fits or
			// when both parts are used up.
			if (projectWidth > projectMax && activityWidth > activityMax)
			{
				var projectTruncated = project;
				var activityTruncated = activity;

				do
				{
					text = string.Format("{0}..., {1}...", projectTruncated, activityTruncated);
					if (paint.MeasureText(text) <= measured)
					{
						break;
					}

					if (projectTruncated.Length > 0)
					{
						projectTruncated = projectTruncated.Remove(projectTruncated.Length - 1, 1);
					}

					if (activityTruncated.Length > 0)
					{
						activityTruncated = activityTruncated.Remove(activityTruncated.Length - 1, 1);
					}
				}
				while (projectTruncated.Length != 0 || activityTruncated.Length != 0);

				Text = text;
            }
			else if (projectWidth <= projectMax)
			{
				var activityTruncated = activity;

				do
				{
					text = string.Format("{0}, {1}...", project, activityTruncated);
					if (paint.MeasureText(text) <= measured)
					{
						break;
					}

					if (activityTruncated.Length > 0)
					{
						activityTruncated = activityTruncated.Remove(activityTruncated.Length - 1, 1);
					}
				}
				while (activityTruncated.Length != 0);

				Text = text;
            }
			else if (projectWidth > projectMax && activityWidth <= activityMax) 
			{
				var projectTruncated = project;

				do
				{
					text = string.Format("{0}..., {1}", projectTruncated, activity);
					if (paint.MeasureText(text) <= measured)
					{
						break;
					}

					if (projectTruncated.Length > 0)
					{
						projectTruncated = projectTruncated.Remove(projectTruncated.Length - 1, 1);
					}
				}
				while (projectTruncated.Length != 0);

				Text = text;
			}
		}

		/// <summary>
		/// The view only follows font scale changes when its size differs from 20 sp converted to
		/// pixels.
		/// </summary>
		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			if (TextSize != ValueConverterManager.SpToPx(20))
			{
				FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
			}
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();

			// FontScaleChanged is a static event, so its handler list holds this view. Removing
			// the handler on detach releases that reference.
			FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;
		}

		/// <summary>
		/// The localization key is translated and set as the text, and the font name is loaded
		/// through FontsManager. With bottom gravity, the bottom padding shrinks by a fifth of the
		/// text size. For example, a 40 px size and 20 px padding give 12 px.
		/// </summary>
		protected void ParseAttributes(IAttributeSet attrs)
		{
			using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
			{
				var localization = typedArray.GetString(LocalizationManager.LOCALIZATION);
				if (!string.IsNullOrEmpty(localization))
				{
					SetText(LocalizationManager.Translate(localization), BufferType.Normal);
				}
				typedArray.Recycle();
			}

			using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
			{
				var fontName = typedArray.GetString(FontsManager.FONT);
				if (!string.IsNullOrEmpty(fontName))
				{
					SetTypeface(FontsManager.LoadByName(fontName), TypefaceStyle.Normal);
				}
				typedArray.Recycle();
			}

			if (Gravity.HasFlag(GravityFlags.Bottom))
			{
				var paddingBottom = (int)Math.Round(PaddingBottom - (TextSize / 5));
				SetPadding(PaddingLeft, PaddingTop, PaddingRight, paddingBottom);
			}
		}

		protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
		{
			// Recomputes the size from the unscaled base with the new Scale.
			SetTextSize(ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
		}
	}
}
