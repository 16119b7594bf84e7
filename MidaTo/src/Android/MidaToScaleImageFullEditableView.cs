/*
 * Image view that shows a bitmap through its own matrix and, by State, either pans it with one
 * finger (Normal and Text) or records freehand pencil strokes (Drawing). Each image setter reruns
 * Initialize, which refits the zoom to the parent and replaces the stroke list with one empty
 * pending path. Strokes are kept in view pixels relative to the image's current pan;
 * DrawPencilPath shifts them back on screen, and Save scales them onto the bitmap with an optional
 * text view before handing it to FileManager. Scale, TranslateX and TranslateY all read the shared
 * m_Matrix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Locations;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class MidaToScaleImageFullEditableView : ImageView, View.IOnTouchListener
	{

		// ZoomandPan
		private static float TOUCH_TOLERANCE = 4;
		private readonly Context m_Context;
		private Matrix m_Matrix;
		private int m_Width;
		private int m_Height;
		private int m_IntrinsicWidth;
		private int m_IntrinsicHeight;
		private float m_MaxScale = 4f;
		private float m_Scale;
		private float m_MinScale;
		/// <summary>
		/// Scratch buffer reused by GetValue for the nine matrix entries.
		/// </summary>
		private readonly float[] m_MatrixValues = new float[9];
		private float m_PreviousDistance;
		private int m_PreviousMoveX, m_PreviousMoveY;
		private bool m_IsScaling;
		private GestureDetector m_GestureDetector;
		private ColorMatrixColorFilter currentFilter;
		private int rotation;

		// Pencil
		private Canvas mCanvas;
		private Path mPath;
		private Paint pencilDrawPaint;
		private Bitmap im;
		private float mX, mY;
		private Color pencilColor;
		private const int PENCIL_WIDTH = 6;
		private float halfPencilWidth;
		private float lastTouchX;
		private float lastTouchY;

		// for painting
		private List<PencilPathInfo> paths = new List<PencilPathInfo>();
		private List<PencilPathInfo> undonePaths = new List<PencilPathInfo>();
		private readonly RectF dirtyRect = new RectF();

		public event EventHandler StartDrawing;
		public event EventHandler EndDrawing;

		public bool IsChanged
		{
			get
			{
				if (UndoCount > 0)
				{
					return true;
				}
				else if (DrawTextView != null && DrawTextView.Visibility == ViewStates.Visible)
				{
					return true;
				}
				return false;
			}
		}

		public View DrawTextView { get; set; }

		/// <summary>
		/// Also recolors the last entry, the pending path, so the next stroke uses the new color
		/// while finished strokes keep theirs.
		/// </summary>
		public Color PencilColor
		{
			get
			{
				return pencilColor;
			}
			set
			{
				pencilColor = value;

				if (pencilDrawPaint != null)
				{
					pencilDrawPaint.Color = pencilColor;

					if (paths.Count > 0)
					{
						paths[paths.Count - 1].Color = pencilColor;
					}
				}
			}
		}

		/// <summary>
		/// The pending path is not counted: two finished strokes plus the empty pending one give
		/// Count 3 and a result of 2.
		/// </summary>
		public int UndoCount
		{
			get
			{
				if (paths != null && paths.Count > 1)
				{
					return paths.Count - 1;
				}
				return 0;
			}
		}

		public EditorStates State { get; set; }

		public MidaToScaleImageFullEditableView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToScaleImageFullEditableView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			m_Context = context;
			Initialize();
		}

		public MidaToScaleImageFullEditableView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			m_Context = context;
			Initialize();
		}

		/// <summary>
		/// Zoom setup and the touch listener need the drawable's intrinsic size, so they run only
		/// when a drawable is set; the stroke list is reset in every case, discarding earlier
		/// drawing.
		/// </summary>
		private void Initialize()
		{
			SetScaleType(ScaleType.Matrix);
			m_Matrix = new Matrix();
			if (Drawable != null)
			{
				m_IntrinsicWidth = Drawable.IntrinsicWidth;
				m_IntrinsicHeight = Drawable.IntrinsicHeight;
				SetOnTouchListener(this);
				m_GestureDetector = new GestureDetector(m_Context, new ScaleImageFullEditableViewGestureDetector(this));
				CalculateScale();
			}

			// Сначала создаем переменные, потом можно и инициализировать, иначе они могут остаться NULL
			pencilDrawPaint = new Paint();
			pencilDrawPaint.AntiAlias = true;
			pencilDrawPaint.Dither = true;
			pencilDrawPaint.Color = pencilColor;
			pencilDrawPaint.SetStyle(Paint.Style.Stroke);
			pencilDrawPaint.StrokeJoin = Paint.Join.Round;
			pencilDrawPaint.StrokeCap = Paint.Cap.Round;
			pencilDrawPaint.StrokeWidth = ValueConverterManager.DpToPx(PENCIL_WIDTH);
			halfPencilWidth = pencilDrawPaint.StrokeWidth / 2f;
			mCanvas = new Canvas();
			mPath = new Path();
			paths.Clear();
			paths.Add(new PencilPathInfo() { Path = mPath, Color = pencilColor });
			Cutting();
		}

		public override void SetImageBitmap(Bitmap bm)
		{
			base.SetImageBitmap(bm);
			Initialize();
		}

		public override void SetImageDrawable(Drawable drawable)
		{
			base.SetImageDrawable(drawable);
			Initialize();
		}

		public override void SetImageURI(global::Android.Net.Uri uri)
		{
			base.SetImageURI(uri);
			Initialize();
		}

		private static ColorMatrixColorFilter GetColorFilter(float[] array)
		{
			return new ColorMatrixColorFilter(
					new ColorMatrix(array)
			);
		}

		/// <summary>
		/// The array is an Android ColorMatrix, 20 floats in 4x5 row order; bitmap filtering
		/// smooths the filtered drawable when scaled.
		/// </summary>
		public void SetColorMatrix(float[] matrix)
		{
			currentFilter = GetColorFilter(matrix);

			if (currentFilter != null)
			{
				SetColorFilter(currentFilter);

				if (Drawable != null)
				{
					Drawable.SetFilterBitmap(true);
				}
			}
		}

		/// <summary>
		/// Steps through 0, 90, 180, 270 and back to 0 on the View.Rotation property; the bitmap
		/// and the stored strokes are not turned.
		/// </summary>
		public void Rotate()
		{
			if (rotation + 90 == 360)
			{
				rotation = 0;
			}
			else
			{
				rotation = rotation + 90;
			}
			Rotation = rotation;
		}

		/// <summary>
		/// Draws onto the displayed drawable's bitmap in place, so the drawable must be a
		/// BitmapDrawable over a mutable bitmap.
		/// </summary>
		public Task<string> Save(string fileName)
		{
			Bitmap bitmapOrg = ((BitmapDrawable)Drawable).Bitmap;
			Canvas canvas = new Canvas(bitmapOrg);
			try
			{
				canvas.Save();
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
			// ratioShow maps view pixels to bitmap pixels by matching the side CalculateScale
			// fitted. Example: a 4000x3000 bitmap in a 1920-high parent gives newSide 3000,
			// oldSide 1920, ratio 1.5625, so a stroke point at (100, 64) lands at (156.25, 100).
			int newSide;
			if (bitmapOrg.Width >= bitmapOrg.Height)
			{
				newSide = bitmapOrg.Height;
			}
			else
			{
				newSide = bitmapOrg.Width;
			}
			int oldSide;
			if (m_IntrinsicWidth >= m_IntrinsicHeight)
			{
				oldSide = m_Height;
			}
			else
			{
				oldSide = m_Width;
			}
			float ratioShow = ((float)newSide) / oldSide;
			canvas.Scale(ratioShow, ratioShow);
			DrawPencilPathToBitmap(canvas);
			canvas.Restore();
			if (DrawTextView != null && DrawTextView.Visibility == ViewStates.Visible)
			{
				canvas.Save();
				canvas.Scale(ratioShow, ratioShow);
				// The text view's layout position minus the image pan is its offset from the image
				// origin, the frame the strokes use.
				canvas.Translate(DrawTextView.Left + -TranslateX, DrawTextView.Top + -TranslateY);
				DrawTextView.Draw(canvas);
				canvas.Restore();
			}
			return FileManager.SavePictureAsync(bitmapOrg, fileName);
		}

		public override void SetImageResource(int resId)
		{
			base.SetImageResource(resId);
			Initialize();
		}

		// Methods for Zoom and Pan
		public void CalculateScale()
		{
			m_Width = ((View)Parent).Width;
			m_Height = ((View)Parent).MeasuredHeight;
			m_Matrix.Reset();

			float widthForScale;
			if (m_IntrinsicWidth >= m_IntrinsicHeight)
			{
				widthForScale = m_Height;
			}
			else
			{
				widthForScale = m_Width;
			}
			var xScale = widthForScale / m_IntrinsicWidth;
			var yScale = widthForScale / m_IntrinsicHeight;
			var preScale = Math.Max(xScale, yScale);

			m_Scale = preScale;
			m_MinScale = m_Scale;

			m_Matrix.PostScale(m_Scale, m_Scale);
			ImageMatrix = m_Matrix;
			Invalidate();
		}


		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);
		}

		private float GetValue(Matrix matrix, int whichValue)
		{
			matrix.GetValues(m_MatrixValues);
			return m_MatrixValues[whichValue];
		}

		public float Scale
		{
			get
			{
				return GetValue(m_Matrix, Matrix.MscaleX);
			}
		}

		public float TranslateX
		{
			get
			{
				return GetValue(m_Matrix, Matrix.MtransX);
			}
		}
		public float TranslateY
		{
			get
			{
				return GetValue(m_Matrix, Matrix.MtransY);
			}
		}

		/// <summary>
		/// Toggles zoom: at the minimum, or within 0.1 above it, it zooms to m_MaxScale; further
		/// in, it goes back to the minimum. Example: minimum 0.64 and current 0.7 differ by 0.06,
		/// so it zooms to 4.
		/// </summary>
		public void MaxZoomTo(int x, int y)
		{
			if (m_MinScale != Scale)
			{
				if (Scale - m_MinScale > .1f)
				{
					var scale = m_MinScale / Scale;
					ZoomTo(scale, x, y);
				}
				else
				{
					var scale = m_MaxScale / Scale;
					ZoomTo(scale, x, y);
				}
			}
			else
			{
				var scale = m_MaxScale / Scale;
				ZoomTo(scale, x, y);
			}
		}

		/// <summary>
		/// scale is a factor on the current zoom, clamped so the result stays at or above
		/// m_MinScale and, when zooming in, at or below m_MaxScale. The first translation keeps the
		/// view center fixed after scaling about the origin; the next two move the tapped point
		/// toward the center.
		/// </summary>
		public void ZoomTo(float scale, int x, int y)
		{
			if (Scale * scale < m_MinScale)
			{
				scale = m_MinScale / Scale;
			}
			else if (scale >= 1 && Scale * scale > m_MaxScale)
			{
				scale = m_MaxScale / Scale;
			}

			m_Matrix.PostScale(scale, scale);
			m_Matrix.PostTranslate(-(m_Width * scale - m_Width) / 2, -(m_Height * scale - m_Height) / 2);
			m_Matrix.PostTranslate(-(x - m_Width / 2) * scale, 0);
			m_Matrix.PostTranslate(0, -(y - m_Height / 2) * scale);
			ImageMatrix = m_Matrix;
		}

		/// <summary>
		/// Clamps the pan so no gap shows past an image edge, then centers the image on any axis
		/// where it is smaller than the view. Example: view 1000 and image 2560 wide allow
		/// TranslateX in [-1560, 0], so -1700 moves by 140; an 800-wide image ends at TranslateX
		/// 100.
		/// </summary>
		public void Cutting()
		{
			int width = (int)(m_IntrinsicWidth * Scale);
			int height = (int)(m_IntrinsicHeight * Scale);

			if (TranslateX < -(width - m_Width))
			{
				m_Matrix.PostTranslate(-(TranslateX + width - m_Width), 0);
			}
			if (TranslateX > 0)
			{
				m_Matrix.PostTranslate(-TranslateX, 0);
			}
			if (TranslateY < -(height - m_Height))
			{
				m_Matrix.PostTranslate(0, -(TranslateY + height - m_Height));
			}
			if (TranslateY > 0)
			{
				m_Matrix.PostTranslate(0, -TranslateY);
			}
			if (width < m_Width)
			{
				m_Matrix.PostTranslate((m_Width - width) / 2, 0);
			}
			if (height < m_Height)
			{
				m_Matrix.PostTranslate(0, (m_Height - height) / 2);
			}

			ImageMatrix = m_Matrix;
		}

		private float Distance(float x0, float x1, float y0, float y1)
		{
			float x = x0 - x1;
			float y = y0 - y1;
			return FloatMath.Sqrt(x * x + y * y);
		}

		private float DispDistance()
		{
			return FloatMath.Sqrt(m_Width * m_Width + m_Height * m_Height);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (Drawable == null)
				return true;

			// Pinch and Zoom
			if (
				State == EditorStates.Normal ||
				State == EditorStates.Text
				)
			{
				// The listener's OnDown returns true, so a down event is consumed here and only
				// sets the pan anchor.
				if (m_GestureDetector.OnTouchEvent(e))
				{
					m_PreviousMoveX = (int)e.GetX();
					m_PreviousMoveY = (int)e.GetY();
					return true;
				}
				int pointCount = e.PointerCount;
				switch (e.Action)
				{
					case MotionEventActions.Down:
					case MotionEventActions.Pointer1Down:
					case MotionEventActions.Pointer2Down:
						// Two or more pointers mark a pinch, and one-finger panning stays off
						// until the last pointer lifts.
						if (pointCount >= 2)
						{
							var distance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
							m_PreviousDistance = distance;
							m_IsScaling = true;
						}
						break;
					case MotionEventActions.Move:
						if (!m_IsScaling)
						{
							// Offsets are previous minus current, so the image follows the finger:
							// x moving from 300 to 320 gives disX -20 and a +20 translation, which
							// Cutting then clamps.
							var disX = m_PreviousMoveX - (int)e.GetX();
							var disY = m_PreviousMoveY - (int)e.GetY();
							m_PreviousMoveX = (int)e.GetX();
							m_PreviousMoveY = (int)e.GetY();
							m_Matrix.PostTranslate(-disX, -disY);
							Cutting();
						}
						break;
					case MotionEventActions.Up:
					case MotionEventActions.Pointer1Up:
					case MotionEventActions.Pointer2Up:
						if (pointCount <= 1)
						{
							m_IsScaling = false;
						}
						break;
				}
			}
			else if (
				State == EditorStates.Drawing
				)
			{
				// Points are made relative to the image origin by removing the pan; zoom is not
				// removed.
				var motionTouchEventX = e.GetX() + -TranslateX;
				var motionTouchEventY = e.GetY() + -TranslateY;

				switch (e.Action)
				{
					case MotionEventActions.Down:
						touch_start(motionTouchEventX, motionTouchEventY);
						Invalidate();
						break;
					case MotionEventActions.Move:
						touch_move(motionTouchEventX, motionTouchEventY);
						Invalidate();
						break;
					case MotionEventActions.Up:
					case MotionEventActions.Cancel:
						touch_up();
						Invalidate();
						break;
				}
			}

			return true;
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

		private void ResetDirtyRect(float eventX, float eventY)
		{
			dirtyRect.Left = Math.Min(lastTouchX, eventX);
			dirtyRect.Right = Math.Max(lastTouchX, eventX);
			dirtyRect.Top = Math.Min(lastTouchY, eventY);
			dirtyRect.Bottom = Math.Max(lastTouchY, eventY);
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			return OnTouchEvent(e);
		}

		/// <summary>
		/// Recycles the shown bitmap when the view leaves the window, so that bitmap must not be
		/// drawn or saved afterwards by anything holding it.
		/// </summary>
		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();

			BitmapDrawable bd = Drawable as BitmapDrawable;

			if (bd != null)
			{
				if (bd.Bitmap != null && bd.Bitmap.IsRecycled == false)
				{
					bd.Bitmap.Recycle();
				}
			}
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			DrawPencilPath(canvas);
		}

		/// <summary>
		/// Shifting by the pan moves image-relative strokes with the image; empty paths such as the
		/// pending one are skipped, and the shared paint takes each path's color in turn.
		/// </summary>
		protected void DrawPencilPath(Canvas canvas)
		{
			canvas.Save();
			canvas.Translate(TranslateX, TranslateY);
			for (int i = 0; i < paths.Count; i++)
			{
				PencilPathInfo pp = paths[i];
				if (!pp.Path.IsEmpty)
				{
					pencilDrawPaint.Color = pp.Color;
					canvas.DrawPath(pp.Path, pencilDrawPaint);
				}
			}
			canvas.Restore();
		}


		/// <summary>
		/// No pan shift here, since the canvas origin is the bitmap origin; Save applies the
		/// view-to-bitmap scale beforehand.
		/// </summary>
		protected void DrawPencilPathToBitmap(Canvas canvas)
		{
			for (int i = 0; i < paths.Count; i++)
			{
				PencilPathInfo pp = paths[i];
				if (!pp.Path.IsEmpty)
				{
					pencilDrawPaint.Color = pp.Color;
					canvas.DrawPath(pp.Path, pencilDrawPaint);
				}
			}
		}


		private void touch_start(float x, float y)
		{
			// mPath is the pending last entry of paths, so the stroke shows in OnDraw at once; the
			// one-pixel line makes a tap without movement visible as a dot.
			mPath.Reset();
			mPath.MoveTo(x, y);
			mPath.LineTo(x + 1f, y + 1f);
			mX = x;
			mY = y;
			OnStartDrawing();
		}

		private void touch_move(float x, float y)
		{
			float dx = Math.Abs(x - mX);
			float dy = Math.Abs(y - mY);
			// Each accepted point adds a curve through the previous point to the midpoint.
			// Example: from (10,10) to (20,10), dx is 10, so the curve ends at (15,10). Smaller
			// moves leave mX and mY unchanged, so they add up until one axis reaches the
			// tolerance.
			if (dx >= TOUCH_TOLERANCE || dy >= TOUCH_TOLERANCE) // if change x or y more than tolerance
			{
				mPath.QuadTo(mX, mY, (x + mX) / 2, (y + mY) / 2);
				mX = x;
				mY = y;
			}
		}

		private void touch_up()
		{
			// The finished path stays in paths and a new empty path is appended as the pending
			// one.
			mPath.LineTo(mX, mY);
			// kill this so we don't double draw
			mPath = new Path();
			var lastPathInfo = paths[paths.Count - 1];
			paths.Add(new PencilPathInfo() { Path = mPath, Color = pencilColor });
			OnEndDrawing();
		}

		/// <summary>
		/// The last entry is usually the empty pending path, so the stroke before it goes: [A, B,
		/// empty] becomes [A, empty]. With only the pending path nothing changes; a non-empty last
		/// entry, as during a stroke, is removed itself.
		/// </summary>
		public void UndoDraw()	// undo draw
		{
			if (paths.Count > 0)
			{
				var lastPathInfo = paths[paths.Count - 1];
				if (!lastPathInfo.Path.IsEmpty) // if not empty, remove and invalidate
				{
					var remove = paths.Remove(lastPathInfo);
					if (remove)
					{
						undonePaths.Add(lastPathInfo);
						Invalidate();
					}
				}
				else if (paths.Count > 1) // if empty, get previous and do the same
				{
					lastPathInfo = paths[paths.Count - 2];
					var remove = paths.Remove(lastPathInfo);
					if (remove)
					{
						undonePaths.Add(lastPathInfo);
						Invalidate();
					}
				}
			}
		}

		protected virtual void OnStartDrawing()
		{
			StartDrawing?.Invoke(this, System.EventArgs.Empty);
		}

		protected virtual void OnEndDrawing()
		{
			EndDrawing?.Invoke(this, System.EventArgs.Empty);
		}

	}
}
