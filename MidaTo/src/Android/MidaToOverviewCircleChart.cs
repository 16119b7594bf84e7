/*
 * Draws a ring chart split into work, absence and free segments, with the registered hour total
 * printed in its centre. Setting WorkValue or AbsenceValue derives the free share as MaxValue
 * minus the other two, and reformats the centre text through RegisteredHours. OnMeasure sizes the
 * view as a square from the measured width, sets the outer and inner rectangles and calls
 * UpdateSegments, which turns each value into an angle and rebuilds that segment's Path. OnDraw
 * only fills the prepared paths, so MaxValue has to be set before the values, and the paths are
 * current only after a measure pass or an explicit UpdateSegments call.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Util;
using global::Android.Views;

namespace MidaTo.Android
{
    public class MidaToOverviewCircleChart : View
    {
        /// <summary>
        /// The total that maps to a full 360-degree ring. CalculateAngle divides by it, and the
        /// value setters subtract from it.
        /// </summary>
        private float maxValue;
        private float registeredHours;

        private float radius;
        private string valueTitle;

        private Paint textPaint;
        private int textWidth;
        private int textHeight;
        private Paint circlePaint;
        private Path circlePath;
        /// <summary>
        /// Bounding box of the ring. innerCircle is the same box inset on every side by the paint's
        /// stroke width, so the ring is that many pixels thick.
        /// </summary>
        private RectF outterCircle;
        private RectF innerCircle;

        private int textPositionX;
        private int textPositionY;

        private Rect textRect;

        /// <summary>
        /// Segments are laid out in this order, each starting where the previous one ended.
        /// </summary>
        protected MidaToCircleChartSegment workHoursSegment;
        protected MidaToCircleChartSegment absenceHoursSegment;
        protected MidaToCircleChartSegment freeHoursSegment;

        public float MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                maxValue = value;
            }
        }

        public float WorkValue
        {
            get
            {
                return workHoursSegment.value;
            }
            set
            {
                workHoursSegment.value = value;
                // Free hours are derived, not set. With MaxValue 8, work 5 and absence 2, free is
                // 1 and RegisteredHours is 7. A sum above MaxValue makes free negative, and OnDraw
                // then skips that segment.
                freeHoursSegment.value = maxValue - workHoursSegment.value - absenceHoursSegment.value;
                RegisteredHours = workHoursSegment.value + absenceHoursSegment.value;
            }
        }

        public float AbsenceValue
        {
            get
            {
                return absenceHoursSegment.value;
            }
            set
            {
                absenceHoursSegment.value = value;
                // This is the same recomputation as in WorkValue, so whichever setter runs last
                // leaves all three values matching the current MaxValue.
                freeHoursSegment.value = maxValue - absenceHoursSegment.value - workHoursSegment.value;
                RegisteredHours = absenceHoursSegment.value + workHoursSegment.value;
            }
        }

        public float RegisteredHours
        {
            get
            {
                return registeredHours;
            }
            set
            {
                registeredHours = value;
                string formatValue = "";
                // A value between 0 and 1 needs an explicit leading zero, because "#.00" would
                // print 0.5 as ",50", while "0.00" gives "0,50".
                if (registeredHours > 0 && registeredHours < 1)
                {
                    formatValue = "0.00";
                }
                else if (registeredHours % 1 != 0)
                {
                    // Any other fractional value keeps two decimals, so 7.25 becomes "7,25". The
                    // test uses the unrounded value, so 7.001 still shows "7,00". Whole numbers
                    // keep the empty format and print without decimals, so 8 prints "8".
                    formatValue = "#.00";
                }

                // The text is remeasured here so that its centred position follows the new width.
                valueTitle = Math.Round(registeredHours, 2).ToString(formatValue, CultureManager.CultureNumberDecimalSeparatorComma);
                UpdateTextRect();
            }
        }

        public MidaToOverviewCircleChart(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToOverviewCircleChart(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToOverviewCircleChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToOverviewCircleChart(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        /// <summary>
        /// Creates the paints, both ring rectangles and one reusable Path per segment. Every
        /// constructor runs this before anything reads these fields.
        /// </summary>
        protected void Initialize()
        {
            textRect = new Rect();

            textPaint = new Paint();
            textPaint.Color = Color.Black;
            textPaint.TextSize = ValueConverterManager.SpToPx(20);
            textPaint.AntiAlias = true;

            circlePaint = new Paint();
            circlePaint.Dither = true;
            circlePaint.SetStyle(Paint.Style.Fill);
            circlePaint.StrokeJoin = Paint.Join.Round;
            circlePaint.StrokeCap = Paint.Cap.Round;
            circlePaint.AntiAlias = true;
            // With the Fill style this width is not drawn as a stroke. OnMeasure uses it as the
            // ring thickness by insetting innerCircle.
            circlePaint.StrokeWidth = ValueConverterManager.DpToPx(3);

            circlePath = new Path();
            outterCircle = new RectF();
            innerCircle = new RectF();

            // Work Hours
            workHoursSegment = new MidaToCircleChartSegment();
            workHoursSegment.color = Color.Rgb(255, 220, 136);
            workHoursSegment.path = new Path();

            // Absence Hours
            absenceHoursSegment = new MidaToCircleChartSegment();
            absenceHoursSegment.color = Color.Rgb(255, 200, 203);
            absenceHoursSegment.path = new Path();

            // Free Hours
            freeHoursSegment = new MidaToCircleChartSegment();
            freeHoursSegment.color = Color.Rgb(121, 120, 121);
            freeHoursSegment.path = new Path();
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (global::Android.Content.Res.TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToOverviewCircleChart))
            {
                textPaint.TextSize = a.GetDimension(Resource.Styleable.MidaToOverviewCircleChart_MidaToOverviewCircleChartTextSize, ValueConverterManager.SpToPx(20));
                // This fallback is white, while Initialize sets black, so charts created from XML
                // without the attribute get white text.
                textPaint.Color = a.GetColor(Resource.Styleable.MidaToOverviewCircleChart_MidaToOverviewCircleChartTextColor, Color.White);
                a.Recycle();
            }
        }

        /// <summary>
        /// Angles start at -90, which is the top of the circle on an Android canvas, and grow
        /// clockwise. Each segment is an outer arc going forward, an inner arc coming back over the
        /// same span, and a Close, which gives a filled ring sector. For example, a work angle of
        /// 144 spans -90 to 54, and absence then starts at 54. The paths are built from
        /// outterCircle and innerCircle, so calling this before OnMeasure has run uses empty
        /// rectangles.
        /// </summary>
        public void UpdateSegments()
        {
            // Work Hours

            workHoursSegment.angle = CalculateAngle(workHoursSegment.value);
            float currentAngle = -90;
            float workAngle = workHoursSegment.angle;
            Path path = workHoursSegment.path;
            path.Reset();
            // Path.ArcTo takes the sweep modulo 360, so a single full sweep would collapse. The
            // full ring is therefore built as two 180-degree halves starting from the top. The
            // absence and free paths are not rebuilt in this branch.
            if (workHoursSegment.angle >= 360)
            {
                currentAngle = -90;
                workAngle = 180;
                path.ArcTo(outterCircle, currentAngle, workAngle);
                // The negative sweep walks the inner arc back to the start angle. ArcTo joins it
                // to the end of the outer arc with a straight edge.
                path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                currentAngle += workAngle;
                path.ArcTo(outterCircle, currentAngle, workAngle);
                path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                path.Close();
                Invalidate();
            }
            else
            {
                path.ArcTo(outterCircle, currentAngle, workAngle);
                path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                path.Close();
                currentAngle += workAngle;

                // Absence Hours           
                absenceHoursSegment.angle = CalculateAngle(absenceHoursSegment.value);
                workAngle = absenceHoursSegment.angle;
                path = absenceHoursSegment.path;
                path.Reset();
                if (absenceHoursSegment.angle >= 360)
                {
                    currentAngle = -90;
                    workAngle = 180;
                    path.ArcTo(outterCircle, currentAngle, workAngle);
                    path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                    currentAngle += workAngle;
                    path.ArcTo(outterCircle, currentAngle, workAngle);
                    path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                    path.Close();
                    Invalidate();
                }
                else
                {
                    path.ArcTo(outterCircle, currentAngle, workAngle);
                    path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                    path.Close();
                    currentAngle += workAngle;

                    // Free Hours
                    freeHoursSegment.angle = CalculateAngle(freeHoursSegment.value);
                    path = freeHoursSegment.path;
                    path.Reset();
                    if (freeHoursSegment.angle >= 360)
                    {
                        currentAngle = -90;
                        workAngle = 180;
                        path.ArcTo(outterCircle, currentAngle, workAngle);
                        path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                        currentAngle += workAngle;
                        path.ArcTo(outterCircle, currentAngle, workAngle);
                        path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                        path.Close();
                        Invalidate();
                    }
                    else
                    {
                        // The free segment's own angle replaces the sweep left over from the
                        // absence segment.
                        workAngle = freeHoursSegment.angle;
                        path.ArcTo(outterCircle, currentAngle, workAngle);
                        path.ArcTo(innerCircle, currentAngle + workAngle, -workAngle);
                        path.Close();
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Width comes from MeasureText and height from the font ascent. The baseline sits at half
        /// the view height plus half of (ascent minus descent), which centres the glyphs
        /// vertically, and x centres the measured width. Because it reads MeasuredWidth and
        /// MeasuredHeight, the text is placed around the origin before the first measure pass.
        /// </summary>
        protected void UpdateTextRect()
        {
            if (!string.IsNullOrEmpty(valueTitle))
            {
                textPaint.GetTextBounds(valueTitle, 0, valueTitle.Length, textRect);
                textWidth = (int)Math.Ceiling(textPaint.MeasureText(valueTitle));
                textHeight = (int)Math.Abs(Math.Ceiling(textPaint.Ascent()));
                textPositionY = (int)Math.Ceiling(MeasuredHeight / 2f + (textHeight - textPaint.Descent()) / 2f);
                textPositionX = (int)Math.Ceiling(MeasuredWidth / 2f - textWidth / 2f);
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // A segment with a value of zero or below is never filled. The shared paint's colour
            // is switched before each fill.
            if (workHoursSegment.value > 0)
            {
                circlePaint.Color = workHoursSegment.color;
                canvas.DrawPath(workHoursSegment.path, circlePaint);
            }
            if (absenceHoursSegment.value > 0)
            {
                circlePaint.Color = absenceHoursSegment.color;
                canvas.DrawPath(absenceHoursSegment.path, circlePaint);
            }
            if (freeHoursSegment.value > 0)
            {
                circlePaint.Color = freeHoursSegment.color;
                canvas.DrawPath(freeHoursSegment.path, circlePaint);
            }

            if (!string.IsNullOrEmpty(valueTitle))
            {
                canvas.DrawText(valueTitle, textPositionX, textPositionY, textPaint);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            UpdateTextRect();

            var widthMode = View.MeasureSpec.GetMode(widthMeasureSpec);
            var widthSize = View.MeasureSpec.GetSize(widthMeasureSpec);
            var heightMode = View.MeasureSpec.GetMode(heightMeasureSpec);
            var heightSize = View.MeasureSpec.GetSize(heightMeasureSpec);

            // The radius and both desired sizes come from the width the base class measured, so
            // the chart asks for a square whatever height it was offered.
            radius = MeasuredWidth / 2f;

            int desiredWidth = MeasuredWidth;
            int desiredHeight = MeasuredWidth;

            int width;
            int height;

            //Measure Width
            if (widthMode == MeasureSpecMode.Exactly)
            {
                //Must be this size
                width = widthSize;
            }
            else if (widthMode == MeasureSpecMode.AtMost)
            {
                //Can't be bigger than...
                width = Math.Min(desiredWidth, widthSize);
            }
            else
            {
                //Be whatever you want
                width = desiredWidth;
            }

            //Measure Height
            if (heightMode == MeasureSpecMode.Exactly)
            {
                //Must be this size
                height = heightSize;
            }
            else if (heightMode == MeasureSpecMode.AtMost)
            {
                //Can't be bigger than...
                height = Math.Min(desiredHeight, heightSize);
            }
            else
            {
                //Be whatever you want
                height = desiredHeight;
            }

            outterCircle.Set(0, 0, radius * 2, radius * 2);
            float strokeWidth = circlePaint.StrokeWidth;
            innerCircle.Set(outterCircle.Left + strokeWidth, outterCircle.Top + strokeWidth, outterCircle.Right - strokeWidth, outterCircle.Bottom - strokeWidth);

            UpdateSegments();

            SetMeasuredDimension(width, height);

            // This second call is needed because only now do MeasuredWidth and MeasuredHeight hold
            // the final size used to centre the text.
            UpdateTextRect();
        }

        /// <summary>
        /// Maps a value to degrees as value / MaxValue * 360, rounded to a whole degree. With
        /// MaxValue 7.5 and value 3: 3 / 0.075 = 40, and 40 * 3.6 = 144.
        /// </summary>
        private float CalculateAngle(float value)
        {
            return (int)Math.Round(3.6f * (value / (maxValue / 100)));
        }
    }

    /// <summary>
    /// Holds the state of one ring segment: the value in the same units as MaxValue, the angle in
    /// degrees from CalculateAngle, the fill colour, and a Path that UpdateSegments resets and
    /// refills.
    /// </summary>
    public class MidaToCircleChartSegment
    {
        public float value;
        public Color color;
        public float angle;
        public Path path;
    }
}
