/*
 * Flat SQLite row for a WorkHourType, keyed by the type's Id.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.DTO
{
    public class WorkHourTypeDTO
    {

        /// <summary>
        /// json id internal
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// json title internal
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The constructor never sets SortIndex, so it stays 0 unless assigned later.
        /// </summary>
        public int SortIndex { get; set; }

        public WorkHourTypeDTO(WorkHourType type)
        {
            this.Id = type.Id;
            this.Name = type.Name;
        }
        public WorkHourTypeDTO()
        {
        }
    }
}
