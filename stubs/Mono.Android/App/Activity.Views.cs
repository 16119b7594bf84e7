// Stand-in for the Android platform (Xamarin.Android binding): the view members of Android.App.Activity:
// its window, SetContentView (inflated through LayoutInflater from the app's layout XML), FindViewById over
// the window's views, the focus, and the key and touch entry points.
using System;
using Android.Content.Res;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        private Window window;

        /// <summary>The window of the activity.</summary>
        public virtual Window Window => window ?? (window = new Window(this));

        /// <summary>The inflater of the activity's layouts.</summary>
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        /// <summary>The view that has the focus, or null.</summary>
        public virtual View CurrentFocus => window?.CurrentFocus;

        /// <summary>Sets the content from the layout <paramref name="layoutResID"/>.</summary>
        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(layoutResID);
            OnContentChanged();
        }

        /// <summary>Sets the content to <paramref name="view"/>.</summary>
        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
            OnContentChanged();
        }

        /// <summary>Sets the content to <paramref name="view"/> with layout parameters.</summary>
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Window.SetContentView(view, @params);
            OnContentChanged();
        }

        /// <summary>Adds <paramref name="view"/> to the content.</summary>
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            Window.AddContentView(view, @params);
            OnContentChanged();
        }

        /// <summary>Called when the content view changed.</summary>
        public virtual void OnContentChanged()
        {
        }

        /// <summary>Finds a view of the activity by id, or null.</summary>
        public virtual View FindViewById(int id)
        {
            return Window.FindViewById(id);
        }

        /// <summary>Finds a view of the activity by id, or null.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            return FindViewById(id) as T;
        }

        /// <summary>Asks for a window feature.</summary>
        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return Window.RequestFeature(featureId);
        }

        /// <summary>Called when the configuration changes (the device never changes it).</summary>
        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        /// <summary>Passes a touch event to the window's views.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            OnUserInteraction();
            return Window.DecorView.DispatchTouchEvent(ev);
        }

        /// <summary>Passes a key event to the window's views; an unhandled back key calls OnBackPressed.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            OnUserInteraction();
            return Window.DecorView.DispatchKeyEvent(e) || (e.Action == KeyEventActions.Up && OnKeyUp(e.KeyCode, e)) || (e.Action == KeyEventActions.Down && OnKeyDown(e.KeyCode, e));
        }

        /// <summary>A key was pressed; the back key is handled on release.</summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return keyCode == Keycode.Back;
        }

        /// <summary>A key was released; the back key calls OnBackPressed.</summary>
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        partial void MakeVisibleCore()
        {
            Window.Attach();
        }

        partial void RemoveWindowCore()
        {
            ApplicationHost.HideWindowsOf(this);
            window?.Detach();
        }
    }
}
