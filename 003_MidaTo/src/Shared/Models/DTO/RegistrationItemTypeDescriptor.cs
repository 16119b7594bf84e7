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
        ProjectTemporaryForm = 9
	}
}
