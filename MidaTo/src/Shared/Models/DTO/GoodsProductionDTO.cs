/*
 * Serializes a goods production into the registration item's JSON, tagged as goods production.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsProductionDTO : RegistrationItemDTOBase
	{
		#region Constructor / Destructor

		public GoodsProductionDTO()
			: base()
		{
			typeDescriptor = RegistrationItemTypeDescriptor.GoodsProduction;
		}

		public GoodsProductionDTO(ref GoodsProduction item)
			: this()
		{
			// Sets ProjectInner on the caller's item from item.Project, which must not be null, so
			// the JSON carries the project's id and name.
			item.ProjectInner = new ProjectInner() { Id = item.Project.Id, Name = item.Project.Name };

			this.Json = JsonConvert.SerializeObject(item);
		}

		#endregion
	}
}
