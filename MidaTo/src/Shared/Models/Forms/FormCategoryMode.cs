namespace MidaTo.Shared.Models.Forms
{
    public enum FormCategoryMode
    {
        /// <summary>
        /// No mode chosen yet; the SubProjects setter turns it into Project.
        /// </summary>
        Noone = -1,
        /// <summary>
        /// Category is zero, the value of an unset mode.
        /// </summary>
        Category = 0,
        Project = 1,
    }
}
