/*
 * Request priority kinds numbered 0 to 3; Normal is the default.
 */
namespace MidaTo.Shared.Models
{
    public enum RequestPriority
    {
        Normal = 0,
        RefreshToken = 1,
        Bff = 2,
        BffRefresh = 3
    }
}
