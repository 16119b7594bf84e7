/*
 * A catalogue of numbered validation errors, each exposed as a static property that builds a fresh
 * instance pairing its code with localized text read from the string service at that moment.
 * InitErrors collects them through reflection into the shared static Items list, which the static
 * constructor creates empty; until InitErrors runs, Items has no entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
	public class ValidationError
	{
        /// <summary>
        /// Each read allocates a new object, so two reads never return the same reference, and the
        /// text reflects the strings in effect at that read.
        /// </summary>
        public static ValidationError Error0 { get { return new ValidationError { Code = 0, Error = ViewModelBase.StringService.Error0 }; } }
        public static ValidationError Error1 { get { return new ValidationError { Code = 1, Error = ViewModelBase.StringService.Error1 }; } }
        public static ValidationError Error2 { get { return new ValidationError { Code = 2, Error = ViewModelBase.StringService.Error2 }; } }
        public static ValidationError Error3 { get { return new ValidationError { Code = 3, Error = ViewModelBase.StringService.Error3 }; } }
        public static ValidationError Error4 { get { return new ValidationError { Code = 4, Error = ViewModelBase.StringService.Error4 }; } }
        public static ValidationError Error5 { get { return new ValidationError { Code = 5, Error = ViewModelBase.StringService.Error5 }; } }
        public static ValidationError Error6 { get { return new ValidationError { Code = 6, Error = ViewModelBase.StringService.Error6 }; } }
        public static ValidationError Error7 { get { return new ValidationError { Code = 7, Error = ViewModelBase.StringService.Error7 }; } }
        public static ValidationError Error8 { get { return new ValidationError { Code = 8, Error = ViewModelBase.StringService.Error8 }; } }
        public static ValidationError Error9 { get { return new ValidationError { Code = 9, Error = ViewModelBase.StringService.Error9 }; } }
        public static ValidationError Error10 { get { return new ValidationError { Code = 10, Error = ViewModelBase.StringService.Error10 }; } }
        public static ValidationError Error11 { get { return new ValidationError { Code = 11, Error = ViewModelBase.StringService.Error11 }; } }
        public static ValidationError Error12 { get { return new ValidationError { Code = 12, Error = ViewModelBase.StringService.Error12 }; } }
        public static ValidationError Error13 { get { return new ValidationError { Code = 13, Error = ViewModelBase.StringService.Error13 }; } }
        public static ValidationError Error14 { get { return new ValidationError { Code = 14, Error = ViewModelBase.StringService.Error14 }; } }
        public static ValidationError Error15 { get { return new ValidationError { Code = 15, Error = ViewModelBase.StringService.Error15 }; } }
        public static ValidationError Error16 { get { return new ValidationError { Code = 16, Error = ViewModelBase.StringService.Error16 }; } }
        public static ValidationError Error17 { get { return new ValidationError { Code = 17, Error = ViewModelBase.StringService.Error17 }; } }
        public static ValidationError Error18 { get { return new ValidationError { Code = 18, Error = ViewModelBase.StringService.Error18 }; } }
        public static ValidationError Error19 { get { return new ValidationError { Code = 19, Error = ViewModelBase.StringService.Error19 }; } }
        public static ValidationError Error20 { get { return new ValidationError { Code = 20, Error = ViewModelBase.StringService.Error20 }; } }
        public static ValidationError Error21 { get { return new ValidationError { Code = 21, Error = ViewModelBase.StringService.Error21 }; } }
        public static ValidationError Error22 { get { return new ValidationError { Code = 22, Error = ViewModelBase.StringService.Error22 }; } }
        public static ValidationError Error23 { get { return new ValidationError { Code = 23, Error = ViewModelBase.StringService.Error23 }; } }
        public static ValidationError Error24 { get { return new ValidationError { Code = 24, Error = ViewModelBase.StringService.Error24 }; } }
        public static ValidationError Error25 { get { return new ValidationError { Code = 25, Error = ViewModelBase.StringService.Error25 }; } }
        public static ValidationError Error26 { get { return new ValidationError { Code = 26, Error = ViewModelBase.StringService.Error26 }; } }
        public static ValidationError Error27 { get { return new ValidationError { Code = 27, Error = ViewModelBase.StringService.Error27 }; } }
        public static ValidationError Error28 { get { return new ValidationError { Code = 28, Error = ViewModelBase.StringService.Error28 }; } }
        /// <summary>
        /// Codes are not contiguous: 31 and 36 to 39 have no property, and codes 29 and 32 to 35
        /// are declared further down.
        /// </summary>
        public static ValidationError Error30 { get { return new ValidationError { Code = 30, Error = ViewModelBase.StringService.Error30 }; } }
        public static ValidationError Error40 { get { return new ValidationError { Code = 40, Error = ViewModelBase.StringService.Error40 }; } }
        public static ValidationError Error41 { get { return new ValidationError { Code = 41, Error = ViewModelBase.StringService.Error41 }; } }
        public static ValidationError Error42 { get { return new ValidationError { Code = 42, Error = ViewModelBase.StringService.Error42 }; } }
        public static ValidationError Error43 { get { return new ValidationError { Code = 43, Error = ViewModelBase.StringService.Error43 }; } }

        public static ValidationError Error32 { get { return new ValidationError { Code = 32, Error = ViewModelBase.StringService.Error32 }; } }
        public static ValidationError Error34 { get { return new ValidationError { Code = 34, Error = ViewModelBase.StringService.Error34 }; } }
        /// <summary>
        /// Codes 29 and 33 take their text from the work-hour registration entries rather than from
        /// an entry named after the code.
        /// </summary>
        public static ValidationError Error29 { get { return new ValidationError { Code = 29, Error = ViewModelBase.StringService.WorkhourRegistrationError29 }; } }
        public static ValidationError Error33 { get { return new ValidationError { Code = 33, Error = ViewModelBase.StringService.WorkhourRegistrationError33 }; } }

        /// <summary>
        /// The text is composed by formatting the DoesNotSeemToBeValid pattern with the activity
        /// category name.
        /// </summary>
        public static ValidationError Error35 { get { return new ValidationError { Code = 35, Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.ActivityCategory) }; } }

        /// <summary>
        /// Only InitErrors fills this list; its own name does not start with Error, so the
        /// reflection scan skips it.
        /// </summary>
        public static List<ValidationError> Items { get; set; }

		public ValidationError()
		{
		}

		static ValidationError() {
			ValidationError.Items = new List<ValidationError> ();
		}


		public int Code { get; set; }
		public string Error { get; set; }

		public static void InitErrors() {
			// Only public static properties declared here whose names start with Error are read,
			// 39 in all. Reflection gives no guaranteed order, so Items need not follow the code
			// order.
			foreach (var item in typeof(ValidationError).GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(x => x.Name.StartsWith("Error")).ToArray())
			{
				var pair = item.GetValue(null, null) as ValidationError;
				// Entries are appended without clearing, so calling InitErrors twice stores each
				// error twice.
				ValidationError.Items.Add(pair);
			}
		}


	}
}
