namespace MidaTo.Shared.Models
{
    public enum ImageStatus
    {
        Local = 0,
        Web = 1,
        /// <summary>
        /// User went offline after taking the photo, something went wrong, or server returned failure. 
        /// Do the UploadImageTask to submit again
        /// </summary>
        Offline = 2,
        Unassigned = 3,
        /// <summary>
        /// Fail is negative, set well apart from the ascending statuses 0 to 3.
        /// </summary>
        Fail = -1000
    }
}
