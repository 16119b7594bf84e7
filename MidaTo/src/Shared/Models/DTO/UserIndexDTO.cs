/*
 * One SQLite row per user Id that remembers the last selections made in each part of the app.
 * These cover projects, subprojects, areas, work descriptions, wages, machines, tools, forms,
 * status, consumption, production, transportation, trip and weather logs. It also keeps two
 * comments, a DCC number and two flags. Nearly every field is a plain int id with no initializer,
 * so a new row reads 0 for each selection.
 */
namespace MidaTo.Shared.Models.DTO
{
    public class UserIndexDTO
    {
        /// <summary>
        /// The string Id is the primary key, so each key holds at most one row of remembered
        /// selections.
        /// </summary>
        [SQLite.PrimaryKey]
        public string Id { get; set; }

        public int LastProjectId { get; set; }

        /// <summary>
        /// Absence selections have their own fields beside the regular project, subproject and area
        /// ones, so saving one kind leaves the other intact.
        /// </summary>
        public int LastAbsenceProjectId { get; set; }

        public int LastSubProjectId { get; set; }

        public int LastAbsenceSubProjectId { get; set; }

        public int LastAreaId { get; set; }

        public int LastAbsenceAreaId { get; set; }

        public int LastWorkDescriptionCategoryId { get; set; }

        public int LastWorkDescriptionId { get; set; }

        public int LastWorkDescriptionCategoryElementId { get; set; }

        public int LastDepartmentId { get; set; }

        public int LastUsedMachineId { get; set; }

        public int LastAbsenceWageId { get; set; }

        public int LastWorkhourWageId { get; set; }

        public int LastWorkhourDateTimeId { get; set; }

        /// <summary>
        /// The last work-hour comment is stored as text next to a separate bool,
        /// RestoreLastWorkhourComment.
        /// </summary>
        public string LastWorkhourComment { get; set; }

        public bool RestoreLastWorkhourComment { get; set; }

        public int LastUsedToolCategoryId { get; set; }

        public int LastUsedToolLocationId { get; set; }

        public int LastUsedMoveToolLocationId { get; set; }

        public int LastUsedFormsProjectId { get; set; }

        public int LastUsedFormsMachineId { get; set; }

        public int MachinesLastUsedMachineId { get; set; }

        public int LastStatusId { get; set; }

        public int LastStatusProjectId { get; set; }

        public int LastConsumptionProjectId { get; set; }

        public int LastConsumptionSubProjectId { get; set; }

        public int LastSubmitPhotosProjectId { get; set; }

        public int LastProductionProjectId { get; set; }

        public int LastProductionSubProjectId { get; set; }

        public int LastProductionMachineId { get; set; }

        public int LastProductionProductId { get; set; }

        public int LastTransportationProjectId { get; set; }

        public int LastTransportationSubProjectId { get; set; }

        public int LastTransportationProductCategoryId { get; set; }

        public int LastTransportationProductId { get; set; }

        public int LastTransportationMachineId { get; set; }

        public int LastTransportationTrailerId { get; set; }

        public string LastTransportationComment { get; set; }

        public int LastProductId { get; set; }

        public bool WorkrouteLastSortbyGPS { get; set; }

        public int LastWorkHourType { get; set; }

        public string LastDccNumber { get; set; }

        public int LastUsedTriplogProjectId { get; set; }

        public int LastWeatherLogProject { get; set; }

        /// <summary>
        /// The lowercase name is kept as it stands, and sqlite-net uses it as the column name.
        /// </summary>
        public int lastWeatherLogSubProject { get; set; }

        public int IAS_LastProjectId { get; set; }

        public int IAS_LastSubProjectId { get; set; }
    }
}
