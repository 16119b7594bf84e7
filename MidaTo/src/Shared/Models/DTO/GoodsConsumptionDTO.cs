/*
 * Serializes a goods consumption into the registration item's JSON, tagged as goods consumption.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsConsumptionDTO : RegistrationItemDTOBase
	{
		#region Constructor / Destructor

		public GoodsConsumptionDTO()
			: base()
		{
			typeDescriptor = RegistrationItemTypeDescriptor.GoodsConsumption;
		}

		public GoodsConsumptionDTO(ref GoodsConsumption item)
			: this()
		{
			// Writes a ProjectInner with the project's id and name onto the caller's item before
			// serializing; item.Project must not be null.
			item.ProjectInner = new ProjectInner() { Id = item.Project.Id, Name = item.Project.Name };

			this.Json = JsonConvert.SerializeObject(item);
		}

		#endregion
	}
}
