namespace MidaTo.Shared
{
    /// <summary>
    /// Navigation route codes, grouped in bands: 4xx for goods, 6xx for machines, 8xx and 12xx for
    /// projects. They are static fields rather than constants, so they cannot serve as switch case
    /// labels, and any code can reassign them. Every value is distinct, and a new code must not
    /// reuse one.
    /// </summary>
    public static class NavId
    {
        public static int UserChangeStatus = 105;


        /// <summary>
        /// The route for navigating to the consumption overview.
        /// </summary>
        public static int ConsumptionOverview = 401;

        /// <summary>
        /// The route for navigating to the consumption registration page.
        /// </summary>
        public static int ConsumptionRegistration = 405;

        /// <summary>
        /// The route for navigating to the production overview.
        /// </summary>
        public static int ProductionOverview = 402;

        /// <summary>
        /// The route for navigating to the transportation overview.
        /// </summary>
        public static int TransportationOverview = 403;

        /// <summary>
        /// The route for navigating to the transportation registration page.
        /// </summary>
        public static int TransportationRegistration = 404;

        /// <summary>
        /// The route for navigating to the production registration.
        /// </summary>
        public static int ProductionRegistration = 406;

        /// <summary>
        /// The route for navigating to the goods overview.
        /// </summary>
        public static int GoodsOverview = 407;

        /// <summary>
        /// The route for navigating to the project registration.
        /// </summary>
        public static int ProjectRegistration = 807;

        /// <summary>
        /// The route for navigating to the subproject registration.
        /// </summary>
        public static int SubprojectRegistration = 808;

        /// <summary>
        /// The route for navigating to the temporary machine forms overview.
        /// </summary>
        public static int FormOverviewTemporaryMachine = 608;

        /// <summary>
        /// The route for navigating to the machine submitted forms overview.
        /// </summary>
        public static int FormsSubmittedMachine = 609;


        /// <summary>
        /// The route for navigating to the machine remarks overview.
        /// </summary>
        public static int MachineRemarksOverview = 611;

        /// <summary>
        /// The route for navigating to the machine forms page.
        /// </summary>
        public static int FormForMachine = 601;

        /// <summary>
        /// The route for navigating to the project forms.
        /// </summary>
        public static int FormForProject = 801;
        /// <summary>
        /// A separate 1200-range code next to FormForProject (801); the two values are distinct.
        /// </summary>
        public static int FormForProject2 = 1201;
       
        /// <summary>
        /// The route for navigating to the project deviation report.
        /// </summary>
        public static int DeviationReport = 812;
        /// <summary>
        /// A separate 1200-range code next to DeviationReport (812).
        /// </summary>
        public static int DeviationReport2 = 1205;

        /// <summary>
        /// The route for navigating to the project submit photos.
        /// </summary>
        public static int ProjectSubmitPhotos = 802;
        /// <summary>
        /// A separate 1200-range code next to ProjectSubmitPhotos (802).
        /// </summary>
        public static int ProjectSubmitPhotos2 = 1202;

        /// <summary>
        /// The route for navigating to the project photos overview.
        /// </summary>
        public static int SubmittedPhotosOverview = 1206;

        /// <summary>
        /// The route for navigating to the temporary project forms overview.
        /// </summary>
        public static int FormsOverviewTemporaryProject = 810;
        /// <summary>
        /// A separate 1200-range code next to FormsOverviewTemporaryProject (810).
        /// </summary>
        public static int FormsOverviewTemporaryProject2 = 1203;

        /// <summary>
        /// The route for navigating to the project submitted forms overview.
        /// </summary>
        public static int FormsSubmittedProject = 811;
        /// <summary>
        /// A separate 1200-range code next to FormsSubmittedProject (811).
        /// </summary>
        public static int FormsSubmittedProject2 = 1204;

        /// <summary>
        /// The route for navigating to the project RUH overview.
        /// </summary>
        public static int RUHOVerview = 1208;

        /// <summary>
        /// The route for navigating to the project RUH report.
        /// </summary>
        public static int RUHReport = 1207;

        /// <summary>
        /// The route for navigating to the project SJA report.
        /// </summary>
        public static int SJAAnalysis = 1209;

        /// <summary>
        /// The route for navigating to the project SJA overview.
        /// </summary>
        public static int SJAOverview = 1210;

        /// <summary>
        /// The route for navigating to the project HSE handbook.
        /// </summary>
        public static int HSEHandbook = 1299;

        /// <summary>
        /// The route for navigating to the project improvement observation.
        /// </summary>
        public static int ImprovementObservation = 1290;

    }


}
