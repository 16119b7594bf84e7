/*
 * Statuses Submitted 1, InProcess 2, Closed 3; zero has no name.
 */
namespace MidaTo.Shared.Models.IAS
{
    public enum IASEStatus
    {
        Submitted = 1,
        InProcess = 2,
        Closed = 3
    }
}
