// Stand-in for the Android platform (Xamarin.Android binding): Android.Views.Window, the window of an activity
// or dialog. Its decor view is the root of the view tree the device shows: a frame holding the content frame
// (android.R.id.content) into which SetContentView inflates the layout.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// The top-level window of an activity or dialog.
    /// </summary>
    public partial class Window : Java.Lang.Object
    {
        private FrameLayout decor;
        private FrameLayout content;

        /// <summary>Creates the window of <paramref name="context"/>.</summary>
        internal Window(Context context)
        {
            Context = context;
        }

        /// <summary>The context of the window.</summary>
        public Context Context { get; }

        /// <summary>The layout parameters of the window.</summary>
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        /// <summary>The background of the window.</summary>
        internal Drawable Background { get; private set; }

        /// <summary>The features requested.</summary>
        internal WindowFeatures Features { get; private set; }

        /// <summary>The root view of the window.</summary>
        public View DecorView
        {
            get
            {
                EnsureDecor();
                return decor;
            }
        }

        /// <summary>The frame that holds the content view.</summary>
        internal ViewGroup ContentParent
        {
            get
            {
                EnsureDecor();
                return content;
            }
        }

        /// <summary>The view that has the focus, or null.</summary>
        public View CurrentFocus => decor?.FindFocus();

        private void EnsureDecor()
        {
            if (decor != null)
            {
                return;
            }
            decor = new FrameLayout(Context);
            content = new FrameLayout(Context) { Id = Android.Resource.Id.Content };
            decor.AddView(content, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        /// <summary>Replaces the content by the layout <paramref name="layoutResID"/>.</summary>
        public virtual void SetContentView(int layoutResID)
        {
            ContentParent.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, content, true);
        }

        /// <summary>Replaces the content by <paramref name="view"/>.</summary>
        public virtual void SetContentView(View view)
        {
            SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        /// <summary>Replaces the content by <paramref name="view"/> with layout parameters.</summary>
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            ContentParent.RemoveAllViews();
            if (view != null)
            {
                content.AddView(view, @params);
            }
        }

        /// <summary>Adds <paramref name="view"/> to the content.</summary>
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            ContentParent.AddView(view, @params);
        }

        /// <summary>Finds a view of the window by id.</summary>
        public View FindViewById(int id)
        {
            return DecorView.FindViewById(id);
        }

        /// <summary>Finds a view of the window by id.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            return DecorView.FindViewById(id) as T;
        }

        /// <summary>Makes the window's views attached (shown).</summary>
        internal void Attach()
        {
            DecorView.DispatchAttachedToWindow();
        }

        /// <summary>Makes the window's views detached (removed).</summary>
        internal void Detach()
        {
            decor?.DispatchDetachedFromWindow();
        }

        /// <summary>Asks for a feature.</summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            Features |= featureId;
            return true;
        }

        /// <summary>Adds window flags.</summary>
        public void AddFlags(WindowManagerFlags flags)
        {
            Attributes.Flags |= flags;
        }

        /// <summary>Sets window flags under a mask.</summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        }

        /// <summary>Sets how the window and the soft keyboard interact.</summary>
        public void SetSoftInputMode(SoftInput mode)
        {
            Attributes.SoftInputMode = mode;
        }

        /// <summary>Sets the size of the window.</summary>
        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
        }

        /// <summary>Sets the gravity of the window.</summary>
        public void SetGravity(GravityFlags gravity)
        {
            Attributes.Gravity = gravity;
        }

        /// <summary>Sets the background of the window.</summary>
        public void SetBackgroundDrawable(Drawable drawable)
        {
            Background = drawable;
        }

        /// <summary>Sets the background of the window from a resource.</summary>
        public void SetBackgroundDrawableResource(int resId)
        {
            Background = null;
        }

        /// <summary>Sets how much the window behind is dimmed.</summary>
        public void SetDimAmount(float amount)
        {
            Attributes.DimAmount = amount;
        }

        /// <summary>Sets the colour of the navigation bar.</summary>
        public void SetNavigationBarColor(Android.Graphics.Color color)
        {
        }

    }
}
