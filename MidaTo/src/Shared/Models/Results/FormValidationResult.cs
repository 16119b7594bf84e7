/*
 * Validation result tagged with a form definition id; Reset runs at construction.
 */
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Models.Results
{
    public class FormValidationResult : MidaTo.Shared.Models.ValidationResult
    {
        public int DefinitionId { get; set; }

        public FormValidationResult()
        {
            Reset();
        }
    }
}
