/*
 * Smart card registration models: the result of a registration, the input sent for one, and a
 * catalogue of numbered validation errors whose texts come from ViewModelBase.StringService. The
 * result exposes its Id as a SmartCardValidationErrorCode and never hands out a null Items list.
 * SmartCardValidationError.InitErrors gathers its Error properties into a static list by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.SmartCard
{
	/// <summary>
	/// Both the constructor and the Items getter ensure that an item list is present.
	/// </summary>
	public class SmartCardRegistrationResult : BaseResult
	{
		List<SmartCardRegistration> items;

		public int Id { get; set; }

		/// <summary>
		/// Id doubles as an error code. A value defined in SmartCardValidationErrorCode is cast to
		/// that code, and any other Id yields None.
		/// </summary>
		public SmartCardValidationErrorCode InvalidMemberType
		{
			get
			{
				if (Enum.IsDefined(typeof(SmartCardValidationErrorCode), Id))
					return (SmartCardValidationErrorCode)Id;

				return SmartCardValidationErrorCode.None;
			}
		}

		public string Message { get; set; }

		public CardGeofence Geofence { get; set; }

		/// <summary>
		/// Serialized under the JSON name Result. The getter creates an empty list when none
		/// exists, and the setter ignores null, so a null in the payload keeps the current list.
		/// </summary>
		[JsonProperty("Result")]
		public List<SmartCardRegistration> Items
		{
			get
			{
				if (items == null)
					items = new List<SmartCardRegistration>();

				return items;
			}
			set
			{
				if (value != null)
					items = value;
			}
		}

		public int SubsequentOptionsCount { get; set; }

		public SmartCardRegistrationResult()
		{
			items = new List<SmartCardRegistration>();
			SubsequentOptionsCount = 0;
		}
	}

	public class SmartCardValidationError
	{
		public int Code { get; set; }
		public string Error { get; set; }

		/// <summary>
		/// Each property builds a new instance on every read, so its text is whatever StringService
		/// returns at that moment.
		/// </summary>
		public static SmartCardValidationError Error1 => new SmartCardValidationError { Code = 1, Error = ViewModelBase.StringService.SmartCardError1 };
		public static SmartCardValidationError Error2 => new SmartCardValidationError { Code = 2, Error = ViewModelBase.StringService.SmartCardError2 };
		public static SmartCardValidationError Error3 => new SmartCardValidationError { Code = 3, Error = ViewModelBase.StringService.SmartCardError3 };
		public static SmartCardValidationError Error4 => new SmartCardValidationError { Code = 4, Error = ViewModelBase.StringService.SmartCardError4 };
		public static SmartCardValidationError Error5 => new SmartCardValidationError { Code = 5, Error = ViewModelBase.StringService.SmartCardError5 };
		public static SmartCardValidationError Error6 => new SmartCardValidationError { Code = 6, Error = ViewModelBase.StringService.SmartCardError6 };
		public static SmartCardValidationError Error7 => new SmartCardValidationError { Code = 7, Error = ViewModelBase.StringService.SmartCardError7 };
		public static SmartCardValidationError Error8 => new SmartCardValidationError { Code = 8, Error = ViewModelBase.StringService.SmartCardError8 };
		public static SmartCardValidationError Error9 => new SmartCardValidationError { Code = 9, Error = ViewModelBase.StringService.SmartCardError9 };
		public static SmartCardValidationError Error10 => new SmartCardValidationError { Code = 10, Error = ViewModelBase.StringService.SmartCardError10 };
		public static SmartCardValidationError Error11 => new SmartCardValidationError { Code = 11, Error = ViewModelBase.StringService.SmartCardError11 };
		public static SmartCardValidationError Error12 => new SmartCardValidationError { Code = 12, Error = ViewModelBase.StringService.SmartCardError12 };
		public static SmartCardValidationError Error13 => new SmartCardValidationError { Code = 13, Error = ViewModelBase.StringService.Error5 };
		public static SmartCardValidationError Error14 => new SmartCardValidationError { Code = 14, Error = ViewModelBase.StringService.SmartCardError14 };
		public static SmartCardValidationError Error15 => new SmartCardValidationError { Code = 15, Error = ViewModelBase.StringService.SmartCardError15 };
		public static SmartCardValidationError Error16 => new SmartCardValidationError { Code = 16, Error = ViewModelBase.StringService.SmartCardError16 };

		/// <summary>
		/// Starts empty and is filled only by InitErrors.
		/// </summary>
		public static List<SmartCardValidationError> Items { get; set; } = new List<SmartCardValidationError>();

		/// <summary>
		/// Reads every public static property whose name starts with Error, which here means Error1
		/// through Error16, and appends each value to Items in the order reflection returns them.
		/// Items is not cleared first, so a second call adds another 16 entries.
		/// </summary>
		public static void InitErrors()
		{
			var ins = typeof(SmartCardValidationError).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy).Where(x => x.Name.StartsWith("Error")).ToArray();

			foreach (var p in ins)
			{
				var err = (SmartCardValidationError)p.GetValue(null);

				Items.Add(err);
			}
		}
	}

	public class SmartCardRegistration
	{
		public ProjectInner Project { get; set; }
		public SubProject SubProject { get; set; }
		public DateTime Date { get; set; }
		public bool IsRegisteringIn { get; set; }
		public bool IsOrder { get; set; }
	}

	public class SmartCardRegistrationInput
	{
		public int ProjectId { get; set; }

		public int SubProjectId { get; set; }

		public int CardType { get; set; }

		public bool OverrideAccuracyCheck { get; set; }

		public LocationPoint Location { get; set; }
	}
}
