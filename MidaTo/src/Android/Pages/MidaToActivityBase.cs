/*
 * Activity base that reports two kinds of change to subscribers: screen orientation and
 * soft-keyboard visibility. OnCreate attaches a layout listener to the content view. That listener
 * measures the visible window frame on every layout pass and calls back
 * InvokeKeyboardVisibilityChanged. OnCreate also registers the shared location-provider receiver,
 * and OnDestroy unregisters it.
 */
using System;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;

namespace MidaTo.Android.Pages
{
    public class MidaToActivityBase : MidaToFragmentActivityBase, IKeyboardShowHideEventDispatcher
    {              
        /// <summary>
        /// Starts at the enum default, so the first configuration change raises
        /// OnOrientationChanged whenever the new orientation differs from that default.
        /// </summary>
        protected global::Android.Content.Res.Orientation previousOrientation;

        public event Action OnOrientationChanged;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            var activityRootView = Window.DecorView.FindViewById(global::Android.Resource.Id.Content);
            var keyboardLayoutListener =
                new KeyboardGlobalLayoutListener(activityRootView, this);
                activityRootView.ViewTreeObserver.AddOnGlobalLayoutListener(keyboardLayoutListener);

            RegisterReceivers();
        }
        private void RegisterReceivers()
        {
            // Listens for the platform broadcast sent when location providers are turned on or
            // off.
            RegisterReceiver(LocationServiceStateReceiver.Instance, new IntentFilter("android.location.PROVIDERS_CHANGED"));
        }

        private void UnregisterReceivers()
        {
            UnregisterReceiver(LocationServiceStateReceiver.Instance);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnregisterReceivers();
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            if (previousOrientation != newConfig.Orientation)
            {
                OnOrientationChanged?.Invoke();
            }
            previousOrientation = newConfig.Orientation;
        }

        public event Action<bool> OnKeyboardVisible;

        public void InvokeKeyboardVisibilityChanged(bool isVisible)
        {
            OnKeyboardVisible?.Invoke(isVisible);
        }
    }

    /// <summary>
    /// Infers keyboard visibility by comparing the root view's height with the visible display
    /// frame.
    /// </summary>
    internal class KeyboardGlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private readonly View _rooView;
        private readonly IKeyboardShowHideEventDispatcher _dispatcher;
        /// <summary>
        /// Starts false, so no event is raised until the keyboard first appears.
        /// </summary>
        private bool _isVisible;

        public KeyboardGlobalLayoutListener(View rooView, IKeyboardShowHideEventDispatcher dispatcher)
        {
            _rooView = rooView;
            _dispatcher = dispatcher;
        }

        public void OnGlobalLayout()
        {
            var r = new global::Android.Graphics.Rect();
            //r will be populated with the coordinates of your view that area still visible.

            _rooView.RootView.GetWindowVisibleDisplayFrame(r);

            // Root height less the frame top, e.g. 1920 - 60 = 1860.
            var heightDiff = _rooView.RootView.Height - r.Top;

        var radiolsitHeight = r.Bottom - r.Top;
            // Height not covered by the visible frame, e.g. 1860 - (1100 - 60) = 820; any value
            // above the bottom system bar height counts as visible.
            radiolsitHeight = heightDiff - radiolsitHeight;

            // Before API 23, or without insets, the threshold is 0, so any hidden height counts as
            // a keyboard.
            var bottomBarHeight = 0;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M && _rooView.RootView.RootWindowInsets != null)
            {
                bottomBarHeight = _rooView.RootView.RootWindowInsets.StableInsetBottom;
            }

            var isVisible = radiolsitHeight > bottomBarHeight;

            // Dispatches only on a change, so repeated layout passes do not repeat events.
            if (isVisible != _isVisible)
            {
                _isVisible = isVisible;
                _dispatcher.InvokeKeyboardVisibilityChanged(_isVisible);
            }
        }
    }
}
