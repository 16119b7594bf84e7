// Stand-in for the Android platform (Xamarin.Android binding): android.view.View, the members about
// drawing (background, drawing cache, layers, OnDraw), rectangles of the view, focus change calls
// with their rectangle, and view animations. Nothing is drawn.
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.Animations;

namespace Android.Views
{
    public partial class View
    {
        Drawable background;

        /// <summary>
        /// The background of the view.
        /// </summary>
        public virtual Drawable Background
        {
            get => background;
            set => background = value;
        }

        /// <summary>
        /// The resource id of the background last set from a resource, or 0.
        /// </summary>
        public int BackgroundResourceId { get; private set; }

        /// <summary>
        /// Sets the background to a color.
        /// </summary>
        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundResourceId = 0;
            Background = new ColorDrawable(color);
        }

        /// <summary>
        /// Sets the background to a drawable resource (0 removes it).
        /// </summary>
        public virtual void SetBackgroundResource(int resid)
        {
            BackgroundResourceId = resid;
            Background = resid == 0 ? null : Resources.GetDrawable(resid);
        }

        /// <summary>
        /// Sets the background to a drawable.
        /// </summary>
        public virtual void SetBackgroundDrawable(Drawable background)
        {
            BackgroundResourceId = 0;
            Background = background;
        }

        /// <summary>
        /// The foreground of the view.
        /// </summary>
        public virtual Drawable Foreground { get; set; }

        /// <summary>
        /// Draws the view; nothing is drawn here except through the app's OnDraw.
        /// </summary>
        public virtual void Draw(Canvas canvas)
        {
            OnDraw(canvas);
        }

        /// <summary>
        /// Draws the content of the view.
        /// </summary>
        protected virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>
        /// Sets the layer type of the view.
        /// </summary>
        public virtual void SetLayerType(LayerType layerType, Paint paint)
        {
            LayerType = layerType;
        }

        /// <summary>
        /// The drawing cache of the view: with the cache enabled, a bitmap of the view's size (at least one pixel,
        /// as no layout pass sizes views here) that the view has drawn itself into; otherwise null.
        /// </summary>
        public virtual Bitmap DrawingCache
        {
            get
            {
                if (!DrawingCacheEnabled)
                {
                    return null;
                }

                var cache = Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888);
                Draw(new Canvas(cache));
                return cache;
            }
        }

        private Bitmap drawingCache;

        /// <summary>
        /// The drawing cache of the view: the bitmap BuildDrawingCache drew (built now when the cache is enabled).
        /// </summary>
        public virtual Bitmap GetDrawingCache(bool autoScale)
        {
            if (DrawingCacheEnabled)
            {
                BuildDrawingCache(autoScale);
            }

            return drawingCache;
        }

        /// <summary>
        /// Builds the drawing cache: a bitmap of the view's size that the view has drawn itself into.
        /// </summary>
        public virtual void BuildDrawingCache()
        {
            BuildDrawingCache(false);
        }

        /// <summary>
        /// Builds the drawing cache: a bitmap of the view's size that the view has drawn itself into.
        /// </summary>
        public virtual void BuildDrawingCache(bool autoScale)
        {
            drawingCache = Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888);
            Draw(new Canvas(drawingCache));
        }

        /// <summary>
        /// Called when the view gains or loses the focus.
        /// </summary>
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }

        partial void NotifyFocusChanged(bool gainFocus, FocusSearchDirection direction)
        {
            OnFocusChanged(gainFocus, direction, null);
        }

        /// <summary>
        /// The visible bounds of the view on the screen; false when it is not shown.
        /// </summary>
        public bool GetGlobalVisibleRect(Rect r)
        {
            var location = new int[2];
            GetLocationOnScreen(location);
            r.Set(location[0], location[1], location[0] + Width, location[1] + Height);
            return IsShown && Width > 0 && Height > 0;
        }

        /// <summary>
        /// The part of the window that is not covered by system bars or the keyboard: the whole display here.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            var metrics = Resources.DisplayMetrics;
            outRect.Set(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }

        /// <summary>
        /// The animation set on the view, or null.
        /// </summary>
        public virtual Android.Views.Animations.Animation Animation { get; set; }

        /// <summary>
        /// Cancels the view animation that has not run yet.
        /// </summary>
        public virtual void ClearAnimation()
        {
            Animation?.Cancel();
            Animation = null;
        }

        /// <summary>
        /// Starts a view animation: it runs to its end on the UI thread right after this call.
        /// </summary>
        public virtual void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation?.StartOn(this);
        }
    }
}
