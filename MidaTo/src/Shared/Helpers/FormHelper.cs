/*
 * Recursively sets Parent on every descendant of a category, depth first, so each child links back
 * to the category that lists it. A null or empty child list ends that branch.
 */
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Helpers
{
    public static class FormHelper
    {
        public static void SetCategoryParent(ref FormCategory parent)
        {
            if (parent.ChildFormCategories == null || parent.ChildFormCategories.Count == 0)
            {
                return;
            }

            for (int i = 0; i < parent.ChildFormCategories.Count; i++)
            {
                var child = parent.ChildFormCategories[i];
                child.Parent = parent;
                SetCategoryParent(ref child);
            }
        }
}
}
