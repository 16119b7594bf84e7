/*
 * A usage-statistics row stored in the SQLite table StatisticItem, recording which item of which
 * button type was used and when.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Shortcuts;
using SQLite;
using System;

namespace MidaTo.Shared.Models.UsageStatistics
{
    [Table("StatisticItem")]

    public class StatisticItem
    {
        /// <summary>
        /// Id and Date are left out of JSON, so serialized items carry only ItemId and Type.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey]
        public Guid Id { get; set; }
        [JsonIgnore]
        public DateTime Date { get; set; }
        public int ItemId { get; set; }
        public ButtonType Type { get; set; }
        #region ctors
        /// <summary>
        /// The parameterless constructor leaves Id as Guid.Empty and Date at its default.
        /// </summary>
        public StatisticItem() { }

        /// <summary>
        /// Type defaults to ButtonType.Menu, and Date takes local time from DateTime.Now.
        /// </summary>
        public StatisticItem(int itemId)
        {
            Id = Guid.NewGuid();
            this.Date = DateTime.Now;
            Type = ButtonType.Menu;
            ItemId = itemId;
        }

        public StatisticItem(ButtonType type, int itemId)
        {
            Id = Guid.NewGuid();
            this.Date = DateTime.Now;
            Type = type;
            ItemId = itemId;
        }
        #endregion
    }
}
