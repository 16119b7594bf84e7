/*
 * Loads three Arial typefaces from the app's "fonts/" assets into static fields and maps a font
 * name to one of them. Load must run before LoadByName, or lookups return null.
 */
using global::Android.App;
using global::Android.Graphics;

namespace MidaTo.Android
{
    public static partial class FontsManager
    {
        public static string arialName = "arial";
        public static string arialBoldName = "arial_bold";
        public static string arialItalicName = "arial_italic";

        public static Typeface arial;
        public static Typeface arialBold;
        public static Typeface arialItalic;

        /// <summary>
        /// Each call builds new Typeface objects from the assets and replaces the previous ones in
        /// the fields.
        /// </summary>
        public static void Load()
        {
            arial = Typeface.CreateFromAsset (Application.Context.Assets, "fonts/arial.ttf");
            arialBold = Typeface.CreateFromAsset (Application.Context.Assets, "fonts/arial_bold.ttf");
            arialItalic = Typeface.CreateFromAsset (Application.Context.Assets, "fonts/arial_italic.ttf");
        }

        /// <summary>
        /// Any name other than the three literals, including null, falls back to the regular arial
        /// face.
        /// </summary>
        public static Typeface LoadByName(string fontName)
        {
            switch (fontName) {
                case "arial":
                    return arial;
                case "arial_bold":
                    return arialBold;
                case "arial_italic":
                    return arialItalic;
            }

            return arial;
        }
    }
}
