using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Machines.FaultReports;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.Feedback;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.Departments;
using MidaTo.Shared.Models.Results.WorkDescriptions;
using MidaTo.Shared.Models.Results.Areas;
using MidaTo.Shared.Models.Results.Allowances;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Goods.Transportation;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Tools;
using MidaTo.Shared.Models.Results.WorkRoutes;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.RoadRef;
using MidaTo.Shared.Models.Results.Triplog;
using MidaTo.Shared.Models.Results.WorkPlan;
using MidaTo.Shared.Models.Results.RUH;
using MidaTo.Shared.Models.Results.ExternalHours;
using MidaTo.Shared.Models.Results.CompetenceOverview;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.Results.Handbook;
using MidaTo.Shared.Models.Results.Contacts;
using MidaTo.Shared.Models.Results.IAS;
using MidaTo.Shared.Models.Results.Documents;

namespace MidaTo.Shared.Internals
{
    /// <summary>
    /// Contract for the app's data calls. Every member returns a Task and is awaited. All but three
    /// wrap their answer in a type whose name ends in Result or ResultBase; GetBytes,
    /// SearchForGoodsWithBarcodeAsync and GetSingleWorkhourRegistrationAsync return a byte array,
    /// an int and a WorkhourItem directly. Default parameter values written here apply when a call
    /// goes through an IDataManager reference; an implementing class's own defaults apply only when
    /// it is called through that class's type.
    /// </summary>
    public interface IDataManager
    {
		/// <summary>
		/// passThrough is optional and false unless a caller names it. ChangeCompanyAsync also
		/// returns LoginResult, so both calls produce the same kind of answer.
		/// </summary>
		Task<LoginResult> LoginAsync(string username, string password, bool passThrough = false);
        /// <summary>
        /// Takes a user name together with a code, while RequestSMSCodeAsync below takes only the
        /// user name; both return just a BaseResult.
        /// </summary>
        Task<BaseResult> RequestPasswordAsync(string userName, string code);
        Task<BaseResult> RequestSMSCodeAsync(string userName);
        Task<MenuResult> GetMenuAsync();
        Task<MenuResult> GetUserMenuAsync();
        Task<ReminderStateResult> GetReminderStateAsync();
        /// <summary>
        /// The save takes a single bool and answers with the same ReminderStateResult type as the
        /// read above it.
        /// </summary>
        Task<ReminderStateResult> SaveReminderStateAsync(bool state);

        //Start Work Hours
        Task<WidgetListResult> GetWidgdetsAsync();
        /// <summary>
        /// Takes a start and an end DateTime, and the signature does not say whether the range is
        /// inclusive. GetFormsAndImagesAsync and the DateTime overload of GetToolsAsync take the
        /// same pair.
        /// </summary>
        Task<WorkHoursResult> GetWorkHoursAsync(DateTime start, DateTime end);
        Task<FormsAndImagesResult> GetFormsAndImagesAsync(DateTime start, DateTime end);
        /// <summary>
        /// The compiler picks this overload by argument types. Two DateTime arguments select this
        /// one, which returns ToolsResult; the five-argument int/int/string/int/int form further
        /// down returns ToolResult, a different type.
        /// </summary>
        Task<ToolsResult> GetToolsAsync(DateTime start, DateTime end);
        Task<ShortcutsResult> GetShortcutsAsync();
        /// <summary>
        /// The shortcut is identified by both its int id and a ButtonType, and the delete answers
        /// with ShortcutsResult, the same type GetShortcutsAsync returns.
        /// </summary>
        Task<ShortcutsResult> DeleteShortcutAsync(int id, ButtonType type);
        /// <summary>
        /// Each GetTablet method returns the shared TabletWidgetResultBase type and ends in an
        /// optional test flag that is false when omitted. Some of them also take a start and end
        /// DateTime placed before that flag.
        /// </summary>
        Task<TabletWidgetResultBase> GetTabletMyRegisteredHours(bool test = false);
        Task<TabletWidgetResultBase> GetTabletHoursAttestation(DateTime start, DateTime end, bool test = false);
        Task<TabletWidgetResultBase> GetTabletMyWagesSummary(bool test = false);
        Task<TabletWidgetResultBase> GetTabletWageSummaryAdmin(DateTime start, DateTime end, bool test = false);
        Task<TabletWidgetResultBase> GetTabletSubmittedForms(DateTime start, DateTime end, bool test = false);
        Task<TabletWidgetResultBase> GetTabletMySubmittedForms(bool test = false);
        Task<TabletWidgetResultBase> GetTabletTransportedByMeToday(bool test = false);
        Task<TabletWidgetResultBase> GetTabletTransportedByMeThisWeek(bool test = false);
        Task<TabletWidgetResultBase> GetTabletMachines(bool test = false);
        Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummary(DateTime start, DateTime end, bool test = false);
        Task<TabletWidgetResultBase> GetTabletTools(bool test = false);
        /// <summary>
        /// Called with no arguments, this passes reportId -1, offset 0, count 20 and a null filter.
        /// GetFaultReportAsync below returns the same FaultReportsResult type but is keyed by a
        /// machine id.
        /// </summary>
        Task<FaultReportsResult> GetFaultReportsAsync(int reportId = -1, int offset = 0, int count = 20, FaultReportsFilter filter = null);
        Task<BaseNamedResult> GetSubmissionStatusesAsync();
        /// <summary>
        /// The result type is written with its namespace path because no using directive imports
        /// the Permissions results namespace; the path resolves from the enclosing MidaTo
        /// namespace. GetRepairedByListAsync and GetUserPermissionsAsync share this type.
        /// </summary>
        Task<Shared.Models.Results.Permissions.UserPermissionsResult> GetSubmittedByListAsync();
        Task<Shared.Models.Results.Permissions.UserPermissionsResult> GetRepairedByListAsync();
        Task<FaultReportsResult> GetFaultReportAsync(int machineId);
        Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummaryAdmin(DateTime start, DateTime end, bool test = false);
        Task<TabletWidgetResultBase> GetTabletOrders(bool test = false);
        Task<TabletWidgetResultBase> GetTabletForms(bool test = false);
        Task<TabletWidgetResultBase> GetTabletProcessedUnprocessedForms(DateTime start, DateTime end, bool test = false);

        // Reorder widgets
        Task<RearangeResult> ReorderWidgetsAsync(int[] idIndices);
        //End Work Hours

        //Profile
        Task<WorkhoursSuggestionResult> GetUserWorkhoursSuggestionAsync();
        Task<UserProfileResult> GetUserProfileAsync();
        Task<BaseResult> SaveWorkhoursSuggestionAsync(WorkhourSuggestion suggestion);
        Task<SettingsResult> GetSettingsAsync();
        Task<BaseResult> SaveSettingsAsync();
        Task<NewsResult> GetNewsAsync();
        Task<NewsResult> GetMidaToNewsAsync();
        /// <summary>
        /// newsType is optional and becomes NewsCompanyType.Other when left out. The article is
        /// passed as a whole News object, not by id.
        /// </summary>
        Task<ArticleResult> GetArticleContentAsync(News article, NewsCompanyType newsType = NewsCompanyType.Other);
        Task<LanguagesResult> GetLanguagesAsync();
		/// <summary>
		/// Saving the profile returns only BaseResult. SavePasswordAsync also takes a UserProfile
		/// but returns its own SavePasswordResult.
		/// </summary>
		Task<BaseResult> SaveUserProfileAsync(UserProfile profile);
		Task<CountriesResult> GetCountriesAsync();
        Task<PhonePrefixesResult> GetPhonePrefixesAsync();
        Task<BreaksResult> GetWorkhourBreaks();
        Task<SavePasswordResult> SavePasswordAsync(UserProfile profile);
        /// <summary>
        /// The image travels as a raw byte array; the signature carries no file name or content
        /// type.
        /// </summary>
        Task<BaseResult> SaveProfileImageAsync(byte[] imageBytes);
        Task<WagesResult> GetWagesAsync();
        Task<CompaniesResult> GetCompaniesAsync();
        /// <summary>
        /// impersonate defaults to false. The answer is a LoginResult, the same type LoginAsync
        /// gives.
        /// </summary>
        Task<LoginResult> ChangeCompanyAsync(string username, bool impersonate = false);
        /// <summary>
        /// The bytes come back unwrapped, so there is no result object to inspect. The name also
        /// lacks the Async suffix even though the method returns a Task.
        /// </summary>
        Task<byte[]> GetBytes(string url);
        Task<BadgesResult> GetBadgesAsync();

        //Start Hour Bank & WorkHours
        Task<WorkHoursRegistrationsResult> GetWorkHourRegistrationsAsync(DateTime start, DateTime end);
        Task<RegistrationItemLogResult> GetRegistrationItemLogAsync(int id);
        /// <summary>
        /// The return is typed only as BaseResult, so the signature gives no projects-specific
        /// type. includeDeactivatedProjects is false unless passed.
        /// </summary>
        Task<BaseResult> GetProjectsAsync(bool includeDeactivatedProjects = false);
        Task<HourBankStatusResult> GetHourBankStatusAsync();
        Task<HourBankSettingsResult> GetHourBankSettingsAsync();
        /// <summary>
        /// projectId defaults to -1 when omitted; GetProjectNumberAsync below uses the same -1
        /// default for its Id.
        /// </summary>
        Task<SubProjectsResult> GetSubprojectsAsync(int projectId = -1);
        Task<DepartmentsResult> GetDepartmentsAsync();
        Task<WorkHourTypesResult> GetWorkHourTypesAsync();
        Task<WorkDescriptionsResult> GetWorkDescriptionsAsync();
        Task<WorkDescriptionCategoriesResult> GetWorkDescriptionCategoriesAsync();
        Task<AreasResult> GetAreasAsync();
        Task<MachinesResult> GetMachinesAsync();        
        Task<TransactionsResult> GetHourBankTransactionsAsync(DateTime from, DateTime to);
        Task<AllowanceResult> GetAllowancesAsync();
        Task<WorkhourSummaryResult> GetWorkhourSummaryAsync(DateTime firstDay, DateTime lastDay);
        Task<AdditionsResult> GetAdditions(AdditionType additionType);
        Task<MachineCategoriesResult> GetMachineCategoriesAsync();
        /// <summary>
        /// SaveWorkhourItemAsync, SaveAbsenceSeriesAsync and DeleteWorkhourItemAsync all take a
        /// WorkhourItem and all return WorkhourItemSaveResult, so a delete is reported through the
        /// save result type.
        /// </summary>
        Task<WorkhourItemSaveResult> SaveWorkhourItemAsync(WorkhourItem currentItem);
        Task<WorkhourItemSaveResult> SaveAbsenceSeriesAsync(WorkhourItem currentItem);
        Task<WorkhourItemSaveResult> DeleteWorkhourItemAsync(WorkhourItem item);
        /// <summary>
        /// Takes one date rather than a range. GetWorkPlanAsync and GetOrderWorkHoursAsync also
        /// return ChartItemsResult.
        /// </summary>
        Task<ChartItemsResult> GetWorkHourRegistrationsForChartAsync(DateTime date);
        Task<ChartItemsResult> GetWorkPlanAsync();
        Task<RegistrationRulesResult> GetRegistrationRulesAsync();
        Task<DayTimeItemsResult> GetDaytimeItemsAsync();
        Task<SaveProjectResult> SaveProjectItemAsync(FullProject currentItem);
        Task<ProjectNumberResult> GetProjectNumberAsync(int Id = -1);
        Task<CustomersResult> GetCustomersAsync();
        /// <summary>
        /// all is optional and false when omitted; GetOrdersAsync has the same all flag.
        /// </summary>
        Task<Shared.Models.Results.Permissions.UserPermissionsResult> GetUserPermissionsAsync(bool all = false);
        Task<ProjectItemResult> GetProjectByIdAsync(int id);
        Task<CompletedProjectResult> GetCompletedProjectByIdAsync(int id);
        Task<FullSubProjectResult> GetSubProjectByIdAsync(int id);
        Task<SaveSubProjectResult> SaveSubProjectItemAsync(FullSubProject currentItem);
        //End Hour Bank & WorkHours

        //Goods
        Task<TransportationsResult> GetTransportationsAsync(int offset, int amount);
        /// <summary>
        /// Transportations, consumptions and productions are paged by offset and amount. Both are
        /// required, so the caller supplies them on every call.
        /// </summary>
        Task<ConsumptionsResult> GetConsumptionsAsync(int offset, int amount);
        Task<ProductionsResult> GetProductionsAsync(int offset, int amount);
        /// <summary>
        /// productionGoods is false unless passed, both here and in GetGoodsItemAsync.
        /// </summary>
        Task<GoodsResult> GetGoodsAsync(bool productionGoods = false);
        Task<GoodsItemResult> GetGoodsItemAsync(int id, bool productionGoods = false);
        Task<SaveCommodityRegistrationResult> SaveGoodsItemAsync(GoodsItem currentItem);
		/// <summary>
		/// activeOnly is the only bool parameter in this interface whose default is true. Every
		/// other defaulted bool starts as false or, for GetGoodsStorageLocationsAsync, as null.
		/// </summary>
		Task<LocationsResult> GetLocations(LocationType locationType, bool activeOnly = true);
        /// <summary>
        /// projId and subProjId both default to -1; the date range and the GoodsType are required.
        /// </summary>
        Task<StatisticsResult> GetGoodsStatisticsAsync(DateTime from, DateTime to, GoodsType type, int projId = -1, int subProjId = -1);
        Task<GoodsCategoriesResult> GetGoodsCategoriesAsync();
        Task<GoodsUnitsResult> GetGoodsUnitsAsync();
        Task<TransportationItemResult> GetGoodsTransportationByIdAsync(int id);
        /// <summary>
        /// Each goods deletion answers with the list result type of its kind:
        /// TransportationsResult, ProductionsResult or ConsumptionsResult.
        /// </summary>
        Task<TransportationsResult> DeleteTransportationByIdAsync(int Id);
        Task<ProductionItemResult> GetGoodsProductionByIdAsync(int id);
        Task<ProductionsResult> DeleteProductionByIdAsync(int Id);
        Task<ConsumptionsResult> DeleteConsumptionByIdAsync(int id);
        Task<ConsumptionItemResult> GetGoodsConsumptionByIdAsync(int id);
        Task<SaveTransportationRegistrationResult> SaveTransportationAsync(GoodsTransportation item);
        Task<SaveGoodsRegistrationResult> SaveGoodsRegistrationAsync(GoodsItemBase currentItem);
        /// <summary>
        /// Returns a bare int rather than a result object, so the outcome must be carried by that
        /// number or by an exception.
        /// </summary>
        Task<int> SearchForGoodsWithBarcodeAsync(string barcode);
        /// <summary>
        /// GetImages and GetSignature take an int type and then an int id. Both are ints, so
        /// swapped arguments still compile.
        /// </summary>
        Task<ImagesResult> GetImages(int type, int id);
        Task<SignatureResult> GetSignature(int type, int id);
        Task<GoodsFlowsResult> GetGoodsFlowsAsync();
        /// <summary>
        /// active is a nullable bool defaulting to null, so a caller can pass true, false, or leave
        /// it out, giving three distinct values.
        /// </summary>
        Task<GoodsLocationsResult> GetGoodsStorageLocationsAsync(bool? active = null);
        //End Goods

        //SmartCard
        Task<SmartCardRegistrationResult> GetSmartCardRegistrationsAsync(int id, int offset, int limit);
        /// <summary>
        /// The change goes through a single SmartCardRegistrationInput object and answers with the
        /// same SmartCardRegistrationResult type as the paged read above it.
        /// </summary>
        Task<SmartCardRegistrationResult> ChangeSmartCardRegistrationsAsync(SmartCardRegistrationInput input);
        //End SmartCard

        //Orders
        Task<OrderResult> GetOrdersAsync(bool all = false);
        Task<OrderResult> GetMyOrdersAsync();

        Task<OrderTypeResult> GetOrderTypesAsync();
        Task<ChartItemsResult> GetOrderWorkHoursAsync(int id);
        /// <summary>
        /// Unlike the goods list calls, this method names its page size limit rather than amount.
        /// </summary>
        Task<ConsumptionsResult> GetOrderGoodsConsumptionsAsync(int id, int offset, int limit);
        Task<SaveCustomerResult> SaveCustomerAsync(CustomerEx customer);
        Task<OrderNumberResult> GetOrderNumberAsync();
        Task<OrderResult> AcceptOrderAsync(int id);
        Task<OrderResult> GetOrderByIdAsync(int id);
        /// <summary>
        /// The order is keyed by an int id, while the workers are given as an array of string ids.
        /// </summary>
        Task<OrderResult> SaveOrderWorkersByIdAsync(int id, string[] workersIds);
        Task<OrderResult> SetOrderComplitedByIdAsync(int id, bool billable);


        //Images
        Task<ImagesResult> UploadImageAsync(byte[] imageBytes, int[] itemIds, ImageDTO imageDTO);
        /// <summary>
        /// This overload takes no item ids and returns a single ImageResult. The form above, which
        /// also takes int[] itemIds, returns ImagesResult, so whether an int array is passed
        /// decides both the overload and the result type.
        /// </summary>
        Task<ImageResult> UploadImageAsync(byte[] imageBytes, ImageDTO imageDTO);
        /// <summary>
        /// Only documentVersion is optional, defaulting to 0. The strings name, email and url are
        /// adjacent and positional, so passing them in the wrong order still compiles.
        /// </summary>
        Task<SignatureResult> UploadSignatureAsync(byte[] signatureBytes, int pictureType, int[] itemIds, int dtoRefPrimaryId, string name, string email, string url, int documentVersion = 0);

        //End Images

        //Fenvarix VVS

        Task<GoodsResult> GetFenvarixVvsProducts(object ahlVvsSearchTerm, int offset, int count);
        // End Fenvarix VVS


        //GPS
        Task<GPSResult> PostLocation(List<LocationPoint> points);
        // End GPS

        //Orders
        Task<SaveOrderResult> SaveOrderAsync(Order currentItem);


        /* Machines */
        Task<MachinePartErrorTypesResult> GetMachinePartErrorTypesAsync();
        Task<MachinePartsResult> GetMachinePartsAsync();
        Task<SaveMachineReportResult> SaveMachineReportAsync(MachineReport currentMachineReport);
        /// <summary>
        /// Called with no arguments, this passes categoryId -1, a null search term, offset 0 and
        /// count 20. GetMachineByIdAsync returns MachinesResult, while GetFullMachineByIdAsync
        /// returns FullMachinesResult like this method.
        /// </summary>
        Task<FullMachinesResult> GetFilteredMachinesAsync(int categoryId = -1, string machineSearchTerm = null, int offset = 0, int count = 20);
        Task<MachinesResult> GetMachineByIdAsync(int Id);
        Task<FullMachinesResult> GetFullMachineByIdAsync(int Id);

        Task<FaultReportSaveResult> SaveMachineFaultReportAsync(FaultReport currentFaultReport);
        /// <summary>
        /// In this overload, locationId, categoryId, offset and limit are all ints, and only the
        /// string searchQuery sits between them. Named arguments keep the order clear.
        /// </summary>
        Task<ToolResult> GetToolsAsync(int locationId, int categoryId, string searchQuery, int offset, int limit);
        Task<ToolResult> GetToolByIdAsync(int id);
        Task<ToolCategoriesResult> GetToolsCategoriesAsync();
        Task<MoveToolsResult> MoveToolsAsync(MoveTools item);
        Task<MachinesResult> GetFaultyMachinesAsync(int id, string faultyMachineSearchTerm);

        // WorkRoutes
        Task<WorkroutesResult> GetWorkroutes(string searchQuery);
        /// <summary>
        /// Returns a WorkhourItem directly, not wrapped in a result type.
        /// </summary>
        Task<WorkhourItem> GetSingleWorkhourRegistrationAsync(int id);
        Task<WorkroutesActivityResult> GetWorkrouteActivityList();
        Task<CompliteWorkRouteInstanceResult> CompliteWorkRouteInstanceAsync(WorkrouteInstance item);
        Task<WorkroutesResult> GetWorkrouteById(int id);
        Task<WorkrouteDoneResult> CompliteWorkRouteAsync(DateTime date, bool start, int id);

        // Statuses
        Task<StatusResult> GetCurrentStatusAsync();
        Task<StatusesResult> GetStatusesAsync();
        Task<SaveStatusResult> SaveUserStatusAsync(UserStatus currentStatus);

        // Forms
        Task<FormCategoryResult> GetFormsCategoriesAsync(int type);
        /// <summary>
        /// Looks up roads from a LocationPoint. GetRoadLinkAsync further down returns the same
        /// RoadsResult but takes latitude and longitude as two doubles.
        /// </summary>
        Task<RoadsResult> GetRoadsListResult(LocationPoint point);
        Task<FormCategoryResult> GetItemsWithTemporaryFormsAsync(int type);
        Task<FormDefinitionResult> GetFormDefinitionForCategoryAsync(int categoryId, int offset, int limit);
        Task<FormCategoryResult> GetFormsProjectsAsync();
        /// <summary>
        /// Of the eleven parameters, only moduleSubInstanceId (default -1) and searhTerm (default
        /// null) may be left out. startDate and endDate are nullable. offset, limit,
        /// moduleInstanceId and categoryId are four ints in a row, and temporaryForms and
        /// byCurrentUser are two adjacent bools, so misordered positional arguments compile without
        /// warning.
        /// </summary>
        Task<FormsResult> GetSubmittedFormsListAsync(int moduleId, DateTime? startDate, DateTime? endDate, int offset, int limit, int moduleInstanceId, int categoryId, bool temporaryForms, bool byCurrentUser, int moduleSubInstanceId = -1, string searhTerm = null);
        Task<FormDefinitionResult> GetFormsDefinitionsAsync();
        Task<FormDefinitionResult> GetFormsDefinitionsByIdAsync(int id);
        Task<SaveFormResult> SaveFormAsync(Form item);
        /// <summary>
        /// The two bool flags are both required and adjacent, so their order at the call site
        /// decides which recipient is selected.
        /// </summary>
        Task<BaseResult> FormSendMailAsync(int id, bool toProjectManager, bool toEmployer);
        Task<FormsResult> GetFormByIdAsync(int id);

        // Deviations
        Task<BaseNamedResult> GetDeviationsReasonsAsync();
        /// <summary>
        /// The reasons, relations and severities lookups all return BaseNamedResult, the same type
        /// as GetWeatherStatusesAsync and GetSubmissionStatusesAsync.
        /// </summary>
        Task<BaseNamedResult> GetDeviationsRelationsAsync();
        Task<BaseNamedResult> GetDeviationsSeveritiesAsync();
        Task<SaveDeviationResult> SaveDeviationReportAsync(DeviationReport currentItem);

        // WeatherLogs
        Task<BaseNamedResult> GetWeatherStatusesAsync();
        Task<WeatherLogResult> SaveWeatherLogAsync(WeatherLog weatherLog);


        // Pushnotification
        Task<BaseResult> RegisterPushHandleAsync(DeviceHandle handle);
        /// <summary>
        /// Statistics are passed as an IList, so any list implementation fits.
        /// </summary>
        Task<BaseResult> SendUsageStatisticsAsync(IList<StatisticItem> items);
        /// <summary>
        /// lastUpdateDateTime is a nullable DateTimeOffset with no default, so callers must pass
        /// either a value or null explicitly.
        /// </summary>
        Task<PulseResult> PulseAsync(DateTimeOffset? lastUpdateDateTime);
        Task<BaseResult> SendFeedbackAsync(FeedBack feedback);



        //LiveData
        Task<BaseResult> TriggerRefreshAsync(bool pendingMove = false);


        //Triplog
        Task<BaseNamedResult> GetTriplogRatesAsync();
        Task<TriplogAdditionResult> GetTriplogAdditionsAsync();
        /// <summary>
        /// The defaults give offset 0 and count 20. GetTriplogItemByIdAsync returns the same
        /// TriplogResult type for a single id.
        /// </summary>
        Task<TriplogResult> GetTriplogItemsAsync(int offset = 0, int count = 20);
        Task<TriplogResult> GetTriplogItemByIdAsync(int id);
        /// <summary>
        /// The Triplog model is named by its namespace path, resolved from the enclosing MidaTo
        /// namespace, because only the Results.Triplog namespace is imported by a using directive.
        /// </summary>
        Task<SaveTriplogResult> SaveTriplogAsync(Shared.Models.Triplog.Triplog item);
        Task<BaseNamedResult> GetTriplogWorkDescriptionsAsync();
        Task<ID06FiltersResult> GetID06FiltersAsync();
        Task<BaseResult> DeleteTriplogAsync(int Id);


        // My Files
        Task<SubmittedPhotoResult> GetSubmittedPhotosAsync(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId, bool includeForms);
        /// <summary>
        /// Reading one photo by id and SavePhotoBucketAsync both answer with SubmittedPhotoResult,
        /// the same type the filtered list uses.
        /// </summary>
        Task<SubmittedPhotoResult> GetSubmittedPhotoByIdAsync(int id);
        Task<SubmittedPhotoResult> SavePhotoBucketAsync(PhotoBucket photoBucket);
        Task<RelatedResourcesResult> GetWorkPlanRelatedResourcesAsync(int id);

        /// <summary>
        /// projectId is required, while subProjectId defaults to -1.
        /// </summary>
        Task<StaffListResult> GetStuffListAsync(int projectId, int subProjectId = -1);
        /// <summary>
        /// Marks or unmarks with one bool. SetProjectAsFavoriteAsync and
        /// SetSubProjectAsFavoriteAsync follow the same id-plus-bool pattern.
        /// </summary>
        Task<BaseResult> SetMachineAsFavoriteAsync(int id, bool isFavorite);

        //Address lookup

        

        Task<RoadsResult> GetRoadLinkAsync(double lat, double lon);
        Task<MunicipalityResult> GetMunicipalities();
        Task<CountiesResult> GetCounties();
        Task<GoogleGeoCodeResult> GetStreetNameResult(double lat, double lon);

        //Privacy Policy
        Task<PrivacyURLResult> GetPrivacyPolicyURLAsync(string culture);

        //Favorites

        Task<BaseResult> SetProjectAsFavoriteAsync(int id, bool isFavorite);
        Task<BaseResult> SetSubProjectAsFavoriteAsync(int id, bool isFavorite);

        Task<BaseNamedResult> GetWorkDoneItemsAsync();

        /// <summary>
        /// Paging uses offset and amount, and filtering is carried by a MachineRemarksFilter
        /// object.
        /// </summary>
        Task<MachineRemarksResult> GetMachineRemarksAsync(int offset, int amount, MachineRemarksFilter remarksFilter);

        //RUH
        Task<RUHReportResult> GetRUHReportAsync(int id = 0);
        /// <summary>
        /// Here and in GetRUHReportAsync the id defaults to 0, unlike the -1 defaults used for
        /// other ids in this interface.
        /// </summary>
        Task<RUHReportResult> GetQDReportAsync(int id = 0);
        Task<RUHCollectionResult> GetRUHCollectionAsync();
        Task<RUHSaveResult> SaveRUHReportAsync(RUHReport currentItem);
        Task<RUHSaveResult> SaveQDReportAsync(RUHReport currentItem);
        /// <summary>
        /// offset, amount, projectId, subProjectId and reportType are five consecutive ints, so a
        /// swap compiles silently.
        /// </summary>
        Task<RUHReportsResult> GetRUHReportsAsync(int offset, int amount, int projectId, int subProjectId, int reportType, bool onlyClosed);
        Task<RUHMessagesResult> GetRUHReportMessagesAsync(int reportId);
        Task<RUHMessagesResult> GetQDReportMessagesAsync(int reportId);
        /// <summary>
        /// Takes the same parameters as GetRUHReportsAsync except reportType.
        /// </summary>
        Task<RUHReportsResult> GetRUHReportsBackCompatibleAsync(int offset, int amount, int projectId, int subProjectId, bool onlyClosed);
        Task<BaseResult> AppendRUHReportMessageAsync(int id, string message);
        Task<BaseResult> AppendQDReportMessageAsync(int id, string message);

        /// <summary>
        /// Shares RUHCollectionResult with GetRUHCollectionAsync.
        /// </summary>
        Task<RUHCollectionResult> GetQDCollectionAsync();

        //External Hours

        Task<ApproversResult> GetExternalApproversAsync(int projectId);
        Task<OverviewResult> GetExternalHoursOverviewAsync(ExternalHourFilter filter);
        /// <summary>
        /// Takes the mobile number and its code as one string and returns a VerificationCodeResult.
        /// RequestSMSCodeAsync, by contrast, takes a user name and returns BaseResult.
        /// </summary>
        Task<VerificationCodeResult> RequestSMSCodeForNumberAsync(string mobileNumebrWithCode);
        Task<SaveApproverResult> SaveExternalApproverAsync(ExternalApprover currentApprover);
        Task<BaseResult> RemoveApproverAsync(int approverId, int projectId);
        /// <summary>
        /// deviceName is optional and null when omitted.
        /// </summary>
        Task<ExternalApprovalResult> SaveAttestationAsync(ExternalHoursAttestation attestation, string deviceName = null);

        //Competence overview
        Task<CompetenceOverviewResult> GetCompetenciesAsync(int offset, int amount);
        Task<CompetenceCategoriesResult> GetCompetenceCategoriesAsync();
        Task<CompetenceSaveResult> SaveCompetenceAsync(Competence item);
        /// <summary>
        /// The competence is identified by a string guid rather than an int id.
        /// </summary>
        Task<CompetenceDocumentResult> AddCompetenceDocument(string competenceGuid, CompetenceDocument competenceDocument);

        //SJA
        Task<SJAOverviewResult> GetSJAOverviewAsync(int offset, int amount, int projectId = -1, int subprojectId = -1, DateTime? from = null, DateTime? to = null, int status = -1, string submitterId = "", string searchTerm = "", string participantId = "");
        /// <summary>
        /// Saving returns SJASaveResult, while reading one analysis by id returns SJAResult.
        /// </summary>
        Task<SJASaveResult> SaveSJAAsync(SJAnalysis item);
        Task<SJAResult> GetSafeJobAnalysisAsync(int id);
        Task<SJAReasonsResult> GetSJAReasonsAsync();
        Task<SJAHazardsResult> GetSJAPotentialHazardsAsync();
        Task<BaseResult> ToggleSJACompletionStateAsync(int id, SJAPhase phaze);
        Task<BaseResult> RequestSignaturesAsync(int id);
        /// <summary>
        /// Participants are passed as an IList named diffList, together with the analysis id.
        /// </summary>
        Task<BaseResult> AppendParticipantsAsync(int id, IList<SJAParticipant> diffList);

        //Dev Urls
        Task<DevUrlsResult> GetDevUrlsAsync();

        //Handbook
        Task<HandBookResult> GetHSEDocumentAsync(bool includeNodeContent = false);

        //Contacts
        Task<ContactsResult> GetContactsAsync();
        Task<GroupsResult> GetGroupsAsync();

        //Idea Of The Day
        Task<IASOverviewResult> GetIASOverviewAsync(int offset, int amount);
        Task<IASSaveResult> SaveIASAsync(ObservationSuggestion currentItem);
        /// <summary>
        /// Takes the report id, the document URLs as an IList of strings, and the
        /// ObservationSuggestion itself.
        /// </summary>
        Task<BaseResult> AddIASDocuments(int reportId, IList<string> urlList, ObservationSuggestion item);
        /// <summary>
        /// GetCompanyHasBarcode and GetNextCustomerNumber take no arguments and lack the Async
        /// suffix, though both return a Task.
        /// </summary>
        Task<HasBarcodeResult> GetCompanyHasBarcode();
        Task<CustomerNumberResult> GetNextCustomerNumber();

        // GQL
        Task<GetProjectResult> GetGQLProject(int projectId);
        /// <summary>
        /// From here to the end, folders, files and nodes are identified by string ids, unlike the
        /// int ids GetGQLProject and most earlier members use.
        /// </summary>
        Task<NodeResult> GetDCMetaTreeAsync(string folderId, string rootId);
        /// <summary>
        /// CreateFolder, UpdateFolderName, UpdateFileName, DeleteFile and DeleteFolder all answer
        /// with NodeResult, the type GetDCMetaTreeAsync returns.
        /// </summary>
        Task<NodeResult> CreateFolder(string parentId, string name);
        Task<NodeResult> UpdateFolderName(string folderId, string name);
        Task<NodeResult> UpdateFileName(string fileId, string fileName);
        Task<NodeResult> DeleteFile(string fileId);
        Task<NodeResult> DeleteFolder(string folderId);
        Task<NodeDeleteStatusResult> DeleteStatus(string nodeId);
        /// <summary>
        /// Returns a CreateFileResult. CompleteUpload below takes a requestId and a fileId, and the
        /// interface itself expresses no order between the two calls.
        /// </summary>
        Task<CreateFileResult> CreateFile(string folderId, string name);
        Task<BaseResult> CompleteUpload(string requestId, string fileId);
        /// <summary>
        /// The project id is a string here, while GetGQLProject takes it as an int.
        /// </summary>
        Task<CreateDocumentCenterResult> CreateDocumentCenter(string projectId);
        Task<NodeResult> GetNodePermissions(string nodeId);

    }
}
