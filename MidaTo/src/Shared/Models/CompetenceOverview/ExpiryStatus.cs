namespace MidaTo.Shared.Models.CompetenceOverview
{
    /// <summary>
    /// Represents the expiry status of a certificate
    /// </summary>
    public enum ExpiryStatus
    {
        /// <summary>
        /// Below Normal: the certificate shows no status dot.
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Notify code = 1
        /// Does not expire or below X days, where X is default NotifyThreshold set by administrator
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Notify code = 2
        /// Inside NotifyThreshold days
        /// </summary>
        Notify = 2,

        /// <summary>
        /// Notify code = 3
        /// Certificate has expired
        /// </summary>
        Expired = 3
    }
}
