// Stand-in for the Android platform (Xamarin.Android binding): java.util.Locale.
using System;
using System.Globalization;
using Android.Runtime;

namespace Java.Util
{
    /// <summary>
    /// A language and a country.
    /// </summary>
    [Register("java/util/Locale", DoNotGenerateAcw = true)]
    public sealed partial class Locale : Java.Lang.Object
    {
        static Locale defaultLocale;

        /// <summary>
        /// The locale of <paramref name="language"/> in <paramref name="country"/>.
        /// </summary>
        public Locale(string language, string country)
        {
            Language = (language ?? string.Empty).ToLowerInvariant();
            Country = (country ?? string.Empty).ToUpperInvariant();
        }

        /// <summary>
        /// The default locale: at first the culture of the process, or en_US when the process runs
        /// under the invariant culture (a device always has a language).
        /// </summary>
        public static Locale Default
        {
            get
            {
                if (defaultLocale == null)
                {
                    var culture = CultureInfo.CurrentCulture;
                    if (culture.Name.Length == 0)
                    {
                        culture = CultureInfo.GetCultureInfo("en-US");
                    }
                    string country = string.Empty;
                    int dash = culture.Name.IndexOf('-');
                    if (dash > 0)
                    {
                        country = culture.Name.Substring(dash + 1);
                    }
                    defaultLocale = new Locale(culture.TwoLetterISOLanguageName, country);
                }
                return defaultLocale;
            }
            set
            {
                if (value == null)
                {
                    throw new Java.Lang.NullPointerException("Can't set default locale to NULL");
                }
                defaultLocale = value;
            }
        }

        /// <summary>The language code, lower case.</summary>
        public string Language { get; }

        /// <summary>The country code, upper case.</summary>
        public string Country { get; }

        /// <summary>"language_COUNTRY", as Java writes it.</summary>
        public override string ToString()
        {
            return Country.Length == 0 ? Language : Language + "_" + Country;
        }
    }
}
