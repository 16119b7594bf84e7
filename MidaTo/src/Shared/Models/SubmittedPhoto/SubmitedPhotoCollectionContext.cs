/*
 * Photo collection contexts: the default 0 is Projects, and None is -1.
 */
namespace MidaTo.Shared.Models.SubmittedPhoto
{
    public enum SubmitedPhotoCollectionContext
    {
        None = -1,
        Projects = 0,
        SubProjects = 1
    }
}
