namespace MidaTo.Shared.Models.PushNotifications
{
    public enum PushNotificationAction
    {
        Created = 1,
        Updated = 2,
        Deleted = 3
    }

    /// <summary>
    /// Values are sent by the server, so existing numbers must not change.
    /// </summary>
    public enum NotificationType
    {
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
        Localization = 10000,
    }
}
