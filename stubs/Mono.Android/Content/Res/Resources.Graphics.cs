// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.Resources, the
// members that give colors and drawables. Colors are read from values/*.xml; the app's drawables are
// blank placeholders, so a drawable resource gives an empty ColorDrawable.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public partial class Resources
    {
        /// <summary>
        /// The color resource with the given number.
        /// </summary>
        public virtual Color GetColor(int id)
        {
            return GetColor(id, null);
        }

        /// <summary>
        /// The color resource with the given number, for a theme.
        /// </summary>
        public virtual Color GetColor(int id, Theme theme)
        {
            string value = ResourceTable.GetValue(id, "color");
            if (value == null)
            {
                throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
            }
            return new Color(ResourceTable.ParseColor(ResourceTable.Resolve(value)));
        }

        /// <summary>
        /// The color state list resource with the given number (a single color here).
        /// </summary>
        public virtual ColorStateList GetColorStateList(int id)
        {
            return GetColorStateList(id, null);
        }

        /// <summary>
        /// The color state list resource with the given number, for a theme (a single color here).
        /// </summary>
        public virtual ColorStateList GetColorStateList(int id, Theme theme)
        {
            string value = ResourceTable.GetValue(id, "color");
            return ColorStateList.ValueOf(new Color(value == null ? 0 : ResourceTable.ParseColor(ResourceTable.Resolve(value))));
        }

        /// <summary>
        /// The drawable resource with the given number.
        /// </summary>
        public virtual Drawable GetDrawable(int id)
        {
            return GetDrawable(id, null);
        }

        /// <summary>
        /// The drawable resource with the given number, for a theme.
        /// </summary>
        public virtual Drawable GetDrawable(int id, Theme theme)
        {
            string color = ResourceTable.GetValue(id, "color");
            if (color != null)
            {
                return new ColorDrawable(new Color(ResourceTable.ParseColor(ResourceTable.Resolve(color))));
            }
            if (ResourceTable.GetName(id, "drawable") == null && ResourceTable.GetName(id, "mipmap") == null)
            {
                throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
            }
            return new ColorDrawable(Color.Transparent);
        }
    }
}
