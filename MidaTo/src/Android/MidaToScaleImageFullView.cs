/*
 * A full-screen image view with several touch gestures. It fits the image on layout, lets the user
 * pan with one finger and pinch-zoom with two, and toggles zoom on a double tap. All transforms
 * live in m_Matrix: SetFrame resets and fits it, ZoomTo, Cutting and touch moves change it, and
 * Scale and the translate properties read it back. The gesture listener calls back into MaxZoomTo,
 * Cutting and OnSingleTap. Separately, SetColorMatrix and Rotate change how the view draws, and
 * GetProcessedBitmap renders that result into a square bitmap.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;

namespace MidaTo.Android
{
	public class MidaToScaleImageFullView : ImageView, View.IOnTouchListener
    {
		private ScaleImageFullViewGestureDetector m_ScaleImageViewGestureDetector;
		private Context m_Context;
		private Matrix m_Matrix;
		/// <summary>
		/// The upper zoom bound starts at 4. SetFrame only ever raises it, when the fill scale
		/// exceeds it.
		/// </summary>
		private float m_MaxScale = 4.0f;
		private float[] m_MatrixValues = new float[9];

		private int m_Width;
		private int m_Height; 

		private int m_IntrinsicWidth;
		private int m_IntrinsicHeight;

		private float m_Scale;
		private float m_MinScale;
		private float m_PreviousDistance = 0f;
		private int m_PreviousMoveX = 0;
		private int m_PreviousMoveY = 0;
        private bool m_IsScaling;
		private GestureDetector m_GestureDetector;



		public MidaToScaleImageFullView(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ 
			Initialize();
		}

		public MidaToScaleImageFullView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
		{ 
			m_Context = context; 
			Initialize();
		}

		public MidaToScaleImageFullView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{ 
			m_Context = context; 
			Initialize();
		}


        public override void SetImageBitmap(Bitmap bm)
		{
			base.SetImageBitmap(bm);
			// Every image setter re-runs Initialize so the matrix, the intrinsic size and the
			// gesture detector match the new drawable.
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

        ColorMatrixColorFilter currentFilter;

        private static ColorMatrixColorFilter GetColorFilter(float[] array)
        {
            return new ColorMatrixColorFilter(new ColorMatrix(array));
        }

        public void SetColorMatrix(float[] matrix)
        {
            // The array uses Android's 4x5 ColorMatrix layout, and the new filter replaces any
            // earlier one. Bitmap filtering smooths the drawable when it is scaled.
            currentFilter = GetColorFilter(matrix);

            if (currentFilter != null)
            {
                SetColorFilter(currentFilter);

                if(Drawable != null)
                    Drawable.SetFilterBitmap(true);
            }
                
        }

        int rotation;

        /// <summary>
        /// Steps through 0, 90, 180 and 270 degrees, then back to 0. The value is kept in rotation
        /// for GetProcessedBitmap.
        /// </summary>
        public void Rotate()
        {
            if (rotation + 90 == 360)
            {
                rotation = 0;
            }
            else
            {
                rotation += 90;
            }

            Rotation = rotation;
        }

        /// <summary>
        /// Scales the drawing cache to a maxWidth by maxWidth square, then applies the stored
        /// rotation; for example, maxWidth 800 with rotation 90 gives an 800x800 bitmap turned 90
        /// degrees. The intermediate bitmaps are recycled, and the returned one belongs to the
        /// caller.
        /// </summary>
        public Bitmap GetProcessedBitmap(int maxWidth)
        {
            BuildDrawingCache();

            Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(GetDrawingCache(false), maxWidth, maxWidth, true);
            var scaledCopy =  Bitmap.CreateBitmap(scaledBitmap, 0, 0, scaledBitmap.Width, scaledBitmap.Height);
            scaledBitmap.Recycle();
            scaledBitmap.Dispose();

            Matrix matrix = new Matrix();
            matrix.PreRotate(rotation);

            Bitmap result = Bitmap.CreateBitmap(scaledCopy, 0, 0, maxWidth, maxWidth, matrix, true);

            scaledCopy.Recycle();
            scaledCopy.Dispose();

            return result;
        }

        public override void SetImageResource(int resId)
		{
			base.SetImageResource(resId);
			Initialize();
		}

		private void Initialize()
		{
			this.SetScaleType(ScaleType.Matrix);
			m_Matrix = new Matrix();
			if (this.Drawable != null)
			{
				m_IntrinsicWidth = Drawable.IntrinsicWidth;
				m_IntrinsicHeight = Drawable.IntrinsicHeight;
				this.SetOnTouchListener(this);
			}
			m_ScaleImageViewGestureDetector = new ScaleImageFullViewGestureDetector(this);
			m_GestureDetector = new GestureDetector(m_Context, m_ScaleImageViewGestureDetector);
        }


		protected override bool SetFrame(int l, int t, int r, int b)
		{

			
			b = ((View)Parent).MeasuredHeight; // 이미지 높이를 화면 이미지뷰 높이로. 
			m_Width = r - l;
			m_Height = b - t;
			m_Matrix.Reset();

			// These are the factors that make the image exactly as wide or as tall as the frame.
			// For a 1000x500 image in a 500x800 frame they are 0.5 and 1.6. The smaller one, 0.5,
			// shows the whole image and becomes both the starting scale and the minimum scale.
			float fScaleWidth = (float)m_Width / m_IntrinsicWidth;
			float fScaleHeight = (float)m_Height / m_IntrinsicHeight;

			float fMinScale = System.Math.Min(fScaleWidth, fScaleHeight);
			float fMaxScale = System.Math.Max(fScaleWidth, fScaleHeight);

			if ((fMaxScale > m_MaxScale) && (!float.IsInfinity(fMaxScale)))
			{ 
				m_MaxScale = fMaxScale; 
			}
			m_Scale = fMinScale;

			int iHeightMargin = 0;
			int iWidthMargin = 0;

			if (m_Scale * m_IntrinsicHeight > m_Height) /* 가로가 짤릴 때 */
			{
				m_Matrix.PostScale(m_Scale, m_Scale);
				iWidthMargin = (r - m_Width) / 2;
			}
			else /* 세로가 짤릴 때 */
			{
				m_Matrix.PostScale(m_Scale, m_Scale);
				iHeightMargin = (b - m_Height) / 2; 
			}
			m_Matrix.PostTranslate(iWidthMargin, iHeightMargin);
			ImageMatrix = m_Matrix;
			m_MinScale = m_Scale;
			// The requested factor, m_Scale / m_MaxScale, falls below the minimum whenever m_Scale
			// is under m_MaxScale, so ZoomTo clamps it to 1 and the fit stays. Cutting then
			// centres the image.
			ZoomTo(m_Scale / m_MaxScale, m_Width / 2, m_Height / 2);
			Cutting();
			return base.SetFrame(l, t, r, b);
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
		/// When the image is more than 0.1 above the minimum scale, it zooms back to the fit;
		/// otherwise it zooms to m_MaxScale. For example, with a minimum of 0.5, a current scale of
		/// 0.55 zooms to the maximum, while a current scale of 2.0 uses a factor of 0.25 to return
		/// to 0.5.
		/// </summary>
		public void MaxZoomTo(int x, int y)
		{
			if(m_MinScale != Scale && (Scale - m_MinScale) > 0.1f)
			{
				float fZoom = m_MinScale / Scale; 
				ZoomTo(fZoom, x, y);
			}
			else
			{
				float fZoom = m_MaxScale / Scale; 
				ZoomTo(fZoom, x, y); 
			}
			
		}

		/// <summary>
		/// Multiplies the current scale by a factor that is clamped to keep the result at or above
		/// m_MinScale, with the upper bound checked only for factors of 1 or more. The translations
		/// then keep the view centre fixed and offset the image by the distance of (x, y) from the
		/// centre, times the factor.
		/// </summary>
		public void ZoomTo(float scale, int x, int y)
		{
			if (Scale * scale < m_MinScale)
			{
				scale = m_MinScale / Scale; 
			}
			else if ((scale >= 1) && Scale * scale > m_MaxScale)
			{
				scale = m_MaxScale / Scale; 
			} 
			m_Matrix.PostScale(scale, scale);
			m_Matrix.PostTranslate(-(m_Width * scale - m_Width) / 2f, -(m_Height * scale - m_Height) / 2f);
			m_Matrix.PostTranslate(-(x - m_Width / 2) * scale, 0);
			m_Matrix.PostTranslate(0, -(y - m_Height / 2) * scale);
			ImageMatrix = m_Matrix;
		}

		/// <summary>
		/// Keeps an image that is larger than the view from leaving a gap at any edge, and centres
		/// it on any axis where it is smaller. For example, with a view width of 500 and a scaled
		/// width of 800, TranslateX is held between -300 and 0.
		/// </summary>
		public void Cutting()
		{
			int cuttingWidth = (int)(m_IntrinsicWidth * Scale);
			int cuttingHeight = (int)(m_IntrinsicHeight * Scale);

			if (TranslateX < -(cuttingWidth - m_Width))
			{
				m_Matrix.PostTranslate(-(TranslateX + cuttingWidth - m_Width), 0);
			}

			if (TranslateX > 0)
			{
				m_Matrix.PostTranslate(-TranslateX, 0);
			}

			if (TranslateY < -(cuttingHeight - m_Height))
			{
				m_Matrix.PostTranslate(0, -(TranslateY + cuttingHeight - m_Height));
			}

			if (TranslateY > 0)
			{
				m_Matrix.PostTranslate(0, -TranslateY);
			}

			if (cuttingWidth < m_Width)
			{
				m_Matrix.PostTranslate((m_Width - cuttingWidth) / 2, 0);
			}

			if (cuttingHeight < m_Height)
			{
				m_Matrix.PostTranslate(0, (m_Height - cuttingHeight) / 2);
			}

			ImageMatrix = m_Matrix;
		}

		private float Distance(float x0, float x1, float y0, float y1)
		{
			float fx = x0 - x1; 
			float fy = y0 - y1; 
			return global::Android.Util.FloatMath.Sqrt(fx * fx + fy * fy);
		}

		private float DispDistance()
		{ 
			return global::Android.Util.FloatMath.Sqrt(m_Width * m_Width + m_Height * m_Height);
		}

        public event EventHandler SingleTap;

        public override bool OnTouchEvent(MotionEvent e)
		{

			if (Drawable == null)
			{
                return true; 
			}

			// The listener's OnDown returns true, so Down events are consumed here and only record
			// the start point for panning.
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
				case MotionEventActions.PointerDown:
				case MotionEventActions.Pointer2Down:
					{
						if (pointCount >= 2)
						{
							float fDistance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
							m_PreviousDistance = fDistance;
							m_IsScaling = true;
						}
						break;
					}
				case MotionEventActions.Move:
					{
						if ((pointCount >= 2) && m_IsScaling)
						{
							float fDistance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
							// The change in finger distance, as a fraction of the view diagonal,
							// becomes a squared zoom factor centred on the view. For example, with
							// a diagonal of 1000, fingers 50 px further apart give 1.05² = 1.1025,
							// and 50 px closer gives 0.9025.
							float fScale = (fDistance - m_PreviousDistance) / DispDistance();
							m_PreviousDistance = fDistance;
							fScale += 1;
							fScale = fScale * fScale;
							ZoomTo(fScale, m_Width / 2, m_Height / 2);
							Cutting();
						}
                        else if (!m_IsScaling)
						{
							int MoveX = m_PreviousMoveX - (int)e.GetX();
							int MoveY = m_PreviousMoveY - (int)e.GetY();
							m_PreviousMoveX = (int)e.GetX();
							m_PreviousMoveY = (int)e.GetY();
							m_Matrix.PostTranslate(-MoveX, -MoveY);
							Cutting();  
						}
						break;
					}
				case MotionEventActions.Up:
				case MotionEventActions.Pointer1Up:
				case MotionEventActions.Pointer2Up:
					{
						// Pointer-up events still count the lifted finger, so scaling ends only on
						// the final Up; until then a single remaining finger does not pan.
						if (pointCount <= 1)
						{
							m_IsScaling = false;
						}
						break;
					}
				case MotionEventActions.Cancel:
					{ 
						break;
					}
				case MotionEventActions.Outside:
					{ 
						break;
					}

			}
			return true;
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			return OnTouchEvent(e); 
		}

		protected override void OnDetachedFromWindow()
		{ 
			base.OnDetachedFromWindow();
			// The displayed bitmap is recycled on detach, so it must not be drawn again
			// afterwards.
			BitmapDrawable bitmapDrawable = Drawable as BitmapDrawable; 
			if (bitmapDrawable != null)
			{
				if (bitmapDrawable.Bitmap != null)
				{
					if (!bitmapDrawable.Bitmap.IsRecycled)
                    {
                        bitmapDrawable.Bitmap.Recycle();
                    }
				}
			}
		}

        public void OnSingleTap()
        {
            SingleTap?.Invoke(this, EventArgs.Empty);
        }
    }
}
