/*
 * Holds the app-wide font scale type and a matching pixel offset, and notifies listeners when it
 * changes. OnFontScaleChanged stores the type and converts 0 sp for Normal, or 4 sp for any other
 * type, to pixels. It then raises FontScaleChanged with a null sender.
 */
using System;
namespace MidaTo.Android
{
    public static class FontScaleManager
    {
        public const int FONT_SCALE_MANAGER_NORMAL = 0;
        public const int FONT_SCALE_MANAGER_LARGE = 4;

        public static event EventHandler FontScaleChanged;
        public static FontScaleType currentType { get; private set; }

        private static int scale;
        public static int Scale { get { return scale; } private set { scale = value; } }

        public static void OnFontScaleChanged(FontScaleType type)
        {
            currentType = type;
            scale = ValueConverterManager.SpToPx(currentType == FontScaleType.Normal ? FONT_SCALE_MANAGER_NORMAL : FONT_SCALE_MANAGER_LARGE);

            if (FontScaleChanged != null) FontScaleChanged(null, EventArgs.Empty);
        }
    }
}
