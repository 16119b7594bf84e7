/*
 * Three ready-made validation errors for the competence form, one each for an empty name, category
 * and completion date. Each getter builds a new object on every access. Because it formats the
 * shared CannotBeEmpty text with a field label from ViewModelBase.StringService, StringService
 * must be available before any of them is read. All three carry Code 1, so only the Error text
 * tells them apart.
 */
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.CompetenceOverview
{
    public class CompetenceError
    {
        public int Code { get; set; }
        public string Error { get; set; }

        /// <summary>
        /// Example: if CannotBeEmpty is "{0} cannot be empty", this returns that text with the Name
        /// label filled in.
        /// </summary>
        public static CompetenceError Error1
        {
            get
            {
                return new CompetenceError()
                {
                    Code = 1,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Name)
                };
            }
        }

        public static CompetenceError Error2
        {
            get
            {
                return new CompetenceError()
                {
                    Code = 1,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Category)
                };
            }
        }

        public static CompetenceError Error3
        {
            get
            {
                return new CompetenceError()
                {
                    Code = 1,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.CompletionDate)
                };
            }
        }
    }
}
