/*
 * Serializes a PhotoBucket into the registration item's JSON, tagged as an image submission;
 * unlike the goods DTOs, it does not change the item first.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class ImageSubmissionDTO : RegistrationItemDTOBase
	{
		#region Constructor / Destructor

		public ImageSubmissionDTO()
			: base()
		{
			typeDescriptor = RegistrationItemTypeDescriptor.ImageSubmission;
		}

		public ImageSubmissionDTO(ref PhotoBucket item)
			: this()
		{
			var json = JsonConvert.SerializeObject(item);

			this.Json = json;
		}
		#endregion
	}
}
