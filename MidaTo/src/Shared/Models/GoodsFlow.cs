/*
 * Model for a goods flow built from its DTO and usable anywhere an INamed is expected; equality
 * and ordering go only by Id, and the display Name follows Direction.
 */
using MidaTo.Shared.Models.DTO;
using System;

namespace MidaTo.Shared.Models
{
    public class GoodsFlow : BindableBase, INamed
    {

        private string direction;

        public int Id { get; set; }
        public string Direction
        {
            get { return direction; }
            // Setting Direction also overwrites Name, so the two stay equal unless Name is set
            // afterwards.
            set
            {
                direction = value;
                Name = value;
            }
        }

        /// <summary>
        /// Compares only Id; a null other throws.
        /// </summary>
        public bool Equals(INamed other)
        {
            return this.Id == other.Id;
        }

        public GoodsFlow() { }

        public int CompareTo(INamed other)
        {
            return Id.CompareTo(other.Id);
        }

        public GoodsFlow(GoodsFlowDTO flowDTO)
        {
            this.Id = flowDTO.Id;
            this.Direction = flowDTO.Direction;
            this.Name = flowDTO.Direction;
        }

        public long LongId
        {
            get; set;
        }

        public string AlternativeId
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public bool LogicAttributeIsSelected { get; set; }
    }
}
