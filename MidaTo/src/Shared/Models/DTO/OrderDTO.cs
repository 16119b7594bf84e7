using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.DTO
{
    /// <summary>
    /// Local copy of an order, compared field by field with the server Order to detect changes.
    /// </summary>
    public class OrderDTO : IEquatable<Order>
    {
        /// <summary>
        /// json id internal
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool ShowInRegistrations { get; set; }

        public int SortIndex { get; set; }

        /// <summary>
        /// SortIndex is not copied and keeps its default of zero.
        /// </summary>
        public OrderDTO(Order order)
        {
            this.Id = order.Id;
            this.Name = order.Name;
            this.Number = order.Number;
            this.CreatedDate = order.CreatedDate;
            this.ShowInRegistrations = order.ShowInRegistrations;
        }

        public OrderDTO()
        {
        }

        /// <summary>
        /// Compares Id, Name, Number and ShowInRegistrations. Two nulls count as equal, and a null
        /// against a non-null does not. CreatedDate and SortIndex are ignored, so a change in
        /// either alone is not detected.
        /// </summary>
        public bool Equals(Order other)
        {
            // false if other is null
            if (other == null)
            {
                return false;
            }
            // unmatching id 
            if (!Id.Equals(other.Id))
            {
                return false;
            }
            // if this order hasn't name and other does
            if (Name == null && other.Name != null)
            {
                return false;
            }
            // if this order has name and other doesn't
            if (Name != null && other.Name == null)
            {
                return false;
            }
            // if both have name, check if its the same
            if (Name != null && other.Name != null && !Name.Equals(other.Name))
            {
                return false;
            }
            // if this order hasn't number and other does
            if (Number == null && other.Number != null)
            {
                return false;
            }
            // if this order has number and other doesn't
            if (Number != null && other.Number == null)
            {
                return false;
            }
            // if both have number, check if its the same
            if (Number != null && other.Number != null && !Number.Equals(other.Number))
            {
                return false;
            }

            if (!ShowInRegistrations.Equals(other.ShowInRegistrations))
            {
                return false;
            }

            return true;
        }
    }
}
