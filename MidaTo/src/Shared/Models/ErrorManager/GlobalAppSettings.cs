namespace MidaTo.Shared.Models.ErrorManager
{
    /// <summary>
    /// App-wide settings that the data managers share.
    /// </summary>
    public static class GlobalAppSettings
    {
        /// <summary>
        /// Request paths relative to Settings.MainUrl, taken from DataConstants. Callers append
        /// an id ("/{id}"), a sub path or a query.
        /// </summary>
        public static class ApiPaths
        {
            /// <summary>
            /// Trip log: list (?offset=&amp;limit=), item (/{id}), save, delete, /Rates,
            /// /Additions, /WorkDescriptions.
            /// </summary>
            public const string TriplogPath = DataConstants.Triplog;

            /// <summary>
            /// Submitted photo buckets: filtered list (?fromDate=…) and item (/{id}).
            /// </summary>
            public const string SubmittedPhotosPath = DataConstants.SubmittedPhotos;

            /// <summary>
            /// The emergency list nearest to a project: /{projectId}[?subProjectId=].
            /// </summary>
            public const string NearestEmergencyListPath = DataConstants.EmergencyList;

            /// <summary>
            /// A deviation (RUE) report: /{id}.
            /// </summary>
            public const string RUEReportPath = DataConstants.RUHReport;

            /// <summary>
            /// A quality deviation (QD) report: /{id}.
            /// </summary>
            public const string QDReportPath = DataConstants.QDReport;

            /// <summary>
            /// The value lists of the deviation (RUE) report form.
            /// </summary>
            public const string RUEReportCollectionPath = DataConstants.RUHCollections;
        }
    }
}
