/*
 * Collects views from a view hierarchy and reads display and system bar sizes. Every collector
 * walks the tree breadth first, using a list as a queue: it takes the front view, records it if it
 * matches, and appends a ViewGroup's children. As a result the root itself is included when it
 * matches, and results come level by level. The extension methods at the end switch a view between
 * Visible and Gone.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android.Managers
{
    public class UIHelper
    {
        public static List<View> GetAllListViewsAndRecyclerViews(View v)
        {
            List<View> allListViews = new List<View>();
            List<View> pending = new List<View>();
            pending.Add(v);
            while (pending.Count > 0)
            {
                View next = pending[0];
                // Taking from the front and appending children at the back gives level order. For
                // a root with children A and B, where A holds C, the visit order is root, A, B, C.
                pending.RemoveAt(0);
                // Matches ListView and AndroidX RecyclerView, including their subclasses, and
                // still descends into them, so nested lists are also returned.
                if (next is ListView || next is AndroidX.RecyclerView.Widget.RecyclerView)
                {
                    allListViews.Add(next);
                }
                if (next is ViewGroup)
                {
                    ViewGroup group = (ViewGroup)next;
                    int total = group.ChildCount;
                    for (int i = 0; i < total; i++)
                    {
                        pending.Add(group.GetChildAt(i));
                    }
                }
            }

            return allListViews;
        }

        public static List<TextView> GetAllTextViews(View v)
        {
            List<TextView> allTextView = new List<TextView>();
            List<View> pending = new List<View>();
            pending.Add(v);
            while (pending.Count > 0)
            {
                View next = pending[0];
                pending.RemoveAt(0);
                if (next is TextView textView)
                {
                    allTextView.Add(textView);
                }
                if (next is ViewGroup)
                {
                    ViewGroup group = (ViewGroup)next;
                    int total = group.ChildCount;
                    for (int i = 0; i < total; i++)
                    {
                        pending.Add(group.GetChildAt(i));
                    }
                }
            }

            return allTextView;
        }

        public static List<T> GetAllViewsByTypeExcludeIn<T, E>(View v)
        {
            List<T> theType = new List<T>();
            List<View> pending = new List<View>();
            pending.Add(v);
            while (pending.Count > 0)
            {
                View next = pending[0];
                pending.RemoveAt(0);

                // T has no constraint here, so it may be an interface, and any view implementing
                // it matches.
                if (next is T t)
                {
                    // The is-test has already matched, so the pattern variable is the same
                    // object typed as T.
                    theType.Add(t);
                }
                if (next is ViewGroup)
                {
                    ViewGroup group = (ViewGroup)next;
                    // A group of type E is not searched below, though it can itself be returned
                    // when it is also a T; if the root is an E, only the root is examined.
                    if (!(group is E))
                    {
                        int total = group.ChildCount;
                        for (int i = 0; i < total; i++)
                        {
                            pending.Add(group.GetChildAt(i));
                        }
                    }
                }
            }

            return theType;
        }

        /// <summary>
        /// Same as GetAllViewsByTypeExcludeIn with no excluded type, and with T limited to View
        /// types.
        /// </summary>
        public static List<T> GetAllViewsByType<T>(View v) where T : View
        {
            List<T> theType = new List<T>();
            List<View> pending = new List<View>();
            pending.Add(v);
            while (pending.Count > 0)
            {
                View next = pending[0];
                pending.RemoveAt(0);

                if (next is T)
                {
                    theType.Add(next as T);
                }
                if (next is ViewGroup)
                {
                    ViewGroup group = (ViewGroup)next;
                    int total = group.ChildCount;
                    for (int i = 0; i < total; i++)
                    {
                        pending.Add(group.GetChildAt(i));
                    }
                }
            }

            return theType;
        }

        /// <summary>
        /// Uses the same test as GetAllTextViews; Button derives from TextView, so buttons pass it
        /// as well.
        /// </summary>
        public static List<TextView> GetAllTextViewsWithoutButtons(View v)
        {
            List<TextView> allTextView = new List<TextView>();
            List<View> pending = new List<View>();
            pending.Add(v);
            while (pending.Count > 0)
            {
                View next = pending[0];
                pending.RemoveAt(0);
                if (next is TextView textView)
                {
                    allTextView.Add(textView);
                }
                if (next is ViewGroup)
                {
                    ViewGroup group = (ViewGroup)next;
                    int total = group.ChildCount;
                    for (int i = 0; i < total; i++)
                    {
                        pending.Add(group.GetChildAt(i));
                    }
                }
            }

            return allTextView;
        }

        public static Point GetDisplayDimensions(Context context)
        {
            // Reads the default display through the window manager service; JavaCast converts the
            // returned Java object to the IWindowManager interface.
            Display displayXX = context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay;
            DisplayMetrics displayMetrics = new DisplayMetrics();
            displayXX.GetMetrics(displayMetrics);
            // Width and height are copied out before GetRealMetrics refills the same
            // DisplayMetrics object, so the returned point holds the GetMetrics values, the area
            // available to the app.
            int usableWidth = displayMetrics.WidthPixels;
            int usableHeight = displayMetrics.HeightPixels;
            displayXX.GetRealMetrics(displayMetrics);
            int realHeight = displayMetrics.HeightPixels;
            int statusBarHeight = GetStatusBarHeight(context);
            int navBarHiehgt = GetNavigationBarHeight(context);
            return new Point(usableWidth, usableHeight);
        }

        public static int GetStatusBarHeight(Context context)
        {
            try
            {
                var resources = context.Resources;
                // GetIdentifier returns 0 when the framework defines no such dimension, which
                // falls through to a result of 0.
                int resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    // The value comes back in pixels for this context's display density.
                    return resources.GetDimensionPixelSize(resourceId);
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 0;
        }

        public static int GetNavigationBarHeight(Context context)
        {
            try
            {
                var resources = context.Resources;
                // Same lookup as GetStatusBarHeight; any exception while reading resources also
                // yields 0.
                int resourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    return resources.GetDimensionPixelSize(resourceId);
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 0;
        }


    }

    public static class UIHelperExtensions
    {
        public static void GoneIfTrue(this View view, bool invisible)
        {
            // Gone removes the view from layout; none of these methods use Invisible, which would
            // keep the view's space.
            view.Visibility = invisible ? ViewStates.Gone : ViewStates.Visible;
        }

        public static void GoneIfFalse(this View view, bool invisible)
        {
            // Hides the view when the argument is false and shows it when true, the same mapping
            // as VisibleIfTrue.
            view.Visibility = !invisible ? ViewStates.Gone : ViewStates.Visible;
        }

        public static void VisibleIfTrue(this View view, bool visible)
        {
            view.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
