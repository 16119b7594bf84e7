/*
 * Builds a request URL into the ref argument. The first overload prefixes the configured main URL,
 * plus "/MobileAPI" when UseUrlSuffix is set; the second picks one of two fixed hosts by nb.
 */
namespace MidaTo.Shared.Helpers
{
    public static class UrlHelper
    {
        public static void ProcessUrl(ref string processedUrl, string requestUrl)
        {
            processedUrl = Settings.Instance.MainUrl + (Settings.Instance.UseUrlSuffix ? "/MobileAPI" : string.Empty) + requestUrl;
        }
        public static void ProcessUrl(ref string processedUrl, string requestUrl, bool nb)
        {
            if (nb) processedUrl = "https://mobileapi.nb-region.example" + requestUrl;
            else processedUrl = "https://mobileapi.sv-region.example" + requestUrl;
        }
    }
}
