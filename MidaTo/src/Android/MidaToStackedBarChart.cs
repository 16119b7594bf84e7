/*
 * Draws a stacked bar chart on an Android view from one or more series of labelled values. Each
 * MidaToChartValueSerie holds its ChartValue points, colors, stroke width and a y range that it
 * keeps current as points change. On every draw the chart sums the visible series index by index
 * into a hidden stacked serie and takes the y range and grid steps from it. It then paints grid,
 * bars, value labels, x labels and baseline onto an offscreen bitmap that is copied to the view
 * canvas. Bars are painted at the full remaining stack height, and each serie's values are
 * subtracted from that stack after it is drawn, so later series paint shorter bars over earlier
 * ones.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using global::Android.Text;

namespace MidaTo.Android
{
	/// <summary>
	/// One data series: its points in list order, stroke and fill colors, stroke width, and a y
	/// range that is recomputed from the points while auto range is on, or set by hand when it is
	/// off.
	/// </summary>
	public class MidaToChartValueSerie
	{
		/// <summary>
		/// Public and replaceable. Swapping it through SetPointList does not recompute mYmin/mYmax;
		/// the range catches up on the next ShiftPoint, RemovePoint, UpdatePoint or
		/// SetAutoMinmax(true).
		/// </summary>
		public List<ChartValue> mPointList = new List<ChartValue>();
		public Color mColor = Color.Black;
		public Color mFillColor = Color.Blue;
		/// <summary>
		/// Read in dips when mUseDip is true, where DrawData converts it with DipToPixel, otherwise
		/// used as raw pixels.
		/// </summary>
		public float mWidth = 2;
		public bool mUseDip = true;
		/// <summary>
		/// The defaults 0 and 1 hold only until the first AddPoint in auto mode sets both to that
		/// point's y.
		/// </summary>
		public float mYmin;
		public float mYmax = 1;
		private bool mShow = true;
		private bool mAutoYminmax = true;

		public MidaToChartValueSerie()
		{
		}

		public MidaToChartValueSerie(Color color)
		{
			mColor = color;
		}

		/// <summary>
		/// Unlike the color-only constructor, which leaves the fill Blue, this overload and the
		/// next one make the fill match the stroke color.
		/// </summary>
		public MidaToChartValueSerie(Color color, float width)
		{
			mColor = color;
			mFillColor = color;
			mWidth = width;
		}
		public MidaToChartValueSerie(Color color, float width, bool usedip)
		{
			mColor = color;
			mFillColor = color;
			mWidth = width;
			mUseDip = usedip;
		}

		public List<ChartValue> GetPointList()
		{
			return mPointList;
		}

		/// <summary>
		/// Stores the caller's list itself, so later changes the caller makes to that list show up
		/// in this serie.
		/// </summary>
		public void SetPointList(List<ChartValue> points)
		{
			mPointList = points;
		}

		public void ClearPointList()
		{
			mPointList.Clear();
		}

		/// <summary>
		/// Widens the range incrementally instead of rescanning. For y values 5, 3, 8 the range
		/// goes to 5..5, then 3..5, then 3..8. The else-if is enough because, once seeded, mYmin
		/// never exceeds mYmax.
		/// </summary>
		public void AddPoint(ChartValue point)
		{
			if (mAutoYminmax)
			{
				if (mPointList.Count > 0)
				{
					if (point.y > mYmax)
					{
						mYmax = point.y;
					}
					else if (point.y < mYmin)
					{
						mYmin = point.y;
					}
				}
				else
				{
					mYmin = mYmax = point.y;
				}
			}
			mPointList.Add(point);
		}

		/// <summary>
		/// Keeps a sliding window of at most max points by dropping the oldest from the front. A
		/// full rescan follows because a dropped point may have been an extreme: [1, 9, 4] with max
		/// 3 plus 2 becomes [9, 4, 2], and the range moves from 1..9 to 2..9.
		/// </summary>
		public void ShiftPoint(ChartValue point, int max)
		{
			AddPoint(point);
			while (mPointList.Count > max)
			{
				mPointList.RemoveAt(0);
			}
			if (mAutoYminmax)
			{
				CalcRanges();
			}
		}
		/// <summary>
		/// List.Remove drops the first entry equal to point, and ChartValue defines no equality of
		/// its own, so this is the first entry that is that same instance.
		/// </summary>
		public void RemovePoint(ChartValue point)
		{
			mPointList.Remove(point);
			if (mAutoYminmax)
			{
				CalcRanges();
			}
		}

		public ChartValue GetPoint(int index)
		{
			return mPointList[index];
		}

		/// <summary>
		/// Changes the stored ChartValue object in place, so every list holding that instance sees
		/// the new y.
		/// </summary>
		public void UpdatePoint(int index, float y)
		{
			mPointList[index].y = y;
			if (mAutoYminmax)
			{
				CalcRanges();
			}
		}

		public int GetSize()
		{
			return mPointList.Count;
		}

		/// <summary>
		/// With no points the previous range is left as it was. Otherwise the range is seeded from
		/// the first point and widened by each later one.
		/// </summary>
		private void CalcRanges()
		{
			if (mPointList.Count == 0)
			{
				return;
			}
			if (mAutoYminmax)
			{
				mYmin = mPointList[0].y;
				mYmax = mPointList[0].y;
				for (int a = 1; a < mPointList.Count; a++)
				{
					if (mPointList[a].y > mYmax)
					{
						mYmax = mPointList[a].y;
					}
					else if (mPointList[a].y < mYmin)
					{
						mYmin = mPointList[a].y;
					}
				}
			}
		}

		public void SetAutoMinmax(bool bAutoY)
		{
			mAutoYminmax = bAutoY;
			if (bAutoY)
			{
				CalcRanges();
			}
		}

		/// <summary>
		/// The given bounds are stored only when auto range is turned off; with auto on they are
		/// ignored and the range is rescanned from the points.
		/// </summary>
		public void SetAutoMinmax(bool bAutoY, float fYmin, float fYmax)
		{
			mAutoYminmax = bAutoY;
			if (!bAutoY)
			{
				mYmin = fYmin;
				mYmax = fYmax;
			}
			if (bAutoY)
			{
				CalcRanges();
			}
		}

		public void SetVisible(bool bShow)
		{
			mShow = bShow;
		}
		public bool IsVisible()
		{
			return mShow;
		}

		public void SetStyle(Color iColor, float fWidth)
		{
			mColor = iColor;
			mWidth = fWidth;
		}

		public void SetStyle(Color iColor, float fWidth, bool bUsedip)
		{
			mColor = iColor;
			mWidth = fWidth;
			mUseDip = bUsedip;
		}

		public void SetStyle(Color iColor, Color iFillColor, float fWidth, bool bUsedip)
		{
			mColor = iColor;
			mFillColor = iFillColor;
			mWidth = fWidth;
			mUseDip = bUsedip;
		}
	}

	/// <summary>
	/// One value: y is the bar quantity and t the label that DrawXlabel shows for the first serie.
	/// t starts empty, but the constructor accepts null, which CalcStackedSerie passes.
	/// </summary>
	public class ChartValue
	{
		public float y;
		public string t = "";

		public ChartValue()
		{

		}

		public ChartValue(string t, float y)
		{
			this.t = t;
			this.y = y;
		}

	}

	/// <summary>
	/// View that draws the chart. The sizes, scale coefficients and loop counters below are fields
	/// written by one drawing step and read by the next, so OnDraw calls those steps in a fixed
	/// order.
	/// </summary>
	public class MidaToStackedBarChart : View
	{

        /// <summary>
        /// Padding in raw pixels around the plot area; GetViewSizes adds label room on top of this.
        /// </summary>
        protected int p_width;
        protected int p_height;
        protected int p_paddtop = 8;
        protected int p_paddright = 8;
        protected int p_paddbottom = 8;
        protected int p_paddleft = 8;

        protected bool p_xscale_auto = true;
        protected bool p_yscale_auto = true;
        protected bool p_border_vis = true;
        protected bool p_grid_vis = true;
        protected bool p_axis_vis = true;
        protected bool p_xtext_vis = true;
        protected bool p_ytext_vis = true;
        protected bool p_xtext_bottom = true;
        protected bool p_ytext_left = true;
        protected bool p_grid_aa = true;

        protected Color p_background_color = Color.White;
        protected Color p_border_color = Color.Black;
        protected Color p_grid_color = Color.LightGray;
        protected Color p_axis_color = Color.Transparent;
        protected Color p_text_color = Color.Black;

        /// <summary>
        /// Filled in pixels by InitPaint from dip sizes: 1, 0.5, 1, 14 and 10 dips.
        /// </summary>
        protected float p_border_width;
        protected float p_grid_width;
        protected float p_axis_width;
        protected float p_text_size;
        protected float xOffset;

        /// <summary>
        /// Plot rectangle from GetViewSizes: (sX, sY) is the top-left corner, (eX, eY) the
        /// bottom-right, and dX, dY the width and height.
        /// </summary>
        protected float sX;
        protected float sY;
        protected float dX;
        protected float dY;
        protected float eX;
        protected float eY;

        protected float mXmin;
        protected float mXmax;
        protected float mYmin;
        protected float mYmax;

        protected float mXminGrid;
        protected float mXmaxGrid;
        protected float mYminGrid;
        protected float mYmaxGrid;
        protected float mXdivGrid;
        protected float mYdivGrid;
        protected int mXgridNum;
        protected int mYgridNum;

        protected Paint mPntBorder = new Paint();
        protected Paint mPntGrid = new Paint();
        protected Paint mPntAxis = new Paint();
        protected Paint mPntDataAnn = new Paint();
        protected TextPaint mPntText = new TextPaint();
        protected Typeface mFontText = FontsManager.arial;

        protected Path mPath = new Path();
        /// <summary>
        /// Scale set by CalcXYcoefs: aX is the horizontal slot per bar, bX half of it, aY pixels
        /// per y unit, and bY the y value at the bottom edge eY.
        /// </summary>
        protected float aX;
        protected float bX;
        protected float aY;
        protected float bY;

        /// <summary>
        /// Offscreen canvas, recreated on each OnDraw over a new bitmap; every Draw* method paints
        /// into it.
        /// </summary>
        protected Canvas mCnv;
        protected int ii;
        protected int jj;
        protected float ff;
        private int mXnum;
        private List<MidaToChartValueSerie> mSeries = new List<MidaToChartValueSerie>();
        /// <summary>
        /// Per-index totals of the visible series. CalcStackedSerie rebuilds it each draw and
        /// DrawData reduces it as it paints each serie.
        /// </summary>
        private MidaToChartValueSerie mStacked = new MidaToChartValueSerie();
        /// <summary>
        /// Upper bound on how many x labels DrawXlabel shows; labels are thinned to every n-th bar
        /// to stay within it.
        /// </summary>
        private int mLabelMaxNum = 10;
        private Paint mPnt = new Paint();
        private Paint mPntFill = new Paint();

        public MidaToStackedBarChart(Context context) : base(context)
        {
            InitPaint();
        }

        public MidaToStackedBarChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitPaint();
        }

        public MidaToStackedBarChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitPaint();
        }

        public MidaToStackedBarChart(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            InitPaint();
        }

        /// <summary>
        /// Converts the default dip sizes to pixels and copies the p_* colors and widths into the
        /// paints. Later changes to those fields reach the paints only if this runs again.
        /// p_axis_color defaults to Transparent, so anything drawn with mPntAxis or mPntDataAnn
        /// stays invisible by default.
        /// </summary>
        protected void InitPaint()
        {
            p_border_width = DipToPixel(1);
            p_grid_width = DipToPixel(0.5f);
            p_axis_width = DipToPixel(1);
            p_text_size = DipToPixel(14);
            xOffset = DipToPixel(10);
            mPntBorder.SetStyle(Paint.Style.Stroke);
            mPntBorder.Color = p_border_color;
            mPntBorder.StrokeWidth = p_border_width;
            mPntBorder.AntiAlias = p_grid_aa;
            mPntGrid.SetStyle(Paint.Style.Stroke);
            mPntGrid.Color = p_grid_color;
            mPntGrid.StrokeWidth = p_grid_width;
            mPntGrid.AntiAlias = p_grid_aa;
            mPntAxis.SetStyle(Paint.Style.Stroke);
            mPntAxis.Color = p_axis_color;
            mPntAxis.StrokeWidth = p_axis_width;
            mPntAxis.AntiAlias = p_grid_aa;
            mPntDataAnn.SetStyle(Paint.Style.Stroke);
            mPntDataAnn.Color = p_axis_color;
            mPntDataAnn.StrokeWidth = p_axis_width;
            mPntDataAnn.AntiAlias = p_grid_aa;
            mPntText.Color = p_text_color;
            mPntText.SetTypeface(mFontText);
            mPntText.TextSize = p_text_size;
            mPntText.SetStyle(Paint.Style.Fill);
            mPntText.AntiAlias = true;
            SetBackgroundColor(p_background_color);
        }

        /// <summary>
        /// The order matters. Sizes come first because CalcYgridRange reads dY/dX. GetXYminmax
        /// precedes the grid range, which precedes the coefficients. When p_yscale_auto is false
        /// the grid range keeps whatever values it already held.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            if (mSeries == null || mSeries.Count == 0)
            {
                return;
            }
            GetViewSizes();
            GetXYminmax();
            if (p_yscale_auto)
            {
                CalcYgridRange();
            }
            CalcXYcoefs();
            // A new full-view ARGB bitmap is drawn and then copied to the view canvas at the
            // origin.
            Bitmap bmpTemp = Bitmap.CreateBitmap(p_width, p_height, Bitmap.Config.Argb8888);
            mCnv = new Canvas(bmpTemp);
            if (p_grid_vis)
            {
                DrawGrid();
            }
            // Must run before anything else reads mStacked's values, because it consumes them;
            // DrawDataAnnotation uses only mStacked's count and reads the series directly.
            DrawData();
            DrawDataAnnotation();
            if (p_xtext_vis)
            {
                DrawXlabel();
            }
            if (p_border_vis)
            {
                DrawBorder();
            }
            canvas.DrawBitmap(bmpTemp, 0, 0, null);
        }

        /// <summary>
        /// Reserves label room inside the padding. Example: a 400x300 view with 14 dip text at
        /// density 2 (28 px) and labels at the left and bottom gives sX = 8 + 14 = 22, eX = 392, sY
        /// = 8, eY = 300 - 8 - 30 = 262, so dX = 370 and dY = 254.
        /// </summary>
        protected void GetViewSizes()
        {
            p_width = Width;
            p_height = Height;
            sX = p_paddleft;
            sY = p_paddtop;
            eX = p_width - p_paddright;
            eY = p_height - p_paddbottom;
            if (p_ytext_vis && p_ytext_left)
            {
                sX += 0.5f * p_text_size;
            }
            if (p_ytext_vis && !p_ytext_left)
            {
                eX -= 0.5f * p_text_size;
            }
            if (p_xtext_vis && p_xtext_bottom)
            {
                eY -= p_text_size + 2;
            }
            if (p_xtext_vis && !p_xtext_bottom)
            {
                sY += p_text_size + 2;
            }
            dX = eX - sX;
            dY = eY - sY;
        }

        /// <summary>
        /// The first serie added sets the number of bars and supplies the x labels. PostInvalidate
        /// schedules a redraw and may be called from any thread.
        /// </summary>
        public void AddSerie(MidaToChartValueSerie serie)
        {
            mSeries.Add(serie);
            PostInvalidate();
        }

        /// <summary>
        /// Zero or negative values are ignored, which keeps the divisor used for labelstep in
        /// DrawXlabel nonzero.
        /// </summary>
        public void SetLabelMaxNum(int maxnum)
        {
            if (maxnum <= 0)
            {
                return;
            }
            mLabelMaxNum = maxnum;
            PostInvalidate();
        }

        /// <summary>
        /// The top of the range is the tallest stack, while the bottom is the smallest per-serie
        /// minimum over all series, hidden ones included. The bar count equals the first serie's
        /// length.
        /// </summary>
        protected void GetXYminmax()
        {
            CalcStackedSerie();
            mXnum = mStacked.GetSize();
            mYmax = mStacked.mYmax;
            for (ii = 0; ii < mSeries.Count; ii++)
            {
                MidaToChartValueSerie serie = mSeries[ii];
                if (ii == 0)
                {
                    mYmin = serie.mYmin;
                }
                else if (serie.mYmin < mYmin)
                {
                    mYmin = serie.mYmin;
                }
            }
        }

        /// <summary>
        /// For each visible serie it paints one bar per stack index, fill first and then the
        /// outline. Example: values 3 and 2 at one index stack to 5. Serie 0 paints 0..5, the stack
        /// drops to 2, and serie 1 paints 0..2 over it, so serie 0 remains visible from 2 to 5.
        /// </summary>
        protected void DrawData()
        {
            for (ii = 0; ii < mSeries.Count; ii++)
            {
                MidaToChartValueSerie serie = mSeries[ii];
                if (serie.IsVisible())
                {
                    mPnt.Reset();
                    mPnt.SetStyle(Paint.Style.Stroke);
                    mPnt.Color = serie.mColor;

                    mPntFill.Reset();
                    mPntFill.SetStyle(Paint.Style.Fill);
                    mPntFill.Color = serie.mFillColor;

                    if (serie.mUseDip)
                        mPnt.StrokeWidth = DipToPixel(serie.mWidth);
                    else
                        mPnt.StrokeWidth = serie.mWidth;
                    mPnt.AntiAlias = true;
                    mPntFill.AntiAlias = false;

                    for (jj = 0; jj < mStacked.mPointList.Count; jj++)
                    {
                        ChartValue point = mStacked.mPointList[jj];
                        float y = point.y;
                        if (!float.IsNaN(y))
                        {
                            // Left edge sX + xOffset + jj*aX + 1 and right edge sX + (jj+1)*aX
                            // leave a gap of xOffset + 1 px before each bar. The top is eY - (y -
                            // bY)*aY; with bY 0 and aY 20, y = 5 gives a top 100 px above eY.
                            mCnv.DrawRect(sX + xOffset + (jj) * aX + 1, eY, sX + jj * aX + aX, eY - (y - bY) * aY, mPntFill);
                            mCnv.DrawRect(sX + xOffset + (jj) * aX + 1, eY, sX + jj * aX + aX, eY - (y - bY) * aY, mPnt);
                        }
                        // This runs even when the total is NaN and the bar was skipped. An index
                        // past this serie's length subtracts 0.
                        mStacked.UpdatePoint(jj, point.y - (jj < serie.GetSize() ? serie.GetPoint(jj).y : 0));
                    }
                }
            }
        }

        /// <summary>
        /// Writes "y/y2" from the first two series, centred over each bar and 10 px above the
        /// height of their sum. It expects at least two series, each with a point at every stacked
        /// index, because GetPoint indexes the lists directly.
        /// </summary>
        protected void DrawDataAnnotation()
        {
            for (ii = 0; ii < mStacked.mPointList.Count; ii++)
            {
                mPntText.TextAlign = Paint.Align.Center;
                string label;
                float y = mSeries[0].GetPoint(ii).y;
                float y2 = mSeries[1].GetPoint(ii).y;
                label = $"{y}/{y2}";
                if (label != null)
                {
                    float total = y + y2;
                    // Despite its name this is the text baseline's vertical coordinate, using the
                    // same y mapping as DrawData.
                    float xx = eY - (total - bY) * aY - 10;
                    // Reduces to (left + right) / 2 of the bar rectangle drawn by DrawData, which
                    // is the bar's horizontal centre.
                    float tWidth = sX + ii * aX + aX - (sX + ii * aX + aX - (sX + xOffset + ii * aX + 1)) / 2;
                    mCnv.DrawText(label, tWidth, xx, mPntText);
                }
            }
        }

        /// <summary>
        /// Example: dX 370, sX 22, xOffset 20 and 4 bars, with mXmin at its default 0, give aX =
        /// (370 - 22 - 20) / 4 = 82 and bX = 41.
        /// </summary>
        protected void CalcXYcoefs()
        {
            aX = (dX - sX - xOffset) / mXnum - xOffset * mXmin;
            bX = aX / 2;
            // The extra 3 leaves headroom above the top grid value: dY 254 over a 0..10 grid gives
            // aY = 254 / 13, about 19.5 px per unit.
            aY = dY / System.Math.Abs(mYmaxGrid + 3 - mYminGrid);
            bY = mYminGrid;
        }

        protected void DrawXlabel()
        {
            mPntText.TextAlign = Paint.Align.Center;
            mPath.Reset();
            MidaToChartValueSerie serie = mSeries[0];

            string label;
            int size = serie.GetSize();
            // Integer division thins the labels: 25 bars with a maximum of 10 give labelstep = 1 +
            // 24 / 10 = 3, so labels appear at indices 0, 3, ..., 24, which is 9 labels. Tick
            // marks are added to mPath for every bar.
            int labelstep = 1 + (size - 1) / mLabelMaxNum;
            if (p_xtext_bottom)
            {
                for (ii = 0; ii < serie.GetSize(); ii++)
                {
                    mPath.MoveTo(sX + bX + ii * aX, eY - 3);
                    mPath.LineTo(sX + bX + ii * aX, eY + 3);
                    label = serie.mPointList[ii].t;
                    if (label != null && ii < size && ii % labelstep == 0)
                    {
                        // This is the bar centre again. The ellipsize width is that x coordinate
                        // divided by ii + 1 and floored. Example: centre 60 at ii = 0 allows 60
                        // px, and centre 143 at ii = 1 allows 71 px.
                        float tWidth = sX + ii * aX + aX - (sX + ii * aX + aX - (sX + xOffset + ii * aX + 1)) / 2;
                        float tWidth1Part = tWidth / (ii + 1);
                        // TruncateAt.Start keeps the end of the label and replaces its beginning
                        // with an ellipsis. An empty result falls back to the full label.
                        string ellipsizedText = TextUtils.Ellipsize(label, mPntText, (float)System.Math.Floor(tWidth1Part), TextUtils.TruncateAt.Start, false, null);
                        if (string.IsNullOrEmpty(ellipsizedText))
                        {
                            ellipsizedText = label;
                        }
                        mCnv.DrawText(ellipsizedText, tWidth, eY + p_text_size + 2, mPntText);
                    }
                }
            }
            else
            {
                // Labels at the top are drawn without ellipsizing, in the band that GetViewSizes
                // added above sY.
                for (ii = 0; ii < serie.GetSize(); ii++)
                {
                    mPath.MoveTo(sX + bX + ii * aX, sY - 3);
                    mPath.LineTo(sX + bX + ii * aX, sY + 3);
                    label = serie.mPointList[ii].t;
                    if (label != null && ii < size && ii % labelstep == 0)
                    {
                        float tWidth = sX + ii * aX + aX - (sX + ii * aX + aX - (sX + xOffset + ii * aX + 1)) / 2;
                        mCnv.DrawText(label, tWidth, sY - p_text_size + 3, mPntText);
                    }
                }
            }
            mCnv.DrawPath(mPath, mPntAxis);
        }

        protected void DrawAxis()
        {
            mPath.Reset();
            mPath.MoveTo(sX - bX * aX, sY);
            mPath.LineTo(sX - bX * aX, eY);
            mPath.MoveTo(sX, eY + bY * aY);
            mPath.LineTo(eX, eY + bY * aY);
            mCnv.DrawPath(mPath, mPntAxis);
        }

        /// <summary>
        /// Builds one total per index of the first serie. The first serie counts only when it is
        /// visible; later series are added where visible and long enough, and their points past the
        /// first serie's length are ignored. Example: [3, 4] and [2] give totals [5, 4].
        /// </summary>
        protected void CalcStackedSerie()
        {
            if (mSeries.Count == 0)
            {
                return;
            }
            mStacked.ClearPointList();
            MidaToChartValueSerie firstSerie = mSeries[0];
            float currentTotal = 0;
            for (ii = 0; ii < firstSerie.GetSize(); ii++)
            {
                if (firstSerie.IsVisible())
                {
                    currentTotal = firstSerie.GetPoint(ii).y;
                }
                else
                {
                    currentTotal = 0;
                }

                for (jj = 1; jj < mSeries.Count; jj++)
                {
                    if (mSeries[jj].IsVisible() && ii < mSeries[jj].GetSize())
                    {
                        currentTotal += mSeries[jj].GetPoint(ii).y;
                    }
                }
                mStacked.AddPoint(new ChartValue(null, currentTotal));
            }
        }

        /// <summary>
        /// Splits dY into mYgridNum + 3 equal bands and draws the mYgridNum + 2 inner lines from
        /// sX/2 to eX. Example: 10 lines' worth of grid on 260 px puts lines every 20 px, from sY +
        /// 20 to sY + 240. Spacing depends only on dY, not on aY.
        /// </summary>
        protected void DrawGrid()
        {
            mPath.Reset();
            for (ii = 1; ii < mYgridNum + 3; ii++)
            {
                mPath.MoveTo(sX / 2, sY + (ii) * (dY / (mYgridNum + 3)));
                mPath.LineTo(eX, sY + (ii) * (dY / (mYgridNum + 3)));
            }
            mCnv.DrawPath(mPath, mPntGrid);
        }

        /// <summary>
        /// Sets the grid to a power-of-ten step around the data and then raises the line count for
        /// short counts. Only mYgridNum changes afterwards; mYdivGrid keeps the power-of-ten step.
        /// </summary>
        protected void CalcYgridRange()
        {
            // Example: range 0..37 gives log10 37 ≈ 1.57, floored to 1, so the step is 10, the
            // grid spans 0..40 and mYgridNum is 4.
            mYdivGrid = (float)System.Math.Pow(10, System.Math.Floor(System.Math.Log10(System.Math.Abs(mYmax - mYmin))));
            mYminGrid = (float)(mYdivGrid * System.Math.Floor(mYmin / mYdivGrid));
            mYmaxGrid = (float)(mYdivGrid * System.Math.Ceiling(mYmax / mYdivGrid));
            mYgridNum = (int)((mYmaxGrid - mYminGrid) / mYdivGrid);
            // A plot less than 1.2 times taller than it is wide takes the first table, where 4
            // lines become 8. A taller plot takes the second, where 4 lines become 12.
            if ((dY / dX) < 1.2)
            {
                if (mYgridNum <= 2)
                {
                    mYgridNum *= 5;
                }
                else if (mYgridNum <= 3)
                {
                    mYgridNum *= 3;
                }
                else if (mYgridNum <= 5)
                {
                    mYgridNum *= 2;
                }

            }
            else
            {
                if (mYgridNum <= 2)
                {
                    mYgridNum *= 6;
                }
                else if (mYgridNum == 3)
                {
                    mYgridNum *= 4;
                }
                else if (mYgridNum == 4)
                {
                    mYgridNum *= 3;
                }
                else if (mYgridNum <= 6)
                {
                    mYgridNum *= 2;
                }
            }
        }

        /// <summary>
        /// Draws a single baseline 1 dip below the plot bottom, starting at sX/2 like the grid
        /// lines.
        /// </summary>
        protected void DrawBorder()
        {
            mPath.Reset();
            mPath.MoveTo((sX) / 2, eY + DipToPixel(1));
            mPath.LineTo((eX), eY + DipToPixel(1));
            mCnv.DrawPath(mPath, mPntBorder);
        }

        /// <summary>
        /// Uses the view's display metrics, so 14 dips at density 2 become 28 px.
        /// </summary>
        protected float DipToPixel(float dips)
        {
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dips, Resources.DisplayMetrics);
        }
    }
}
