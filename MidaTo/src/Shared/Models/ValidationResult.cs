/*
 * Carries the outcome of a validation; Reset, also called by the constructor, sets Valid true,
 * clears Error and sets Code to 1000.
 */
namespace MidaTo.Shared.Models
{
    public class ValidationResult
    {
        public ValidationResult()
        {
            Reset();
        }

        public bool Valid { get; set; }
        public string Error { get; set; }
        public int Code { get; set; }

        public void Reset()
        {
            Error = null;
            Valid = true;
            Code = 1000;
        }
    }
}
