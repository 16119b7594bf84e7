namespace MidaTo.Android
{
    /// <summary>
    /// Keys of the app's string resources that pages pass to <see cref="LocalizationManager.Translate"/>.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// Key of the "AddGoods" text.
        /// </summary>
        public const string AddGoods = "AddGoods";

        /// <summary>
        /// Key of the "All" text.
        /// </summary>
        public const string All = "All";

        /// <summary>
        /// Key of the "CancelTransportationRegistrationAlert" text.
        /// </summary>
        public const string CancelTransportationRegistrationAlert = "CancelTransportationRegistrationAlert";

        /// <summary>
        /// Key of the "ConsumptionSaved" text.
        /// </summary>
        public const string ConsumptionSaved = "ConsumptionSaved";

        /// <summary>
        /// Key of the "ConsumptionUpdated" text.
        /// </summary>
        public const string ConsumptionUpdated = "ConsumptionUpdated";

        /// <summary>
        /// Key of the "Description" text.
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Key of the "EditConsumption" text.
        /// </summary>
        public const string EditConsumption = "EditConsumption";

        /// <summary>
        /// Key of the "EditGoods" text.
        /// </summary>
        public const string EditGoods = "EditGoods";

        /// <summary>
        /// Key of the "Enter" text.
        /// </summary>
        public const string Enter = "Enter";

        /// <summary>
        /// Key of the "InternalNumberShort2" text.
        /// </summary>
        public const string InternalNumberShort2 = "InternalNumberShort2";

        /// <summary>
        /// Key of the "Loading" text.
        /// </summary>
        public const string Loading = "Loading";

        /// <summary>
        /// Key of the "No" text.
        /// </summary>
        public const string No = "No";

        /// <summary>
        /// Key of the "NoSubprojectRegistered" text.
        /// </summary>
        public const string NoSubprojectRegistered = "NoSubprojectRegistered";

        /// <summary>
        /// Key of the "Ok" text.
        /// </summary>
        public const string Ok = "Ok";

        /// <summary>
        /// Key of the "RegisterGoodsConsumption" text.
        /// </summary>
        public const string RegisterGoodsConsumption = "RegisterGoodsConsumption";

        /// <summary>
        /// Key of the "Save" text.
        /// </summary>
        public const string Save = "Save";

        /// <summary>
        /// Key of the "SaveChanges" text.
        /// </summary>
        public const string SaveChanges = "SaveChanges";

        /// <summary>
        /// Key of the "Select" text.
        /// </summary>
        public const string Select = "Select";

        /// <summary>
        /// Key of the "Status" text.
        /// </summary>
        public const string Status = "Status";

        /// <summary>
        /// Key of the "Topic" text.
        /// </summary>
        public const string Topic = "Topic";

        /// <summary>
        /// Key of the "Warning" text.
        /// </summary>
        public const string Warning = "Warning";

        /// <summary>
        /// Key of the "WorkDone" text.
        /// </summary>
        public const string WorkDone = "WorkDone";

        /// <summary>
        /// Key of the "Yes" text.
        /// </summary>
        public const string Yes = "Yes";
    }
}
