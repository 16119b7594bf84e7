namespace MidaTo.Shared.Models.Forms
{
    public enum FormCategoryMode
    {
        /// <summary>
        /// Category is zero, the value of an unset mode.
        /// </summary>
        Category = 0,
        Project = 1,
    }
}
