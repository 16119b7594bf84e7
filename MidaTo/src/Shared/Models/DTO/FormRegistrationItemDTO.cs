/*
 * Adds to the registration item base the fields that form registrations carry: module instance and
 * sub-instance ids, names and numbers, the form definition category and serial numbers. It has no
 * logic of its own.
 */
namespace MidaTo.Shared.Models.DTO
{
	public class FormRegistrationItemDTO : RegistrationItemDTOBase
	{
		#region Properties

		public int ModuleInstanceId { get; set; }

		public int ModuleSubInstanceId { get; set; }

		public string ModuleInstanceName { get; set; }

		public string ModuleSubInstanceName { get; set; }

		public int FormDefinitionCategoryId { get; set; }

		public string MainSerialNumberFormatted { get; set; }

		public int SerialNumber { get; set; }

		public string InstanceNumber { get; set; }

		public string SubInstanceNumber { get; set; }

		public string SubInstanceName { get; set; }

		public string InstanceName { get; set; }

		public string Subject { get; set; }

		#endregion
	}
}
