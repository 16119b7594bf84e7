/*
 * Extension methods that lower-case or upper-case only the first character, culture-invariantly;
 * an empty string throws on s[0].
 */
namespace MidaTo.Shared.Helpers
{
    public static class StringHelper
    {
        public static string FirstLetterToLover(this string s)
        {
            return char.ToLowerInvariant(s[0]) + s.Substring(1);
        }

        public static string FirstLetterToUpper(this string s)
        {
            return char.ToUpperInvariant(s[0]) + s.Substring(1);
        }
    }
}
