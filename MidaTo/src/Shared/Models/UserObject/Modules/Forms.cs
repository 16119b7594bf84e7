/*
 * Serializable boolean switches for the forms module, held by Options.Forms, each false by
 * default.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Forms
    {
        public bool FormProjectView { get; set; }
        public bool ShowStandardDeviationForm { get; set; }
        public bool AllowUserSja { get; set; }
    }
}
