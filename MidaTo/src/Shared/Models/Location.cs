using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models
{

    /// <summary>
    /// Bindable location record that implements INamed. Equality and ordering use Id alone. It can
    /// be built from a LocationDTO, whose project list comes as a JSON string.
    /// </summary>
    public class Location : BindableBase, INamed
    {
        public Location()
        {
            // Starts with an empty list, so ProjectIds is not null on a new instance.
            ProjectIds = new List<int>();
        }

        /// <summary>
        /// Copies Id, Name, Amount, Active, the pickup and delivery flags and HasTools. Number,
        /// CompanyId and Tools keep their defaults.
        /// </summary>
        public Location(LocationDTO dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            Amount = dto.Amount;
            Active = dto.Active;
            TOG_Delivered = dto.TogDelivered;
            TOG_PickedUp = dto.TogPickedUp;
            HasTools = dto.HasTools;
            // dto.ProjectIds holds a JSON array of integers, for example "[3,7]".
            ProjectIds = JsonConvert.DeserializeObject<List<int>>(dto.ProjectIds);
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int? Number { get; set; }
        public int CompanyId { get; set; }
        public int Amount { get; set; }
        public bool? Active { get; set; }
        public bool? Tools { get; set; }
        public bool HasTools { get; set; }
        [JsonProperty("TogPickedUp")]
        public bool? TOG_PickedUp { get; set; }
        [JsonProperty("TogDelivered")]
        public bool? TOG_Delivered { get; set; }
        public List<int> ProjectIds { get; set; }

        #region INamed

        #region "member variables"
        string alternativeId;
        bool logicAttributeIsSelected;
        #endregion

        public string AlternativeId
        {
            get { return alternativeId; }
            set { 
                SetProperty(ref alternativeId, value);
            }
        }

        public bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected;  }
            set { SetProperty(ref logicAttributeIsSelected, value); }
        }

        public long LongId { get; set; }

        /// <summary>
        /// Compares only Id; other must not be null.
        /// </summary>
        public bool Equals(INamed other)
        {
            return this.Id == other.Id;
        }

        /// <summary>
        /// Orders by Id; other must not be null.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return this.Id.CompareTo(other.Id);
        }

        #endregion
    }
}
