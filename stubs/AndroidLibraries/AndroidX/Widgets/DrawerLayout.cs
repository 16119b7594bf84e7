// Stand-in for AndroidX DrawerLayout (Xamarin.AndroidX.DrawerLayout binding): androidx.drawerlayout.widget.DrawerLayout.
// The children with a left/right (start/end) layout_gravity are drawers. A drawer is open or closed;
// a closed drawer is made INVISIBLE, as the real widget does. Opening or closing reports the settling
// state at once and, after the (not drawn) slide, on the UI thread, the opened/closed event and the
// idle state.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>
    /// A layout with drawers that slide in from its edges.
    /// </summary>
    [Register("androidx/drawerlayout/widget/DrawerLayout", DoNotGenerateAcw = true)]
    public partial class DrawerLayout : ViewGroup
    {
        private const int RelativeLayoutDirection = 0x00800000;
        private const int HorizontalGravityMask = 0x07;
        private const int GravityLeft = 0x03;
        private const int GravityRight = 0x05;

        /// <summary>The drawer may be opened and closed by the user.</summary>
        public const int LockModeUnlocked = 0;

        /// <summary>The drawer stays closed.</summary>
        public const int LockModeLockedClosed = 1;

        /// <summary>No drawer is moving.</summary>
        public const int StateIdle = 0;

        /// <summary>A drawer is settling to open or closed.</summary>
        public const int StateSettling = 2;

        /// <summary>
        /// Creates the layout.
        /// </summary>
        public DrawerLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the layout from layout attributes.
        /// </summary>
        public DrawerLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the layout from layout attributes and a default style.
        /// </summary>
        public DrawerLayout(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Creates the layout for a Java reference.
        /// </summary>
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Events

        /// <summary>
        /// Raised when a drawer has opened.
        /// </summary>
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;

        /// <summary>
        /// Raised when a drawer has closed.
        /// </summary>
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        /// <summary>
        /// Raised when the drawer motion state changes.
        /// </summary>
        public event EventHandler<DrawerStateChangedEventArgs> DrawerStateChanged;

        /// <summary>
        /// Arguments of DrawerOpened.
        /// </summary>
        public partial class DrawerOpenedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            /// <summary>
            /// The drawer that opened.
            /// </summary>
            public View DrawerView { get; private set; }
        }

        /// <summary>
        /// Arguments of DrawerClosed.
        /// </summary>
        public partial class DrawerClosedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            /// <summary>
            /// The drawer that closed.
            /// </summary>
            public View DrawerView { get; private set; }
        }

        /// <summary>
        /// Arguments of DrawerStateChanged.
        /// </summary>
        public partial class DrawerStateChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public DrawerStateChangedEventArgs(int newState)
            {
                NewState = newState;
            }

            /// <summary>
            /// StateIdle, StateDragging or StateSettling.
            /// </summary>
            public int NewState { get; private set; }
        }

        #endregion

        #region Drawers

        /// <summary>
        /// Opens the drawer <paramref name="drawerView"/>.
        /// </summary>
        public void OpenDrawer(View drawerView)
        {
            var lp = (LayoutParams)drawerView.LayoutParameters;
            if (lp.IsOpen)
            {
                return;
            }

            lp.IsOpen = true;
            drawerView.Visibility = ViewStates.Visible;
            RaiseStateChanged(StateSettling);
            Post(() =>
            {
                DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawerView));
                RaiseStateChanged(StateIdle);
            });
        }

        /// <summary>
        /// Closes the drawer <paramref name="drawerView"/>.
        /// </summary>
        public void CloseDrawer(View drawerView)
        {
            var lp = (LayoutParams)drawerView.LayoutParameters;
            if (!lp.IsOpen)
            {
                return;
            }

            lp.IsOpen = false;
            RaiseStateChanged(StateSettling);
            Post(() =>
            {
                drawerView.Visibility = ViewStates.Invisible;
                DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawerView));
                RaiseStateChanged(StateIdle);
            });
        }

        /// <summary>
        /// Closes every open drawer.
        /// </summary>
        public void CloseDrawers()
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (IsDrawerView(child))
                {
                    CloseDrawer(child);
                }
            }
        }

        /// <summary>
        /// Whether the drawer <paramref name="drawer"/> is open.
        /// </summary>
        public bool IsDrawerOpen(View drawer)
        {
            return ((LayoutParams)drawer.LayoutParameters).IsOpen;
        }

        /// <summary>
        /// Whether the drawer at edge <paramref name="drawerGravity"/> is open.
        /// </summary>
        public bool IsDrawerOpen(int drawerGravity)
        {
            var drawer = FindDrawerWithGravity(drawerGravity);
            return drawer != null && IsDrawerOpen(drawer);
        }

        /// <summary>
        /// Whether any part of the drawer <paramref name="drawer"/> shows; it shows while open.
        /// </summary>
        public bool IsDrawerVisible(View drawer)
        {
            return IsDrawerOpen(drawer);
        }

        /// <summary>
        /// Locks or unlocks the drawer <paramref name="drawerView"/>; a drawer locked closed is
        /// closed.
        /// </summary>
        public void SetDrawerLockMode(int lockMode, View drawerView)
        {
            ((LayoutParams)drawerView.LayoutParameters).LockMode = lockMode;
            if (lockMode == LockModeLockedClosed)
            {
                CloseDrawer(drawerView);
            }
        }

        /// <summary>
        /// Locks or unlocks every drawer.
        /// </summary>
        public void SetDrawerLockMode(int lockMode)
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (IsDrawerView(child))
                {
                    SetDrawerLockMode(lockMode, child);
                }
            }
        }

        /// <summary>
        /// Sets the colour that covers the content while a drawer is open; nothing is drawn here.
        /// </summary>
        public void SetScrimColor(int color)
        {
        }

        private void RaiseStateChanged(int state)
        {
            DrawerStateChanged?.Invoke(this, new DrawerStateChangedEventArgs(state));
        }

        private static int AbsoluteHorizontalGravity(int gravity)
        {
            // Left-to-right layout: start is left and end is right.
            return gravity & ~RelativeLayoutDirection & HorizontalGravityMask;
        }

        private static bool IsDrawerView(View child)
        {
            var lp = child.LayoutParameters as LayoutParams;
            if (lp == null)
            {
                return false;
            }

            var gravity = AbsoluteHorizontalGravity(lp.Gravity);
            return gravity == GravityLeft || gravity == GravityRight;
        }

        private View FindDrawerWithGravity(int gravity)
        {
            var wanted = AbsoluteHorizontalGravity(gravity);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (IsDrawerView(child) && AbsoluteHorizontalGravity(((LayoutParams)child.LayoutParameters).Gravity) == wanted)
                {
                    return child;
                }
            }

            return null;
        }

        #endregion

        #region Layout

        /// <summary>
        /// A child from a layout file gets DrawerLayout parameters, with its layout_gravity.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// A child added without parameters fills the layout, as content.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        /// <summary>
        /// DrawerLayout parameters made from other parameters.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is ViewGroup.MarginLayoutParams margins ? new LayoutParams(margins) : new LayoutParams(p);
        }

        /// <summary>
        /// Whether the parameters are DrawerLayout parameters.
        /// </summary>
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        /// <summary>
        /// A drawer child starts closed, so it is made INVISIBLE.
        /// </summary>
        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (IsDrawerView(child) && !((LayoutParams)child.LayoutParameters).IsOpen)
            {
                child.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Lays out the children; there is no layout pass here.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        /// <summary>
        /// The layout parameters of a DrawerLayout child.
        /// </summary>
        [Register("androidx/drawerlayout/widget/DrawerLayout$LayoutParams", DoNotGenerateAcw = true)]
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>The drawer is open.</summary>
            internal bool IsOpen;

            /// <summary>The lock mode of the drawer.</summary>
            internal int LockMode;

            /// <summary>
            /// Creates parameters from layout attributes.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                Gravity = ParseGravity(LayoutGravity(attrs));
            }

            /// <summary>
            /// Creates parameters of the given size.
            /// </summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }

            /// <summary>
            /// Creates parameters from other parameters.
            /// </summary>
            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
            }

            /// <summary>
            /// Creates parameters from other margin parameters.
            /// </summary>
            public LayoutParams(ViewGroup.MarginLayoutParams source)
                : base(source)
            {
            }

            /// <summary>
            /// The edge of a drawer child, as gravity flags; 0 for the content.
            /// </summary>
            public int Gravity { get; set; }

            private static string LayoutGravity(IAttributeSet attrs)
            {
                if (attrs == null)
                {
                    return null;
                }

                for (var i = 0; i < attrs.AttributeCount; i++)
                {
                    var name = attrs.GetAttributeName(i);
                    if (name == "layout_gravity" || name.EndsWith(":layout_gravity", StringComparison.Ordinal))
                    {
                        return attrs.GetAttributeValue(i);
                    }
                }

                return null;
            }

            private static int ParseGravity(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return 0;
                }

                if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    return Convert.ToInt32(value.Substring(2), 16);
                }

                if (int.TryParse(value, out var number))
                {
                    return number;
                }

                var gravity = 0;
                foreach (var part in value.Split('|'))
                {
                    switch (part.Trim())
                    {
                        case "left":
                            gravity |= GravityLeft;
                            break;
                        case "right":
                            gravity |= GravityRight;
                            break;
                        case "start":
                            gravity |= RelativeLayoutDirection | GravityLeft;
                            break;
                        case "end":
                            gravity |= RelativeLayoutDirection | GravityRight;
                            break;
                    }
                }

                return gravity;
            }
        }

        #endregion
    }
}
