/*
 * Describes customer validation errors as a localized message plus a numeric code, taking its
 * texts from ViewModelBase.StringService. Each ErrorN property builds a new instance on every
 * read, so its text follows the string service at that moment. InitErrors collects one instance of
 * each into the shared static Items list, which the static constructor creates empty.
 */
using MidaTo.Shared.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Shared.Models.Customers
{
	public class CustomerExError
	{
		#region Constructor / Destructor

		static CustomerExError()
		{
			Items = new List<CustomerExError>();
		}

		#endregion

		#region Properties

		public string Error { get; set; }

		public int Code { get; set; }

		public static CustomerExError Error0
		{
			get { return new CustomerExError() { Error = ViewModelBase.StringService.GoodsError0, Code = 0 }; }
		}

		public static CustomerExError Error1
		{
			// CannotBeEmpty is used as a format string whose placeholder receives the field's
			// display name.
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Name), Code = 1 }; }
		}

		public static CustomerExError Error2
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.CustomerNumber), Code = 2 }; }
		}

		public static CustomerExError Error3
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Email), Code = 3 }; }
		}

		public static CustomerExError Error4
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Address), Code = 4 }; }
		}

		public static CustomerExError Error5
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.PostalNo), Code = 5 }; }
		}

		public static CustomerExError Error6
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Place), Code = 6 }; }
		}

		public static CustomerExError Error7
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.OrgNumber), Code = 7 }; }
		}

		public static CustomerExError Error8
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Mobile), Code = 8 }; }
		}

		public static CustomerExError Error9
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.CustomerNumber), Code = 2 }; }
		}

		public static CustomerExError Error10
		{
			get { return new CustomerExError() { Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Comment), Code = 10 }; }
		}

		/// <summary>
		/// Shared by all callers and empty until InitErrors runs.
		/// </summary>
		public static List<CustomerExError> Items { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Reflection picks the public static properties declared here whose names start with
		/// "Error". That takes Error0 to Error10 and skips both Items and the instance property
		/// Error, so one call adds 11 entries. Items is never cleared, so a second call appends
		/// another 11, and stored texts keep the wording they had when read.
		/// </summary>
		public static void InitErrors()
		{
			foreach (var item in typeof(CustomerExError).GetProperties(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Where(x => x.Name.StartsWith("Error")).ToArray())
			{
				// A null target is allowed here because each selected property is static.
				var error = (CustomerExError)item.GetValue(null);

				Items.Add(error);
			}
		}

		#endregion
	}
}
