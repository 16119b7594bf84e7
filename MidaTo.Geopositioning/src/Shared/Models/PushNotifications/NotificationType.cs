/*
 * Numeric codes for push notifications. PushNotificationAction says what happened to an item or
 * how a task push is shown, and NotificationType says which kind of push or in-app event it is.
 * NotificationType values fall into numeric ranges that the groups below follow: standard types
 * 1–60, remote task and work-hour types 100–119 plus 1100–1101, silent pulses 990–998, the in-app
 * geofence value 999, data pulses 1001–1036, and local events 5001–5133 between the Local and
 * Localization bounds. Code that compares types against these bounds depends on each new member
 * being numbered inside its group's range.
 */
namespace MidaTo.Shared.Models.PushNotifications
{
    /// <summary>
    /// No member has the value 0, so default(PushNotificationAction), an unset field or a missing
    /// JSON field left alone by Newtonsoft gives 0, which matches none of the named actions.
    /// </summary>
    public enum PushNotificationAction
    {
        Created = 1,
        Updated = 2,
        Deleted = 3,
        /// <summary>
        /// Read from the NOTIFICATION_ACTION of a task push; OpenTask opens the task, ShowDialog shows
        /// it in a dialog.
        /// </summary>
        OpenTask = 4,
        ShowDialog = 5
    }

    /// <summary>
    /// Values are sent by the server, so existing numbers must not change.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// None is -1 rather than 0, so default(NotificationType) is 0, not None; code that wants
        /// the no-type value has to set None explicitly.
        /// </summary>
        None = -1,

        #region Standart notification

        WorkHours = 1,
        RUHNewComment = 2,
        QDNewComment = 3,
        GeofenceExternalUpdate = 4,
        WorkHourReminder = 5,
        WorkHourAdminEdit = 6,
        CompanyNewsPost = 7,
        FaultReport = 8,
        SJASignatureRequest = 9,
        SJASignatureCompleted = 10,
        SJAUpdated = 11,
        HandbookVersionUpdate = 12,
        /// <summary>
        /// The standard numbers are not contiguous: 13 to 39, 41 to 49 and 51 to 59 are unused, and
        /// 61 to 99 stay free below the remote block at 100.
        /// </summary>
        WorkHoursSuggestion = 40,
        UserProfile = 50,
        CompanySettings = 60,

        #endregion
        #region Pulse

        /// <summary>
        /// Values from 1000 up are data-refresh pulses. The silent group sits just below, from 990
        /// to 998, and GeofenceInAppPulse is 999.
        /// </summary>
        Pulse = 1000,
        #region Silent
        /// <summary>
        /// These are declared after Pulse but numbered below it. Declaration order has no effect on
        /// value, so a check such as type &gt; Pulse leaves all of them, and GeofenceInAppPulse,
        /// out.
        /// </summary>
        HandbookVersionUpdatePulse = 990,
        SJAUpdatedPulse = 991,
        SJARemindMeLater = 992,
        TrackingStopTLS = 993,
        FaultReportPulse = 994,
        CompanyNewsPostPulse = 995,
        WorkhoursAdminEditPulse = 996,
        OpenSettingPLS = 997,
        GeofencingStopPLS = 998,
        #endregion
        GeofenceInAppPulse = 999,

        /// <summary>
        /// Data pulses start one above Pulse, so Pulse itself names only the boundary. The run
        /// continues to 1036, and new pulses can go no higher than 1099 before clashing with
        /// User_Integration at 1100.
        /// </summary>
        ProjectsPulse = 1001,
        SubProjectsPulse = 1002,
        AllowancesPulse = 1003,
        WorkDescriptionsPulse = 1004,
        WagesPulse = 1005,
        AdditionsPulse = 1006,
        UnitAdditionsPulse = 1007,
        MachinesPulse = 1008,
        DepartmentsPulse = 1009,
        CustomersPulse = 1010,
        PermissionsPulse = 1011,
        AreasPulse = 1012,
        GoodsCategoriesPulse = 1013,
        GoodsPulse = 1014,
        TransportationLocationsPulse = 1015,
        MachineCategoriesPulse = 1016,
        FaultyMachinesPulse = 1017,
        ToolsLocationsPulse = 1018,
        ToolsCategoriesPulse = 1019,
        DepotsPulse = 1020,
        SuppliersPulse = 1021,
        DeviationsReasonsPulse = 1022,
        DeviationsRelationsPulse = 1023,
        DeviationsSeveritiesPulse = 1024,
        FormsDefinitionsPulse = 1025,
        FormsProjectCategoriesPulse = 1026,
        FormsMachineCategoriesPulse = 1027,
        FormsProjectsPulse = 1028,
        WorkPlansPulse = 1029,
        ProjectsWithTempFormsPulse = 1030,
        MachinesWithTempFormsPulse = 1031,
        /// <summary>
        /// 1032 is skipped; keep it unused unless the server defines it.
        /// </summary>
        WorkDescriptionCategoriesPulse = 1033,
        GoodsFlowsPulse = 1034,
        GoodsLocationsPulse = 1035,
        GoodsUnitsPulse = 1036,

        #endregion
        #region Remote, outside the pulse range

        /// <summary>
        /// Sent by the server and read from the push data or the notification intent. Their numbers
        /// are not named anywhere in the code, so they sit in a block of their own from 100.
        /// </summary>
        TaskNotification = 100,
        SubTaskNotification = 101,
        MyTask = 102,
        TaskGroupFinished = 103,
        ComissioningTask = 104,
        ComissioningWLTask = 105,
        /// <summary>
        /// The geofence notification's type (GeofenceTransitionsIntentService posts 999): its tap
        /// opens the smart card, which takes the pushed notification as GeofenceInAppPulse.
        /// </summary>
        WorkDayDashboard = GeofenceInAppPulse,
        /// <summary>
        /// Because WorkDayDashboard takes 999 instead of continuing the sequence, 106 has no member
        /// and the numbering resumes at 107. WorkDayDashboard and GeofenceInAppPulse share 999, so
        /// Enum.ToString on 999 may give either name, and a switch cannot list both as separate
        /// cases.
        /// </summary>
        WorkDayMessageForCurrentMonth = 107,
        Workhours_Saved = 108,
        Workhours_Approved = 109,
        Workhours_Rejected = 110,
        Workhours_Returned = 111,
        Workhours_Forwarded = 112,
        Workhours_Deleted = 113,
        MyHours_Sent = 114,
        MyHours_Approved = 115,
        MyHours_Rejected = 116,
        MyHours_Returned = 117,
        MyHours_Forwarded = 118,
        WorkHour_MoveToAbsence = 119,

        /// <summary>
        /// PushBrokerBase counts every type up to User_Integration as sent by the server and reports
        /// those below Debug_Crash_Event; types above Debug_Crash_Event reach only the top listener.
        /// </summary>
        User_Integration = 1100,
        /// <summary>
        /// Both values lie above the data pulses, so a test of type &gt; Pulse is also true for
        /// them, as it is for every local value from 5000 up.
        /// </summary>
        Debug_Crash_Event = 1101,

        #endregion
        #region Local

        /// <summary>
        /// Raised inside the app. PushListenerViewModel hands types between Local and Localization to
        /// HandleLocalPush.
        /// </summary>
        Local = 5000,
        /// <summary>
        /// Local itself is the lower bound at 5000, and the named local events run without gaps
        /// from 5001 to 5133.
        /// </summary>
        AdditionValuesUpdate = 5001,
        Allowance = 5002,
        BadgeChange = 5003,
        Cache = 5004,
        Customer = 5005,
        DataNotificationForProjects = 5006,
        DataNotificationForSubProjects = 5007,
        DataNotificationForWorkDescriptions = 5008,
        DateRefreshResult = 5009,
        DeleteToolOk = 5010,
        DepartmentExpired = 5011,
        DeviationProject = 5012,
        EmergencyPressed = 5013,
        EmployeeList = 5014,
        FaultReportCategories = 5015,
        FaultReportMachines = 5016,
        FaultReportSolved = 5017,
        FaultReportSolvedUmbrella = 5018,
        FaultReportUsers = 5019,
        FetchMachines = 5020,
        FetchMachinesSelectMachine = 5021,
        FormControlImageFileReloaded = 5022,
        FormControlSignatureFile = 5023,
        FormImageFileReloaded = 5024,
        FormMachineCategories = 5025,
        FormMachines = 5026,
        FormProject = 5027,
        FormSignatureFile = 5028,
        FormSubProject = 5029,
        FormTempSaved = 5030,
        FormsChangeFilterMachine = 5031,
        FormsChangeFilterMachinesCategory = 5032,
        FormsChangeFilterProject = 5033,
        FormsChangeFilterSubProject = 5034,
        FormsReloaded = 5035,
        Goods = 5036,
        GoodsCategoryUpdated = 5037,
        GoodsConsumptionEdit = 5038,
        GoodsConsumptionNew = 5039,
        GoodsDataChange = 5040,
        GoodsFilterProject = 5041,
        GoodsFilterSubproject = 5042,
        GoodsFlows = 5043,
        GoodsProductionDelete = 5044,
        GoodsProductionEdit = 5045,
        GoodsProductionEditStatus = 5046,
        GoodsTransportationDelete = 5047,
        GoodsTransportationEdit = 5048,
        GoodsTransportationNew = 5049,
        GoodsUpdated = 5050,
        KeyboardT1220 = 5051,
        KeyboardT1240 = 5052,
        MachineCategories = 5053,
        MachineCategoriesFetched = 5054,
        MachineCategoriesListItemChanged = 5055,
        MachineFaultReportChanged = 5056,
        MachineFaultReportEdit = 5057,
        MachineFaultReportNew = 5058,
        MachineFromCategory = 5059,
        MachineReloaded = 5060,
        MachineSelect = 5061,
        MachineStaffListItemChanged = 5062,
        MachineUpdated = 5063,
        Machines = 5064,
        MachinesFetched = 5065,
        MachinesListItemChanged = 5066,
        MachinesUpdated = 5067,
        MobileAdditionsPage = 5068,
        ModifyToolOk = 5069,
        NetworkConditionsChanged = 5070,
        NetworkConnectionChanged = 5071,
        NewFormSubmitted = 5072,
        NewGoodsSelect = 5073,
        NewOrderRegistrationCreated = 5074,
        NewTriplogsEntryCreated = 5075,
        NotificationGoodsCategory = 5076,
        NotificationProject = 5077,
        NotificationSubProject = 5078,
        OnUpdate = 5079,
        OrderDepartment = 5080,
        PermissionControlReloaded = 5081,
        PermissionCreated = 5082,
        PermissionDeleted = 5083,
        PermissionUpdated = 5084,
        ProductDataChange = 5085,
        Project = 5086,
        ProjectCreated = 5087,
        ProjectDeleted = 5088,
        ProjectSelection = 5089,
        ProjectUpdate = 5090,
        ProjectUpdated = 5091,
        Projects__Customers = 5092,
        Projects__Departments = 5093,
        Projects__WorkDescriptions = 5094,
        PulseUpdate_ServiceAction = 5095,
        Push_DeleteRoute = 5096,
        Push_NewRoute = 5097,
        RefreshMachineFilterCategories = 5098,
        RefreshMachineFilterLatestMachines = 5099,
        SJA_NAVIGATION_PROJECTS = 5100,
        SJA_NAVIGATION_SUBPROJECTS = 5101,
        SelectProject = 5102,
        SelectSubProject = 5103,
        SettingsChanged = 5104,
        SjaParticipantsChanged = 5105,
        SjaParticipantsChangedGlobally = 5106,
        StorageLocations = 5107,
        SubProject = 5108,
        SubProjectCreated = 5109,
        SubProjectUpdate = 5110,
        SubProjectUpdated = 5111,
        SubmittedPhotoSyncProcessCompleted = 5112,
        SubmittedPhotoSyncProcessResult = 5113,
        SyncFinished = 5114,
        TimeReg = 5115,
        TimeSheetParametersChanged = 5116,
        ToReportTypeChanged = 5117,
        TriplogsEntryUpdated = 5118,
        UserCardGoodsChanges = 5119,
        UserCardTimesheetChanged = 5120,
        UserObjectUpdated = 5121,
        Wage = 5122,
        WorkDescription = 5123,
        WorkDescriptionCategory = 5124,
        WorkDescriptionCreated = 5125,
        WorkDescriptionDeleted = 5126,
        WorkDescriptionUpdated = 5127,
        machineCategory = 5128,
        product = 5129,
        productCategory = 5130,
        vehicle = 5131,
        ProjectsChanged = 5132,
        /// <summary>
        /// A new local event takes the next free number, 5134, and must stay below Localization at
        /// 10000 to remain in the local range.
        /// </summary>
        SubProjectsChanged = 5133,

        #endregion
        /// <summary>
        /// Localization sits at 10000, far above the local events, so a check for types between
        /// Local and Localization also spans the 4866 unused numbers from 5134 to 9999.
        /// </summary>
        Localization = 10000,
    }
}
