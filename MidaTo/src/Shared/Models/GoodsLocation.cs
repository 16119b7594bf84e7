/*
 * Model for a goods location copied from its DTO (Id, Name, IsActive) and handled through INamed,
 * where identity and sort order use Id alone.
 */
using MidaTo.Shared.Models.DTO;
using System;

namespace MidaTo.Shared.Models
{
    public class GoodsLocation : BindableBase, INamed
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public GoodsLocation() { }

        /// <summary>
        /// LongId, AlternativeId and LogicAttributeIsSelected are not taken from the DTO and keep
        /// their defaults.
        /// </summary>
        public GoodsLocation(GoodsLocationDTO locationDTO)
        {
            this.Id = locationDTO.Id;
            this.Name = locationDTO.Name;
            this.IsActive = locationDTO.IsActive;
        }

        public bool Equals(INamed other)
        {
            return this.Id == other.Id;
        }

        public int CompareTo(INamed other)
        {
            return this.Id.CompareTo(other.Id);
        }

        public long LongId
        {
            get; set;
        }

        public string AlternativeId
        {
            get; set;
        }

        public bool LogicAttributeIsSelected { get; set; }
    }
}
