/*
 * Endpoint kinds numbered 0 to 2; Predifined is the default.
 */
namespace MidaTo.Shared.Models
{
    public enum EndPointType
    {
        Predifined = 0,
        Custom = 1,
        Story = 2
    }
}
