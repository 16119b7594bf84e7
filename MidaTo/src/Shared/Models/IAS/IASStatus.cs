/*
 * A named status entry that also carries its IASEStatus value.
 */
namespace MidaTo.Shared.Models.IAS
{
    public class IASStatus : BaseINamed
    {
        public IASEStatus Status { get; set; }
    }
}
