namespace MidaTo.Android
{
    public partial class MainPage
    {
        /// <summary>
        /// The key that the Google web services (directions, geocoding) are called with; the same
        /// key the application declares for maps.
        /// </summary>
        public static string ApiKeyServer => MainApplication.MAPS_KEY;
    }
}
