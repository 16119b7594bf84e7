/*
 * Font scales Normal 0 and Large 4; the values between them have no name.
 */
namespace MidaTo.Shared.Models.Settings
{
    public enum FontScale
    {
        Normal = 0,
        Large = 4
    }
}
