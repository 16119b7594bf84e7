/*
 * Image view that, until it is marked completed, draws a translucent dark fill and a grey diagonal
 * cross over its whole area. The cross path is rebuilt whenever the size changes and is drawn in
 * OnDraw, and setting IsCompleted forces a redraw.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using MidaTo.Android;
using System;

namespace MidaTo.Android
{
    public class MidaToImageView : ImageView
    {
        private bool isCompleted;
        private Path crossPath;
        private Paint crossPaint;

        /// <summary>
        /// Stroke width in dp, converted to pixels when the paint is created.
        /// </summary>
        private const int CROSS_STROKE_WIDTH = 1;
        

        public MidaToImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MidaToImageView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        private void Initialize()
        {
            this.crossPath = new Path();

            this.crossPaint = new Paint();
            this.crossPaint.AntiAlias = true;
            this.crossPaint.Color = Color.Rgb(151, 151, 151);
            this.crossPaint.SetStyle(Paint.Style.Stroke);
            this.crossPaint.StrokeWidth = ValueConverterManager.DpToPx(CROSS_STROKE_WIDTH);
        }

		public bool IsCompleted
		{
			get { return isCompleted; }
			set {
				isCompleted = value;
				Invalidate();
			}
		}

        /// <summary>
        /// Two diagonals span the view corner to corner; for a 100×50 view they run from (0,0) to
        /// (100,50) and from (100,0) to (0,50).
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            this.crossPath.Reset();

            this.crossPath.MoveTo(0, 0);
            this.crossPath.LineTo(w, h);

            this.crossPath.MoveTo(w, 0);
            this.crossPath.LineTo(0, h);
        }

        protected override void OnDraw(Canvas canvas)
        {
			// The dim fill goes down first, so the image is drawn over it and the cross is drawn
			// last, on top of both.
			if (!this.isCompleted)
				canvas.DrawColor(Color.Argb(90, 0, 0, 0));

            // Exceptions from the base drawing are swallowed, so the cross is still drawn.
            try
            {
                base.OnDraw(canvas);
            }
            catch (Exception) { }

			if (!this.isCompleted)
			{
				canvas.DrawPath(this.crossPath, this.crossPaint);
			}
        }
    }
}
