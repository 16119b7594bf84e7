/*
 * Catalogue of validation errors for the approver fields, each pairing a localized message with a
 * numeric code. Every ErrorN property builds a new instance on each read from
 * ViewModelBase.StringService, mostly by filling a field name into a shared template. InitErrors
 * collects all of these instances into the static Items list by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ExternalHours
{
    public class ApproverError
    {
        public string Error { get; set; }
        public int Code { get; set; }

        public static List<ApproverError> Items { get; set; } = new List<ApproverError>();

        public static ApproverError Error0 => new ApproverError { Error = ViewModelBase.StringService.GoodsError0, Code = 0 };
        public static ApproverError Error1 => new ApproverError { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Name), Code = 1 };
        public static ApproverError Error2 => new ApproverError { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Company), Code = 2 };
        public static ApproverError Error3 => new ApproverError { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Email), Code = 3 };
        /// <summary>
        /// This shares Code 3 with Error3, so Code alone cannot tell an empty email from an invalid
        /// one.
        /// </summary>
        public static ApproverError Error3_1 => new ApproverError { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Email), Code = 3 };
        public static ApproverError Error4 => new ApproverError { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Prefix), Code = 4 };
        public static ApproverError Error5 => new ApproverError { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Mobile), Code = 5 };
        public static ApproverError Error5_1 => new ApproverError { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Mobile) };
        public static ApproverError Error6 => new ApproverError { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.VerificationCode), Code = 6 };

        public static void InitErrors()
        {
            // Only the public static properties declared here whose names start with Error are
            // taken, which leaves out Items. Type.GetProperties does not promise declaration
            // order, so do not rely on an entry's position in Items.
            var properties = typeof(ApproverError).GetProperties(
                BindingFlags.DeclaredOnly |
                BindingFlags.Public |
                BindingFlags.Static).Where(x => x.Name.StartsWith("Error")).ToArray();
            foreach (var prop in properties)
            {
                ApproverError error = (ApproverError)prop.GetValue(null);
                // Items is never cleared here, so each call appends another full set. The texts
                // stay fixed at the moment of the call.
                Items.Add(error);
            }
        }
    }
}
