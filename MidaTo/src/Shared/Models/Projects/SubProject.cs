/*
 * A bindable named item for a subproject that records its parent only by ProjectId. Equality and
 * ordering both use the numeric Id alone, so two instances with the same Id but different names
 * are equal. It can be built from a SubProjectDTO or copied with Clone.
 */
using System;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Projects
{
    public class SubProject : BaseINamed, ITemporary, ICloneable
    {
        public override int Id { get { return id; } set { this.SetProperty(ref id, value, "Id", true); } }
        public override string Name { get { return name; } set { this.SetProperty(ref name, value, "Name", true); } }

        public override string AlternativeId { get { return alternativeId; } set { this.SetProperty(ref alternativeId, value, "AlternativeId"); } }
        public override bool LogicAttributeIsSelected { get { return logicSelected; } set { this.SetProperty(ref logicSelected, value, "LogicAttributeIsSelected"); } }
        public bool HasAreas { get; set; }
        public int ProjectId { get; set; }

        /// <summary>
        /// Write-only: it keeps only the project's Id, or 0 when given null, and reading back a
        /// project is not possible.
        /// </summary>
        public ProjectInner Project
        {
            set
            {
                this.ProjectId = value == null ? 0 : value.Id;
            }
        }

        public bool IsTemporary { get; set; }

        public bool HasGeofence { get; set; }

        /// <summary>
        /// The attribute maps this property to the JSON name IsFavourite. The setter is internal.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "IsFavourite")]
        public bool IsFavorite { get; internal set; }

        public SubProject()
        {
        }

        public SubProject(SubProjectDTO dto)
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
            this.HasAreas = dto.HasAreas;
            this.HasGeofence = dto.HasGeofence;
            this.ProjectId = dto.ProjectId;
            this.IsFavorite = dto.IsFavorite;
        }

        /// <summary>
        /// A null other gives false; otherwise only Id counts. Example: Id 5 "A" equals Id 5 "B".
        /// </summary>
        public override bool Equals(INamed other)
        {
            if (other == null)
                return false;
            return this.id.Equals(other.Id);
        }

        /// <summary>
        /// A null other sorts before this one (returns 1); otherwise the order is ascending by Id.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            if (other == null)
                return 1;
            return this.id.CompareTo(other.Id);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Copies six values. AlternativeId, LogicAttributeIsSelected and IsTemporary go back to
        /// their defaults in the copy.
        /// </summary>
        public object Clone()
        {
            SubProject pb = new SubProject()
            {
                Id = Id,
                Name = Name,
                HasAreas = HasAreas,
                HasGeofence = HasGeofence,
                ProjectId = ProjectId,
                IsFavorite = IsFavorite
            };

            return pb;
        }
    }
}
