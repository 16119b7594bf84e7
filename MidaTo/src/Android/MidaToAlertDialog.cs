/*
 * Shows an alert dialog that restyles the platform's stock parts once it is on screen, and raises
 * a BackPressed event after the base back handling. The title, the message and the three standard
 * buttons are looked up by their framework resource names, and each one found is switched to the
 * shared Arial typeface. For each button that is found, motion-event splitting is turned off on
 * its parent, so touches from a second finger are not sent to another button while one is held.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;



using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;


using System;






using global::Android.Content;
using global::Android.Graphics;


namespace MidaTo.Android
{
    public class MidaToAlertDialog : AlertDialog
    {
        /// <summary>
        /// Raised after the base back handling has run, so subscribers see the dialog after the
        /// back key has been processed.
        /// </summary>
        public event EventHandler BackPressed;

        public MidaToAlertDialog(Context context)
            : base(context, 3)
        {
        }

        public override void Show()
        {
            // The base Show must run first, because the dialog's view hierarchy is only built when
            // it is shown, so the FindViewById lookups below would find nothing before it.
            base.Show();
            // GetIdentifier returns 0 when the "android" package has no resource of that name, so
            // each lookup is guarded by a > 0 check before FindViewById is called.
            int id = Context.Resources.GetIdentifier("alertTitle", "id", "android");
            if ((id > 0))
            {
                var titleView = FindViewById<TextView>(id);
                if ((titleView != null))
                    titleView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
            }

            var messageId = Context.Resources.GetIdentifier("message", "id", "android");
            if ((messageId > 0))
            {
                var tv = FindViewById<TextView>(messageId);
                if ((tv != null))
                    tv.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
            }

            var button1Id = Context.Resources.GetIdentifier("button1", "id", "android");
            if ((button1Id > 0))
            {
                var btn = FindViewById<Button>(button1Id);
                if ((btn != null))
                {
                    var parent = btn.Parent;
                    // Turning off splitting on the button bar stops a multi-touch gesture from
                    // being delivered to two buttons at the same time.
                    if ((parent != null) && (parent is ViewGroup))
                    {
                        (parent as ViewGroup).MotionEventSplittingEnabled = false;
                    }

                    btn.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
                }
            }

            var button2Id = Context.Resources.GetIdentifier("button2", "id", "android");
            if ((button2Id > 0))
            {

                var btn = FindViewById<Button>(button2Id);
                if ((btn != null))
                {
                    var parent = btn.Parent;
                    if ((parent != null) && (parent is ViewGroup))
                    {
                        (parent as ViewGroup).MotionEventSplittingEnabled = false;
                    }

                    btn.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
                }
            }

            var button3Id = Context.Resources.GetIdentifier("button3", "id", "android");
            if ((button3Id > 0))
            {
                var btn = FindViewById<Button>(button3Id);
                if ((btn != null))
                {
                    var parent = btn.Parent;
                    if (((parent != null) && (parent is ViewGroup)))
                    {
                        (parent as ViewGroup).MotionEventSplittingEnabled = false;
                    }

                    btn.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
                }
            }
        }

        public override void OnBackPressed()
        {
            // The base call cancels the dialog when it is cancelable, and the event is raised
            // whether or not that happens.
            base.OnBackPressed();
            BackPressed?.Invoke(this, EventArgs.Empty);
        }
    }
}
