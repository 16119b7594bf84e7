/*
 * A second-level menu entry with item type, id, name, sort order and feature level. The DTO
 * constructor fills only Id, Name and Order, and Clone copies Id, Name, ItemType and Order but not
 * FeatureLevel.
 */
using System;
using MidaTo.Shared.ViewModels;
using DTO = MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Menu
{
    public class SubInstance : ICloneable
    {
        public ItemType ItemType { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        public int Order { get; set; }

        public MenuLevel FeatureLevel { get; set; }

        public SubInstance()
        {
        }

        public SubInstance(DTO.InstanceDTO dto)
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
            this.Order = dto.Order;
        }

        public object Clone()
        {
            return new SubInstance()
            {
                Id = this.Id,
                Name = this.Name,
                ItemType = this.ItemType,
                Order = this.Order
            };
        }
    }
}
