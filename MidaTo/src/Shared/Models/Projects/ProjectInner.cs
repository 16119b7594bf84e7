using System.Collections.Generic;
using System.Collections.ObjectModel;
using MidaTo.Shared.Models.WorkDescriptions;

namespace MidaTo.Shared.Models.Projects
{
    // This happens to be the same class as Project, but when we deserialize "sub projects" because of json ambigions we create objects of type ProjectInner 
    // in order not to include these objects in list of projects and sub projects.
    public class ProjectInner : ProjectBase
    {
        public override ProjectBaseType ProjectType { get; set; }
        /// <summary>
        /// Nullable on purpose: null means unknown, and PhotoBucket then keeps the chosen
        /// sub-project.
        /// </summary>
        public bool? HasSubprojects { get; set; }
        public bool IsAbsence { get; set; }        
        public bool ShowInRegistrations { get; set; }
        public bool IsActive { get; set; }

        public bool IsDone { get; set; }

        public string Number { get; set; }

        public bool HasGeofence { get; set; }

        /// <summary>
        /// The JSON name uses the spelling "IsFavourite", so the alias must match the server field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "IsFavourite")]
        public bool IsFavorite { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "WorkDescriptions")]
        public ObservableCollection<WorkDescription> Descriptions { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Departments")]
        public List<int> DepartmentsRef { get; set; }

        public ProjectInner()
        {
            Descriptions = new ObservableCollection<WorkDescription>();
            DepartmentsRef = new List<int>();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
