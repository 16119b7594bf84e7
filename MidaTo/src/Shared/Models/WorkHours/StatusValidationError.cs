/*
 * Provides the set of status validation errors, each pairing a numeric code with text from the
 * shared string service, and gathers them into the static Items list through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
	/// <summary>
	/// Status validation error when changing project status on item.
	/// </summary>
	public class StatusValidationError
	{
		#region Properties

		public int Code { get; set; }
		public string Error { get; set; }

		static List<StatusValidationError> items;

		public static List<StatusValidationError> Items
		{
			get { return items; }
			set { items = value; }
		}

		/// <summary>
		/// Each read builds a new instance, so the text reflects the string service at that moment.
		/// </summary>
		public static StatusValidationError Error0
		{
			get
			{
				return new StatusValidationError
				{
					Code = 0,
					Error = ViewModelBase.StringService.StatusError0
				};
			}
		}

		public static StatusValidationError Error1
		{
			get
			{
				return new StatusValidationError
				{
					Code = 1,
					Error = ViewModelBase.StringService.StatusError1
				};
			}
		}

		public static StatusValidationError Error2
		{
			get
			{
				return new StatusValidationError
				{
					Code = 2,
					Error = ViewModelBase.StringService.StatusError2
				};
			}
		}

		public static StatusValidationError Error3
		{
			get
			{
				return new StatusValidationError
				{
					Code = 3,
					Error = ViewModelBase.StringService.StatusError3
				};
			}
		}

		public static StatusValidationError Error4
		{
			get
			{
				return new StatusValidationError
				{
					Code = 4,
					Error = ViewModelBase.StringService.StatusError4
				};
			}
		}
		#endregion

		static StatusValidationError()
		{
			// Items is filled on first use of the type, so the string service must be ready by
			// then.
			Init();
		}

		#region Statics
		public static void Init()
		{
			Items = new List<StatusValidationError>();
			var properties = typeof(StatusValidationError).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);

			// Only public static properties declared here whose names start with Error are read,
			// which takes Error0 to Error4 and excludes Items; list order follows reflection, so
			// look entries up by Code.
			foreach (var property in properties.Where(x => x.Name.StartsWith("Error")).ToArray())
			{
				var error = (StatusValidationError)property.GetValue(null, null);

				Items.Add(error);
			}
		}
		#endregion
	}
}
