namespace MidaTo.Android
{
    /// <summary>
    /// Whether the app is in front of the user; stored as an int under the "AppState" setting.
    /// </summary>
    public enum AppState
    {
        /// <summary>
        /// The app is in front.
        /// </summary>
        Forground = 1
    }
}
