/*
 * Keeps one shared set of company registration rules and applies them to the app's entry types.
 * Initialize first clears all state with Reset. It then copies option blocks from the user object
 * into private fields through a chain of module initializers, which also fill OfflineTOC with the
 * collections each offline screen needs. The ObeyToRules overloads copy those fields onto an item
 * as show, hide and required flags, and most of them do nothing until Initialize has finished. The
 * Validate overloads read the same fields, and some also read flags that ObeyToRules set on the
 * item; they write the first failing error's code and text into a result passed by ref, then
 * return, so the expected order is Initialize, then ObeyToRules on an item, then Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Triplog;
using MidaTo.Shared.Models.UserObject.Modules;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.Models.IAS;

namespace MidaTo.Shared
{
	/// <summary>
	/// Holds the company's registration settings, loaded from the user object by Initialize, and
	/// checks each kind of entry against them. Initialize clears everything first, so settings from
	/// an earlier user never carry over to the next one.
	/// </summary>
	public class RegistrationRules : BindableBase
	{
		/// <summary>
		/// Maps each offline screen to the collections it needs cached. A null list means the
		/// screen is only a menu entry that needs no data of its own. Reset clears this map, and
		/// the Initialize* methods fill it again.
		/// </summary>
		public Dictionary<OfflineItem, List<CollectionType>> OfflineTOC;

		/// <summary>
		/// Static lock object used only by the Instance getter, so every thread contends on the
		/// same monitor while the single instance is first created.
		/// </summary>
		private static object syncRoot = new object();

		/// <summary>
		/// Offline
		/// </summary>
		private bool offlineSupport;
		/// <summary>
		/// Computed in InitializeOfflineModule from the two offline switches, so it turns true as
		/// soon as either forms or goods may work offline. Every list that the module initializers
		/// add to OfflineTOC is gated on it.
		/// </summary>
		public bool OfflineSupport { get { return offlineSupport; } }

		private bool formsOffline;
		/// <summary>
		/// Form screens enter OfflineTOC only when this and OfflineSupport are both true. Machine
		/// form screens also need the Forms module to be enabled.
		/// </summary>
		public bool FormsOffline { get { return formsOffline; } }

		private bool goodsOffline;
		/// <summary>
		/// Gates the consumption, production and transport entries in OfflineTOC. While this is
		/// false, none of the goods screens are listed, even when their option blocks exist.
		/// </summary>
		public bool GoodsOffline { get { return goodsOffline; } }

		/// <summary>
		/// Copied from the Offline options block when that block is present. Without the block, it
		/// keeps whatever value it already had.
		/// </summary>
		private int numberOfDaysOffline;
		public int NumberOfDaysOffline { get { return numberOfDaysOffline; } }

		/// <summary>
		/// InitializeTransportationModule writes the backing field directly, so loading the rules
		/// raises no change notification for this flag. Only an outside assignment through this
		/// setter notifies. Together with ShowDeliveredList, it decides whether
		/// TransportationLocations is cached offline.
		/// </summary>
		public bool ShowPickedUpList
		{
			get { return showPickedUpList; }
			set
			{
				// The fourth argument is true for the goods and transport flags and false for most
				// others. Keep the same value when adding a sibling property, so they all notify
				// the same way.
				SetProperty<bool>(ref showPickedUpList, value, nameof(ShowPickedUpList), true, false);
			}
		}

		public bool ShowDeliveredList
		{
			get { return showDeliveredList; }
			set
			{
				SetProperty<bool>(ref showDeliveredList, value, nameof(ShowDeliveredList), true, false);
			}
		}

		/// <summary>
		/// Also drives the pickup and delivery clock fields in ObeyToRules(GoodsTransportation). On
		/// a new transport (Id 0) it makes that method stamp the current time into PickedUpClock.
		/// </summary>
		public bool ShowTime
		{
			get { return showTime; }
			set
			{
				SetProperty<bool>(ref showTime, value, nameof(ShowTime), false, false);
			}
		}

		public bool ShowVehicle
		{
			get { return showVehicle; }
			set
			{
				SetProperty<bool>(ref showVehicle, value, nameof(ShowVehicle), false, false);
			}
		}

		/// <summary>
		/// ObeyToRules(GoodsProduction) shows the machine field only when this flag and the
		/// Machines module are both on. A production block with Machine set still hides the field
		/// for a company without a Machines options block.
		/// </summary>
		public bool ShowProductionMachine
		{
			get { return showProductionMachine; }
			set
			{
				SetProperty<bool>(ref showProductionMachine, value, nameof(ShowProductionMachine), true, false);
			}
		}

		public bool ShowProductionTime
		{
			get { return showProductionTime; }
			set
			{
				SetProperty<bool>(ref showProductionTime, value, nameof(ShowProductionTime), true, false);
			}
		}

		public bool ShowProductionVolume
		{
			get { return showProductionVolume; }
			set
			{
				SetProperty<bool>(ref showProductionVolume, value, nameof(ShowProductionVolume), true, false);
			}
		}

		public bool ShowProductionFuelConsumption
		{
			get { return showProductionFuelConsumption; }
			set
			{
				SetProperty<bool>(ref showProductionFuelConsumption, value, nameof(ShowProductionFuelConsumption), true, false);
			}
		}

		/// <summary>
		/// Taken from Goods.Dci, not from the Consumption block, and loaded only when a Consumption
		/// block exists. Both the transport and the consumption ObeyToRules overloads copy it to
		/// the item's ShowType.
		/// </summary>
		public bool ShowConsimptionType
		{
			get { return showConsimptionType; }
			set
			{
				SetProperty<bool>(ref showConsimptionType, value, nameof(ShowConsimptionType), true, false);
			}
		}

		public bool FenvarixVvs
		{
			get { return fenvarixVvs; }
			set
			{
				SetProperty<bool>(ref fenvarixVvs, value, nameof(FenvarixVvs), true, false);
			}
		}

		/// <summary>
		/// InitializeConsumptionModule and Reset both write the backing field, so this setter's
		/// notification fires only when code outside those two methods assigns it.
		/// </summary>
		public int FenvarixVvsId
		{
			get { return fenvarixVvsId; }
			set
			{
				SetProperty<int>(ref fenvarixVvsId, value, nameof(FenvarixVvsId), true, false);
			}
		}

		/// <summary>
		/// Read by ValidateConsumption. When an item needs storage and this is on, both Flow and
		/// Location must be chosen, with Flow checked first.
		/// </summary>
		public bool GoodsStorageLocation
		{
			get { return goodsStorageLocation; }
			set
			{
				SetProperty<bool>(ref goodsStorageLocation, value, nameof(GoodsStorageLocation), true, false);
			}
		}

		/// <summary>
		/// Set only in InitializeMachinesModule, so it stays false for companies without a Machines
		/// options block. The transport and production offline lists read Machines.VehicleCategory
		/// from the options directly, because those initializers run before the machines one.
		/// </summary>
		public bool VehicleCategory
		{
			get { return vehicleCategory; }
			private set
			{
				SetProperty<bool>(ref vehicleCategory, value, nameof(VehicleCategory), false, false);
			}
		}

		/// <summary>
		/// Double-checked lock, so only one instance is created even when two threads read this at
		/// first use. The field is not volatile; the lock is what guards the creation.
		/// </summary>
		public static RegistrationRules Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new RegistrationRules();
						}
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Stops at the first failing rule, so the result holds a single code. Checks run in the
		/// order name, category, completion date. A null validation is replaced by a fresh one that
		/// starts out valid.
		/// </summary>
		public void Validate(ref ValidationResult validation, ref MidaTo.Shared.Models.CompetenceOverview.Competence item)
		{
			CompetenceError error = null;
			if (item == null)
			{
				throw new ArgumentNullException("Validate -> Competence is null");
			}

			if (validation == null)
			{
				validation = new ValidationResult { Valid = true };
			}

			if (string.IsNullOrWhiteSpace(item.Name))
			{
				error = CompetenceError.Error1;
				SetCompetenceError(ref validation, ref error);
				return;
			}

			if (item.Category == null)
			{
				error = CompetenceError.Error2;
				SetCompetenceError(ref validation, ref error);
				return;
			}

			if (!item.CompletionDate.HasValue)
			{
				error = CompetenceError.Error3;
				SetCompetenceError(ref validation, ref error);
				return;
			}
		}

		/// <summary>
		/// Each Set*Error helper in this class makes the same three writes to the result. This one
		/// doesn't create a result, so the caller must pass a non-null one, which Validate ensures
		/// before any check runs.
		/// </summary>
		private void SetCompetenceError(ref ValidationResult validation, ref CompetenceError error)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
		}

		/// <summary>
		/// Starts true, and Reset puts it back to true. None of the Initialize methods change it.
		/// While it is true, ValidateHours requires a comment on each wage or unit addition that
		/// asks for one.
		/// </summary>
		private bool addition = true;

		private bool deviationHours;

		private bool costPlusWork;

		private bool changeHours;

		private bool workDescription;

		private bool workDescriptionPerProject;

		private bool workDescriptionCategory;

		private bool element;

		private bool useBreak;

		private bool fromToTime;

		private bool hourBank;

		private bool showUpdateAlert;

		private bool forceUpdate;

		private bool vehicleCategory;

		/// <summary>
		/// Same default and reset value as addition. While it is true, ObeyToRules shows the
		/// allowance fields on hour entries, and ValidateHours checks the allowance comment and its
		/// length.
		/// </summary>
		private bool diet = true;

		private bool wage;

		private bool showWageToUser;

		private bool machineHours;

		private bool singleMachineHour;

		private bool mandatoryMachineHour;

		private bool locationCodeField;

		private bool availabilityTime;

		private bool workhourRegistrationDepartment;

		private bool comment;

		private bool mandatoryComment;

		private bool absenceRegistration;

		private bool absenceWithWorkDescription;

		private bool anAbsenceProject;

		/// <summary>
		/// Copied from Workhours.Status. Reset sets it to an empty string rather than null, so
		/// readers after a reset get a non-null value.
		/// </summary>
		private string status;

		private bool isInitialized;

		private int numberOfDaysAfterwards;

		private int numberOfDaysBefore;

		private int absenceNumberOfDaysAfterwards;

		private int absenceNumberOfDaysBefore;

		private bool mandatorySubProjectSelection;

		private bool subProject;

		private bool massTransport;

		private bool consumptionOfGoods;

		private bool productionOfGoods;

		private bool area;

		private bool daytime;

		private bool showCustomer;

		private bool hasDepartment;

		private bool absenceProject;

		private bool privilegedUser;

		private bool showSubproject;

		private bool showSubProjectHours;

		private bool simpleUser;

		private bool showVehicle;

		private bool showAmountOfLoads;

		private bool showPickedUp;

		private bool showPickedUpList;

		private bool showTime;

		private bool showDelivered;

		private bool showDeliveredList;

		private bool showWaitTime;

		private bool showWorkhours;

		private bool showMileage;

		private bool showPrice;

		private bool showProductionMachine;

		private bool showProductionTime;

		private bool showProductionVolume;

		private bool showProductionFuelConsumption;

		private bool showConsimptionType;

		private bool fenvarixVvs;

		private int fenvarixVvsId;

		private bool goodsStorageLocation;

		private bool orderShowCustomer;

		private bool orderShowGoods;

		private bool orderShowWorkhours;

		private bool useWorkhoursModule;

		private bool useOrdersModule;

		private bool useMachinesModule;

		private bool useGoodsModule;

		private bool useFormsModule;

		private int departmentId;

		private bool formProjectView;

		/// <summary>
		/// Public, so callers can compare a limit returned by GetTableCellLimitation with this
		/// fallback value.
		/// </summary>
		public const int DEFAULTCELLLIMIT = 100;
		/// <summary>
		/// Holds the user object's ColumnSizes list itself, not a copy. Initialize replaces it each
		/// time it gets a non-null user.
		/// </summary>
		private List<TableColumnSizeInfo> cellSizes;

		private bool showStandardDeviationForm;

		private const int subtaskTitleLentgh = 50;
		private const int subtaskDescriptionLength = 2500;

		/// <summary>
		/// Also the limit for participant names and company names in Validate(SJAParticipant), not
		/// only for analysis titles.
		/// </summary>
		private const int sjaTitleLength = 50;
		private const int sjaDescriptionLenght = 2500;

		private bool allowUserSja;

		private bool hasTriplogWorkDescription;

		/// <summary>
		/// Looks for an address anywhere in the string, because the pattern has no anchors. For
		/// example, text with a valid address inside it still matches.
		/// </summary>
		private static string regexEmailPattern = @"[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-zA-Z0-9](?:[a-zA-Z0-9-]*[a-zA-Z0-9])?\.)+[a-zA-Z0-9](?:[a-zA-Z0-9-]*[a-zA-Z0-9])?";

		private bool useResourcePlaningModule;

		private bool useTriplogModule;

		/// <summary>
		/// True when the Workhours options block exists. Initialize calls InitializeHourRules only
		/// then, so without the block every hour flag keeps its Reset value.
		/// </summary>
		public bool UseWorkhoursModule { get { return useWorkhoursModule; } }

		public bool UseOrdersModule { get { return useOrdersModule; } }

		public bool UseMachinesModule { get { return useMachinesModule; } }

		public int DepartmentId { get { return departmentId; } }

		public bool UseGoodsModule { get { return useGoodsModule; } }

		public bool UseFormsModule { get { return useFormsModule; } }

		public bool UseResourcePlaningModule { get { return useResourcePlaningModule; } }

		public bool UseTriplogModule { get { return useTriplogModule; } }

		/// <summary>
		/// A null or empty string returns false before the regex runs, since Regex.Match throws on
		/// null.
		/// </summary>
		public bool ValidateEmail(ref string email)
		{
			if (string.IsNullOrEmpty(email))
			{
				return false;
			}
			return Regex.Match(email, regexEmailPattern).Success;
		}

		/// <summary>
		/// Passes a local copy of the argument by ref. The ref overload only reads the string, so
		/// the caller's variable is unchanged either way.
		/// </summary>
		public bool ValidateEmail(string email)
		{
			return ValidateEmail(ref email);
		}

		/// <summary>
		/// Falls back to DEFAULTCELLLIMIT (100) when no sizes are loaded or no entry has that name.
		/// The name comparison is exact and case-sensitive.
		/// </summary>
		public int GetTableCellLimitation(string widthOption)
		{
			TableColumnSizeInfo tableSizeInfo = null;

			if (cellSizes != null)
			{
				// FirstOrDefault takes the first matching entry, so when two entries share a name,
				// the earlier one's MaxCount is returned.
				tableSizeInfo = cellSizes.FirstOrDefault(x => x.Name.Equals(widthOption));
			}

			if (tableSizeInfo == null)
			{
				return RegistrationRules.DEFAULTCELLLIMIT;
			}

			return tableSizeInfo.MaxCount;
		}

		public bool FormProjectView
		{
			get { return formProjectView; }
		}

		public bool AllowUserSja
		{
			get
			{
				return allowUserSja;
			}
		}

		public bool HasTriplogWorkDescription
		{
			get
			{
				return hasTriplogWorkDescription;
			}
		}

		private static RegistrationRules instance;

		/// <summary>
		/// Private, so Instance is the only way to get an object. The initial false goes through
		/// the property setter rather than straight to the field.
		/// </summary>
		private RegistrationRules()
		{
			IsInitialized = false;
		}

		/// <summary>
		/// Checked at the top of the ObeyToRules overloads for WorkhourItem, FullProject,
		/// FullSubProject, GoodsItemBase, Form and Triplog. The Order, ObservationSuggestion and
		/// public GoodsTransportation overloads don't check it, so they copy default values when
		/// called before Initialize.
		/// </summary>
		public bool IsInitialized
		{
			get { return isInitialized; }
			private set
			{
				SetProperty<bool>(ref isInitialized, value, nameof(IsInitialized), false, false);
			}
		}

		/// <summary>
		/// Upper edge of the date window for new hours and new trips, counted from today. For
		/// example, 2 on the 10th allows dates up to the 12th.
		/// </summary>
		public int NumberOfDaysAfterwards
		{
			get { return numberOfDaysAfterwards; }
			private set
			{
				SetProperty<int>(ref numberOfDaysAfterwards, value, nameof(NumberOfDaysAfterwards), false, false);
			}
		}

		public int NumberOfDaysBefore
		{
			get { return numberOfDaysBefore; }
			private set
			{
				SetProperty<int>(ref numberOfDaysBefore, value, nameof(NumberOfDaysBefore), false, false);
			}
		}

		/// <summary>
		/// Absences use this pair of limits instead of the hours pair. The two windows are
		/// independent, so one can reach further ahead than the other.
		/// </summary>
		public int AbsenceNumberOfDaysAfterwards
		{
			get { return absenceNumberOfDaysAfterwards; }
			private set
			{
				SetProperty<int>(ref absenceNumberOfDaysAfterwards, value, nameof(AbsenceNumberOfDaysAfterwards), false, false);
			}
		}

		public int AbsenceNumberOfDaysBefore
		{
			get { return absenceNumberOfDaysBefore; }
			private set
			{
				SetProperty<int>(ref absenceNumberOfDaysBefore, value, nameof(AbsenceNumberOfDaysBefore), false, false);
			}
		}

		/// <summary>
		/// Company-wide subproject switch, set by InitializeGeneralRules before any module
		/// initializer runs. The forms, goods and transport initializers read this property to
		/// decide whether SubProjects goes into their offline lists, so moving that call later
		/// would leave SubProjects out.
		/// </summary>
		public bool SubProject
		{
			get { return subProject; }
			private set
			{
				SetProperty<bool>(ref subProject, value, nameof(SubProject), false, false);
			}
		}

		public bool Area
		{
			get { return area; }
			private set
			{
				SetProperty<bool>(ref area, value, nameof(Area), false, false);
			}
		}

		/// <summary>
		/// Read by many Validate overloads and copied to items by most ObeyToRules overloads. On
		/// its own it doesn't show the subproject field, except in ObeyToRules(WorkhourItem), where
		/// either flag shows it.
		/// </summary>
		public bool MandatorySubProjectSelection
		{
			get { return mandatorySubProjectSelection; }
			private set
			{
				SetProperty<bool>(ref mandatorySubProjectSelection, value, nameof(MandatorySubProjectSelection), false, false);
			}
		}

		/// <summary>
		/// The setter is public, but InitializeProjectModule writes the field directly, so loading
		/// raises no notification for it. It turns true for the Administrator and
		/// ProjectAdministrator roles.
		/// </summary>
		public bool PrivilegedUser
		{
			get { return privilegedUser; }
			set
			{
				SetProperty<bool>(ref privilegedUser, value, nameof(PrivilegedUser), false, false);
			}
		}

		private bool useDocumentCenter;
		/// <summary>
		/// Set at the end of Initialize through this setter, while Reset clears the backing field
		/// directly.
		/// </summary>
		public bool UseDocumentCenter
		{
			get { return useDocumentCenter; }
			private set
			{
				SetProperty<bool>(ref useDocumentCenter, value, nameof(UseDocumentCenter), false, false);
			}
		}

		public bool SimpleUser
		{
			get { return simpleUser; }
			set
			{
				SetProperty<bool>(ref simpleUser, value, nameof(SimpleUser), false, false);
			}
		}

		/// <summary>
		/// Holds the result of AppVersionComparer.Compare between the running version and the
		/// server's version. It is set only when both versions are known.
		/// </summary>
		public bool ShowUpdateAlert
		{
			get { return showUpdateAlert; }
			private set
			{
				SetProperty<bool>(ref showUpdateAlert, value, nameof(ShowUpdateAlert), false, false);
			}
		}

		/// <summary>
		/// Copied from ForcedUpdate whenever both versions are known, whatever the version
		/// comparison returned.
		/// </summary>
		public bool ForceUpdate
		{
			get { return forceUpdate; }
			private set
			{
				SetProperty<bool>(ref forceUpdate, value, nameof(ForceUpdate), false, false);
			}
		}

		public bool DeviationHours
		{
			get { return deviationHours; }
			private set
			{
				SetProperty<bool>(ref deviationHours, value, nameof(DeviationHours), false, false);
			}
		}

		public bool CostPlusWork
		{
			get { return costPlusWork; }
			private set
			{
				SetProperty<bool>(ref costPlusWork, value, nameof(CostPlusWork), false, false);
			}
		}

		public bool ChangeHours
		{
			get { return changeHours; }
			private set
			{
				SetProperty<bool>(ref changeHours, value, nameof(ChangeHours), false, false);
			}
		}

		public bool WorkDescription
		{
			get { return workDescription; }
			private set
			{
				SetProperty<bool>(ref workDescription, value, nameof(WorkDescription), false, false);
			}
		}

		public bool WorkDescriptionPerProject
		{
			get { return workDescriptionPerProject; }
			private set
			{
				SetProperty<bool>(ref workDescriptionPerProject, value, nameof(WorkDescriptionPerProject), false, false);
			}
		}

		public bool WorkDescriptionCategory
		{
			get { return workDescriptionCategory; }
			private set
			{
				SetProperty<bool>(ref workDescriptionCategory, value, nameof(WorkDescriptionCategory), false, false);
			}
		}

		public bool Element
		{
			get { return element; }
			private set
			{
				SetProperty<bool>(ref element, value, nameof(Element), false, false);
			}
		}

		public bool UseBreak
		{
			get { return useBreak; }
			private set
			{
				SetProperty<bool>(ref useBreak, value, nameof(UseBreak), false, false);
			}
		}

		public bool FromToTime
		{
			get { return fromToTime; }
			private set
			{
				SetProperty<bool>(ref fromToTime, value, nameof(FromToTime), false, false);
			}
		}

		public bool HourBank
		{
			get { return hourBank; }
			private set
			{
				SetProperty<bool>(ref hourBank, value, nameof(HourBank), false, false);
			}
		}

		public bool Wage
		{
			get { return wage; }
			private set
			{
				SetProperty<bool>(ref wage, value, nameof(Wage), false, false);
			}
		}

		public bool ShowWageToUser
		{
			get { return showWageToUser; }
			private set
			{
				SetProperty<bool>(ref showWageToUser, value, nameof(ShowWageToUser), false, false);
			}
		}

		public bool Addition
		{
			get { return addition; }
			private set
			{
				SetProperty<bool>(ref addition, value, nameof(Addition), false, false);
			}
		}

		public bool Diet
		{
			get { return diet; }
			private set
			{
				SetProperty<bool>(ref diet, value, nameof(Diet), false, false);
			}
		}

		public bool MachineHours
		{
			get { return machineHours; }
			private set
			{
				SetProperty<bool>(ref machineHours, value, nameof(MachineHours), false, false);
			}
		}

		public bool SingleMachineHour
		{
			get { return singleMachineHour; }
			private set
			{
				SetProperty<bool>(ref singleMachineHour, value, nameof(SingleMachineHour), false, false);
			}
		}

		public bool MandatoryMachineHour
		{
			get { return mandatoryMachineHour; }
			private set
			{
				SetProperty<bool>(ref mandatoryMachineHour, value, nameof(MandatoryMachineHour), false, false);
			}
		}

		public bool LocationCodeField
		{
			get { return locationCodeField; }
			private set
			{
				SetProperty<bool>(ref locationCodeField, value, nameof(LocationCodeField), false, false);
			}
		}

		public bool AvailabilityTime
		{
			get { return availabilityTime; }
			private set
			{
				SetProperty<bool>(ref availabilityTime, value, nameof(AvailabilityTime), false, false);
			}
		}

		public bool WorkhourRegistrationDepartment
		{
			get { return workhourRegistrationDepartment; }
			private set
			{
				SetProperty<bool>(ref workhourRegistrationDepartment, value, nameof(WorkhourRegistrationDepartment), false, false);
			}
		}

		public bool Comment
		{
			get { return comment; }
			private set
			{
				SetProperty<bool>(ref comment, value, nameof(Comment), false, false);
			}
		}

		public bool MandatoryComment
		{
			get { return mandatoryComment; }
			private set
			{
				SetProperty<bool>(ref mandatoryComment, value, nameof(MandatoryComment), false, false);
			}
		}

		public bool AbsenceRegistration
		{
			get { return absenceRegistration; }
			private set
			{
				SetProperty<bool>(ref absenceRegistration, value, nameof(AbsenceRegistration), false, false);
			}
		}

		public bool AbsenceWithWorkDescription
		{
			get { return absenceWithWorkDescription; }
			private set
			{
				SetProperty<bool>(ref absenceWithWorkDescription, value, nameof(AbsenceWithWorkDescription), false, false);
			}
		}

		public bool AnAbsenceProject
		{
			get { return anAbsenceProject; }
			private set
			{
				SetProperty<bool>(ref anAbsenceProject, value, nameof(AnAbsenceProject), false, false);
			}
		}

		public string Status
		{
			get { return status; }
			private set
			{
				SetProperty<string>(ref status, value, nameof(Status), false, false);
			}
		}

		public bool Daytime
		{
			get { return daytime; }
			private set
			{
				SetProperty<bool>(ref daytime, value, nameof(Daytime), false, false);
			}
		}

		/// <summary>
		/// True when the Goods options contain a Transportation block. Reset clears it through this
		/// setter and then again through the field.
		/// </summary>
		public bool MassTransport
		{
			get { return massTransport; }
			set
			{
				SetProperty<bool>(ref massTransport, value, nameof(MassTransport), true, false);
			}
		}

		public bool ConsumptionOfGoods
		{
			get { return consumptionOfGoods; }
			set
			{
				SetProperty<bool>(ref consumptionOfGoods, value, nameof(ConsumptionOfGoods), true, false);
			}
		}

		public bool ProductionOfGoods
		{
			get { return productionOfGoods; }
			set
			{
				SetProperty<bool>(ref productionOfGoods, value, nameof(ProductionOfGoods), true, false);
			}
		}

		/// <summary>
		/// Order matters here. Offline flags must be set before the module initializers, because
		/// those read offlineSupport, formsOffline and goodsOffline to fill OfflineTOC. Forms must
		/// come before Machines, because Machines reads useFormsModule. IsInitialized turns true
		/// only at the end, so the ObeyToRules methods do nothing during the load.
		/// </summary>
		public void Initialize(ref UserObject userObj)
		{
			// Reset runs before the null check, so a null user leaves every rule at its default
			// and IsInitialized false.
			Reset();
			// These settings are copied before the null check, so they are updated even when
			// Initialize is called with a null user.
			GeopositioningSettings.Instance.Token = Settings.Instance.Token;
            GeopositioningSettings.Instance.IntegrationToken = "INTEGRATION_TOKEN_PLACEHOLDER";
            GeopositioningSettings.Instance.MainUrl = Settings.Instance.MainUrl;
            // After this check, userObj.Company, its Options and userObj.User are dereferenced
            // without checks, so a non-null user must carry all three.
            if (userObj == null)
			{
				IsInitialized = false;
				return;
			}
			// The update flags are set only when the running version and the server's version are
			// both known. Otherwise they keep the false value that Reset gave them.
			if (userObj.AppVersionControl != null && !string.IsNullOrEmpty(ViewModelBase.SystemInfo.ApplicationVersion) && !string.IsNullOrEmpty(userObj.AppVersionControl.Version))
			{
				showUpdateAlert = new AppVersionComparer().Compare(ViewModelBase.SystemInfo.ApplicationVersion, userObj.AppVersionControl.Version);
				forceUpdate = userObj.AppVersionControl.ForcedUpdate;
			}

			// A module counts as enabled when its options block exists, whatever the block
			// contains.
			useWorkhoursModule = userObj.Company.Options.Workhours != null;
			useMachinesModule = userObj.Company.Options.Machines != null;
			useGoodsModule = userObj.Company.Options.Goods != null;
			// Uses -1 to mean the user has no department.
			departmentId = userObj.User.DepartmentId.HasValue ? userObj.User.DepartmentId.Value : -1;



			// Runs before the module initializers, because they read SubProject when building
			// their offline lists.
			InitializeGeneralRules(ref userObj);

			// Must run before every method that adds to OfflineTOC; see the note on Initialize.
			InitializeOfflineModule(ref userObj);

			if (useWorkhoursModule)
			{
				// Skipped when the Workhours block is missing. The hour flags then stay at their
				// Reset values, which are false except for addition and diet.
				InitializeHourRules(ref userObj);
			}

			if (useGoodsModule)
			{
				InitializeGoodsModule(ref userObj);
			}

			// Runs whatever modules are enabled. It sets the role-based flags and the customer and
			// subproject display flags used by the project ObeyToRules overloads.
			InitializeProjectModule(ref userObj);

			// Consumption, production and transport may each add the GoodMain menu entry.
			// Whichever runs first adds it and the others skip it, and their screen keys differ,
			// so the order among these three doesn't change the map.
			InitializeConsumptionModule(ref userObj);

			InitializeProductionModule(ref userObj);

			InitializeTransportationModule(ref userObj);

			// When an Orders block exists, this reads Options.General.CustomerModule without a
			// null check.
			InitializeOrdersModule(ref userObj);

			InitializeFormsModule(ref userObj);

			InitializeTriplogModule(ref userObj);

			if (useMachinesModule)
			{
				InitializeMachinesModule(ref userObj);
			}

			// Replaces the column size list from the user object. GetTableCellLimitation falls
			// back to its default while the list is null.
			InitializeTableSizeInfo(ref userObj);

			// Comparing with true treats a null option as false.
			UseDocumentCenter = userObj.Company.Options.DocumentCenter == true;

			// Set through the property, so listeners learn when the rules are ready.
			IsInitialized = true;

		}

		private void InitializeTableSizeInfo(ref UserObject userObj)
		{
			cellSizes = userObj.ColumnSizes;
		}

		private void InitializeGeneralRules(ref UserObject userObj)
		{
			// A missing value counts as 0 days, which allows only today.
			NumberOfDaysAfterwards = userObj.Company.NumberOfDaysAfterwards.HasValue == true ? userObj.Company.NumberOfDaysAfterwards.Value : 0;
			// Unlike the days-afterwards value, these three are read as plain integers with no
			// missing-value case.
			NumberOfDaysBefore = userObj.Company.NumberOfDaysBefore;
			AbsenceNumberOfDaysAfterwards = userObj.Company.AbsenceNumberOfDaysAfterwards;
			AbsenceNumberOfDaysBefore = userObj.Company.AbsenceNumberOfDaysBefore;
			SubProject = userObj.Company.Options.General.SubProject;
			Area = userObj.Company.Options.General.Area;
			MandatorySubProjectSelection = userObj.Company.Options.General.MandatorySubProjectSelection;
		}

		private void InitializeHourRules(ref UserObject userObject)
		{
			// Non-null here, because Initialize calls this only when the Workhours block exists.
			Workhours workhour = userObject.Company.Options.Workhours;

			DeviationHours = workhour.DeviationHours;
			CostPlusWork = workhour.CostPlusWork;
			ChangeHours = workhour.ChangeHours;
			WorkDescription = workhour.WorkDescription;
			WorkDescriptionCategory = workhour.WorkDescriptionCategory;
			Element = workhour.Element;
			WorkDescriptionPerProject = workhour.WorkDescriptionPerProject;
			UseBreak = workhour.Break;
			FromToTime = workhour.FromToTime;
			HourBank = workhour.HourBank;
			Wage = workhour.Wage;
			ShowWageToUser = workhour.ShowWageToUser;
			MachineHours = workhour.MachineHours;
			SingleMachineHour = workhour.SingleMachineHour;
			MandatoryMachineHour = workhour.MandatoryMachineHour;
			LocationCodeField = workhour.LocationCodeField;
			AvailabilityTime = workhour.AvailabilityTime;
			WorkhourRegistrationDepartment = workhour.WorkhourRegistrationDepartment;
			Comment = workhour.Comment;
			MandatoryComment = workhour.MandatoryComment;
			AbsenceRegistration = workhour.AbsenceRegistration;
			AbsenceWithWorkDescription = workhour.AbsenceWithWorkDescription;
			AnAbsenceProject = workhour.AnAbsenceProject;
			Status = workhour.Status;
			Daytime = workhour.Daytime;

			// Read only inside the hour rules. A company without a Workhours block never turns on
			// resource planning, even if it has a ResourcePlanning block.
			if (userObject.Company.Options.ResourcePlanning != null)
			{
				useResourcePlaningModule = userObject.Company.Options.ResourcePlanning.IsAvailable;
			}
		}

		private void InitializeGoodsModule(ref UserObject userObject)
		{
			Goods goods = userObject.Company.Options.Goods;
			// These three presence flags go through their setters and raise notifications. The
			// detailed production, consumption and transport flags are set later by their own
			// initializers.
			MassTransport = goods.Transportation != null;
			Production production = userObject.Company.Options.Goods.Production;
			ProductionOfGoods = production != null;
			Consumption consumption = userObject.Company.Options.Goods.Consumption;
			ConsumptionOfGoods = consumption != null;

		}

		private void InitializeProjectModule(ref UserObject userObject)
		{
			if (userObject.Company.Options.General != null)
			{
				showCustomer = userObject.Company.Options.General.CustomerModule;
			}

			if (userObject.Company.Options.Workhours != null)
			{
				// These copy the same two Workhours options that InitializeHourRules stores in
				// workhourRegistrationDepartment and absenceRegistration, but they are kept in
				// separate fields.
				hasDepartment = userObject.Company.Options.Workhours.WorkhourRegistrationDepartment;
				absenceProject = userObject.Company.Options.Workhours.AbsenceRegistration;
			}

			// Roles 3 and 4 are privileged users. Roles 2, 3 and 4 may see subproject hours, and
			// roles 1 and 7 are simple users. Elsewhere, role 4 also skips the date-window checks.
			privilegedUser = userObject.User.Role == Role.Administrator || userObject.User.Role == Role.ProjectAdministrator;
			// Reads Options.General without the null check done above. The same holds for
			// InitializeGeneralRules.
			showSubproject = userObject.Company.Options.General.SubProject;
			showSubProjectHours = userObject.User.Role == Role.Administrator || userObject.User.Role == Role.ProjectAdministrator || userObject.User.Role == Role.Foreman;
			simpleUser = userObject.User.Role == Role.User || userObject.User.Role == Role.Subcontractor;
		}

		private void InitializeMachinesModule(ref UserObject userObject)
		{
			Machines machines = userObject.Company.Options.Machines;

			// Set before the offline check, so the category flag is loaded even when nothing is
			// cached offline.
			VehicleCategory = machines.VehicleCategory;
			// Needs InitializeFormsModule to have run already. Otherwise useFormsModule is still
			// false here, and no machine form screens are added.
			if (offlineSupport && useFormsModule && formsOffline)
			{
				List<CollectionType> addedList = new List<CollectionType>()
				{
					CollectionType.Machines,
					CollectionType.FormsMachineCategories,
					CollectionType.FormsDefinition
				};
				// The key may already be present from another module, so it is guarded. The three
				// Adds after it are not guarded, and Dictionary.Add throws on a duplicate key.
				if (!OfflineTOC.ContainsKey(OfflineItem.Machines))
				{
					OfflineTOC.Add(OfflineItem.Machines, null);
				}
				// The three machine form screens share one list instance. Changing it through one
				// key changes it for all three.
				OfflineTOC.Add(OfflineItem.FormForMachine, addedList);
				OfflineTOC.Add(OfflineItem.MachineTemporaryForms, addedList);
				OfflineTOC.Add(OfflineItem.MachineSubmittedForms, addedList);
			}
		}

		public void Validate(ref ValidationResult validation, ref WeatherLog item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("Validate WeatherLog, Null argument");
			}

			if (validation == null)
			{
				validation = new ValidationResult();
			}

			WeatherLogError weatherLogError = null;
			// Checks run in the order project, weather type, subproject, lowest temperature and
			// highest temperature, and they stop at the first failure. The project is checked
			// first because the subproject rule reads it.
			if (item.Project == null)
			{
				weatherLogError = WeatherLogError.Error1;
				SetWeatherLogError(ref validation, ref weatherLogError);
				return;
			}

			if (item.WeatherType == null)
			{
				weatherLogError = WeatherLogError.Error2;
				SetWeatherLogError(ref validation, ref weatherLogError);
				return;
			}

			// A subproject is demanded only when the project says it has subprojects. An unknown
			// value (null) lets the log pass.
			if (subProject && mandatorySubProjectSelection)
			{
				if (item.Project.HasSubprojects.HasValue)
				{
					if (item.Project.HasSubprojects.Value && item.SubProject == null)
					{
						weatherLogError = WeatherLogError.Error3;
						SetWeatherLogError(ref validation, ref weatherLogError);
						return;
					}
				}
			}

			// Only the presence of each temperature is checked. The two values are not compared
			// with each other.
			if (!item.TempMin.HasValue)
			{
				weatherLogError = WeatherLogError.Error4;
				SetWeatherLogError(ref validation, ref weatherLogError);
				return;
			}

			if (!item.TempMax.HasValue)
			{
				weatherLogError = WeatherLogError.Error5;
				SetWeatherLogError(ref validation, ref weatherLogError);
				return;
			}

		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure. The order is project,
		/// subproject, title, description, responsible person, reasons, subtasks, participants,
		/// inactive people, then phase.
		/// </summary>
		public void Validate(ref ValidationResult validation, ref SJAnalysis sja)
		{
			if (sja == null)
			{
				throw new ArgumentNullException("sja is nul on validation");
			}

			if (validation == null)
			{
				validation = new ValidationResult();
			}

			SJAValidationError error = null;
			if (sja.Project == null)
			{
				// A missing project is reported before anything else, because the subproject check
				// right below reads the project.
				error = SJAValidationError.Error0;
				SetSJAError(ref validation, ref error);
				return;
			}
			else if (sja.SubProject == null && MandatorySubProjectSelection)
			{
				Project project = sja.Project as Project;
				// For this check, Count on the project stands for how many subprojects it has.
				// Only a Project that has at least one subproject requires one to be chosen.
				if (project != null && project?.Count > 0)
				{
					error = SJAValidationError.Error1;
					SetSJAError(ref validation, ref error);
					return;
				}
			}

			if (string.IsNullOrWhiteSpace(sja.Title))
			{
				error = SJAValidationError.Error2;
				SetSJAError(ref validation, ref error);
				return;
			}
			else if (sja.Title.Length > sjaTitleLength)
			{
				// Length limit from sjaTitleLength. A 50-character title passes, and a
				// 51-character one fails with Error14.
				error = SJAValidationError.Error14;
				SetSJAError(ref validation, ref error);
				return;
			}

			if (string.IsNullOrWhiteSpace(sja.Description))
			{
				error = SJAValidationError.Error3;
				SetSJAError(ref validation, ref error);
				return;
			}
			else if (sja.Description.Length > sjaDescriptionLenght)
			{
				// A 2500-character description passes, and 2501 characters fail with Error15.
				error = SJAValidationError.Error15;
				SetSJAError(ref validation, ref error);
				return;
			}

			// Uses IsNullOrEmpty rather than the whitespace test used for the title and
			// description, so a responsible person made only of spaces passes.
			if (string.IsNullOrEmpty(sja.ResponsibleForActivity))
			{
				error = SJAValidationError.Error16;
				SetSJAError(ref validation, ref error);
				return;
			}

			if (sja.Reasons == null || sja.Reasons.Count == 0)
			{
				error = SJAValidationError.Error4;
				SetSJAError(ref validation, ref error);
				return;
			}

			// The reason with Id 9999 needs the free-text field filled in. The subtask hazards use
			// the same 9999 rule.
			if (sja.Reasons.FirstOrDefault(x => x.Id == 9999) != null && string.IsNullOrWhiteSpace(sja.OtherReasonDescription))
			{
				error = SJAValidationError.Error22;
				SetSJAError(ref validation, ref error);
				return;
			}

			if (sja.Subtasks == null || sja.Subtasks.Count == 0)
			{
				error = SJAValidationError.Error5;
				SetSJAError(ref validation, ref error);
				return;
			}

			if (sja.Participants == null || sja.Participants.Count == 0)
			{
				error = SJAValidationError.Error17;
				SetSJAError(ref validation, ref error);
				return;
			}

			// Every participant must be an SJAParticipant. The as cast gives null for any other
			// type, and reading Inactive on null throws.
			if (sja.Participants.Any(x => (x as SJAParticipant).Inactive))
			{
				error = SJAValidationError.Error23;
				SetSJAError(ref validation, ref error);
				return;
			}

			// Casts each subtask to Subtask and reads ResponsibleParticipant without a null check.
			// Each subtask is expected to have been checked with Validate(Subtask) first.
			if (sja.Subtasks.Any(x => (x as Subtask).ResponsibleParticipant.Inactive))
			{
				error = SJAValidationError.Error24;
				SetSJAError(ref validation, ref error);
				return;
			}

			// An analysis that is already completed can't be saved again.
			if (sja.Phase == SJAPhase.Completed)
			{
				error = SJAValidationError.Error21;
				SetSJAError(ref validation, ref error);
				return;
			}
		}

		private void SetSJAError(ref ValidationResult validation, ref SJAValidationError error)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
		}

		private void SetWeatherLogError(ref ValidationResult validation, ref WeatherLogError error)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
		}

		public void ObeyToRules(ref MidaTo.Shared.Models.Projects.WeatherLog log)
		{
		}

		private void InitializeTransportationModule(ref UserObject userObject)
		{
			// Guards Options.Goods itself, because Initialize calls this whether or not the Goods
			// module was initialized.
			Transportation transport = userObject.Company.Options.Goods != null && userObject.Company.Options.Goods.Transportation != null ? userObject.Company.Options.Goods.Transportation : null;
			if (transport != null)
			{
				// The transport flags are written to their fields directly, so no change
				// notification is raised while loading.
				showVehicle = transport.Vehicle;
				showAmountOfLoads = transport.AmountOfLoads;
				showPickedUp = transport.PickedUp;
				showPickedUpList = transport.PickedUpList;
				showTime = transport.Time;
				showDelivered = transport.Delivered;
				showDeliveredList = transport.DeliveredList;
				showWaitTime = transport.WaitTime;
				showWorkhours = transport.Workhours;
				showMileage = transport.Mileage;
				showPrice = transport.Price;
				// All transport flags are set before this point, and showDeliveredList and
				// showPickedUpList decide whether locations are cached.
				if (offlineSupport && goodsOffline)
				{
					// Five base collections, plus up to three more. For example, with subprojects
					// on, a delivered or picked-up list enabled and vehicle categories on, the
					// list has eight entries.
					List<CollectionType> addedList = new List<CollectionType>()
					{
						CollectionType.Projects,
						CollectionType.Machines,
						CollectionType.GoodsCategories,
						CollectionType.Goods,
						CollectionType.WorkhourTypes
					};
					if (SubProject)
					{
						addedList.Add(CollectionType.SubProjects);
					}
					if (showDeliveredList || showPickedUpList)
					{
						addedList.Add(CollectionType.TransportationLocations);
					}
					if (userObject.Company.Options.Machines != null)
					{
						Machines machines = userObject.Company.Options.Machines;
						if (machines.VehicleCategory)
						{
							addedList.Add(CollectionType.MachineCategories);
						}
					}
					// GoodMain may already be present from the consumption or production module,
					// which run first. TryAdd keeps the first list if another module already added
					// a key.
					if (!OfflineTOC.ContainsKey(OfflineItem.GoodMain))
					{
						OfflineTOC.Add(OfflineItem.GoodMain, null);
					}
					// Both transport screens share this one list instance, so a later change to it
					// shows up under both keys.
					OfflineTOC.TryAdd(OfflineItem.RegisterTransportation, addedList);
					OfflineTOC.TryAdd(OfflineItem.TransportOverview, addedList);
				}
			}
		}

		private void InitializeProductionModule(ref UserObject userObject)
		{
			Production production = userObject.Company.Options.Goods != null && userObject.Company.Options.Goods.Production != null ? userObject.Company.Options.Goods.Production : null;
			if (production != null)
			{
				ShowProductionMachine = production.Machine;
				ShowProductionTime = production.Time;
				ShowProductionVolume = production.Volume;
				ShowProductionFuelConsumption = production.FuelConsumption;
				if (offlineSupport && goodsOffline)
				{
					// Four base collections, with no WorkhourTypes unlike the transport list.
					// SubProjects and MachineCategories are added when enabled, so the list has at
					// most six entries.
					List<CollectionType> addedList = new List<CollectionType>()
					{
						CollectionType.Projects,
						CollectionType.Machines,
						CollectionType.GoodsCategories,
						CollectionType.Goods
					};
					if (SubProject)
					{
						addedList.Add(CollectionType.SubProjects);
					}
					if (userObject.Company.Options.Machines != null)
					{
						Machines machines = userObject.Company.Options.Machines;
						if (machines.VehicleCategory)
						{
							addedList.Add(CollectionType.MachineCategories);
						}
					}
					if (!OfflineTOC.ContainsKey(OfflineItem.GoodMain))
					{
						// Behaves like the Add used by the other goods initializers, because the
						// key was checked just before.
						OfflineTOC.TryAdd(OfflineItem.GoodMain, null);
					}
					OfflineTOC.TryAdd(OfflineItem.RegisterPoduction, addedList);
					OfflineTOC.TryAdd(OfflineItem.GoodsProduction, addedList);
				}
			}
		}

		private void InitializeConsumptionModule(ref UserObject userObject)
		{
			Consumption dci = userObject.Company.Options.Goods != null && userObject.Company.Options.Goods.Consumption != null ? userObject.Company.Options.Goods.Consumption : null;
			if (dci != null)
			{
				// The consumption type switch comes from Goods.Dci, not from the Consumption
				// block. Only its presence gates it.
				ShowConsimptionType = userObject.Company.Options.Goods.Dci;
				FenvarixVvs = dci.FenvarixVvs;
				// Written to the field, not through FenvarixVvsId. No notification is raised for
				// the id, while the neighbouring flags do go through their setters.
				fenvarixVvsId = dci.FenvarixVvsId;
				GoodsStorageLocation = dci.GoodsStorageLocation;
				if (offlineSupport && goodsOffline)
				{
					// Six base collections, seven with subprojects. Unlike the transport and
					// production lists, it has flows and locations but no machines.
					List<CollectionType> addedList = new List<CollectionType>()
					{
						CollectionType.Projects,
						CollectionType.GoodsCategories,
						CollectionType.GoodsFlows,
						CollectionType.GoodsLocations,
						CollectionType.Goods,
						CollectionType.WorkhourTypes
					};
					if (SubProject)
					{
						addedList.Add(CollectionType.SubProjects);
					}
					if (!OfflineTOC.ContainsKey(OfflineItem.GoodMain))
					{
						OfflineTOC.Add(OfflineItem.GoodMain, null);
					}
					OfflineTOC.TryAdd(OfflineItem.RegisterConsumption, addedList);
					OfflineTOC.TryAdd(OfflineItem.GoodsConsumption, addedList);
				}
			}
		}

		private void InitializeOrdersModule(ref UserObject userObject)
		{
			if (userObject.Company.Options.Orders != null)
			{
				useOrdersModule = true;
				orderShowCustomer = userObject.Company.Options.General.CustomerModule;
				// Goods appear on orders when a Consumption block exists, whether or not transport
				// or production is enabled.
				orderShowGoods = userObject.Company.Options.Goods != null && userObject.Company.Options.Goods.Consumption != null;
				orderShowWorkhours = userObject.Company.Options.Workhours != null;
			}
		}

		private void InitializeFormsModule(ref UserObject userObject)
		{
			if (userObject.Company.Options.Forms != null)
			{
				useFormsModule = true;
				formProjectView = userObject.Company.Options.Forms.FormProjectView;
				// The standard deviation screen below is cached whenever forms work offline,
				// whatever this flag says.
				showStandardDeviationForm = userObject.Company.Options.Forms.ShowStandardDeviationForm;
				allowUserSja = userObject.Company.Options.Forms.AllowUserSja;

				if (offlineSupport && formsOffline)
				{
					// Ends up with four entries, or five with subprojects: projects, definitions,
					// optional subprojects, one of the two form list types, and permissions.
					List<CollectionType> addedList = new List<CollectionType>()
					{
						CollectionType.Projects,
						CollectionType.FormsDefinition
					};
					if (SubProject)
					{
						addedList.Add(CollectionType.SubProjects);
					}
					// Caches either project-based or category-based form lists, never both, to
					// match the view the company uses.
					if (formProjectView)
					{
						addedList.Add(CollectionType.FormsProjects);
					}
					else
					{
						addedList.Add(CollectionType.FormsProjectCategories);
					}
					addedList.Add(CollectionType.Permissions);
					if (!OfflineTOC.ContainsKey(OfflineItem.HSE_QA))
					{
						OfflineTOC.Add(OfflineItem.HSE_QA, null);
					}
					OfflineTOC.TryAdd(OfflineItem.FormForProject, addedList);
					OfflineTOC.TryAdd(OfflineItem.TemporaryForms, addedList);
					OfflineTOC.TryAdd(OfflineItem.SubmittedForms, addedList);
					List<CollectionType> photoCollections = new List<CollectionType>()
					{
						CollectionType.Projects
					};
					if (SubProject)
					{
						photoCollections.Add(CollectionType.SubProjects);
					}
					// Photos need only projects and, when enabled, subprojects.
					OfflineTOC.TryAdd(OfflineItem.SubmitImage, photoCollections);
					OfflineTOC.TryAdd(OfflineItem.SubmittedPhotos, photoCollections);
					// Four collections, five with subprojects. This list is added only under
					// StandardDeviationsMessage.
					List<CollectionType> deviationCollections = new List<CollectionType>()
					{
						CollectionType.Projects,
						CollectionType.DeviationsReasons,
						CollectionType.DeviationsRelations,
						CollectionType.DeviationsSeverities
					};
					if (SubProject)
					{
						deviationCollections.Add(CollectionType.SubProjects);
					}
					OfflineTOC.TryAdd(OfflineItem.StandardDeviationsMessage, deviationCollections);
				}
			}
		}

		/// <summary>
		/// Does nothing until Initialize has finished. Any entry that isn't a Hours registration is
		/// treated as an absence, so the hours-only fields are hidden.
		/// </summary>
		public void ObeyToRules(ref WorkhourItem item, bool hard = true)
		{
			if (!isInitialized)
			{
				return;
			}

			if (item.RegType == HoursRegistrationType.Hours)
			{
				// Matches ValidateHours, which checks the wage only when showWageToUser is on.
				item.ShowWageToUser = showWageToUser;
			}
			else
			{
				// Absences always show wage, whatever ShowWageToUser says.
				item.ShowWageToUser = true;
			}
			// These four flags apply to hours and absences alike, unlike the block below, which
			// splits on RegType.
			item.AllowAbsence = absenceRegistration;
			item.SubProjectRequired = mandatorySubProjectSelection;
			item.RequiredMachine = mandatoryMachineHour;
			item.UseBreak = useBreak;
			if (item.RegType == HoursRegistrationType.Hours)
			{
				item.ShowAllowance = diet;
				item.ShowAllowanceComment = diet;
				item.ShowDepartment = workhourRegistrationDepartment;
				// The type picker is needed whenever there is more than one hour type to choose
				// from. That is the case when absence, cost-plus or deviation hours are enabled.
				item.ShowWorkhourType = absenceRegistration || costPlusWork || deviationHours;
				item.ShowHourBank = hourBank;
				item.ShowDailyWorkingHours = availabilityTime;
				item.ShowWorkDescriptionCategory = workDescriptionCategory;
				// Needs both the Machines module and the machine hours option, so the option alone
				// doesn't show the field.
				item.ShowMachineHours = useMachinesModule && machineHours;
			}
			else
			{
				item.ShowAllowance = false;
				item.ShowAllowanceComment = false;
				item.ShowDepartment = false;
				item.ShowWorkhourType = false;
				item.ShowHourBank = false;
				item.ShowDailyWorkingHours = false;
				item.ShowMachineHours = false;
			}
			// Either flag shows the field. For example, a company with mandatory selection on but
			// subprojects off still sees it here, while ValidateHours needs subProject on before
			// it demands a subproject.
			item.ShowSubProject = subProject || mandatorySubProjectSelection;
			item.ShowArea = area;
			item.ShowComment = comment;

			// Up to 5 machines are allowed by default, or 1 when single machine hour is on. The
			// list is created only when machine hours are enabled.
			int maxMachineHours = 5;
			if (machineHours)
			{
				if (item.Machines == null)
				{
					item.Machines = new ObservableList<Machine>();
				}
				if (singleMachineHour)
				{
					maxMachineHours = 1;
				}

			}
			// Set even when machine hours are off. For example, singleMachineHour on with
			// machineHours off leaves the limit at 5, because the single-machine test sits inside
			// the machine hours branch.
			item.MaxMachineCount = maxMachineHours;

			// New items (Id 0 or less) have no change log or admin comment to show.
			if (item.Id > 0)
			{
				item.ShowChangeLog = item.HasChangeLog;
				item.ShowAdminComment = item.IsCommented;
			}
			else
			{
				item.ShowChangeLog = false;
				item.ShowAdminComment = false;
			}
		}

		public void Validate(ref ValidationResult validation, ref CustomerEx item)
		{
			// Always replaces the caller's result, unlike the other Validate methods, which keep a
			// result that was passed in.
			validation = new ValidationResult();
			if (item == null)
			{
				throw new ArgumentNullException("param CustomerEx item is null, Validate");
			}
			CustomerExError customerExError = null;
			// Uses IsNullOrEmpty, so a name or customer number made only of spaces passes.
			if (string.IsNullOrEmpty(item.Name))
			{
				customerExError = CustomerExError.Error1;
				SetCustomerExError(ref validation, ref customerExError);
				return;
			}
			if (string.IsNullOrEmpty(item.CustomerNumber))
			{
				customerExError = CustomerExError.Error2;
				SetCustomerExError(ref validation, ref customerExError);
				return;
			}
		}

		private void SetCustomerExError(ref ValidationResult validation, ref CustomerExError error)
		{
			validation.Error = error.Error;
			validation.Code = error.Code;
			validation.Valid = false;
		}

		public void Validate(ref ValidationResult validation, ref PhotoBucket item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("param PhotoBucket item is null, Validate");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			PhotoBucketError photoBucketError;
			if (item.Project == null)
			{
				photoBucketError = PhotoBucketError.Error1;
				SetPhotoBucketError(ref validation, ref photoBucketError);
				return;
			}

			// A null HasSubprojects counts as no subprojects. For example, a project with
			// HasSubprojects null passes without a subproject, even when selection is mandatory.
			bool hasSub = item.Project.HasSubprojects.HasValue && item.Project.HasSubprojects.Value;
			if (hasSub && subProject && mandatorySubProjectSelection && item.SubProject == null)
			{
				photoBucketError = PhotoBucketError.Error2;
				SetPhotoBucketError(ref validation, ref photoBucketError);
				return;
			}
			// No photo uploads while the app state is Overdue, even with a valid project.
			if (ViewModelBase.AppState == ApplicationState.Overdue)
			{
				photoBucketError = PhotoBucketError.Error4;
				SetPhotoBucketError(ref validation, ref photoBucketError);
				return;
			}
			// At least one image must still be Ready or Fail, meaning not yet sent. A bucket that
			// is empty or fully sending is rejected.
			bool foundNotSending = false;
			// Stops at the first image whose status is Local or Fail. A bucket in which every
			// image has some other status fails with Error3.
			for (int i = 0; i < item.Images.Count; i++)
			{
				if (item.Images[i].Status == ImageStatus.Local || item.Images[i].Status == ImageStatus.Fail)
				{
					foundNotSending = true;
					break;
				}
			}
			if (item.Images.Count == 0 || !(foundNotSending))
			{
				photoBucketError = PhotoBucketError.Error3;
				SetPhotoBucketError(ref validation, ref photoBucketError);
				return;
			}
		}

		private void SetPhotoBucketError(ref ValidationResult validation, ref PhotoBucketError error)
		{
			validation.Error = error.Error;
			validation.Code = error.Code;
			validation.Valid = false;
		}

		/// <summary>
		/// Passes hour registrations and absences to their own validators. The day is the list of
		/// entries on the same date, and the previous and next days are used to check shifts that
		/// run past midnight.
		/// </summary>
		public void Validate(ref ValidationResult validation, ref WorkhourItem item, ref Day day, Day previosDay, Day nextDay)
		{
			if (item == null)
			{
				throw new ArgumentNullException("param WorkhourItem item is null, Validate");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			if (item.RegType == HoursRegistrationType.Hours)
			{
				// Any type other than Hours goes to the absence rules, the same split that
				// ObeyToRules(WorkhourItem) uses for showing fields.
				ValidateHours(ref validation, ref item, ref day, previosDay, nextDay);
			}
			else
			{
				ValidateAbsence(ref validation, ref item, ref day, previosDay, nextDay);
			}
		}

		private void ValidateAbsence(ref ValidationResult validation, ref WorkhourItem item, ref Day day, Day previousDay, Day nextDay)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item is null, ValidateAbsence()");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			// Marks the result valid before any check, so an error left in a reused result by an
			// earlier call is cleared.
			validation.Valid = true;
			// Date window for absences, from today minus the days before to today plus the days
			// after. Time of day is dropped. For example, with 7 and 3 on the 10th, the 3rd
			// through the 13th are allowed.
			DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			DateTime allowedDateMin = now.AddDays(0 - absenceNumberOfDaysBefore);
			DateTime allowedDateMax = now.AddDays(absenceNumberOfDaysAfterwards);
			DateTime dateFrom = item.Date;
			DateTime dateTo = item.Date;

			// A series runs from Date to SeriesEndDate. A missing end, or an end before the start,
			// is rejected with the same error.
			if (item.IsSeries)
			{
				if (!item.SeriesEndDate.HasValue)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error0.Code;
					validation.Error = ValidationError.Error0.Error;
					return;
				}
				else if (item.SeriesEndDate.Value < dateFrom)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error0.Code;
					validation.Error = ValidationError.Error0.Error;
					return;
				}
				else
				{
					dateTo = item.SeriesEndDate.Value;
				}
			}
			// Role 4 is exempt from the date window. Absences are checked on every save, including
			// existing items, unlike hours.
			if (Settings.Instance.UserObject.User.Role != Role.Administrator)
			{
				// Both ends of a series must fall inside the window. For example, with the window
				// running from the 3rd to the 13th, a series from the 12th to the 15th fails
				// because its end is past the 13th.
				if (dateFrom.Date.CompareTo(allowedDateMin) < 0 || dateTo.Date.CompareTo(allowedDateMax) > 0)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error43.Code;
					// The format takes the days after first, then the days before. The message
					// text must use {0} and {1} in that order.
					validation.Error = string.Format(ValidationError.Error43.Error, absenceNumberOfDaysAfterwards, absenceNumberOfDaysBefore);
					return;
				}
			}
			if (item.IsSeries)
			{
				// A series needs daily hours above 0 and below 24, so 24:00 itself is rejected.
				if (!item.DailyWorkingHours.HasValue || (item.DailyWorkingHours.Value <= TimeSpan.Zero || item.DailyWorkingHours.Value >= TimeSpan.FromHours(24)))
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error14.Code;
					validation.Error = ValidationError.Error14.Error;
					return;
				}
			}
			else
			{
				// A negative end time fails before any overlap check runs.
				if (item.TimeTo < TimeSpan.Zero)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error34.Code;
					validation.Error = ValidationError.Error34.Error;
					return;
				}
				// Overlap checks run only for single entries, and only when the day already holds
				// entries. Series absences skip them.
				if (day.Count > 0)
				{
					TimeSpan timeFrom = item.TimeFrom;
					TimeSpan timeTo = item.TimeTo;
					// When TimeFrom is later than TimeTo, the entry crosses midnight. For example,
					// 22:00 to 06:00 clashes with a next-day entry that starts before 06:00.
					if (item.TimeFrom > item.TimeTo)
					{
						if (nextDay != null && nextDay.Count > 0)
						{
							// Takes the first real entry in list order on the next day, so only
							// that entry is compared with this entry's end time.
							WorkhourItem workhourItem = nextDay.Items.OfType<WorkhourItem>().FirstOrDefault(x => !x.IsNullRegistration && !x.IsEmpty);
							if (workhourItem != null && workhourItem.TimeFrom < item.TimeTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
						}
					}
					if (previousDay != null && previousDay.Count > 0)
					{
						// The last real entry of the previous day, if it crossed midnight, must
						// end before this one starts.
						WorkhourItem workhourItem = previousDay.Items.OfType<WorkhourItem>().LastOrDefault(x => !x.IsNullRegistration && !x.IsEmpty);
						if (workhourItem != null && workhourItem.TimeFrom > workhourItem.TimeTo && workhourItem.TimeTo > item.TimeFrom)
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error21.Code;
							validation.Error = ValidationError.Error21.Error;
							return;
						}
					}
					// The overlap rules, in order, are: inside, covering, overlapping the start,
					// overlapping the end, identical, or crossing midnight past another start. The
					// entry being edited is skipped by Id. Touching ends, such as 08-10 and 10-12,
					// are allowed.
					for (int i = 0; i < day.Count; i++)
					{
						// Every entry in the day must be a WorkhourItem. The as cast gives null
						// for anything else, and reading IsEmpty on it throws. Null registrations
						// in the day are not skipped here, only empty ones.
						WorkhourItem current = day[i] as WorkhourItem;

						if (!current.IsEmpty && current.Id != item.Id)
						{
							TimeSpan currentFrom = current.TimeFrom;
							TimeSpan currentTo = current.TimeTo;
							// Worked example against an existing 08:00-12:00: 09:00-11:00 fails
							// this first test, 07:00-13:00 the second, 07:00-09:00 the third and
							// 11:00-13:00 the fourth. 12:00-14:00 passes all six.
							if (timeFrom >= currentFrom && timeTo <= currentTo && timeFrom < timeTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom <= currentFrom && timeTo >= currentTo && currentTo > currentFrom)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom < currentFrom && timeTo < currentTo && timeTo > currentFrom)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom > currentFrom && timeTo > currentTo && timeFrom < currentTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom == currentFrom && timeTo == currentTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom > timeTo && currentFrom > timeFrom)
							{
								// Reached for an entry that crosses midnight. For example, a new
								// 20:00-04:00 against an existing 22:00-23:00 fails none of the
								// earlier tests but fails here, because the existing entry starts
								// after the new one.
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
						}
					}
				}
			}
			if (anAbsenceProject)
			{
				// A project counts as chosen only with a non-zero Id and a non-empty name.
				if (item.Project == null || item.Project.Id == 0 || string.IsNullOrEmpty(item.Project.Name))
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error4.Code;
					validation.Error = ValidationError.Error4.Error;
					return;
				}
			}
			// Skipped when there is no project. A project is required only when
			// anAbsenceProject is set.
			if (subProject && item.Project != null)
			{
				if (item.Project.HasSubprojects.HasValue)
				{
					if (item.Project.HasSubprojects.Value && mandatorySubProjectSelection)
					{
						if (item.SubProject == null || item.SubProject.Id == 0 || string.IsNullOrEmpty(item.SubProject.Name) || string.IsNullOrWhiteSpace(item.SubProject.Name))
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error5.Code;
							validation.Error = ValidationError.Error5.Error;
							return;
						}
					}
				}
			}
			// Applies to absences whenever the category option is on. ValidateHours has no
			// category check of its own, only the element check that depends on the chosen
			// category.
			if (workDescriptionCategory && item.WorkDescriptionCategory == null)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error35.Code;
				validation.Error = ValidationError.Error35.Error;
				return;
			}
			if (absenceWithWorkDescription)
			{
				// Both sides of this test are the same, so it is true only when WorkDescription is
				// null.
				if (item.WorkDescription == null && item.WorkDescription == null)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error7.Code;
					validation.Error = ValidationError.Error7.Error;
					return;
				}
				else if (item.WorkDescription != null)
				{
					if (item.WorkDescription.Id == 0 || string.IsNullOrEmpty(item.WorkDescription.Name))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error7.Code;
						validation.Error = ValidationError.Error7.Error;
						return;
					}
				}
				if (workDescriptionPerProject)
				{
					if (item.WorkDescription == null || item.WorkDescription.Id == 0 || string.IsNullOrEmpty(item.WorkDescription.Name))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error7.Code;
						validation.Error = ValidationError.Error7.Error;
						return;
					}
					// A project with an empty description list accepts any description.
					if (item.Project.Descriptions.Count > 0)
					{
						// For example, with project descriptions 3 and 7, a chosen description
						// with Id 5 fails with Error7, and Id 7 passes.
						bool descriptionIsValid = false;
						for (int i = 0; i < item.Project.Descriptions.Count; i++)
						{
							if (item.Project.Descriptions[i].Id.Equals(item.WorkDescription.Id))
							{
								descriptionIsValid = true;
								break;
							}
						}

						if (!descriptionIsValid)
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error7.Code;
							validation.Error = ValidationError.Error7.Error;
							return;
						}
					}
				}
			}
			// Unlike ValidateHours, absences check the wage whenever wages are enabled, without
			// needing ShowWageToUser.
			if (wage)
			{
				if (item.Wage == null || item.Wage.Id == 0 || string.IsNullOrEmpty(item.Wage.Name))
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error8.Code;
					validation.Error = ValidationError.Error8.Error;
					return;
				}
				if (item.Wage.IsCommentRequired)
				{
					// The whitespace test also fails a wage comment made only of spaces, which
					// IsNullOrEmpty alone would let through.
					if (string.IsNullOrEmpty(item.WageComment) || string.IsNullOrWhiteSpace(item.WageComment))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error9.Code;
						validation.Error = ValidationError.Error9.Error;
						return;
					}
				}

				if (item.WageComment != null)
				{
					// Wage comments are limited to 250 characters, and general comments to 600.
					if (item.WageComment.Length > 250)
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error40.Code;
						validation.Error = ValidationError.Error40.Error;
						return;
					}
				}


			}
			if (comment)
			{
				if (mandatoryComment)
				{
					if (string.IsNullOrEmpty(item.Comment) || string.IsNullOrWhiteSpace(item.Comment))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error13.Code;
						validation.Error = ValidationError.Error13.Error;
						return;
					}
				}

				if (item.Comment != null)
				{
					// A 600-character comment passes, and 601 characters fail with Error42.
					if (item.Comment.Length > 600)
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error42.Code;
						validation.Error = ValidationError.Error42.Error;
						return;
					}
				}
			}
			// The lock is checked last, so a locked item also reports any field errors that come
			// before it.
			if (item.IsLocked)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error24.Code;
				validation.Error = ValidationError.Error24.Error;
				return;
			}
		}

		/// <summary>
		/// Puts every rule back to its default. Addition and diet default to true and everything
		/// else to false. Most fields are written directly, so no change notifications are raised
		/// for them.
		/// </summary>
		public void Reset()
		{
			// OfflineTOC stays null until the first Reset, which Initialize runs, so code that
			// reads it before Initialize gets null.
			if (OfflineTOC == null)
			{
				OfflineTOC = new Dictionary<OfflineItem, List<CollectionType>>();
			}
			else
			{
				OfflineTOC.Clear();
			}
			formsOffline = false;
			goodsOffline = false;
			offlineSupport = false;
			isInitialized = false;
			forceUpdate = false;
			showUpdateAlert = false;
			useMachinesModule = false;
			useGoodsModule = false;
			useWorkhoursModule = false;
			useResourcePlaningModule = false;
			MassTransport = false;
			ProductionOfGoods = false;
			ConsumptionOfGoods = false;
			deviationHours = false;
			costPlusWork = false;
			changeHours = false;
			workDescription = false;
			workDescriptionPerProject = false;
			useBreak = false;
			fromToTime = false;
			hourBank = false;
			wage = false;
			showWageToUser = false;
			addition = true;
			diet = true;
			machineHours = false;
			singleMachineHour = false;
			mandatoryMachineHour = false;
			locationCodeField = false;
			availabilityTime = false;
			workhourRegistrationDepartment = false;
			comment = false;
			mandatoryComment = false;
			absenceRegistration = false;
			absenceWithWorkDescription = false;
			anAbsenceProject = false;
			// Empty string, so code that reads Status after a reset gets a non-null value.
			status = string.Empty;
			numberOfDaysAfterwards = 0;
			numberOfDaysBefore = 0;
			absenceNumberOfDaysAfterwards = 0;
			absenceNumberOfDaysBefore = 0;
			mandatorySubProjectSelection = false;
			subProject = false;
			massTransport = false;
			consumptionOfGoods = false;
			productionOfGoods = false;
			area = false;

			ShowConsimptionType = false;
			FenvarixVvs = false;
			fenvarixVvsId = 0;
			GoodsStorageLocation = false;

			ShowProductionMachine = false;
			ShowProductionTime = false;
			ShowProductionVolume = false;
			ShowProductionFuelConsumption = false;

			showVehicle = false;
			showAmountOfLoads = false;
			showPickedUp = false;
			showPickedUpList = false;
			showTime = false;
			showDelivered = false;
			showDeliveredList = false;
			showWaitTime = false;
			showWorkhours = false;
			showMileage = false;
			showPrice = false;

			useOrdersModule = false;
			orderShowCustomer = false;
			orderShowGoods = false;
			orderShowWorkhours = false;

			showCustomer = false;
			hasDepartment = false;
			absenceProject = false;
			privilegedUser = false;

			showSubproject = false;
			showSubProjectHours = false;
			simpleUser = false;
			useFormsModule = false;
			vehicleCategory = false;
			useDocumentCenter = false;
			useTriplogModule = false;
			hasTriplogWorkDescription = false;
			allowUserSja = false;
			formProjectView = false;
			showStandardDeviationForm = false;
			workDescriptionCategory = false;
			element = false;
			daytime = false;
		}

		private void ValidateHours(ref ValidationResult validation, ref WorkhourItem item, ref Day day, Day previousDay, Day nextDay)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			// As in ValidateAbsence, a result reused from an earlier failed call starts valid
			// again.
			validation.Valid = true;
			if (item == null)
			{
				throw new ArgumentNullException("item is null, ValidateHours");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			// Example: with 7 days before and 0 after on the 10th, new hours dated at midnight on
			// the 3rd through the 10th pass. The 2nd fails with Error43, formatted with 0 and 7.
			DateTime allowedDateMin = now.AddDays(0 - numberOfDaysBefore);
			DateTime allowedDateMax = now.AddDays(numberOfDaysAfterwards);
			// Only new hours (Id 0) must fall in the date window, so existing entries outside it
			// can still be edited.
			if (Settings.Instance.UserObject.User.Role != Role.Administrator && item.Id == 0)
			{
				if (item.Date.CompareTo(allowedDateMin) < 0 || item.Date.CompareTo(allowedDateMax) > 0)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error43.Code;
					validation.Error = string.Format(ValidationError.Error43.Error, numberOfDaysAfterwards, numberOfDaysBefore);
					return;
				}
			}
			WorkhourItem currentItem = null;
			// A negative end time fails even for a null registration, because this test runs
			// before the null registration test.
			if (item.TimeTo < TimeSpan.Zero)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error34.Code;
				validation.Error = ValidationError.Error34.Error;
				return;
			}
			if (day.Count > 0)
			{
				TimeSpan timeFrom = item.TimeFrom;
				TimeSpan timeTo = item.TimeTo;
				// A null registration skips every overlap check.
				if (!item.IsNullRegistration)
				{
					if (item.TimeFrom > item.TimeTo)
					{
						if (nextDay != null && nextDay.Count > 0)
						{
							WorkhourItem workhourItem = nextDay.Items.OfType<WorkhourItem>().FirstOrDefault(x => !x.IsNullRegistration && !x.IsEmpty);
							if (workhourItem != null && workhourItem.TimeFrom < item.TimeTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
						}
					}
					if (previousDay != null && previousDay.Count > 0)
					{

						WorkhourItem workhourItem = previousDay.Items.OfType<WorkhourItem>().LastOrDefault(x => !x.IsNullRegistration && !x.IsEmpty);
						if (workhourItem != null && workhourItem.TimeFrom > workhourItem.TimeTo && workhourItem.TimeTo > item.TimeFrom)
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error21.Code;
							validation.Error = ValidationError.Error21.Error;
							return;
						}
					}
					// Same six overlap tests as in ValidateAbsence, with the same worked examples.
					for (int i = 0; i < day.Count; i++)
					{
						currentItem = day[i] as WorkhourItem;

						if (!currentItem.IsEmpty && currentItem.Id != item.Id)
						{
							TimeSpan currentFrom = currentItem.TimeFrom;
							TimeSpan currentTo = currentItem.TimeTo;
							if (timeFrom >= currentFrom && timeTo <= currentTo && timeFrom < timeTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom <= currentFrom && timeTo >= currentTo && currentTo > currentFrom)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom < currentFrom && timeTo < currentTo && timeTo > currentFrom)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom > currentFrom && timeTo > currentTo && timeFrom < currentTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom == currentFrom && timeTo == currentTo)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
							else if (timeFrom > timeTo && currentFrom > timeFrom)
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error21.Code;
								validation.Error = ValidationError.Error21.Error;
								return;
							}
						}
					}
				}
			}
			// A break length is rejected when breaks are not enabled.
			if (!useBreak && item.BreakLength > TimeSpan.Zero)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error3.Code;
				validation.Error = ValidationError.Error3.Error;
				return;
			}
			// Unlike absences, hour entries always need a project with a non-zero Id and a name,
			// whatever anAbsenceProject says.
			if (item.Project == null || item.Project.Id == 0 || string.IsNullOrEmpty(item.Project.Name))
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error4.Code;
				validation.Error = ValidationError.Error4.Error;
				return;
			}
			// Subprojects are never required for order projects.
			if (!item.Project.IsOrder && subProject)
			{
				if (item.Project.HasSubprojects.HasValue)
				{
					if (item.Project.HasSubprojects.Value && mandatorySubProjectSelection)
					{
						if (item.SubProject == null || item.SubProject.Id == 0 || string.IsNullOrEmpty(item.SubProject.Name) || string.IsNullOrWhiteSpace(item.SubProject.Name))
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error5.Code;
							validation.Error = ValidationError.Error5.Error;
							return;
						}
					}
				}
			}
			// Department is required on hour entries only. Absences have no department check.
			if (workhourRegistrationDepartment)
			{
				if (item.Department == null || item.Department.Id == 0 || string.IsNullOrEmpty(item.Department.Name))
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error6.Code;
					validation.Error = ValidationError.Error6.Error;
					return;
				}
			}
			// The null test and the Id or name test both give Error7, so a missing and an
			// incomplete description show the same message.
			if (workDescription)
			{
				if (item.WorkDescription == null)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error7.Code;
					validation.Error = ValidationError.Error7.Error;
					return;
				}
				else if (item.WorkDescription != null)
				{
					if (item.WorkDescription.Id == 0 || string.IsNullOrEmpty(item.WorkDescription.Name))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error7.Code;
						validation.Error = ValidationError.Error7.Error;
						return;
					}
				}
				if (workDescriptionPerProject)
				{
					if (item.WorkDescription == null || item.WorkDescription.Id == 0 || string.IsNullOrEmpty(item.WorkDescription.Name))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error7.Code;
						validation.Error = ValidationError.Error7.Error;
						return;
					}
					if (item.Project.Descriptions.Count > 0)
					{
						bool descriptionIsValid = false;
						for (int i = 0; i < item.Project.Descriptions.Count; i++)
						{
							if (item.Project.Descriptions[i].Id.Equals(item.WorkDescription.Id))
							{
								descriptionIsValid = true;
								break;
							}
						}

						if (!descriptionIsValid)
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error7.Code;
							validation.Error = ValidationError.Error7.Error;
							return;
						}
					}
				}
			}
			// An element is required only when the chosen category actually has elements.
			if (element && item.Element == null && item.WorkDescriptionCategory != null && item.WorkDescriptionCategory.Elements != null && item.WorkDescriptionCategory.Elements.Count > 0)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error32.Code;
				validation.Error = ValidationError.Error32.Error;
				return;
			}
			// Wage is checked only when the user is also allowed to see it.
			if (showWageToUser && wage)
			{
				if (item.Wage == null || item.Wage.Id == 0 || string.IsNullOrEmpty(item.Wage.Name))
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error8.Code;
					validation.Error = ValidationError.Error8.Error;
					return;
				}
				// The daytime choice is needed only for wages marked IsDaytime, and only when
				// daytime is enabled.
				if (Daytime && item.Wage.IsDaytime)
				{
					if (item.DayTime == null || item.DayTime.Id == 0 || string.IsNullOrEmpty(item.DayTime.Name))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error33.Code;
						validation.Error = ValidationError.Error33.Error;
						return;
					}
				}
				if (item.Wage.IsCommentRequired)
				{
					if (string.IsNullOrEmpty(item.WageComment) || string.IsNullOrWhiteSpace(item.WageComment))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error9.Code;
						validation.Error = ValidationError.Error9.Error;
						return;
					}
				}

				if (item.WageComment != null)
				{
					if (item.WageComment.Length > 250)
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error40.Code;
						validation.Error = ValidationError.Error40.Error;
						return;
					}
				}


			}
			// Each addition that asks for a comment must have one, and the first failing
			// addition's name is formatted into the message. WageAdditions and UnitAdditions must
			// be non-null lists.
			if (addition)
			{
				if (item.WageAdditions.Count > 0)
				{
					for (int i = 0; i < item.WageAdditions.Count; i++)
					{
						if (item.WageAdditions[i].IsCommentRequired)
						{
							if (string.IsNullOrEmpty(item.WageAdditions[i].Comment) || string.IsNullOrWhiteSpace(item.WageAdditions[i].Comment))
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error10.Code;
								validation.Error = string.Format(ValidationError.Error10.Error, item.WageAdditions[i].Name);
								return;
							}
						}
					}
				}
				if (item.UnitAdditions.Count > 0)
				{
					for (int i = 0; i < item.UnitAdditions.Count; i++)
					{
						if (item.UnitAdditions[i].IsCommentRequired)
						{
							if (string.IsNullOrEmpty(item.UnitAdditions[i].Comment) || string.IsNullOrWhiteSpace(item.UnitAdditions[i].Comment))
							{
								validation.Valid = false;
								validation.Code = ValidationError.Error11.Code;
								validation.Error = string.Format(ValidationError.Error11.Error, item.UnitAdditions[i].Name);
								return;
							}
						}
					}
				}
			}
			if (diet)
			{
				if (item.Allowance != null)
				{
					if (item.Allowance.IsCommentRequired)
					{
						if (string.IsNullOrEmpty(item.AllowanceComment) || string.IsNullOrWhiteSpace(item.AllowanceComment))
						{
							validation.Valid = false;
							validation.Code = ValidationError.Error12.Code;
							validation.Error = ValidationError.Error12.Error;
							return;
						}
					}
				}

				// The 250-character cap on the allowance comment applies even when no allowance is
				// chosen.
				if (item.AllowanceComment != null)
				{
					if (item.AllowanceComment.Length > 250)
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error41.Code;
						validation.Error = ValidationError.Error41.Error;
						return;
					}
				}
			}
			if (comment)
			{
				if (mandatoryComment)
				{
					if (string.IsNullOrEmpty(item.Comment) || string.IsNullOrWhiteSpace(item.Comment))
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error13.Code;
						validation.Error = ValidationError.Error13.Error;
						return;
					}
				}

				if (item.Comment != null)
				{
					if (item.Comment.Length > 600)
					{
						validation.Valid = false;
						validation.Code = ValidationError.Error42.Code;
						validation.Error = ValidationError.Error42.Error;
						return;
					}
				}
			}
			// Hour entries need only some value here, while an absence series needs more than 0
			// and less than 24 hours.
			if (availabilityTime)
			{
				if (!item.DailyWorkingHours.HasValue)
				{
					validation.Valid = false;
					validation.Code = ValidationError.Error14.Code;
					validation.Error = ValidationError.Error14.Error;
					return;
				}
			}
			// Checked before the mandatory machine test, so a locked entry without machines
			// reports Error24.
			if (item.IsLocked)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error24.Code;
				validation.Error = ValidationError.Error24.Error;
				return;
			}
			// The Machines list is created by ObeyToRules when machine hours are on. This check
			// assumes that has run.
			if (mandatoryMachineHour && item.Machines.Count == 0 && machineHours)
			{
				validation.Valid = false;
				validation.Code = ValidationError.Error16.Code;
				validation.Error = ValidationError.Error16.Error;
				return;
			}
		}

		public void ObeyToRules(ref FullProject item, bool hard = true)
		{
			if (!isInitialized)
			{
				return;
			}
			// Both flags are needed. Absence registration alone doesn't show the absence option on
			// projects.
			item.ShowAbsence = anAbsenceProject && absenceRegistration;
			item.ShowSubprojects = showSubproject;
			item.ShowCustomer = showCustomer;
			item.PrivilegedUser = privilegedUser;
		}

		public void ObeyToRules(ref FullSubProject item, bool hard = true)
		{
			if (!isInitialized)
			{
				return;
			}
			item.PrivilegedUser = privilegedUser;
			// Foreman users get ShowHours but not PrivilegedUser.
			item.ShowHours = showSubProjectHours;
		}

		public void Validate(ref ValidationResult validation, ref FullSubProject item)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			SubProjectValidationError value;
			// The item must be non-null, because Name is read straight away.
			if (string.IsNullOrWhiteSpace(item.Name))
			{
				value = SubProjectValidationError.Error2;
				SetSubprojectError(ref validation, ref value);
				return;
			}
			if (string.IsNullOrWhiteSpace(item.Number))
			{
				value = SubProjectValidationError.Error3;
				SetSubprojectError(ref validation, ref value);
				return;
			}
		}

		private void SetSubprojectError(ref ValidationResult validation, ref SubProjectValidationError error)
		{
			validation.Valid = false;
			validation.Code = error.Code;
			validation.Error = error.Error;
		}

		/// <summary>
		/// Sets the flags for the item's mode first, then the shared subproject flags. A null from
		/// the casts reaches the mode-specific overloads as it is.
		/// </summary>
		public void ObeyToRules(ref GoodsItemBase item)
		{
			if (!isInitialized)
			{
				return;
			}
			// A mode outside the three cases sets no mode-specific flags. The casts give null when
			// the item's class doesn't match its Mode.
			switch (item.Mode)
			{
				case GoodsMode.TransportationMode:
					{
						GoodsTransportation transportation = item as GoodsTransportation;
						ObeyToRules(ref transportation);
						break;
					}
				case GoodsMode.ProductionMode:
					{
						GoodsProduction production = item as GoodsProduction;
						ObeyToRules(ref production);
						break;
					}
				case GoodsMode.ConsumptionMode:
					{
						GoodsConsumption consumption = item as GoodsConsumption;
						ObeyToRules(ref consumption);
						break;
					}
			}
			// Only real projects (ProjectType.Project) can offer subprojects.
			item.ShowSubProject = item.Project != null && item.Project.ProjectType == ProjectBaseType.Project && subProject;
			// Also set inside each mode-specific overload, so the value is the same either way.
			item.MandatorySubProjectSelection = mandatorySubProjectSelection;
		}

		private void ObeyToRules(ref GoodsProduction item)
		{
			item.MandatorySubProjectSelection = mandatorySubProjectSelection;
			item.ShowFuelConsumption = showProductionFuelConsumption;
			item.ShowMachine = showProductionMachine && useMachinesModule;
			item.ShowTime = showProductionTime;
			item.ShowVolume = showProductionVolume;
		}

		public void ObeyToRules(ref GoodsTransportation item)
		{
			// The vehicle field needs both the transport Vehicle option and the Machines module.
			item.ShowVehicle = showVehicle && useMachinesModule;
			item.MandatorySubProjectSelection = mandatorySubProjectSelection;
			item.ShowNumberOfLoads = showAmountOfLoads;
			item.ShowPickedUpAtList = showPickedUpList;
			// The list picker and free-text entry are mutually exclusive. When the list is on, the
			// text field is hidden.
			if (showPickedUpList)
			{
				item.ShowPickedUpAt = !showPickedUpList;
			}
			else
			{
				item.ShowPickedUpAt = showPickedUp;
			}
			item.ShowPickedUpClock = showTime;
			// Only new transports get the current time filled in, so existing times are kept.
			if (showTime && item.Id == 0)
			{
				DateTime now = DateTime.Now;
				// Keeps hours, minutes and seconds, and drops milliseconds.
				item.PickedUpClock = new TimeSpan(now.Hour, now.Minute, now.Second);
			}
			item.ShowDeliveredToList = showDeliveredList;
			if (showDeliveredList)
			{
				item.ShowDeliveredTo = !showDeliveredList;
			}
			else
			{
				item.ShowDeliveredTo = showDelivered;
			}
			item.ShowDeliveredToClock = showTime;
			item.ShowLatency = showWaitTime;
			item.ShowWorkHours = showWorkhours;
			item.ShowMileage = showMileage;
			item.ShowAgreedCost = showPrice;
			item.ShowTime = showTime;
			// Transport reuses the consumption type switch for its ShowType.
			item.ShowType = ShowConsimptionType;
		}

		private void ObeyToRules(ref GoodsConsumption item)
		{
			item.MandatorySubProjectSelection = mandatorySubProjectSelection;
			item.ShowType = ShowConsimptionType;
		}

		public void Validate(ref ValidationResult validation, ref GoodsItemBase item)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}

			GoodsValidationError error = null;
			// The project is checked before anything else, for every goods mode.
			if (item.Project == null)
			{
				error = GoodsValidationError.Error4;
				SetGoodsError(ref validation, ref error);
				return;
			}
			// Count on the project is compared with 0 as the subproject count, the same as in the
			// SJA check. An item whose project isn't a Project never has a subproject demanded
			// here.
			Project pr = item.Project as Project;
			// Uses the flags that ObeyToRules set on the item, not this object's fields.
			if (item.SubProject == null && item.MandatorySubProjectSelection && item.ShowSubProject && pr != null && pr.Count > 0)
			{
				error = GoodsValidationError.Error10;
				SetGoodsError(ref validation, ref error);
				return;
			}


			// Only new goods entries are blocked while Overdue. Edits are still allowed.
			if (ViewModelBase.AppState == ApplicationState.Overdue && item.Id == 0)
			{
				error = GoodsValidationError.Error50;
				SetGoodsError(ref validation, ref error);
				return;
			}

			// Each mode validator writes only on failure, so Valid keeps whatever value the result
			// had before. For an item whose mode matches none of the cases, only the signature and
			// comment checks follow.
			switch (item.Mode)
			{
				case GoodsMode.TransportationMode:
					{
						GoodsTransportation transportation = item as GoodsTransportation;
						ValidateTransportation(ref validation, ref transportation);
						break;
					}
				case GoodsMode.ProductionMode:
					{
						GoodsProduction production = item as GoodsProduction;
						ValidateProduction(ref validation, ref production);
						break;
					}
				case GoodsMode.ConsumptionMode:
					{
						GoodsConsumption consumption = item as GoodsConsumption;
						ValidateConsumption(ref validation, ref consumption);
						break;
					}
			}

			// Signature and comment checks run only if the mode-specific validation passed.
			if (validation.Valid)
			{
				// A signature that is ready but not yet signed must be filled in and carry a valid
				// email.
				if (!item.IsSigned && item.Signature != null && item.Signature.IsReady)
				{
					if (!(item.Signature.IsFilled && item.Signature.IsEmailValid))
					{
						error = GoodsValidationError.Error27;
						SetGoodsError(ref validation, ref error);
						return;
					}
				}
				if (!string.IsNullOrEmpty(item.Comment) && item.Comment.Length > 600)
				{
					error = GoodsValidationError.Error28;
					SetGoodsError(ref validation, ref error);
					return;
				}
			}
		}

		public void ValidateTransportation(ref ValidationResult validation, ref GoodsTransportation item)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			GoodsValidationError error;
			// Reads the item's ShowVehicle, which ObeyToRules set, so the vehicle is required only
			// where the field was shown.
			if (item.Vehicle == null && item.ShowVehicle)
			{
				error = GoodsValidationError.Error17;
				SetGoodsError(ref validation, ref error);
				return;
			}

			if (item.Product == null)
			{
				error = GoodsValidationError.Error9;
				SetGoodsError(ref validation, ref error);
				return;
			}

			// Zero passes. Only a negative amount fails with Error3.
			if (item.Amount < (double)0)
			{
				error = GoodsValidationError.Error3;
				SetGoodsError(ref validation, ref error);
				return;
			}
			if (item.ShowPickedUpAtList && item.PickedUpLocation == null)
			{
				error = GoodsValidationError.Error42;
				SetGoodsError(ref validation, ref error);
				return;
			}
			if (item.ShowDeliveredToList && item.DeliveredLocation == null)
			{
				error = GoodsValidationError.Error44;
				SetGoodsError(ref validation, ref error);
				return;
			}
		}

		public void ValidateConsumption(ref ValidationResult validation, ref GoodsConsumption item)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			GoodsValidationError error;
			// Flow and location are needed only when the item requires storage and the company
			// enables storage locations.
			if (item.GoodsStorageRequired)
			{
				if (GoodsStorageLocation)
				{
					if (item.Flow == null)
					{
						error = GoodsValidationError.Error31;
						SetGoodsError(ref validation, ref error);
						return;
					}
					if (item.Location == null)
					{
						error = GoodsValidationError.Error32;
						SetGoodsError(ref validation, ref error);
						return;
					}
				}
			}

			// Commodity must be non-null. An empty list fails with Error9, the same code transport
			// uses for a missing product.
			if (item.Commodity.Count == 0)
			{
				error = GoodsValidationError.Error9;
				SetGoodsError(ref validation, ref error);
				return;
			}

			// The amount is checked only while IsEditing is true.
			if (item.IsEditing)
			{
				// double.MinValue marks an amount that was never entered.
				if (item.Amount == double.MinValue)
				{
					error = GoodsValidationError.Error3;
					SetGoodsError(ref validation, ref error);
					return;
				}
			}
		}

		public void ValidateProduction(ref ValidationResult validation, ref GoodsProduction item)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			GoodsValidationError error;

			if (item.Commodity.Count == 0)
			{
				error = GoodsValidationError.Error9;
				SetGoodsError(ref validation, ref error);
				return;
			}

			if (item.IsEditing)
			{
				if (item.Amount == double.MinValue)
				{
					error = GoodsValidationError.Error3;
					SetGoodsError(ref validation, ref error);
					return;
				}
			}

		}

		private void SetGoodsError(ref ValidationResult validation, ref GoodsValidationError error)
		{
			validation.Valid = false;
			validation.Code = error.Code;
			validation.Error = error.Error;
		}

		/// <summary>
		/// Assumes the caller passes a result. SetCommodityError creates one when none is given.
		/// </summary>
		public void Validate(ref ValidationResult validation, ref GoodsItem item)
		{
			CommodityValidationError cError = null;
			if (string.IsNullOrWhiteSpace(item.Name))
			{
				cError = CommodityValidationError.Error1;
				SetCommodityError(ref validation, ref cError);
				return;
			}

			if (string.IsNullOrWhiteSpace(item.Number))
			{
				cError = CommodityValidationError.Error2;
				SetCommodityError(ref validation, ref cError);
				return;
			}

			// A value of 0 passes. Only the never-entered marker, double.MinValue, fails here.
			if (item.Amount == double.MinValue)
			{
				cError = CommodityValidationError.Error3;
				SetCommodityError(ref validation, ref cError);
				return;
			}

			// A price of 0 passes. Only negative prices fail.
			if (item.Price < (double)0)
			{
				cError = CommodityValidationError.Error6;
				SetCommodityError(ref validation, ref cError);
				return;
			}

			if (item.Category == null)
			{
				cError = CommodityValidationError.Error4;
				SetCommodityError(ref validation, ref cError);
				return;
			}

			if (item.Unit == null)
			{
				cError = CommodityValidationError.Error5;
				SetCommodityError(ref validation, ref cError);
				return;
			}
		}

		private void SetCommodityError(ref ValidationResult validation, ref CommodityValidationError error)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
		}

		public void ObeyToRules(ref Order order)
		{
			// No isInitialized check. Before Initialize, all three flags are false, so orders hide
			// customer, goods and workhours.
			order.ShowCustomer = orderShowCustomer;
			order.ShowGoods = orderShowGoods;
			order.ShowWorkhours = orderShowWorkhours;
		}

		public void Validate(ref ValidationResult validation, ref Order item)
		{
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			if (item == null)
			{
				throw new ArgumentNullException("item is null, Validate(ref ValidationResult validation, ref Order item)");
			}
			validation.Valid = true;
			OrderValidationError error;
			if (string.IsNullOrEmpty(item.Name) || string.IsNullOrWhiteSpace(item.Name))
			{
				error = OrderValidationError.Error2;
				SetOrderError(ref error, ref validation);
				return;
			}
			if (string.IsNullOrEmpty(item.Number) || string.IsNullOrWhiteSpace(item.Number))
			{
				error = OrderValidationError.Error3;
				SetOrderError(ref error, ref validation);
				return;
			}
			if (item.OrderType == null)
			{
				error = OrderValidationError.Error4;
				SetOrderError(ref error, ref validation);
				return;
			}
			// A CompletedBefore of 0 fails the same way as a missing one.
			if (!item.CompletedBefore.HasValue || item.CompletedBefore.Value == 0)
			{
				error = OrderValidationError.Error5;
				SetOrderError(ref error, ref validation);
				return;
			}
			if (item.Recipients == null || item.Recipients.Count == 0)
			{
				error = OrderValidationError.Error6;
				SetOrderError(ref error, ref validation);
				return;
			}
			// DateTime.MinValue means no reminder. A set reminder must not be in the past.
			if (item.SmsReminder > DateTime.MinValue && item.SmsReminder < DateTime.Now)
			{
				error = OrderValidationError.Error15;
				SetOrderError(ref error, ref validation);
				return;
			}
		}

		private void SetOrderError(ref OrderValidationError error, ref ValidationResult validation)
		{
			validation.Valid = false;
			validation.Code = error.Code;
			validation.Error = error.Error;
		}

		public void Validate(ref ValidationResult validation, ref MachineReport item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item is null, Validate(ref ValidationResult validation, ref MachineReport item)");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			MachineValidationError machineError = null;
			validation.Valid = true;
			// No return here, so a later check can overwrite this error with its own code.
			if (item.Machine == null || item.Machine.Id < 0)
			{
				machineError = MachineValidationError.Error1;
				SetMachineError(ref machineError, ref validation);
			}
			// Null hours or kilometres count as 0, and a workhour report needs at least one of
			// them above zero.
			if (item.Mode == MachineReportMode.Hours && (item.Hours ?? 0) == 0 && (item.Kilometers ?? 0) == 0)
			{
				// Reached, for example, when Hours is null and Kilometers is 0. Hours null with
				// Kilometers 12 skips this block.
				machineError = MachineValidationError.Error8;
				SetMachineError(ref machineError, ref validation);
				return;
			}
			if (item.Mode == MachineReportMode.Fuel)
			{
				// Exact comparison with 0: Liters 0 with AdBlue 5 passes, and both at 0 fail with
				// Error2.
				if (item.Liters == (double)0 && item.AdBlue == (double)0)
				{
					machineError = MachineValidationError.Error2;
					SetMachineError(ref machineError, ref validation);
					return;
				}
			}
			else if (item.Mode == MachineReportMode.Logs)
			{
				// A Logs report needs a topic, at least one work-done entry and comments, checked
				// in that order.
				if (string.IsNullOrEmpty(item.Topic) || string.IsNullOrWhiteSpace(item.Topic))
				{
					machineError = MachineValidationError.Error12;
					SetMachineError(ref machineError, ref validation);
					return;
				}
				if (item.WorkDoneCollection == null || item.WorkDoneCollection.Count == 0)
				{
					machineError = MachineValidationError.Error13;
					SetMachineError(ref machineError, ref validation);
					return;
				}
				if (string.IsNullOrEmpty(item.Comments) || string.IsNullOrWhiteSpace(item.Comments))
				{
					machineError = MachineValidationError.Error9;
					SetMachineError(ref machineError, ref validation);
					return;
				}
			}
		}

		public void Validate(ref ValidationResult validation, ref FaultReport item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item is null, Validate(ref ValidationResult validation, ref FaultReport item)");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			MachineValidationError machineError = null;
			validation.Valid = true;
			if (item.Machine == null)
			{
				machineError = MachineValidationError.Error1;
				SetMachineError(ref machineError, ref validation);
				return;
			}

			// A null ErrorParts list passes. A list that is empty, or has no part with an error
			// code, fails.
			if (item.ErrorParts != null)
			{
				bool hasError = false;
				for (int i = 0; i < item.ErrorParts.Count; i++)
				{
					if (item.ErrorParts[i].ErrorCode != null)
					{
						hasError = true;
						break;
					}
				}
				if (!hasError)
				{
					machineError = MachineValidationError.Error10;
					SetMachineError(ref machineError, ref validation);
					return;
				}
			}

			// Status Id 3 is the status whose repair date is checked. Only saved reports are
			// checked. The repair date can't be before the day the report was created, and the
			// time of day is ignored.
			if (item.Id > 0 && item.ReportStatus.Id == 3)
			{
				// Example: a report created on the 10th at 15:30 and repaired on the 10th at 08:00
				// passes, because the creation time is cut to midnight. A repair on the 9th fails
				// with Error11, and DateTime.MinValue means no repair date, which passes.
				DateTime dateCreated = new DateTime(item.DateCreated.Year, item.DateCreated.Month, item.DateCreated.Day);
				if (item.DateRepaired > DateTime.MinValue && item.DateRepaired < dateCreated)
				{
					machineError = MachineValidationError.Error11;
					SetMachineError(ref machineError, ref validation);
					return;
				}

			}

		}

		private void SetMachineError(ref MachineValidationError error, ref ValidationResult validation)
		{
			validation.Valid = false;
			validation.Code = error.Code;
			validation.Error = error.Error;
		}

		public void Validate(ref ValidationResult validation, ref UserStatus item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("param UserStatus item is null, Validate");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			StatusValidationError statusError = null;
			bool? absence = null;
			if (item.NewStatus == null)
			{
				statusError = StatusValidationError.Error2;
				SetStatusError(ref statusError, ref validation);
				return;
			}
			absence = item.NewStatus.Absence;
			if (item.Project == null)
			{
				statusError = StatusValidationError.Error1;
				SetStatusError(ref statusError, ref validation);
				return;
			}
			// Absence statuses need a positive day count, and other statuses need a valid-until
			// date. A null Absence skips both checks.
			if (absence.HasValue)
			{
				// A null NumberOfDays counts as 0, so an absence status without a day count fails
				// with Error3.
				if (absence.Value && (item.NumberOfDays ?? 0) <= 0)
				{
					statusError = StatusValidationError.Error3;
					SetStatusError(ref statusError, ref validation);
					return;
				}
				// DateTime.MinValue stands for a valid-until date that was never set.
				if (!absence.Value && item.ValidUntilNew.Equals(DateTime.MinValue))
				{
					statusError = StatusValidationError.Error4;
					SetStatusError(ref statusError, ref validation);
					return;
				}
			}
		}

		private void SetStatusError(ref StatusValidationError error, ref ValidationResult validation)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
		}

		public void Validate(ref ValidationResult validation, ref DeviationReport item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("param DeviationReport item is null, Validate");
			}
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			validation.Valid = true;
			DeviationReportValidationError deviationReportError = null;
			if (item.Project == null)
			{
				deviationReportError = DeviationReportValidationError.Error1;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
			if (item.Reason == null)
			{
				deviationReportError = DeviationReportValidationError.Error2;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
			if (item.Relation == null)
			{
				deviationReportError = DeviationReportValidationError.Error3;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
			// Topic and Description are only tested for null, so empty strings pass.
			if (item.Topic == null)
			{
				deviationReportError = DeviationReportValidationError.Error4;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
			if (item.Description == null)
			{
				deviationReportError = DeviationReportValidationError.Error5;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
			if (item.Severity == null)
			{
				deviationReportError = DeviationReportValidationError.Error7;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
			if (!item.Date.HasValue)
			{
				deviationReportError = DeviationReportValidationError.Error8;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}

			// Checked last, so field errors are reported before the Overdue block.
			if (ViewModelBase.AppState == ApplicationState.Overdue)
			{
				deviationReportError = DeviationReportValidationError.Error9;
				SetDeviationReportError(ref deviationReportError, ref validation);
				return;
			}
		}

		private void SetDeviationReportError(ref DeviationReportValidationError error, ref ValidationResult validation)
		{
			validation.Valid = false;
			validation.Code = error.Code;
			validation.Error = error.Error;
		}

		public void ObeyToRules(ref Form item)
		{
			if (!isInitialized)
			{
				return;
			}
			// Copies the company flags onto the form. Validate(Form) then reads
			// MandatorySubProjectSelection from the item, not from this object.
			item.ShowSubProject = subProject;
			item.MandatorySubProjectSelection = mandatorySubProjectSelection;
		}

		public void Validate(ref FormValidationResult validation, ref Form item, bool temporary)
		{
			if (item == null)
			{
				throw new ArgumentNullException("param DeviationReport item is null, Validate");
			}
			if (validation == null)
			{
				validation = new FormValidationResult();
			}
			validation.Valid = true;
			FormValidationError error = null;
			// The project and machine checks depend on the form's ModuleId. A form in another mode
			// skips both.
			if (item.ModuleId == FormsMode.ProjectMode)
			{
				if (item.Project == null)
				{
					error = FormValidationError.Error5;
					SetFormError(ref error, ref validation);
					return;
				}
				// When the subproject is locked on the form, it is not required.
				if (!item.DisableChangeSubProject)
				{
					if (item.MandatorySubProjectSelection && item.Project.HasSubProjects && item.SubProject == null)
					{
						error = FormValidationError.Error4;
						SetFormError(ref error, ref validation);
						return;
					}
				}
			}

			if (item.ModuleId == FormsMode.Machine)
			{
				if (item.Machine == null)
				{
					error = FormValidationError.Error6;
					SetFormError(ref error, ref validation);
					return;
				}
			}

			// Temporary saves skip the required-element check. A final save reports the first
			// required element that is invalid, with its Id, so the screen can point to it.
			if (!temporary)
			{
				// Only elements that implement IRequired and are marked Required are checked, in
				// the order they appear in Elements.
				IEnumerable<IRequired> uncompleted = item.Elements.OfType<IRequired>().Where(x => x.Required);
				foreach (IRequired uncompletedElement in uncompleted)
				{
					if (!uncompletedElement.Valid())
					{
						// Built here rather than taken from a static error, so it can carry the
						// failing element's DefinitionId.
						error = new FormValidationError
						{
							Code = 7,
							Error = ViewModelBase.StringService.FormError7,
							DefinitionId = uncompletedElement.Id
						};
						SetFormError(ref error, ref validation);
						return;
					}
				}
			}
			// The GPS range must have both ends or neither.
			if (item.AllowGPStracking)
			{
				if (item.GpsTo.HasValue)
				{
					if (!item.GpsFrom.HasValue)
					{
						error = FormValidationError.Error8;
						SetFormError(ref error, ref validation);
						return;
					}
				}
				if (!item.GpsTo.HasValue)
				{
					if (item.GpsFrom.HasValue)
					{
						error = FormValidationError.Error9;
						SetFormError(ref error, ref validation);
						return;
					}
				}
			}

			// New forms are blocked while the app state is Overdue, temporary saves included.
			// Saved forms can still be changed.
			if (item.Id == 0 && ViewModelBase.AppState == ApplicationState.Overdue)
			{
				error = FormValidationError.Error10;
				SetFormError(ref error, ref validation);
				return;
			}

		}

		private void SetFormError(ref FormValidationError error, ref FormValidationResult validation)
		{
			validation.Valid = false;
			validation.Code = error.Code;
			validation.Error = error.Error;
			// DefinitionId is copied from every error, so errors other than the required-element
			// one set whatever DefinitionId they carry.
			validation.DefinitionId = error.DefinitionId;
		}

		private void InitializeTriplogModule(ref UserObject userObject)
		{
			if (userObject.Company.Options.Triplog != null)
			{
				// With a Triplog block present the module is on, and the work-description option
				// is copied as it stands.
				useTriplogModule = true;
				hasTriplogWorkDescription = userObject.Company.Options.Triplog.HasWorkDescription;

			}
		}

		public void ObeyToRules(ref Models.Triplog.Triplog item)
		{
			if (!isInitialized)
			{
				return;
			}
			// With no project chosen yet, the subproject field is shown whenever subprojects are
			// on. Once a project is chosen, only a ProjectType.Project keeps the field shown.
			item.ShowSubProject = (item.Project == null || (item.Project != null && item.Project.ProjectType == ProjectBaseType.Project)) && subProject;
			item.MandatorySubProjectSelection = mandatorySubProjectSelection;
			item.ShowActivity = hasTriplogWorkDescription;
		}

		public void Validate(ref TriplogValidationResult validation, ref Models.Triplog.Triplog item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("Validate Triplog, Null argument");
			}

			if (validation == null)
			{
				validation = new TriplogValidationResult();
			}

			TriplogValidationError error = null;

			DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			DateTime min = now.AddDays(0 - numberOfDaysBefore);
			DateTime max = now.AddDays(numberOfDaysAfterwards);

			// The upper bound is stretched to 23:59:59 so that trip times on the last allowed day
			// still pass. The hours check does not do this.
			max = new DateTime(max.Year, max.Month, max.Day, 23, 59, 59);
			// Example with 0 days after on the 10th: max becomes the 10th at 23:59:59, so a trip
			// dated the 10th at 18:00 passes, while the 11th at 00:00 fails with Error21.
			if (Settings.Instance.UserObject.User.Role != Role.Administrator && item.Id == 0)
			{
				if (item.Date.CompareTo(min) < 0 || item.Date.CompareTo(max) > 0)
				{
					validation.Valid = false;
					validation.Code = TriplogValidationError.Error21.Code;
					validation.Error = string.Format(TriplogValidationError.Error21.Error, numberOfDaysAfterwards, numberOfDaysBefore);
					return;
				}
			}

			if (item.Project == null)
			{
				error = TriplogValidationError.Error10;
				SetTriplogError(ref validation, ref error);
				return;
			}

			if (subProject && mandatorySubProjectSelection && item.Project.ProjectType == ProjectBaseType.Project)
			{
				// For a ProjectType.Project, item.Project must be a Project instance. The as cast
				// gives null otherwise, and reading HasSubProjects on null throws.
				if ((item.Project as Project).HasSubProjects)
				{
					if (item.SubProject == null)
					{
						error = TriplogValidationError.Error13;
						SetTriplogError(ref validation, ref error);
						return;
					}
				}
			}

			if (item.ShowActivity && item.WorkDescription == null)
			{
				error = TriplogValidationError.Error9;
				SetTriplogError(ref validation, ref error);
				return;
			}

			if (item.Rate == null)
			{
				error = TriplogValidationError.Error14;
				SetTriplogError(ref validation, ref error);
				return;
			}

			// Zero waypoints and one waypoint give different errors. Two points are the least for
			// a trip.
			if (item.Waypoints == null || item.Waypoints.Count == 0)
			{
				error = TriplogValidationError.Error16;
				SetTriplogError(ref validation, ref error);
				return;
			}

			if (item.Waypoints == null || item.Waypoints.Count < 2)
			{
				error = TriplogValidationError.Error17;
				SetTriplogError(ref validation, ref error);
				return;
			}

			// Reports the first empty waypoint in list order, with its Id copied into MapPointId
			// by SetTriplogError.
			for (int i = 0; i < item.Waypoints.Count; ++i)
			{
				if (item.Waypoints[i].IsEmptyPoint())
				{
					error = new TriplogValidationError
					{
						Code = 20,
						Error = ViewModelBase.StringService.TriplogError20,
						MapPointId = item.Waypoints[i].Id
					};
					SetTriplogError(ref validation, ref error);
					return;
				}
			}

			if (!item.Distance.HasValue)
			{
				error = TriplogValidationError.Error18;
				SetTriplogError(ref validation, ref error);
				return;
			}

			// ShowComment is the item's own flag. These IsNullOrEmpty tests let a comment or
			// purpose made only of spaces pass.
			if (item.ShowComment && string.IsNullOrEmpty(item.Comment))
			{
				error = TriplogValidationError.Error11;
				SetTriplogError(ref validation, ref error);
				return;
			}

			if (string.IsNullOrEmpty(item.Purpose))
			{
				error = TriplogValidationError.Error19;
				SetTriplogError(ref validation, ref error);
				return;
			}
		}

		private void SetTriplogError(ref TriplogValidationResult validation, ref TriplogValidationError error)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
			validation.MapPointId = error.MapPointId;
		}

		private void InitializeOfflineModule(ref UserObject userObject)
		{
			if (userObject.Company.Options.Offline != null)
			{
				// Without an Offline block, both switches keep the false value that Reset gave
				// them.
				formsOffline = userObject.Company.Options.Offline.FormsOffline;
				goodsOffline = userObject.Company.Options.Offline.GoodsOffline;
				numberOfDaysOffline = userObject.Company.Options.Offline.NumberOfDaysOffline;
			}
			// Offline support is on when either forms or goods can work offline.
			offlineSupport = formsOffline || goodsOffline;
		}

		public void Validate(ref ValidationResult result, ref MidaTo.Shared.Models.SafeJobAnalysis.Subtask subtask)
		{
			if (subtask == null)
			{
				throw new ArgumentNullException("Subtask is null");
			}
			if (result == null)
			{
				result = new ValidationResult();
			}

			SJASubtaskError error = null;
			if (string.IsNullOrWhiteSpace(subtask.Title))
			{
				error = SJASubtaskError.Error1;

				SetSJASubtaskError(ref result, ref error);
				return;
			}

			if (string.IsNullOrWhiteSpace(subtask.Description))
			{
				error = SJASubtaskError.Error2;

				SetSJASubtaskError(ref result, ref error);
				return;
			}

			if (subtask.PotentialHazards == null || subtask.PotentialHazards.Count == 0)
			{
				error = SJASubtaskError.Error3;
				SetSJASubtaskError(ref result, ref error);
				return;
			}
			else if (subtask.PotentialHazards.FirstOrDefault(x => x.Id == 9999) is SJAHazard hz && hz != null && string.IsNullOrWhiteSpace(subtask.OtherHazardDescription))
			{
				error = SJASubtaskError.Error7;
				SetSJASubtaskError(ref result, ref error);
				return;
			}

			// Checked before the responsible participant, so a missing severity is reported first.
			if (subtask.Severity == 0)
			{
				error = SJASubtaskError.Error4;
				SetSJASubtaskError(ref result, ref error);
				return;
			}

			if (subtask.ResponsibleParticipant == null)
			{
				error = SJASubtaskError.Error5;
				SetSJASubtaskError(ref result, ref error);
				return;
			}

			if (string.IsNullOrWhiteSpace(subtask.PreventiveMeasures))
			{
				error = SJASubtaskError.Error6;
				SetSJASubtaskError(ref result, ref error);
				return;
			}

			// Inactive is tested only after the preventive measures, so an inactive participant on
			// a subtask without measures reports Error6 first.
			if (subtask.ResponsibleParticipant.Inactive)
			{
				error = SJASubtaskError.Error8;
				SetSJASubtaskError(ref result, ref error);
				return;
			}
		}

		private void SetSJASubtaskError(ref ValidationResult validation, ref SJASubtaskError error)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;

		}

		public void Validate(ref ValidationResult validation, ref SJAParticipant participant)
		{
			if (participant == null)
			{
				throw new ArgumentNullException("Validation => participant is null");
			}
			// The result is never created here, so the caller must pass a non-null one.
			SJAParticipantError error = null;

			if (string.IsNullOrWhiteSpace(participant.Name))
			{
				error = SJAParticipantError.Error1;
				SetSJAParticipantError(ref validation, ref error);
				return;
			}
			else if (participant.UntetheredName.Length > sjaTitleLength)
			{
				// Measures UntetheredName, not Name, against the 50-character title limit. Both
				// names must therefore be non-null.
				error = SJAParticipantError.Error3;
				SetSJAParticipantError(ref validation, ref error);
				return;
			}

			if (string.IsNullOrWhiteSpace(participant.CompanyName))
			{
				error = SJAParticipantError.Error2;
				SetSJAParticipantError(ref validation, ref error);
				return;
			}
			else if (participant.CompanyName.Length > sjaTitleLength)
			{
				error = SJAParticipantError.Error4;
				SetSJAParticipantError(ref validation, ref error);
				return;
			}
		}

		private void SetSJAParticipantError(ref ValidationResult validation, ref SJAParticipantError error)
		{
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;
		}

		public void ObeyToRules(ref ObservationSuggestion item)
		{
			// No isInitialized check, so before Initialize the subproject field is hidden.
			item.ShowSubProject = subProject;
		}

		public void Validate(ref ValidationResult validation, ref ObservationSuggestion item)
		{
			// Relies on the item's ShowSubProject, set by ObeyToRules. SetIASError creates the
			// result when none is passed.
			IASError error = null;
			if (item.Project == null)
			{
				error = IASError.Error1;
				SetIASError(ref validation, ref error);
				return;
			}
			Project pr = item.Project as Project;
			// Count on the project stands for how many subprojects it has, the same as in the SJA
			// check.
			if (item.SubProject == null && mandatorySubProjectSelection && item.ShowSubProject && pr != null && pr.Count > 0)
			{
				error = IASError.Error2;
				SetIASError(ref validation, ref error);
				return;

			}
			if (item.IASType == null)
			{
				error = IASError.Error3;
				SetIASError(ref validation, ref error);
				return;
			}
			if (string.IsNullOrWhiteSpace(item.Title))
			{
				error = IASError.Error4;
				SetIASError(ref validation, ref error);
				return;
			}
			if (string.IsNullOrWhiteSpace(item.Description))
			{
				error = IASError.Error5;
				SetIASError(ref validation, ref error);
				return;
			}
		}

		private void SetIASError(ref ValidationResult validation, ref IASError error)
		{
			// Like SetCommodityError, this creates a result when the caller passed none.
			if (validation == null)
			{
				validation = new ValidationResult();
			}
			validation.Valid = false;
			validation.Error = error.Error;
			validation.Code = error.Code;

		}
	}
}
