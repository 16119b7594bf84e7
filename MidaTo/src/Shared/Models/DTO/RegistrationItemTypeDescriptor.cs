namespace MidaTo.Shared.Models.DTO
{
	public enum RegistrationItemTypeDescriptor
	{
        /// <summary>
        /// Starts at 1. Temporary machine and project forms use 8 and 9, separate from the
        /// submitted forms 6 and 7.
        /// </summary>
        GoodsTransportation = 1,
        GoodsProduction = 2,
        GoodsConsumption = 3,
        ImageSubmission = 4,
        DeviationReport = 5,
        MachineForm = 6,
        ProjectForm = 7,
        MachineTemporaryForm = 8,
        ProjectTemporaryForm = 9,

        /// <summary>
        /// The kinds of stored form categories and named items share this enum: the category kinds
        /// take the FormsMode numbers (1 general, 2 machines) and 3 for the project list; the
        /// deviation lists are 22, 23 and 24, the numbers OfflineDataManager reads them by.
        /// </summary>
        GeneralCategories = 1,
        MachinesCategories = 2,
        Project = 3,
        DeviationReason = 22,
        DeviationRelation = 23,
        DeviationSeverity = 24
	}
}
