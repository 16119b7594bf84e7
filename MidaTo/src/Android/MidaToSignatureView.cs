using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using System;
using System.IO;
using System.Threading.Tasks;
using Path = global::Android.Graphics.Path;

namespace MidaTo.Android
{
    /// <summary>
    /// A view that can have a user draw on it to represent a signature.
    /// </summary>
    /// <remarks>
    /// This controller has a built-in method to convert the drawing to a bitmap.
    /// </remarks>
    public class MidaToSignatureView : View
    {
        public static float TextSize = 14.0f;

        private float textSize;

        private Paint textPaint = new Paint();

        private Paint signaturePaint = new Paint();

        /// The path drawn on the view
        private Path signaturePath = new Path();

        public bool HasSignature
        {
            get
            {
                return !signaturePath.IsEmpty;
            }
        }

        /// The size of the stroke
        private float strokeWidth;

        /// Half the stroke width
        private float halfStrokeWidth;

        /// The size of the stroke on the screen
        private const int STROKE_WIDTH = 3;

        /// The rectangle to be invalidated
        private RectF dirtyRect = new RectF();

        /// Previous X
        private float lastTouchX;

        /// Previous Y
        private float lastTouchY;

        /// The bitmap that will be drawn to be saved
        private Bitmap saveBitmap;

        private String label;

        private bool drawPath = false;

        private Path linePath = new Path();

        private Paint linePaint = new Paint();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The activity that contains the view</param>
        public MidaToSignatureView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// A required constructor.
        /// </summary>
        /// <param name="javaReference">javaReference</param>
        /// <param name="transfer">transfer</param>
        public MidaToSignatureView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The activity that contains the view</param>
        /// <param name="attrs">attrs</param>
        public MidaToSignatureView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">the context</param>
        /// <param name="attrs">attrs</param>
        /// <param name="defStyle">The style to apply</param>
        public MidaToSignatureView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// This method initializes the controller by setting the paint and stroke.
        /// </summary>
        protected void Initialize()
        {
            // The text size scales with display density; 14 at a density of 2 gives 28 px.
            textSize = this.Resources.DisplayMetrics.Density * TextSize;
            strokeWidth = ValueConverterManager.DpToPx(STROKE_WIDTH);
            halfStrokeWidth = strokeWidth / 2;

            textPaint.Color = Color.Black;
            textPaint.TextAlign = Paint.Align.Center;
            textPaint.TextSize = textSize;
            textPaint.AntiAlias = true;

            signaturePaint.AntiAlias = true;
            signaturePaint.Dither = true;
            signaturePaint.Color = Color.Black;
            signaturePaint.SetStyle(Paint.Style.Stroke);
            signaturePaint.StrokeJoin = Paint.Join.Round;
            signaturePaint.StrokeCap = Paint.Cap.Round;
            signaturePaint.StrokeWidth = strokeWidth;

            linePaint.Color = Color.Black;
            linePaint.SetStyle(Paint.Style.Stroke);
            // The dash and the gap are each one stroke width long.
            linePaint.SetPathEffect(new DashPathEffect(new float[] { strokeWidth, strokeWidth }, 0));
            linePaint.StrokeWidth = strokeWidth;
        }

        /// <summary>
        /// This is called when the user touches the view.
        /// </summary>
        /// <param name="e">e</param>
        /// <returns>returns true if the event was handled</returns>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var eventX = e.GetX();
            var eventY = e.GetY();
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // The 1 px line means a single tap still leaves a visible dot.
                    signaturePath.MoveTo(eventX, eventY);
                    // Workaround to ensure dot is visible, add 1px to the end point
                    signaturePath.LineTo(eventX + 1, eventY + 1);
                    lastTouchX = eventX;
                    lastTouchY = eventY;
                    return true;
                // Each segment ends at the midpoint between the last point and the new point, with
                // the last point as the control point, so successive curves join smoothly. The
                // final half segment before Up is not drawn.
                case MotionEventActions.Move:
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    var size = e.HistorySize;

                    // Quadratic Bezier Curve for better path transitions
                    var controlX = lastTouchX;
                    var controlY = lastTouchY;
                    var endX = (eventX + lastTouchX) / 2;
                    var endY = (eventY + lastTouchY) / 2;
                    signaturePath.QuadTo(controlX, controlY, endX, endY);
                    break;
                default:
                    Console.WriteLine("Ignored touch event: " + e.ToString());
                    return false;
            }

            Invalidate();
            lastTouchX = eventX;
            lastTouchY = eventY;
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            // First clear out the drawing area
            canvas.DrawColor(Color.White);

            // Draw the Path signaturePath
            var w = Width;
            var h = Height;
            // The guide sits 39% of the height above the bottom; for h=200 that gives y=122. The
            // margin is 15.9% of the width on each side.
            var heightThird = h - (int)((float)h * 0.39f);
            var margin = (int)((float)w * 0.159f);

            DrawGuide(canvas, heightThird, w, margin);

            if (!string.IsNullOrEmpty(label))
            {
                DrawLabel(canvas, heightThird, w);
            }


            canvas.DrawPath(signaturePath, signaturePaint);
        }

        /// <summary>
        /// Draw the horizontal guide.
        /// </summary>
        private void DrawGuide(Canvas canvas, int y, int w, int margin)
        {
            // The guide path is built once, from the size at the first draw, and is not rebuilt if
            // the view is later resized.
            if (!drawPath)
            {
                linePath.Reset();
                linePath.MoveTo(margin, y);
                linePath.LineTo(w - margin, y);
                drawPath = true;
            }

            if (drawPath)
            {
                canvas.DrawPath(linePath, linePaint);
            }
        }

        private void DrawLabel(Canvas canvas, int y, int w)
        {
            float textWidth = textPaint.MeasureText(label);
            // Text that is wider than the view is split at '-' and drawn one piece per line, each
            // line 1.4 text sizes below the previous one.
            if ((w / textWidth) > 1)
            {
                canvas.DrawText(this.label, w / 2, y + (int)(textSize * 1.4f), textPaint);
            }
            else
            {
                int singleBaselineSkip = (int)(textSize * 1.4f);
                int yAfter = y + singleBaselineSkip;

                var textStrings = this.label.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < textStrings.Length; i++)
                {
                    canvas.DrawText(textStrings[i], w / 2, yAfter, textPaint);
                    yAfter += singleBaselineSkip;
                }
            }
        }

        /// <summary>
        /// Erases the signature.
        /// </summary>
        public void Clear()
        {
            // Only the signature is cleared; the guide and the label stay.
            signaturePath.Reset();
            Invalidate();
        }

        private void ExpandDirtyRect(float historicalX, float historicalY)
        {
            if (historicalX < dirtyRect.Left)
            {
                dirtyRect.Left = historicalX;
            }
            else if (historicalX > dirtyRect.Right)
            {
                dirtyRect.Right = historicalX;
            }

            if (historicalY < dirtyRect.Top)
            {
                dirtyRect.Top = historicalY;
            }
            else if (historicalY > dirtyRect.Bottom)
            {
                dirtyRect.Bottom = historicalY;
            }
        }

        /// <summary>
        /// Resets the dirty region to span the last touch point and the given point.
        /// </summary>
        /// <param name="eventX">eventX</param>
        /// <param name="eventY">eventY</param>
        private void ResetDirtyRect(float eventX, float eventY)
        {
            // The lastTouchX and lastTouchY were set when the ACTION_DOWN
            // motion event occurred.
            dirtyRect.Left = Math.Min(lastTouchX, eventX);
            dirtyRect.Right = Math.Max(lastTouchX, eventX);
            dirtyRect.Top = Math.Min(lastTouchY, eventY);
            dirtyRect.Bottom = Math.Max(lastTouchY, eventY);
        }

        /// <summary>
        /// Converts the signature to a byte array and returns it.
        /// </summary>
        /// <returns>The byte array representation of the signature</returns>
        public byte[] SaveToBytes()
        {
            byte[] bytes = null;
            if (saveBitmap == null)
            {
                // The bitmap is created once from the measured size and reused, so it keeps that
                // size if the view changes size later.
                saveBitmap = Bitmap.CreateBitmap(MeasuredWidth, MeasuredHeight, Bitmap.Config.Rgb565);
            }
            Canvas canvas = new Canvas(saveBitmap);
            try
            {
                using (var stream = new MemoryStream())
                {
                    Draw(canvas);

                    // For PNG the quality value of 90 has no effect, since PNG is lossless.
                    saveBitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                    bytes = stream.ToArray();
                    stream.Flush();
                    stream.Close();
                }
            }
            catch
            {
                // Do nothing...
            }

            return bytes;
        }

        /// <summary>
        /// Uses the drawing cache; the cached bitmap is not kept in saveBitmap afterwards, so a
        /// later SaveToBytes creates its own bitmap.
        /// </summary>
        public async Task<string> Save()
        {
            this.DrawingCacheEnabled = true;
            this.saveBitmap = this.DrawingCache;

            var url = await FileManager.SavePictureAsync(this.saveBitmap, FileManager.PictureType.Signature);

            this.DrawingCacheEnabled = false;
            this.saveBitmap = null;

            return url;
        }

        public string DrawableLabel
        {
            get
            {
                return label;
            }
            set
            {
                this.label = value;
            }
        }
    }
}
