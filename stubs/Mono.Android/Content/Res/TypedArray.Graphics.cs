// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.TypedArray, the
// members that read colors, dimensions and drawables.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public partial class TypedArray
    {
        /// <summary>
        /// The color at the index ("#RRGGBB" or "@color/x"), or <paramref name="defValue"/>.
        /// </summary>
        public Color GetColor(int index, int defValue)
        {
            string value = Resolved(index);
            return new Color(value == null || !value.StartsWith("#", StringComparison.Ordinal) ? defValue : ResourceTable.ParseColor(value));
        }

        /// <summary>
        /// The color state list at the index (a single color here), or null.
        /// </summary>
        public ColorStateList GetColorStateList(int index)
        {
            string value = Resolved(index);
            return value == null || !value.StartsWith("#", StringComparison.Ordinal) ? null : ColorStateList.ValueOf(new Color(ResourceTable.ParseColor(value)));
        }

        /// <summary>
        /// The dimension at the index in pixels, or <paramref name="defValue"/>.
        /// </summary>
        public float GetDimension(int index, float defValue)
        {
            string value = Resolved(index);
            return value == null ? defValue : ResourceTable.ParseDimension(value, resources.DisplayMetrics.Density, resources.DisplayMetrics.ScaledDensity);
        }

        /// <summary>
        /// The dimension at the index in whole pixels (rounded), or <paramref name="defValue"/>.
        /// </summary>
        public int GetDimensionPixelSize(int index, int defValue)
        {
            return Resolved(index) == null ? defValue : (int)(GetDimension(index, 0) + 0.5f);
        }

        /// <summary>
        /// The drawable at the index, or null.
        /// </summary>
        public Drawable GetDrawable(int index)
        {
            string value = Resolved(index);
            if (value == null)
            {
                return null;
            }
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                return new ColorDrawable(new Color(ResourceTable.ParseColor(value)));
            }
            int id = GetResourceId(index, 0);
            return id == 0 ? null : resources.GetDrawable(id);
        }
    }
}
