/*
 * Draws a translucent overlay with a clear rectangular window for signing, plus a dashed guide
 * line whose path is built but drawn only when drawPath is set. Each OnDraw sizes everything as
 * fractions of the current width and height. It also rebuilds the overlay bitmap and recycles the
 * previous one. Detaching from the window recycles the last bitmap.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;

namespace MidaTo.Android
{
    public class SignatureGuideLine : View
    {
        private Bitmap b;
        private Canvas c;
        private float strokeWidth;
        private const int STROKE_WIDTH = 3;

        private bool drawPath;

        private Paint linePaint = new Paint();
        private Paint bmpPaint = new Paint();
        private Path linePath = new Path();
        private RectF dirtyRect = new RectF();

        public SignatureGuideLine(Context context) : base(context)
        {
            Initialize();
        }

        public SignatureGuideLine(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SignatureGuideLine(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SignatureGuideLine(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            strokeWidth = ValueConverterManager.DpToPx(STROKE_WIDTH);
            linePaint.Color = Color.Black;
            linePaint.SetStyle(Paint.Style.Stroke);
            // The dash and the gap are each one stroke width long.
            linePaint.SetPathEffect(new DashPathEffect(new float[] { strokeWidth, strokeWidth }, 0));
            linePaint.StrokeWidth = strokeWidth;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            b?.Recycle();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnDraw(Canvas canvas)
        {
            canvas.DrawColor(Color.Transparent);
            var width = Width;
            var height = Height;
            // With a 1000 by 500 view, the window spans from (109, 109) to (891, 407), since 109.5
            // and 93.5 are truncated to 109 and 93.
            int lrBorderHorz = (int)(width * 0.109f);
            int lrBorderTop = (int)(height * 0.219f);
            int lrBorderBottom = (int)(height * 0.187f);

            if (!drawPath){
                linePath.Reset();
                // The guide line sits 39% of the height above the bottom, inset 15.9% of the width
                // on each side. For the same view that is y 305, running from x 159 to 841.
                int pathBottom = height - (int)(height * 0.39f);
                int lineHorzBorder = (int)(width * 0.159f);
                linePath.MoveTo(lineHorzBorder, pathBottom);
                linePath.LineTo(width - lineHorzBorder, pathBottom);
            }

            if (drawPath)
            {
                canvas.DrawPath(linePath, linePaint);
            }

            if (b != null)
            {
                b.Recycle();
            }

            // A new ARGB bitmap matching the current size is made on every draw, so a change of
            // size needs no extra handling.
            b = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            c = new Canvas(b);
            // Alpha 60 of 255 gives a light dark tint. The Clear transfer mode then erases the
            // rectangle to full transparency.
            c.DrawColor(Color.Argb(60, 0, 0, 0));
            Paint p = new Paint();
            p.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));

            c.DrawRect(
                    lrBorderHorz,
                    lrBorderTop,
                    width - lrBorderHorz,
                    height - lrBorderBottom,
                    p);
            // The helper canvas and paint are released at once, since they are created again on
            // the next draw.
            c.Dispose();
            p.Dispose();

            canvas.DrawBitmap(b, 0, 0, bmpPaint);
        }

        public void Clear()
        {
            // Clearing only requests a redraw, and the redraw rebuilds the overlay and line from
            // scratch.
            Invalidate();
        }
    }
}
