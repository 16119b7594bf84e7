using System;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Java.Interop;
using Java.Lang;

namespace MidaTo.Android
{
    internal class GlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private MidaToButton _saveButton;
        private readonly MidaToEditText _toTextView;
        private ScrollView _scrollView;
        private readonly View _view;

        private int _textY;
        private View _footerLayout;

        public GlobalLayoutListener(
            View view,
            ScrollView scrollView, 
            MidaToButton saveButton,
            MidaToEditText toTextView)
        {
            _scrollView = scrollView;
            _saveButton = saveButton;
            _toTextView = toTextView;
            _view = view;

            _footerLayout = _view.FindViewById(Resource.Id.FooterFrameLayout);
        }
        /// <summary>
        /// Fires on every layout pass. When the visible frame leaves no gap, it records the target
        /// scroll offset; when the keyboard opens, it scrolls there.
        /// </summary>
        public void OnGlobalLayout()
        {
            var r = new Rect();
            _view.RootView.GetWindowVisibleDisplayFrame(r);
            var screenHeight = _view.RootView.Height;

            // r.bottom is the position above soft keypad or device button.
            // if keypad is shown, the r.bottom is smaller than that before.
            int keypadHeight = screenHeight - r.Top;
            // The visible frame's height, subtracted from the root height minus frame top, leaves
            // the height hidden below the frame; no more than the bottom system bar height means
            // the keyboard is closed.
            var statusBarHeight = r.Bottom - r.Top;
            statusBarHeight = keypadHeight - statusBarHeight;
            var bottomBarHeight = 0;
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.M && _view.RootView.RootWindowInsets != null)
            {
                bottomBarHeight = _view.RootView.RootWindowInsets.StableInsetBottom;
            }
            if (statusBarHeight <= bottomBarHeight)
            {
                // Resetting the scroll first makes the screen positions read below independent of
                // any earlier scroll.
                _scrollView.ScrollY = 0;
                var loc = new int[2];
                _toTextView.GetLocationOnScreen(loc);
                _textY = loc[1];
                _scrollView.GetLocationOnScreen(loc);
                var scrollViewY = loc[1];
                // The offset is the field's distance below the scroll view's top, less the footer
                // height, with the footer's bottom padding added twice.
                _textY = _textY - scrollViewY - _footerLayout.Height + _footerLayout.PaddingBottom + _footerLayout.PaddingBottom;
            }
            else
            {
                // _textY only holds a value measured after a closed-keyboard pass; if the first
                // pass already has the keyboard open, this scrolls to 0.
                _scrollView.ScrollTo(0, _textY);
            }
        }
    }
}
