// Stand-in for the Android platform (Xamarin.Android binding): android.widget.PopupWindow, Toast and
// RemoteViews. A shown popup puts its content view on the screen over the activity (ApplicationHost.ShowWindow);
// a shown toast puts a text view there for its duration.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A window that floats on top of the activity.
    /// </summary>
    public partial class PopupWindow : Java.Lang.Object
    {
        View contentView;
        IOnDismissListener onDismissListener;

        /// <summary>Creates an empty popup.</summary>
        public PopupWindow()
        {
        }

        /// <summary>Creates an empty popup in a context.</summary>
        public PopupWindow(Context context)
            : this(context, null)
        {
        }

        /// <summary>Creates an empty popup in a context from attributes.</summary>
        public PopupWindow(Context context, IAttributeSet attrs)
        {
        }

        /// <summary>The view shown in the popup.</summary>
        public virtual View ContentView
        {
            get => contentView;
            set => contentView = value;
        }

        /// <summary>The width of the popup.</summary>
        public virtual int Width { get; set; }

        /// <summary>The height of the popup.</summary>
        public virtual int Height { get; set; }

        /// <summary>Whether the popup takes the focus.</summary>
        public virtual bool Focusable { get; set; }

        /// <summary>Whether a touch outside the popup dismisses it.</summary>
        public virtual bool OutsideTouchable { get; set; }

        /// <summary>The animation style of the popup; nothing runs here.</summary>
        public virtual int AnimationStyle { get; set; }

        /// <summary>How the popup meets the soft keyboard.</summary>
        public virtual SoftInput SoftInputMode { get; set; }

        /// <summary>The background of the popup.</summary>
        public virtual Drawable Background { get; private set; }

        /// <summary>Sets the background of the popup.</summary>
        public virtual void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
        }

        /// <summary>Whether the popup is shown.</summary>
        public virtual bool IsShowing { get; private set; }

        /// <summary>The view the popup was shown by, or null.</summary>
        internal View Anchor { get; private set; }

        /// <summary>Shows the popup under a view.</summary>
        public virtual void ShowAsDropDown(View anchor)
        {
            ShowAsDropDown(anchor, 0, 0);
        }

        /// <summary>Shows the popup under a view, moved by an offset.</summary>
        public virtual void ShowAsDropDown(View anchor, int xoff, int yoff)
        {
            Show(anchor);
        }

        /// <summary>Shows the popup under a view, moved by an offset, with a gravity.</summary>
        public virtual void ShowAsDropDown(View anchor, int xoff, int yoff, GravityFlags gravity)
        {
            ShowAsDropDown(anchor, xoff, yoff);
        }

        /// <summary>Shows the popup at a place of the window of a view.</summary>
        public virtual void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            Show(parent);
        }

        void Show(View anchor)
        {
            if (IsShowing || contentView == null)
            {
                return;
            }
            IsShowing = true;
            Anchor = anchor;
            Android.App.ApplicationHost.ShowWindow(this, contentView);
        }

        /// <summary>Moves or resizes the shown popup.</summary>
        public virtual void Update(int x, int y, int width, int height)
        {
        }

        /// <summary>Applies changed properties to the shown popup.</summary>
        public virtual void Update()
        {
        }

        /// <summary>Closes the popup and tells the dismiss listeners.</summary>
        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Anchor = null;
            Android.App.ApplicationHost.HideWindow(this);
            onDismissListener?.OnDismiss();
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Sets the listener of dismissal.</summary>
        public virtual void SetOnDismissListener(IOnDismissListener onDismissListener)
        {
            this.onDismissListener = onDismissListener;
        }

        /// <summary>Raised when the popup is dismissed.</summary>
        public event EventHandler DismissEvent;

        /// <summary>Listener of dismissal.</summary>
        public partial interface IOnDismissListener : IJavaObject
        {
            /// <summary>Called when the popup is dismissed.</summary>
            void OnDismiss();
        }
    }

    /// <summary>
    /// How long a toast is shown.
    /// </summary>
    public enum ToastLength
    {
        /// <summary>A short time.</summary>
        Short = 0,
        /// <summary>A long time.</summary>
        Long = 1,
    }

    /// <summary>
    /// A short message shown over the screen.
    /// </summary>
    public partial class Toast : Java.Lang.Object
    {
        readonly Context context;

        /// <summary>Creates a toast in a context.</summary>
        public Toast(Context context)
        {
            this.context = context;
        }

        /// <summary>Makes a toast with a text.</summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context) { Text = text, Duration = duration };
        }

        /// <summary>Makes a toast with a text.</summary>
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration)
        {
            return MakeText(context, text?.ToString(), duration);
        }

        /// <summary>Makes a toast with a string resource.</summary>
        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return MakeText(context, Android.Content.Res.Resources.System.GetString(resId), duration);
        }

        /// <summary>The text of the toast.</summary>
        public string Text { get; private set; }

        /// <summary>Sets the text of the toast.</summary>
        public void SetText(string s)
        {
            Text = s;
        }

        /// <summary>How long the toast is shown.</summary>
        public virtual ToastLength Duration { get; set; }

        /// <summary>A custom view of the toast.</summary>
        public virtual View View { get; set; }

        /// <summary>Sets where the toast is shown.</summary>
        public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
        }

        /// <summary>Shows the toast over the screen for its duration.</summary>
        public virtual void Show()
        {
            View view = View ?? new TextView(context) { Text = Text };
            Android.App.ApplicationHost.ShowWindow(this, view);
            if (Android.OS.Looper.MainLooper != null)
            {
                new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(Cancel, Duration == ToastLength.Long ? 3500 : 2000);
            }
        }

        /// <summary>Hides the toast.</summary>
        public virtual void Cancel()
        {
            Android.App.ApplicationHost.HideWindow(this);
        }
    }

    /// <summary>
    /// A view tree shown in another process (notifications); its values are only kept.
    /// </summary>
    public partial class RemoteViews : Java.Lang.Object
    {
        readonly Dictionary<int, string> texts = new Dictionary<int, string>();

        /// <summary>Creates remote views of a layout.</summary>
        public RemoteViews(string packageName, int layoutId)
        {
            PackageName = packageName;
            LayoutId = layoutId;
        }

        /// <summary>The package of the layout.</summary>
        public string PackageName { get; }

        /// <summary>The layout.</summary>
        public int LayoutId { get; }

        /// <summary>Sets the text of a text view.</summary>
        public void SetTextViewText(int viewId, string text)
        {
            texts[viewId] = text;
        }

        /// <summary>Sets the text of a text view.</summary>
        public void SetTextViewText(int viewId, Java.Lang.ICharSequence text)
        {
            texts[viewId] = text?.ToString();
        }

        /// <summary>Sets the image of an image view.</summary>
        public void SetImageViewResource(int viewId, int srcId)
        {
        }
    }
}
