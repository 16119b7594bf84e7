/*
 * Serializes a goods transportation into the registration item's JSON, tagged as goods
 * transportation.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Projects;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsTransportationDTO : RegistrationItemDTOBase
    {
        #region Constructor / Destructor

        public GoodsTransportationDTO()
            : base()
        {
            typeDescriptor = RegistrationItemTypeDescriptor.GoodsTransportation;
        }

        public GoodsTransportationDTO(ref GoodsTransportation item)
            : this()
        {
            // Changes the caller's item: ProjectInner is rebuilt from item.Project, which must not
            // be null, before serialization, so the JSON holds the project's id and name.
            item.ProjectInner = new ProjectInner() { Id = item.Project.Id, Name = item.Project.Name };

            this.Json = JsonConvert.SerializeObject(item);
        }
        #endregion
    }
}
