/*
 * Holds the fixed strings the client uses to reach its servers: absolute host addresses, relative
 * API routes, query and JSON templates with numbered placeholders, a multipart boundary and a few
 * numeric limits. Templates are filled with string.Format, which inserts each argument by its
 * index and turns doubled braces back into single ones. It does no URL or JSON escaping, so
 * callers must escape values themselves. Relative routes start with a slash and carry no host.
 * Every member is const, so each value is embedded into the calling code at compile time.
 */
using System;
using System.Linq;

namespace MidaTo.Shared
{
    public class DataConstants
    {
        /// <summary>
        /// The attestation upload builds both its multipart content and its Content-Type header
        /// from this same literal. The boundary must never occur inside any part, or the receiver
        /// would split the body at the wrong place.
        /// </summary>
        public const string MULTIPART_BOUNDARY = "-------------------------acebdf13572468";

        /// <summary>
        /// string.Format puts the {0} argument into the host name unchanged, so it must already be
        /// valid there.
        /// </summary>
        public const string StoryURLTemplate = "https://stage-{0}-mobileapi.example";

        /// <summary>
        /// This is a complete address, not a route, so it is used on its own rather than appended
        /// to a host.
        /// </summary>
        public const string DevPortalEndpoints = "https://portal.dev.example/environments.json";

        /// <summary>
        /// BaseUrl holds the same value as ProductionNorway; the two stay equal only if both are
        /// edited together.
        /// </summary>
        public const string BaseUrl = "https://mobileapi.norway.example";
        public const string BaseWebUrl = "https://web.norway.example";
        public const string BaseBffUrl = "https://bff2.norway.example";
        public const string ProductionNorway = "https://mobileapi.norway.example";
        public const string ProductionSweden = "https://mobileapi.sweden.example";
        /// <summary>
        /// The help-video pages are web pages, not API routes, and there is one per country, like
        /// the production hosts above.
        /// </summary>
        public const string HelpVideosNorway = "https://www.norway.example/hjelpevideo";
        public const string HelpVideosSweden = "https://www.sweden.example/hjalpvideo";
        /// <summary>
        /// Starts with a slash and has none at the end, so appending a route that begins with a
        /// slash gives exactly one separator.
        /// </summary>
        public const string Suffix = "/MobileAPI";

        /// <summary>
        /// Seven placeholders in fixed order: integration token, user name, password, unit id, os,
        /// app, phone. string.Format inserts them as they are, so a value containing &amp; or =
        /// must be URL-encoded first or it would split the query.
        /// </summary>
        public const string Login = "/Authorize?integrationToken={0}&userName={1}&password={2}&unitId={3}&os={4}&app={5}&phone={6}";
        /// <summary>
        /// Only a user name is sent; this template has no slot for a token or a password.
        /// </summary>
        public const string LoginAsLinkedUser = "/Authorize?userName={0}";

        public const string WootricClientID = "YOUR_WOOTRIC_CLIENT_ID";
        public const string WootricAccountToken = "YOUR_WOOTRIC_ACCOUNT_TOKEN";

        public const string IntegrationToken = "YOUR_INTEGRATION_TOKEN";
        public const string ResetKey = "YOUR_RESET_KEY";
        /// <summary>
        /// A full address for the login operation. {0}, {1} and {2} fill b, p and beta in that
        /// order. The reset address below uses the same b and beta slots, with key in the middle.
        /// </summary>
        public const string IntegrationUrl = "https://sp.norway.example/mob/serverpart2.aspx?operasjon=logginn&b={0}&p={1}&beta={2}";
        public const string IntegrationResetPasswordUrl = "https://sp.norway.example/mob/serverpart2.aspx?operasjon=resetpass&b={0}&key={1}&beta={2}";

        /// <summary>
        /// Token refresh uses the same Authorize route as Login but sends only the integration
        /// token and the current token.
        /// </summary>
        public const string TokenRefresh = "/Authorize?integrationToken={0}&token={1}";

        public const string PasswordRecovery = "/PasswordRecovery";

        /// <summary>
        /// After string.Format the doubled braces become single ones, so the result is one JSON
        /// object. Only {2} is inside quotes; the other six are written bare and must already be
        /// valid JSON values. For example, 1, "[4,9]", "Roof", 59.91, 10.75, 12, 5 gives
        /// {"Type":1,"Ids":[4,9],"Text":"Roof","Lat":59.91,"Lon":10.75,"Altitude":12,"Accuracy":5}.
        /// Under a culture that uses a decimal comma, 59.91 prints as 59,91 and the JSON breaks.
        /// </summary>
        public const string ImageMetadataTemplate = @"{{""Type"":{0},""Ids"":{1},""Text"":""{2}"",""Lat"":{3},""Lon"":{4},""Altitude"":{5},""Accuracy"":{6}}}";
        /// <summary>
        /// Escaping works as in the image template: Type and Ids are bare, while Name and Email are
        /// quoted, so a quote inside a name or email must be escaped before formatting.
        /// </summary>
        public const string SignatureMetadataTemplate = @"{{""Type"":{0},""Ids"":{1},""Name"":""{2}"",""Email"":""{3}""}}";

        /// <summary>
        /// These three routes take no parameters and are requested as they stand.
        /// </summary>
        public const string Menu = "/Menu";
        public const string UserMenu = "/UserMenu";
        public const string Badges = "/Badge";

        /// <summary>
        /// The widget ranges take the start date as {0} and the end date as {1}; the date text is
        /// whatever the caller passes in.
        /// </summary>
        public const string Widgets_WorkHours = "/Widget/Workhours?startDate={0}&endDate={1}";
        public const string Widgets_FormsAndImages = "/Widget/FormsAndImages?startDate={0}&endDate={1}";
        public const string Widgets_Tools = "/Widget/Tools?startDate={0}&endDate={1}";

        public const string Shortcuts = "/Buttons";
        public const string WidgetList = "/WidgetList";

        /// <summary>
        /// Every tablet route shares the /Widget prefix. Those with {0} and {1} need a start date
        /// and an end date; the others are used without formatting.
        /// </summary>
        public const string TabletMyRegisteredHours = "/Widget/MyRegisteredHours";
        public const string TabletHoursAttestation = "/Widget/HoursAttestation?startDate={0}&endDate={1}";
        public const string TabletMyWagesSummary = "/Widget/MyWagesSummary";
        public const string TabletWageSummaryAdmin = "/Widget/WagesSummaryAdmin?startDate={0}&endDate={1}";
        public const string TabletSubmittedForms = "/Widget/SubmittedForms?startDate={0}&endDate={1}";
        public const string TabletMySubmittedForms = "/Widget/MyForms";
        public const string TabletTransportedByMeToday = "/Widget/TransportedByMeToday";
        public const string TabletTransportedByMeThisWeek = "/Widget/TransportedByMeThisWeek";
        public const string TabletMachines = "/Widget/Machines";
        public const string TabletWorkHourPerProjectSummary = "/Widget/WorkHourPerProjectSummary?startDate={0}&endDate={1}";
        public const string TabletWorkHourPerProjectSummaryAdmin = "/Widget/WorkHourPerProjectSummaryForAdmin?startDate={0}&endDate={1}";
        public const string TabletOrders = "/Widget/Orders";
        public const string TabletForms = "/Widget/Forms";
        public const string TabletTools = "/Widget/MyTools";

        public const string UserProfile = "/User";
        public const string Languages = "/Language";
        public const string Prefixes = "/PhonePrefix";
        public const string Countries = "/Country";
        public const string Breaks = "/Break";
        public const string SavePassword = "/UserPassword/UpdatePassword";
        public const string UpdateUser = "/User/UpdateUser";

        public const string ReminderState = "/User/ReminderState";

        public const string WorkhourSuggestion = "/WorkhourSuggestion";

        public const string UserPhoto = "/UserPicture";
        public const string Wages = "/Wages";
        public const string CompanyNews = "/CompanyNews";
        public const string MidaToNews = "/MidaToNews";

        public const string WorkHourRegistrations = "/WorkHour";
        public const string HourBankBalance = "/HourBank/Balance";
        public const string HourBankUserStatus = "/HourBankUserStatus";
        public const string HourBankCompanySettings = "/HourBankCompanySettings";

        /// <summary>
        /// A bool passed to {0} prints as True or False, so the query reads
        /// includeDeactivatedProjects=True or includeDeactivatedProjects=False.
        /// </summary>
        public const string Projects = "/Projects?includeDeactivatedProjects={0}";
        public const string Subprojects = "/SubProjects";
        /// <summary>
        /// {0} is the registration id and goes into the path, not the query.
        /// </summary>
        public const string RegistrationItemLog = "/WorkHourChangeLog/{0}";
        public const string Departments = "/Departments";
        public const string WorkHourTypes = "/WorkHourType";
        public const string WorkDescriptions = "/WorkDescriptions";
        public const string WorkDescriptionCategories = "/WorkDescriptionCategory";
        public const string Areas = "/Area";
        public const string Machines = "/Machines";
        public const string MachineCategories = "/MachineCategories";
        /// <summary>
        /// Hour-bank transactions use from and to as parameter names, while the two summaries below
        /// use dateFrom and dateTo.
        /// </summary>
        public const string HourBankTransactions = "/HourBankTransactions?from={0}&to={1}";
        public const string Allowances = "/Allowances";

        public const string WageSummary = "/WageSummary?dateFrom={0}&dateTo={1}";
        public const string WorkhourSummary = "/WorkhourSummary?dateFrom={0}&dateTo={1}";
        public const string UnitAdditions = "/UnitAdditions";
        public const string WageAdditions = "/WageAdditions";

        public const string AbsenceSeriesRegistration = "/AbsencePeriod";
        public const string WorkPlan = "/WorkPlan";
        public const string RegistrationRules = "/WorkHour/RegistrationRules";
        public const string Daytime = "/Daytime";

        public const string ProjectNumber = "/ProjectNumber";
        /// <summary>
        /// PostProject and Projects share the /Projects path; Projects adds a query placeholder and
        /// PostProject has none.
        /// </summary>
        public const string PostProject = "/Projects";

        //Customers
        public const string GetCustomers = "/Customers/Get";
        /// <summary>
        /// Customers has no placeholder; GetCustomers and NextCustomerNumber are separate
        /// sub-routes under the same path.
        /// </summary>
        public const string Customers = "/Customers";
        public const string NextCustomerNumber = "/Customers/NextAvailableCustomerNumber";

        //Permissions Users
        public const string GetPermissionsUsers = "/PermissionsUsers";

        /// <summary>
        /// {0} is the id and fills a path segment; GetSubProjectsById follows the same pattern
        /// under /SubProjects.
        /// </summary>
        public const string GetProjectsById = "/Projects/{0}";
        public const string GetSubProjectsById = "/SubProjects/{0}";
        public const string SubProject = "/SubProjects";
        /// <summary>
        /// The sub-project number route takes the parent project id as its only argument.
        /// </summary>
        public const string SubProjectNumber = "/ProjectNumber/SubProjectNumber?projectId={0}";

        public const string GetProductionById = "/GoodsProductions/{0}";
        public const string GetTransportationById = "/Transportations/{0}";
        /// <summary>
        /// {0} is the to bound and {1} the amount; this template has no from bound.
        /// </summary>
        public const string GetProductions = "/GoodsProductions?to={0}&amount={1}";
        /// <summary>
        /// Deleting a production uses its own /Delete segment. Deleting a transportation uses the
        /// same path as fetching one, so only the HTTP method tells those two calls apart.
        /// </summary>
        public const string DeleteProductionById = "/GoodsProductions/Delete/{0}";
        public const string DeleteTransportationById = "/Transportations/{0}";

        public const string GetGoods = "/Goods";
        public const string Transportations = "/Transportations";
        public const string Productions = "/GoodsProductions";
        public const string Consumptions = "/GoodsConsumptions";
        /// <summary>
        /// All three statistics routes take from as {0} and to as {1}.
        /// </summary>
        public const string GetTransportationStatistics = "/TransportStatistics?from={0}&to={1}";
        public const string GetConsumptionStatistics = "/GoodsConsumptionStatistics?from={0}&to={1}";
        public const string GetProductionStatistics = "/GoodsProductionStatistics?from={0}&to={1}";
        /// <summary>
        /// {0} is the location type and {1} the active-only flag; a bool argument prints as True or
        /// False.
        /// </summary>
        public const string GetLocations = "/Locations?locationType={0}&activeOnly={1}";
        public const string GetGoodsCategories = "/GoodsCategories";
        public const string GetGoodsUnits = "/GoodsUnits";

        public const string GoodsFlows = "/GoodsLocations/Flows";
        public const string GoodsStorageLocations = "/GoodsLocations?active={0}";
        /// <summary>
        /// The barcode goes into the query unescaped, so one that contains spaces or &amp; must be
        /// encoded first.
        /// </summary>
        public const string GoodsBarcodeSearch = "/Goods/BarcodeSearch?Barcode={0}";

        public const string HasBarcode = "/Goods/HasBarcode";

        public const string SmartCards = "/SmartCard";

        public const string Picture = "/Picture";

        public const string Signature = "/Signature";

        /// <summary>
        /// Three arguments, in this order: search text, offset, limit.
        /// </summary>
        public const string FenvarixVvs = "/FenvarixVvs?searchQuery={0}&offset={1}&limit={2}";

        public const string GPS = "/Gps";

        /// <summary>
        /// The order routes carry a /V2 prefix; MyOrders and OrderNumber do not.
        /// </summary>
        public const string Orders = "/V2/Orders";
        public const string MyOrders = "/MyOrders";
        public const string GetOrdersTypes = "/V2/Orders/types";
        /// <summary>
        /// {0} fills the path; in OrderWorkers and OrderCompleted the order id likewise sits in the
        /// middle of the path.
        /// </summary>
        public const string GetOrderHours = "/V2/Orders/hours/{0}";
        public const string OrderNumber = "/OrderNumber";
        public const string OrderWorkers = "/V2/Orders/{0}/Workers";
        public const string OrderCompleted = "/V2/Orders/{0}/Completed";
        /// <summary>
        /// The id goes in the path, and offset and limit go in the query, in the order {0}, {1},
        /// {2}.
        /// </summary>
        public const string GetOrderGoodsConsumptions = "/V2/Orders/goodsconsumptions/{0}?offset={1}&limit={2}";

        public const string FaultReports_ErrorTypes = "/Machines/FaultReports/ErrorCodes/ErrorTypes";
        public const string FaultReports_Parts = "/Machines/FaultReports/ErrorCodes/Parts";
        public const string FaultReports = "/Machines/FaultReports";
        public const string SubmissionStatuses = "/StatusTypes";
        public const string FaultSubmitters = "/SubmittedByList";
        public const string FaultRepairers = "/RepairedByList";

        public const string Machines_FuelConsumption = "/Machines/FuelConsumption";
        public const string Machines_Mileage = "/Machines/Mileage";
        public const string Machines_LogEntry = "/Machines/Remark";
        /// <summary>
        /// Marked Obsolete, so any code that reads this constant gets a compiler warning with this
        /// message.
        /// </summary>
        [Obsolete("empty URL")]
        public const string FaultReport = "/";
        /// <summary>
        /// Three arguments: the only-with-reports flag, the category id, and the search text, which
        /// string.Format inserts without encoding.
        /// </summary>
        public const string FaultyMachinesByCategory = "/Machines?onlyWithExistingMalfunctionReports={0}&categoryId={1}&searchQuery={2}";
        /// <summary>
        /// The machine id fills the path; EditFaultReport below takes the fault report id in the
        /// same position.
        /// </summary>
        public const string FaultReportsPerMachine = "/Machines/{0}/FaultReports";
        public const string EditFaultReport = "/Machines/FaultReports/{0}";

        public const string Tools = "/Tools";

        public const string Workroutes = "/Workroutes";
        public const string WorkroutesActivities = "/Workroutes/Activities";
        public const string WorkroutesDoneInstance = "/Workroutes/Done/Instance";
        public const string WorkroutesDone = "/Workroutes/Done";

        //Explosives
        public const string Suppliers = "/Explosives/Suppliers";
        public const string Depots = "/Explosives/Depots";
        public const string ExplosivesProjects = "/Explosives/Projects";
        public const string ExplosiveTransactions = "/Explosives/Transactions";
        /// <summary>
        /// Four arguments: depot id, offset, limit, and the search query last.
        /// </summary>
        public const string DepotBalance = "/Explosives/Depots/Inventory?depotId={0}&offset={1}&limit={2}&query={3}";
        /// <summary>
        /// Here limit comes before offset, the reverse of the other paged templates, so the
        /// arguments go in as type, location, limit, offset.
        /// </summary>
        public const string ExplosiveProductsByTypeAndLocation = "/Explosives/Products/{0}/{1}?limit={2}&offset={3}";
        public const string Status = "/Status";

        //Forms
        public const string FormsById = "/Forms/{0}";
        /// <summary>
        /// Ends in a slash, unlike the other form routes.
        /// </summary>
        public const string FormsCategories = "/Forms/Categories/";
        public const string FormsTemporary = "/Forms/Temporary?moduleId={0}";
        /// <summary>
        /// Takes the category id, then offset, then limit.
        /// </summary>
        public const string FormDefinitionForCategory = "/Forms/DefinitionsInCategory?categoryId={0}&offset={1}&limit={2}";
        public const string FormsProjects = "/Forms/Projects";
        public const string FormsSubmitted = "/Forms/Submitted?moduleId={0}";
        public const string FormsSave = "/Forms/Save";
        /// <summary>
        /// includeDefinitionData is fixed to true in the route itself, so every caller gets the
        /// full definition data.
        /// </summary>
        public const string FormsDefinitions = "/Forms/Definitions?includeDefinitionData=true";
        public const string FormsDefinitionsById = "/Forms/FormDefinition/{0}";
        /// <summary>
        /// The two flags after the form id choose the recipients; bools print as True or False.
        /// </summary>
        public const string FormsSendMail = "/Forms/SendMail?formId={0}&toProjectManager={1}&toEmployer={2}";

        public const string DeviationsReasons = "/Deviations/Reasons";
        public const string DeviationsRelations = "/Deviations/Relations";
        public const string DeviationsSeverities = "/Deviations/Severities";
        public const string Deviations = "/Deviations";

        public const string WeatherLogs = "/WeatherLogs";

        public const string Push = "/Authorize/PushNotifications";
        public const string Updates = "/Updates";

        public const string Feedback = "/Feedback";

        public const string UsageStatistics = "/UsageStatistics";

        public const string ID06ProjectFilters = "/SmartCard/Projects/Id06";

        public const string Connection = "/Connection";
        public const string Triplog = "/Triplog";
        /// <summary>
        /// Takes only offset and limit; Triplog above is the same path without a query.
        /// </summary>
        public const string TriplogItems = "/Triplog?offset={0}&limit={1}";

        public const string SubmittedPhotos = "/SubmittedPhotos";

        public const string EmergencyList = "/EmergencyList";

        public const string GOOGLE_API_KEY = "YOUR_GOOGLE_API_KEY";

        /// <summary>
        /// {0} is the machine id and {1} the new favorite state, which prints as True or False.
        /// </summary>
        public const string MachineFavorites = "/FavoriteMachine?machineId={0}&isFavorite={1}";

        /// <summary>
        /// These three are complete external addresses, not API routes, so they must not be joined
        /// to the API host.
        /// </summary>
        public const string RoadLink = "https://www.vegvesen.no/nvdb/api/v3/posisjon";
        public const string Counties = "https://www.vegvesen.no/nvdb/api/v3/omrader/fylker";
        public const string Municipalities = "https://www.vegvesen.no/nvdb/api/v3/omrader/kommuner";
        /// <summary>
        /// {0:0.####} and {1:0.####} print latitude and longitude with at most four decimals,
        /// rounding and dropping trailing zeros: 59.912345 becomes 59.9123 and 10.5 stays 10.5.
        /// Formatting follows the current culture, so a decimal comma could end up in the query.
        /// {2} is the key.
        /// </summary>
        public const string GoogleGeocode = "https://maps.googleapis.com/maps/api/geocode/json?latlng={0:0.####},{1:0.####}&key={2}";

        /// <summary>
        /// {0} is the language value, placed in the query as given.
        /// </summary>
        public const string PrivacyPolicyUrl = "/User/GetPrivacyPolicy?language={0}";

        /// <summary>
        /// Same pattern as the machine favorites: the item id first, then the new state.
        /// </summary>
        public const string ProjectFavorites = "/FavoriteProject?projectId={0}&isFavorite={1}";
        public const string SubProjectFavorites = "/FavoriteSubProject?subProjectId={0}&isFavorite={1}";

        public const string WorkDoneCollection = "/Machines/WorkDone";
        /// <summary>
        /// Offset and limit only; no filters are part of this template.
        /// </summary>
        public const string RemarksOverview = "/Machines/Remarks?offset={0}&limit={1}";

        /// <summary>
        /// The RUE and QD families run in parallel: report is the save route and values fetches the
        /// choice lists.
        /// </summary>
        public const string RUHReport = "/RUE/report";
        public const string QDReport = "/QD/report";

        public const string RUHCollections = "/RUE/values";
        public const string QDCollections = "/QD/values";

        /// <summary>
        /// RUHOverview and RUHOverviewBackCompatible take the same offset and limit but live under
        /// different routes.
        /// </summary>
        public const string RUHOverview = "/reg/myregistrations?offset={0}&limit={1}";
        public const string RUHOverviewBackCompatible = "/rue/myreports?offset={0}&limit={1}";

        /// <summary>
        /// RUE messages have their own route, while QD threads use the two chat routes.
        /// </summary>
        public const string RUHMessage = "/rue/message";
        public const string ChatMessage = "/chat/message";
        public const string ChatMessages = "/chat/messages";
        /// <summary>
        /// An int, unlike the two double accuracy limits below; no unit is stated here.
        /// </summary>
        public const int ContinuousGPSUpdateInterval = 10;

        /// <summary>
        /// onlyActive is fixed to true, so this template never asks for inactive approvers.
        /// </summary>
        public const string ExternalApprovers = "/ExternalApprover?projectId={0}&onlyActive=true";

        /// <summary>
        /// Takes the from date, to date and project in that order; the overview request appends
        /// more filters after Project.
        /// </summary>
        public const string ExternalHoursOverview = "/forapprove?FromDate={0}&ToDate={1}&Project={2}";
        /// <summary>
        /// The number is inserted unescaped, so it must be encoded before formatting; the SMS
        /// request method applies Uri.EscapeDataString for this.
        /// </summary>
        public const string RequestSMSCodeByPhoneNumber = "/verificationcode/sendsms?mobileNumber={0}";
        public const string ExternalApprover = "/ExternalApprover";
        public const string WorkhourExternalApprove = "/WorkhourExternalApprove/v2";

        /// <summary>
        /// Both accuracy bounds are doubles, with MinRRAccuracy below MaxRRAccuracy; no unit is
        /// stated here.
        /// </summary>
        public const double MaxRRAccuracy = 150;
        public const double MinRRAccuracy = 30;

        /// <summary>
        /// CompetenceOverview and Competence hold the same route.
        /// </summary>
        public const string CompetenceOverview = "/Competence";
        public const string CompetenceCategories = "/CompetenceCategories";
        public const string Competence = "/Competence";
        /// <summary>
        /// {0} is the competence id, and the route ends in a slash.
        /// </summary>
        public const string AddCompetenceDocument = "/Competence/{0}/document/";

        public const string SJAReasons = "/sja/reasons";
        public const string SJAHazards = "/sja/potential_hazards";
        public const string SJADocument = "/sja/document";
        /// <summary>
        /// Pages with Skip and Take instead of offset and limit.
        /// </summary>
        public const string SJAOverview = "/sja/overview?Skip={0}&Take={1}";
        /// <summary>
        /// Takes the analysis id, then the new status.
        /// </summary>
        public const string SJAStatus = "/sja/change-status?id={0}&status={1}";
        public const string AppendSJAParticipants = "/sja/participants?id={0}";
        /// <summary>
        /// The document id fills the path segment.
        /// </summary>
        public const string RequestSignatures = "/sja/document/{0}/notifications";

        /// <summary>
        /// This is not a format template: it uses single braces, so passing it to string.Format
        /// would throw FormatException. It is a JSON body whose query field holds a GraphQL query,
        /// with the inner quotes escaped as \".
        /// </summary>
        public const string HSEHandbookQuery = "{ \"query\": \"query { latestDocument(documentType: HSE) { id, publishedRoot { id, title, children { id, title, content, children { id, title, content } }, changeLog { id description date }, publishedDate, versionNumber } } }\" }";

        public const string Contacts = "/Contacts";
        public const string Groups = "/Groups";

        public const string ObservationSuggestion = "/observationssuggestions";
    }
}
