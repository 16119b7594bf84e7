// Stand-in for the Android platform (Xamarin.Android binding): the resource members of Android.Content.Context
// (Resources, Assets, Theme, GetString, GetColor, GetDrawable, ObtainStyledAttributes), read from the app's
// resources through Android.Content.Res.Resources.
using System;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public abstract partial class Context
    {
        private Resources.Theme theme;

        /// <summary>The app's resources.</summary>
        public virtual Resources Resources => Resources.System;

        /// <summary>The app's assets.</summary>
        public virtual AssetManager Assets => Resources.Assets;

        /// <summary>The theme of the context.</summary>
        public virtual Resources.Theme Theme => theme ?? (theme = Resources.NewTheme());

        /// <summary>A string resource.</summary>
        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        /// <summary>A string resource formatted with <paramref name="formatArgs"/>.</summary>
        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            return Resources.GetString(resId, formatArgs);
        }

        /// <summary>A text resource.</summary>
        public string GetText(int resId)
        {
            return Resources.GetText(resId);
        }

        /// <summary>A colour resource.</summary>
        public Android.Graphics.Color GetColor(int id)
        {
            return Resources.GetColor(id);
        }

        /// <summary>A drawable resource.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            return Resources.GetDrawable(id);
        }

        /// <summary>Reads styled attributes of an attribute set.</summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            return Theme.ObtainStyledAttributes(set, attrs, 0, 0);
        }

        /// <summary>Reads styled attributes of an attribute set, with defaults from a style.</summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            return Theme.ObtainStyledAttributes(set, attrs, defStyleAttr, defStyleRes);
        }

        /// <summary>Reads styled attributes of the theme.</summary>
        public TypedArray ObtainStyledAttributes(int[] attrs)
        {
            return Theme.ObtainStyledAttributes(null, attrs, 0, 0);
        }
    }
}
