// Stand-in for the Android platform (Xamarin.Android binding): CompoundButton.SetButtonDrawable(Drawable).
using Android.Graphics.Drawables;

namespace Android.Widget
{
    public abstract partial class CompoundButton
    {
        /// <summary>
        /// Sets the drawable of the button; nothing is drawn here.
        /// </summary>
        public virtual void SetButtonDrawable(Drawable drawable)
        {
        }
    }
}
