using System;
using System.Globalization;
using System.Reflection;
using MidaTo.Shared.Localization;

namespace MidaTo.Android
{
    /// <summary>
    /// The application's texts: a key is looked up among the app's string resources in the
    /// current culture. As the string service of the view models it fills every text of
    /// <see cref="StringServiceBase"/> the same way.
    /// </summary>
    public class LocalizationManager : StringServiceBase
    {
        /// <summary>
        /// Index of the localization attribute in the "localization" styleable: it holds the
        /// key of a view's text.
        /// </summary>
        public const int LOCALIZATION = 0;

        /// <summary>
        /// The language whose promo images and links are used when the device language has none.
        /// </summary>
        private const string DEFAULT_AD_LANGUAGE = "en";

        /// <summary>
        /// The culture of the user's language, set when the application culture changes. The
        /// string resources follow the configuration of the app's resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Fills every text of the string service from the string resource of the same name,
        /// with the first letter in upper case (logIn is "LogIn").
        /// </summary>
        public override void Init()
        {
            var fields = typeof(StringServiceBase).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var field in fields)
            {
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(this, Translate(char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1)));
                }
            }
        }

        /// <summary>
        /// The text of the key in the current culture; the key itself when the app has no string
        /// of that name.
        /// </summary>
        public static string Translate(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            return GetString(key) ?? key;
        }

        /// <summary>
        /// Gives the specific culture name (e.g. "sv-SE") of a two-letter language; false, with
        /// the default language's culture name, when the language is not known.
        /// </summary>
        public static bool TryGetLocale(string twoLettersLanguage, out string locale)
        {
            try
            {
                locale = CultureInfo.CreateSpecificCulture(twoLettersLanguage).Name;
                return !string.IsNullOrEmpty(locale);
            }
            catch (CultureNotFoundException)
            {
                locale = CultureInfo.CreateSpecificCulture(DEFAULT_AD_LANGUAGE).Name;
                return false;
            }
        }

        /// <summary>
        /// The site link and the demo path of the promo screen. A language without promo images
        /// (drawable "midato_" + language) is replaced with the default one.
        /// </summary>
        public static void GetAdUrls(ref string twoLettersLanguage, out string sdUrl, out string demoUrl)
        {
            var context = global::Android.App.Application.Context;
            if (context.Resources.GetIdentifier("midato_" + twoLettersLanguage, "drawable", context.PackageName) == 0)
            {
                twoLettersLanguage = DEFAULT_AD_LANGUAGE;
            }
            sdUrl = GetString("AdUrl");
            demoUrl = GetString("AdDemoUrl");
        }

        /// <summary>
        /// The app's string resource of the given name, or null when the app has none.
        /// </summary>
        private static string GetString(string name)
        {
            var context = global::Android.App.Application.Context;
            int id = context.Resources.GetIdentifier(name, "string", context.PackageName);
            return id == 0 ? null : context.Resources.GetString(id);
        }
    }
}
