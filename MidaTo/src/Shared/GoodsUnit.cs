/*
 * A named goods unit that is either built empty or built by copying Id and Name from a
 * GoodsUnitDTO.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared
{
    public class GoodsUnit : BaseINamed
    {

        public GoodsUnit()
        {

        }

        public GoodsUnit(GoodsUnitDTO dto)
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
        }
    }
}
