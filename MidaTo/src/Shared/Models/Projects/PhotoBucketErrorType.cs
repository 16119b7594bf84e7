/*
 * Photo bucket errors: None -1, Unknown 0, codes 1 to 4.
 */
namespace MidaTo.Shared.Models.Projects
{
    public enum PhotoBucketErrorType
    {
        None = -1,

        Unknown = 0,

        Project = 1,
        SubProject = 2,
        Images = 3,
        Overdue = 4
    }
}
