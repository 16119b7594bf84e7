using System;
using System.Collections.Generic;
using System.Linq;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.Models.DTO
{
    /// <summary>
    /// Local copy of a project. Departments and work descriptions are stored as JSON strings
    /// because SQLite holds flat columns.
    /// </summary>
    public class ProjectDTO : IEquatable<Project>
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
        /// json HasSubprojects internal
        /// </summary>
        public bool HasSubprojects { get; set; }

        /// <summary>
        /// json IsAbsence internal
        /// </summary>
        public bool IsAbsence { get; set; }

        /// <summary>
        /// WorkDescriptions internal
        /// </summary>
        public string WorkDescriptions { get; set; }

        /// <summary>
        /// Departments internal
        /// </summary>
        public string Departments { get; set; }

        public string Number { get; set; }


        public bool ShowInRegistrations { get; set; }

        public bool CanEdit { get; set; }

        public bool IsActive { get; set; }

        public bool IsOrder { get; set; }

        public bool IsDone { get; set; }

        public bool IsFavorite { get; set; }

        public int SortIndex { get; set; }

        public bool HasGeofence { get; set; }

        /// <summary>
        /// Descriptions must not be null here; Select on null throws. SortIndex is not copied.
        /// </summary>
        public ProjectDTO(Project project)
        {
            this.Id = project.Id;
            this.Name = project.Name;
            this.HasSubprojects = project.HasSubProjects;
            this.IsAbsence = project.IsAbsence;
            this.HasGeofence = project.HasGeofence;
            this.Departments = JsonConvert.SerializeObject(project.DepartmentsRef);
            // Stored as a JSON array of id and name pairs. For example, one description with Id 3
            // and Name "Paint" becomes [{"Key":3,"Value":"Paint"}].
            this.WorkDescriptions = JsonConvert.SerializeObject(project.Descriptions.Select(x => new KeyValuePair<int, string>(x.Id, x.Name)));
            this.ShowInRegistrations = project.ShowInRegistrations;
            this.CanEdit = project.CanEdit;
            this.IsActive = project.IsActive;
            this.IsDone = project.IsDone;
            this.IsOrder = project.IsOrder;
            this.IsFavorite = project.IsFavorite;
            this.Number = project.Number;
        }

        public ProjectDTO()
        { }

        /// <summary>
        /// Compares the stored fields against a server Project. SortIndex and HasGeofence are not
        /// compared, so a change in either alone does not make the two differ.
        /// </summary>
        public bool Equals(Project other)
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
            // if this project hasn't name and other does
            if (Name == null && other.Name != null)
            {
                return false;
            }
            // if this project has name and other doesn't
            if (Name != null && other.Name == null)
            {
                return false;
            }
            // if both have name, check if its the same
            if (Name != null && other.Name != null && !Name.Equals(other.Name))
            {
                return false;
            }

            if (!HasSubprojects.Equals(other.HasSubProjects))
            {
                return false;
            }

            if (!IsAbsence.Equals(other.IsAbsence))
            {
                return false;
            }


            // Serializes the other side the same way as the constructor, so the two strings can be
            // compared directly. A difference in element order makes them unequal.
            string otherLocations = other.Descriptions == null ? null : JsonConvert.SerializeObject(other.Descriptions.Select(x => new KeyValuePair<int, string>(x.Id, x.Name)));
            // if this project hasn't WorkDescriptions and other does
            if (this.WorkDescriptions == null && otherLocations != null)
            {
                return false;
            }
            // if this project has WorkDescriptions and other doesn't
            if (this.WorkDescriptions != null && otherLocations == null)
            {
                return false;
            }
            // if both have WorkDescriptions, check if its the same
            if (this.WorkDescriptions != null && otherLocations != null && !this.WorkDescriptions.Equals(otherLocations))
            {
                return false;
            }
            // if this project hasn't Departments and other does
            string otherDepartments = other.DepartmentsRef == null ? null : JsonConvert.SerializeObject(other.DepartmentsRef);
            if (this.Departments == null && otherDepartments != null)
            {
                return false;
            }
            // if this project has Departments and other doesn't
            if (this.Departments != null && otherDepartments == null)
            {
                return false;
            }
            // if both have Departments, check if its the same
            if (this.Departments != null && otherDepartments != null && !this.Departments.Equals(otherDepartments))
            {
                return false;
            }

            if (!CanEdit.Equals(other.CanEdit))
            {
                return false;
            }

            if (!ShowInRegistrations.Equals(other.ShowInRegistrations))
            {
                return false;
            }

            if (!IsActive.Equals(other.IsActive))
            {
                return false;
            }

            if (!IsDone.Equals(other.IsDone))
            {
                return false;
            }

            if (!IsOrder.Equals(other.IsOrder))
            {
                return false;
            }

            if (!IsFavorite.Equals(other.IsFavorite))
            {
                return false;
            }

            if (!string.Equals(Number, other.Number))
            {
                return false;
            }

            return true;
        }
    }
}
