namespace MidaTo.Shared.Models
{
    /// <summary>
    /// The kind of client, e.g. Mobile app or web site
    /// </summary>
    public enum Client
    {
        /// <summary>
        /// Mobile is zero, so an unset value reads as Mobile.
        /// </summary>
        Mobile = 0,
        Web = 1
    }
}
