namespace MidaTo.Android.Managers
{
    public partial class PermissionManager
    {
        /// <summary>
        /// Request codes of permission requests that one feature makes; they follow the request
        /// codes of storage, camera and location above.
        /// </summary>
        public enum RequestType
        {
            /// <summary>
            /// The location, asked for to sort a work route by distance.
            /// </summary>
            SortByGps = 4
        }
    }
}
