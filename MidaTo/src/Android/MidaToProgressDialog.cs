/*
 * A dialog with a transparent window background and a 0.8 dim behind it. Each time it is shown,
 * the platform message text, if that view exists, is switched to the app's Arial typeface.
 */
namespace MidaTo.Android
{
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;
    using global::Android.Views;
    using global::Android.Widget;
    using global::Android.OS;
    public class MidaToProgressDialog : global::Android.App.Dialog
    {
		public MidaToProgressDialog(Context context) : base(context)
		{
		}

        protected override void OnCreate(Bundle savedInstanceState)
        {
			base.OnCreate(savedInstanceState);
			this.Window.SetBackgroundDrawable(new ColorDrawable(new Color(0,0,0,0)));
			this.Window.SetDimAmount(0.8f);
		}

        public override void Show()
        {
            base.Show();
            // The lookup runs after base.Show so the dialog's views exist; an id of 0 means the
            // platform has no such resource.
            int messageViewId = this.Context.Resources.GetIdentifier("message", "id", "android");
            if (messageViewId > 0)
            {
                TextView messageView = this.FindViewById<TextView>(messageViewId);
                if (messageView != null)
                {
                    messageView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
                }
            }
        }
    }
}
