/*
 * Check box that draws its own checked look. When checked it covers the view with a translucent
 * dark fill, draws a yellow disc near the top-left corner, outlines the view in yellow, and draws
 * a dark check-mark polygon over the disc. OnMeasure makes the view square and sizes the disc from
 * the width. The Checked setter copies the state into isChecked and invalidates, which is how
 * OnDraw learns the state. Initialize builds the paints and two 300 ms animators, which
 * StartAnimate plays in opposite directions depending on Checked.
 */
using System;
using global::Android.Annotation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Animation;
using MidaTo.Shared;
using Math = System.Math;
namespace MidaTo.Android.Controls
{
	public class ImageCheckBox : CheckBox
	{
		public int CheckId
		{
			get => checkId;
			set => checkId = value;
		}
		public float Rotation
		{
			get => rotation;
			set => rotation = value;
		}

		public delegate void OnClick(object sender, EventArgs e);
		public event OnClick Click;


		/// <summary>
		/// OnDraw reads isChecked rather than base.Checked, so both are set before Invalidate asks
		/// for a redraw.
		/// </summary>
		public override bool Checked
		{
			get
			{
				return base.Checked;
			}
			set
			{
				base.Checked = value;
				this.isChecked = value;
				this.Invalidate();
			}
		}

		protected Justification CheckJustification
		{
			get
			{
				return this.checkJustification;
			}
			set
			{
				this.checkJustification = value;

				this.Invalidate();
			}
		}

		Paint pathPaint;
		Path path;
		Paint checkPaint;
		ObjectAnimator checkBackAnimator;
		Paint checkMarkPaint;
		Paint checkMarkPaintZero;
		ValueAnimator a;
		Rect srcRect;
		Rect destRect;
		Bitmap image;
		Matrix matrix;
		bool isChecked;
		Justification checkJustification;
		float density;
		private Context context;
		int actualWidth;
		int actualHeight;
		int checkSize;
		int checkSizeMax;
		int checkSizeMin;
		bool touching;
		int alpha;
		int dx;
		int dy;
		/// <summary>
		/// Stays true until Initialize finishes, so StartAnimate does nothing while the view is
		/// still being built.
		/// </summary>
		bool suppressAnimation = true;
		/// <summary>
		/// Smallest width in pixels that OnMeasure will report; it also seeds checkSize before the
		/// first measure.
		/// </summary>
		readonly int DefaultWidth = 10;
		private int checkId;
		private float rotation;
		private double delta;

		public ImageCheckBox(Context context) : base(context)
		{
			Initialize();
		}

		public ImageCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public ImageCheckBox(Context context, IAttributeSet attrs, int defStyleAttr): base(context, attrs, defStyleAttr)
		{
			Initialize();
		}

		public ImageCheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize();
		}

		protected ImageCheckBox(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		/// <summary>
		/// Every constructor calls this, including the JNI handle one.
		/// </summary>
		void Initialize()
		{			
			this.checkJustification = Justification.LeftTop;
			this.density = this.Resources.DisplayMetrics.Density;
			this.Focusable = true;
			this.FocusableInTouchMode = true;
			this.Clickable = true;
			this.checkSize = DefaultWidth;
			// These limits are in dp; OnMeasure multiplies them by density before clamping.
			this.checkSizeMax = 15;
			this.checkSizeMin = 5;


			checkPaint = new Paint() { Color = Color.Argb(128, 0, 0, 0) };

			checkMarkPaint = new Paint() { AntiAlias = true, Color = global::Android.Graphics.Color.Argb(255, 255, 220, 89) };
			checkMarkPaintZero = new Paint() { AntiAlias = true, Color = global::Android.Graphics.Color.Argb(255, 255, 220, 89) };
			pathPaint = new Paint() { AntiAlias = true, Color = global::Android.Graphics.Color.Argb(255, 75, 75, 75) };

			// Runs an int from 0 to 255 over 300 ms, and each frame is stored in alpha.
			a = new ValueAnimator();
			a.SetIntValues(0, 255);
			a.SetDuration(300);
			a.Update += A_Update;

			// Animates checkPaint's Color between the two given ARGB ints with ArgbEvaluator, and
			// every frame triggers a redraw.
			checkBackAnimator = ObjectAnimator.OfObject(checkPaint, "Color", new ArgbEvaluator(), 805306368, 0x00000000);
			checkBackAnimator.SetDuration(300);
			checkBackAnimator.Update += CheckBackAnimator_Update;

			this.path = new Path();
			suppressAnimation = false;
			this.matrix = new Matrix();
		}

		private void A_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
		{
			this.alpha = (int)e.Animation.AnimatedValue;
		}

		private void CheckBackAnimator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Only the sizes in the specs are used, and the height is forced equal to the width.
		/// Example: a width of 400 at density 2 gives 400x400; a quarter is 100, which is clamped
		/// to the 10 to 30 range, so checkSize is 30. A width of 8 becomes 10.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = MeasureSpec.GetSize(widthMeasureSpec);
			int height = MeasureSpec.GetSize(heightMeasureSpec);

			actualWidth = width < DefaultWidth ? DefaultWidth : width;
			actualHeight = actualWidth;

			int preferredCheckSize = (int)(Math.Min(actualHeight, actualWidth) * 0.25f);
			checkSize = (int)MathHelper.Clamp(preferredCheckSize, (checkSizeMin * density), (checkSizeMax * density));			
				
			destRect = new Rect()
			{
				Left = 0,
				Top = 0,
				Right = actualWidth,
				Bottom = actualHeight
			};

			SetMeasuredDimension(actualWidth, actualHeight);
		}

		/// <summary>
		/// When checked, the overlay color animator is reversed and the 0 to 255 ramp runs forward.
		/// When unchecked, the opposite happens.
		/// </summary>
		void StartAnimate()
		{
			if (suppressAnimation)
				return;
			
			if (this.Checked)
			{
				checkBackAnimator.Reverse();
				a.Start();
			}
			else
			{
				checkBackAnimator.Start();
				a.Reverse();
			}
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (isChecked)
			{
				canvas.DrawRect(0, 0, actualWidth * density, actualHeight * density, checkPaint);

				// The disc center sits 1.5 radii from the top and left edges. With checkSize 30
				// the center is (45,45) and the disc spans 15 to 75.
				var cc = checkSize * 1.5f;

				// Forces full opacity while keeping the paint's RGB.
				checkMarkPaint.Color = Color.Argb(255, checkMarkPaint.Color.R, checkMarkPaint.Color.G, checkMarkPaint.Color.B);
				canvas.DrawCircle(cc, cc, checkSize, checkMarkPaint);

				// The same paint fills the disc, so its style and stroke width are saved and
				// restored around the border stroke, keeping the next frame's disc filled.
				var savedStyle = checkMarkPaint.GetStyle();
				checkMarkPaint.SetStyle(global::Android.Graphics.Paint.Style.Stroke);
				var savedStrokeWidth = checkMarkPaint.StrokeWidth;
				checkMarkPaint.StrokeWidth = 2 * density;
				canvas.DrawRect(destRect, checkMarkPaint);
				checkMarkPaint.SetStyle(savedStyle);
				checkMarkPaint.StrokeWidth = savedStrokeWidth;

				DrawCheckMark(ref canvas, cc);
			}
		}

		/// <summary>
		/// Builds a four-point path around the disc center, scaled from three quarters of the
		/// radius. With checkSize 30, temp is 22.5 and the points are (cc-19.7, cc), (cc-4.2,
		/// cc+4.2), (cc+19.7, cc-19.7) and (cc-2.8, cc+19.7). pathPaint keeps Paint's default fill
		/// style, so the outlined polygon is filled.
		/// </summary>
		void DrawCheckMark(ref Canvas canvas, float cc)
		{
			var temp = checkSize * 0.75f;
			var x = cc - (temp * 0.875f);
			var y = cc;


			// The path object is reused on every draw, so the previous shape is cleared first.
			path.Reset();
			path.MoveTo(x, y);
			x = cc - (temp * 0.1875f);
			y = cc + (temp * 0.1875f);

			path.LineTo(x, y);
			x = cc + (temp * 0.875f);
			y = cc - (temp * 0.875f);

			path.LineTo(x, y);
			x = cc - (temp * 0.125f);
			y = cc + (temp * 0.875f);
			path.LineTo(x, y);
			pathPaint.Color = Color.Argb(255, pathPaint.Color.R, pathPaint.Color.G, pathPaint.Color.B);
			canvas.DrawPath(path, pathPaint);
		}
	}
}
