/*
 * Draws its image cropped to a circle, optionally over a solid fill circle of the same size. Every
 * image setter and size change converts the current image to a Bitmap and calls Setup, which
 * builds a BitmapShader and a scale-and-translate matrix that center-crops the bitmap into the
 * view's bounds. OnDraw then paints circles with that shader, centered in the view, using the
 * radius Setup computed. Setup waits until the constructors have run (mReady) and until the view
 * has a size, so the shader is rebuilt whenever either of these changes.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Net;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToCircleImageView : ImageView
    {
        /// <summary>
        /// Only center-crop scaling is allowed: GetScaleType always returns this value and
        /// SetScaleType rejects any other.
        /// </summary>
        private static ScaleType SCALE_TYPE = ScaleType.CenterCrop;
        private static Bitmap.Config BITMAP_CONFIG = Bitmap.Config.Argb8888;

        /// <summary>
        /// ColorDrawable has no intrinsic size, so it is drawn into a 2 by 2 bitmap, which the
        /// shader then stretches to fill the circle.
        /// </summary>
        private static int COLORDRAWABLE_DIMENSION = 2;

        private static int DEFAULT_FILL_COLOR = (int) Color.Transparent;

        private RectF mDrawableRect = new RectF();

        private Matrix mShaderMatrix = new Matrix();
        private Paint mBitmapPaint = new Paint();
        private Paint mFillPaint = new Paint();

        private int mFillColor = DEFAULT_FILL_COLOR;

        private Bitmap mBitmap;
        private BitmapShader mBitmapShader;
        private int mBitmapWidth;
        private int mBitmapHeight;

        private float mDrawableRadius;

        private ColorFilter mColorFilter;

        /// <summary>
        /// mReady and mSetupPending together defer any Setup call made before Initialization has
        /// run; Initialization then runs the pending Setup once.
        /// </summary>
        private bool mReady;
        private bool mSetupPending;
        private bool mBorderOverlay;

        public MidaToCircleImageView(Context context) : base(context)
        {
            Initialization();
        }

        public MidaToCircleImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialization();

        }

        public MidaToCircleImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public MidaToCircleImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, 0)
        {
            Initialization();
        }

        private void Initialization()
        {
            SetScaleType(SCALE_TYPE);

            mReady = true;

            if (mSetupPending)
            {
                Setup();
                mSetupPending = false;
            }
        }

        /// <summary>
        /// The reported scale type is fixed and does not change after construction.
        /// </summary>
        public override ScaleType GetScaleType() {
            return SCALE_TYPE;
        }

        public override void SetScaleType(ScaleType scaleType)
        {
            if (scaleType != SCALE_TYPE)
            {
                throw new ArgumentException(string.Format("ScaleType %s not supported.", scaleType));
            }
        }

        public override void SetAdjustViewBounds(bool adjustViewBounds)
        {
            if (adjustViewBounds) {
                throw new ArgumentException("adjustViewBounds not supported.");
            }
        }

        public int GetFillColor() {
            return mFillColor;
        }

        public void SetFillColor(int fillColor)
        {
            // An unchanged color returns early and does not redraw; a new color updates the fill
            // paint and invalidates the view.
            if (fillColor == mFillColor) {
                return;
            }

            mFillColor = fillColor;
            mFillPaint.Color = new Color(fillColor);
            Invalidate();
        }

        /// <summary>
        /// The resource id is resolved to a color through the context's resources and then passed
        /// to SetFillColor.
        /// </summary>
        public void SetFillColorResource(int fillColorRes) {
            SetFillColor((int)Context.Resources.GetColor(fillColorRes));
        }

        public bool isBorderOverlay() {
            return mBorderOverlay;
        }

        public void SetBorderOverlay(bool borderOverlay)
        {
            if (borderOverlay == mBorderOverlay) {
                return;
            }

            mBorderOverlay = borderOverlay;
            // Rebuilds the shader and bounds through Setup; in the code here mBorderOverlay is
            // read only by isBorderOverlay.
            Setup();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // A size change recomputes the drawing rectangle, radius and shader matrix for the new
            // bounds.
            Setup();
        }

        public override void SetImageBitmap(Bitmap bm)
        {
            base.SetImageBitmap(bm);
            mBitmap = bm;
            Setup();
        }

        public override void SetImageDrawable(Drawable drawable)
        {
            base.SetImageDrawable(drawable);
            // Each image setter calls the base first so the ImageView keeps its own drawable, then
            // keeps a Bitmap copy for the shader and rebuilds it.
            mBitmap = GetBitmapFromDrawable(drawable);
            Setup();
        }

        public override void SetImageResource(int resId)
        {
            base.SetImageResource(resId);
            // After SetImageResource the base has loaded the resource, so the current Drawable
            // property is the one converted here.
            mBitmap = GetBitmapFromDrawable(Drawable);
            Setup();
        }

        public override void SetImageURI(global::Android.Net.Uri uri)
        {
            base.SetImageURI(uri);
            // A null URI clears the bitmap, so OnDraw draws nothing.
            mBitmap = (uri != null) ? GetBitmapFromDrawable(Drawable) : null;
            Setup();
        }

        public override void SetColorFilter(ColorFilter cf)
        {
            // A filter equal to the current one returns early without repainting.
            if (cf == mColorFilter) {
                return;
            }

            mColorFilter = cf;
            mBitmapPaint.SetColorFilter(mColorFilter);
            Invalidate();
        }

        private Bitmap GetBitmapFromDrawable(Drawable drawable)
        {
            if (drawable == null) {
                return null;
            }

            Bitmap bitmap;

            // A BitmapDrawable already holds a bitmap, which is returned directly without drawing
            // a copy.
            if (drawable is BitmapDrawable) {
                return ((BitmapDrawable) drawable).Bitmap;
            }

            try {
                if (drawable is ColorDrawable) {
                    bitmap = Bitmap.CreateBitmap(COLORDRAWABLE_DIMENSION, COLORDRAWABLE_DIMENSION, BITMAP_CONFIG);
                } else {
                    // Other drawables are drawn at their intrinsic size; when that size is not
                    // positive CreateBitmap throws, and the catch below returns null, so the view
                    // draws nothing.
                    bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, BITMAP_CONFIG);
                }

                Canvas canvas = new Canvas(bitmap);
                drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
                drawable.Draw(canvas);
                return bitmap;
            } catch (Exception) {
                return null;
            }
        }

        private void Setup()
        {
            if (!mReady) {
                mSetupPending = true;
                return;
            }

            // Before layout both sizes are zero, so Setup stops here; OnSizeChanged calls it again
            // once the view is measured.
            if (Width == 0 && Height == 0) {
                return;
            }

            // Without a bitmap, Invalidate is still called so an image that was shown before is
            // cleared on the next draw.
            if (mBitmap == null) {
                Invalidate();
                return;
            }

            // Clamp repeats the edge pixels for any area outside the bitmap.
            mBitmapShader = new BitmapShader(mBitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);

            mBitmapPaint.AntiAlias = true;
            mBitmapPaint.SetShader(mBitmapShader);

            mFillPaint.SetStyle(Paint.Style.Fill);
            mFillPaint.AntiAlias = true;
            mFillPaint.Color = new Color(mFillColor);

            mBitmapHeight = mBitmap.Height;
            mBitmapWidth = mBitmap.Width;

            Rect bounds = new Rect(0, 0, Width, Height);
            mDrawableRect.Set(bounds);

            // The radius is half the shorter side, so the circle fits inside the view; a 120 by 80
            // view gives a radius of 40.
            mDrawableRadius = Math.Min(mDrawableRect.Height() / 2, mDrawableRect.Width() / 2);

            UpdateShaderMatrix();
            Invalidate();
        }

        private void UpdateShaderMatrix()
        {
            float scale;
            float dx = 0;
            float dy = 0;

            // Resets the matrix so the scale and translation below are not added onto the previous
            // ones.
            mShaderMatrix.Set(null);

            // Compares the bitmap and view aspect ratios without dividing. A bitmap relatively
            // wider than the view is scaled to the view's height and centered horizontally;
            // otherwise it is scaled to the width and centered vertically. For a 200 by 100 bitmap
            // in a 100 by 100 view, 20000 > 10000, so scale is 1 and dx is -50, which hides 50
            // columns on each side.
            if (mBitmapWidth * mDrawableRect.Height() > mDrawableRect.Width() * mBitmapHeight) {
                scale = mDrawableRect.Height() / mBitmapHeight;
                dx = (mDrawableRect.Width() - mBitmapWidth * scale) * 0.5f;
            } else {
                scale = mDrawableRect.Width() / mBitmapWidth;
                dy = (mDrawableRect.Height() - mBitmapHeight * scale) * 0.5f;
            }

            mShaderMatrix.SetScale(scale, scale);
            // Adding 0.5 and casting to int rounds the offset; the cast truncates toward zero, so
            // a dx of -50 becomes -49.
            mShaderMatrix.PostTranslate((int)(dx + 0.5f) + mDrawableRect.Left,
                    (int)(dy + 0.5f) + mDrawableRect.Top);
            mBitmapShader.SetLocalMatrix(mShaderMatrix);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (mBitmap == null) {
                return;
            }

            // The fill circle is drawn first so that it shows through the transparent parts of the
            // bitmap; a transparent fill color skips this draw.
            if (mFillColor != (int) Color.Transparent) {
                canvas.DrawCircle(Width / 2.0f, Height / 2.0f, mDrawableRadius, mFillPaint);
            }

            canvas.DrawCircle(Width / 2.0f, Height / 2.0f, mDrawableRadius, mBitmapPaint);
        }
    }
}
