/*
 * Flat SQLite row for a SubProject, keyed by its Id and tied to its project through ProjectId.
 */
using JsonConvert = Newtonsoft.Json.JsonConvert;

using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.DTO
{
    public class SubProjectDTO
    {
        /// <summary>
        /// json id internal
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// json Name internal
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// json HasAreas internal
        /// </summary>
        public bool HasAreas { get; set; }

        public bool IsFavorite { get; set; }

        public int ProjectId { get; set; }

        /// <summary>
        /// The constructor never sets SortIndex, so it stays 0 unless assigned afterwards.
        /// </summary>
        public int SortIndex { get; set; }

        public bool HasGeofence { get; set; }

        /// <summary>
        /// Copies fields one by one from the SubProject passed in as project. SortIndex is not
        /// among them.
        /// </summary>
        public SubProjectDTO(SubProject project)
        {
            this.Id = project.Id;
            this.Name = project.Name;
            this.HasAreas = project.HasAreas;
            this.HasGeofence = project.HasGeofence;
            this.ProjectId = project.ProjectId;
            this.IsFavorite = project.IsFavorite;
        }

        public SubProjectDTO()
        {
        }
    }
}
