// Stand-in for the Android platform: the windows on the screen: the top activity's window, then the dialogs and
// popups shown over it; the back key goes to the top one that takes keys.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        private static readonly List<ShownWindow> ShownWindows = new List<ShownWindow>();

        /// <summary>
        /// A window over the activities: its owner (dialog, popup, toast), its root view and the activity
        /// it belongs to (null for the application's).
        /// </summary>
        private sealed class ShownWindow
        {
            public object Owner;
            public View Root;
            public Activity Activity;
        }

        /// <summary>The activity a context belongs to, or null.</summary>
        internal static Activity ActivityOf(Context context)
        {
            for (int depth = 0; context != null && depth < 16; depth++)
            {
                if (context is Activity activity)
                {
                    return activity;
                }
                context = (context as ContextWrapper)?.BaseContext;
            }
            return null;
        }

        /// <summary>
        /// The roots of the views on the screen, bottom first: the decor view of the top activity, then
        /// the windows shown over it (its dialogs and popups, and the application's toasts) in the order
        /// they were shown.
        /// </summary>
        public static IReadOnlyList<View> VisibleRoots
        {
            get
            {
                var roots = new List<View>();
                var top = CurrentActivity;
                if (top != null)
                {
                    roots.Add(top.Window.DecorView);
                }
                lock (ShownWindows)
                {
                    roots.AddRange(ShownWindows.Where(w => w.Activity == null || ReferenceEquals(w.Activity, top)).Select(w => w.Root));
                }
                return roots;
            }
        }

        /// <summary>Puts a window (dialog, popup, toast) on the screen; its views get attached.</summary>
        public static void ShowWindow(object owner, View root)
        {
            lock (ShownWindows)
            {
                ShownWindows.RemoveAll(w => ReferenceEquals(w.Owner, owner));
                ShownWindows.Add(new ShownWindow { Owner = owner, Root = root, Activity = ActivityOf(root.Context) });
            }
            root.DispatchAttachedToWindow();
        }

        /// <summary>Takes a window off the screen; its views get detached.</summary>
        public static void HideWindow(object owner)
        {
            List<View> removed;
            lock (ShownWindows)
            {
                removed = ShownWindows.Where(w => ReferenceEquals(w.Owner, owner)).Select(w => w.Root).ToList();
                ShownWindows.RemoveAll(w => ReferenceEquals(w.Owner, owner));
            }
            foreach (var root in removed)
            {
                root.DispatchDetachedFromWindow();
            }
        }

        /// <summary>The owner (dialog, popup, toast) of the window shown with <paramref name="root"/>, or null.</summary>
        public static object WindowOwner(View root)
        {
            lock (ShownWindows)
            {
                return ShownWindows.FirstOrDefault(w => ReferenceEquals(w.Root, root))?.Owner;
            }
        }

        /// <summary>Whether a window of <paramref name="owner"/> is on the screen.</summary>
        public static bool IsWindowShown(object owner)
        {
            lock (ShownWindows)
            {
                return ShownWindows.Any(w => ReferenceEquals(w.Owner, owner));
            }
        }

        static partial void FindBackHandler(ref Action onBack)
        {
            var top = CurrentActivity;
            List<ShownWindow> shown;
            lock (ShownWindows)
            {
                shown = ShownWindows.Where(w => w.Activity == null || ReferenceEquals(w.Activity, top)).ToList();
            }
            for (int i = shown.Count - 1; i >= 0; i--)
            {
                if (shown[i].Owner is Dialog dialog)
                {
                    onBack = dialog.OnBackPressed;
                    return;
                }
                if (shown[i].Owner is Android.Widget.PopupWindow popup && popup.Focusable)
                {
                    onBack = popup.Dismiss;
                    return;
                }
            }
        }

        /// <summary>Takes the windows of a destroyed activity off the screen.</summary>
        internal static void HideWindowsOf(Activity activity)
        {
            List<View> removed;
            lock (ShownWindows)
            {
                removed = ShownWindows.Where(w => ReferenceEquals(w.Activity, activity)).Select(w => w.Root).ToList();
                ShownWindows.RemoveAll(w => ReferenceEquals(w.Activity, activity));
            }
            foreach (var root in removed)
            {
                root.DispatchDetachedFromWindow();
            }
        }
    }
}
