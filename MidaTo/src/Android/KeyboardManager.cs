/*
 * Static helpers show and hide the soft keyboard through the system InputMethodManager, and attach
 * touch handlers that hide it. Hiding first moves focus onto a page view. The touch helpers leave
 * each event unhandled, so the touched view still reacts normally.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Icu.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Debug = System.Diagnostics.Debug;

namespace MidaTo.Android
{
    public static class KeyboardManager
    {
        public static void ShowSoftKeyboard(View view, ShowFlags showFlags = ShowFlags.Implicit)
        {
            InputMethodManager im = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
            im.ShowSoftInput(view, showFlags);

        }

        public static void HideSoftKeyboard(global::Android.OS.IBinder windowToken)
        {
            // Focus is pulled onto MainPage.View, or onto GalleryPhotoEditorPage.View when the
            // former is null, before the keyboard is hidden, so that an editor does not keep focus
            // once the keyboard closes.
            MainPage.View?.RequestFocus();
            if (MainPage.View == null && GalleryPhotoEditorPage.View != null)
            {
                GalleryPhotoEditorPage.View.RequestFocus();
            }

            InputMethodManager im = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
            im.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
        }


        public static void HideKeyboardOnTouch(this View view)
        {
            // This fires on every touch event (down, move and up alike), so the hide request
            // repeats throughout a gesture.
            view.Touch += (sender, args) =>
            {
                HideSoftKeyboard(view.WindowToken);
                // Leaving the event unhandled lets the view's own touch and click processing
                // continue after the keyboard is hidden.
                args.Handled = false;
            };


        }

        public static void HideEditorOnTouch(this View view)
        {
            view.Touch += (sender, args) =>
            {
                // Only the end of a gesture counts; down and move events leave the editor alone.
                if (args.Event.Action == MotionEventActions.Up || args.Event.Action == MotionEventActions.Cancel)
                {
                    // Views whose Context is not an Activity are skipped, because HideEditor needs
                    // the activity window's current focus.
                    Activity activity = view.Context as Activity;
                    if (activity != null)
                    {
                        HideEditor(activity);
                    }
                }
                args.Handled = false;
            };
        }
        /// <summary>
        /// Only a focused MidaToEditText is cleared. Focus on any other view leaves the keyboard
        /// as it is.
        /// </summary>
        public static void HideEditor(Activity activity)
        {
            if (activity == null)
            {
                return;
            }

            View currentFocus = activity.Window.CurrentFocus;
            if (currentFocus is MidaToEditText)
            {
                currentFocus.ClearFocus();
                KeyboardManager.HideSoftKeyboard(currentFocus.WindowToken);
            }
        }
    }
}
