/*
 * Result model that adds a single token string to the inherited result fields.
 */
using MidaTo.Shared.Models.Results;

namespace MidaTo.Geopositioning.Models
{
    public class TokenObject : BaseResult
    {
        public string Token { get; set; }
    }
}
