/*
 * A bindable weather log entry that tracks whether it differs from a backup entry. Each tracked
 * setter stores its value through SetProperty, compares the whole entry with the backup via
 * Equals(WeatherLog), and passes the result to Track. Track updates Changed and can raise
 * EditStateChanged. With no backup set, every comparison is false, so any edit marks the entry
 * changed. WeatherLogError pairs numbered codes with localized texts, collected into a static list
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Projects
{
    public class WeatherLog : BindableBase, IEquatable<WeatherLog>, ICloneable
    {
        /// <summary>
        /// Raised from Track with the edited state passed by ref; stays silent while SuppressTrack
        /// is true.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;

	#region Member variables
		ProjectInner project;

		SubProject subProject;

		BaseINamed weatherType;

		int? tempMin;

		int? tempMax;

		string comment;

        /// <summary>
        /// The entry every setter compares against; null until SetBackup runs.
        /// </summary>
        WeatherLog backup;

        bool changed;

        /// <summary>
        /// Compared with a newly set project's Id to decide whether the subproject survives the
        /// project change; starts at -1.
        /// </summary>
        int lastProjectId = -1;

        /// <summary>
        /// Starts true, so EditStateChanged stays silent until SuppressTrack is set to false;
        /// Changed is updated either way.
        /// </summary>
        bool suppressTrackEvent = true;
	#endregion

        public bool SuppressTrack
        {
            get { return suppressTrackEvent; }
            set { suppressTrackEvent = value; }
        }

		public ProjectInner Project
		{
			get { return project; }
			set
			{
				SetProperty(ref project, value);

                // Clearing the field directly, not through SubProject, raises no change
                // notification for the subproject.
                if (project == null)
                {
                    subProject = null;
                }
                else
                {
                    if (project.HasSubprojects.HasValue)
                    {
                        // Keeps the subproject only when the project reports subprojects and its
                        // Id equals lastProjectId. When HasSubprojects is unknown, the subproject
                        // is left as it is.
                        if (!project.HasSubprojects.Value || (project.HasSubprojects.Value && !project.Id.Equals(lastProjectId)))
                        {
                            subProject = null;
                        }                        
                    }
                }
                
                var unchanged = Equals();
                Track(ref unchanged);

                // ShowSubProject depends on the project, so its binding is refreshed after every
                // project change.
                OnPropertyChanged("ShowSubProject");
			}
		}

        public string ProjectName
        {
            get
            {
                if(project != null)
                {
                    return project.Name;
                }

                // With no project, the label falls back to the localized Select prompt.
                return ViewModelBase.StringService.Select;
            }
        }

		public SubProject SubProject
		{
			get { return subProject; }
			set
			{
				SetProperty(ref subProject, value);

                var unchanged = Equals();
                Track(ref unchanged);
			}
		}

        public string SubProjectName
        {
            get
            {
                // The Select prompt is the fallback only when RegistrationRules make a subproject
                // mandatory; otherwise the fallback is an empty name.
                var result = RegistrationRules.Instance.MandatorySubProjectSelection ? ViewModelBase.StringService.Select : string.Empty;

                if (subProject != null)
                {
                    return subProject.Name;
                }

                return result;
            }
        }

        public BaseINamed WeatherType
        {
            get
            {
                return weatherType;
            }
            set
            {
                SetProperty(ref weatherType, value);

                var unchanged = Equals();
                Track(ref unchanged);
            }
        }

        public string WeatherTypeName
        {
            get
            {
                if(weatherType!= null)
                {
                    return weatherType.Name;
                }

                return ViewModelBase.StringService.Select;
            }
        }

        /// <summary>
        /// True only when a project is set and its HasSubprojects is known and true.
        /// </summary>
        public bool ShowSubProject
        {
            get
            {
                if (project != null)
                {
                    if (project.HasSubprojects.HasValue)
                    {
                        return project.HasSubprojects.Value;
                    }
                }

                return false;

            }
        }

		public int? TempMin
		{
			get { return tempMin; }
			set
			{
				SetProperty(ref tempMin, value);

                var unchanged = Equals();
                Track(ref unchanged);
			}
		}

		public int? TempMax
		{
			get { return tempMax; }
			set
			{
				SetProperty(ref tempMax, value);

                var unchanged = Equals();
                Track(ref unchanged);
			}
		}

		public string Comment
		{
			get { return comment; }
			set
			{
				SetProperty(ref comment, value);

                var unchanged = Equals();
                Track(ref unchanged);
			}
		}

        public bool Changed
        {
            get { return changed; }
            // Only Track writes Changed, through SetProperty so bindings see the new value.
            private set { SetProperty(ref changed, value); }
        }

        /// <summary>
        /// Changed is always updated. The event fires only when there is a subscriber and
        /// suppression is off, and it receives edited = !unchanged.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            this.Changed = !unchanged;            

            if (EditStateChanged != null && suppressTrackEvent == false)
            {
                bool edited = !unchanged;
                EditStateChanged(ref edited);
            }
        }

        /// <summary>
        /// Builds a detached copy by writing fields directly, so no setter, tracking or event runs.
        /// Project and subproject become new objects carrying Id and Name, plus HasSubprojects for
        /// the project. Temperatures and comment are copied; weatherType, backup, Changed and
        /// subscribers are not.
        /// </summary>
        public object Clone()
        {
            var result = new WeatherLog();

            if (project != null)
            {
                result.project = new ProjectInner();
                result.project.Id = project.Id;
                result.project.Name = project.Name;
                result.project.HasSubprojects = project.HasSubprojects;
            }

            if (subProject != null)
            {
                result.subProject = new SubProject();
                result.subProject.Id = subProject.Id;
                result.SubProject.Name = subProject.Name;
            }
            
            if (tempMax.HasValue)
            {
                result.tempMax = new int?(tempMax.Value);
            }

            if (tempMin.HasValue)
            {
                result.tempMin = new int?(tempMin.Value);
            }

            result.comment = comment;

            return result;
        }

        /// <summary>
        /// Compares with the backup; returns false while no backup is set.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Project, subproject and weather type count as equal when both are null or their Ids
        /// match; their other fields are ignored. Nullable temperatures match when both are null or
        /// both hold equal values. Comments compare by ordinal string equality, so null and empty
        /// differ.
        /// </summary>
        public bool Equals(WeatherLog other)
        {
            if (other == null)
                return false;

            if((project != null && other.project == null) ||
                (project == null && other.project != null) ||
                (project != null && other.project != null && project.Id != other.project.Id))
            {
                return false;
            }

            if ((subProject != null && other.subProject == null) ||
                (subProject == null && other.subProject != null) ||
                (subProject != null && other.subProject != null && subProject.Id != other.subProject.Id))
            {
                return false;
            }

            if ((weatherType != null && other.weatherType == null) ||
                (weatherType == null && other.weatherType != null) ||
                (weatherType != null && other.weatherType != null && weatherType.Id != other.weatherType.Id))
            {
                return false;
            }


            if(tempMax != other.tempMax)
            {
                return false;
            }

            if (tempMin != other.tempMin)
            {
                return false;
            }

            if(comment != other.Comment)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the reference rather than a copy, so later edits to that object also move the
        /// baseline.
        /// </summary>
        public void SetBackup(ref WeatherLog backup)
        {
            this.backup = backup;
        }
    }

    /// <summary>
    /// Pairs a numeric code with localized text. Each ErrorN getter builds a fresh instance and
    /// reads its text from StringService at the moment of access.
    /// </summary>
    public class WeatherLogError
    {
        public int Code { get; private set; }

        public string Error { get; private set; }

        #region Error instances
        public static WeatherLogError Error0
        {
            get
            {
                var result = new WeatherLogError
                {
                    Code = 0,
                    Error = ViewModelBase.StringService.GoodsError0
                };
                return result;
            }
        }

        public static WeatherLogError Error1
        {
            get
            {
                var result = new WeatherLogError
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.WeatherError1
                };
                return result;
            }
        }

        public static WeatherLogError Error2
        {
            get
            {
                var result = new WeatherLogError
                {
                    Code = 2,
                    Error = ViewModelBase.StringService.WeatherError2
                };
                return result;
            }
        }

        public static WeatherLogError Error3
        {
            get
            {
                var result = new WeatherLogError
                {
                    Code = 3,
                    Error = ViewModelBase.StringService.WeatherError3                
                };
                return result;
            }
        }

        public static WeatherLogError Error4
        {
            get
            {
                var result = new WeatherLogError
                {
                    Code = 4,
                    Error = ViewModelBase.StringService.WeatherError4
                };
                return result;
            }
        }

        public static WeatherLogError Error5
        {
            get
            {
                var result = new WeatherLogError
                {
                    Code = 5,
                    Error = ViewModelBase.StringService.WeatherError5
                };
                return result;
            }
        }
        #endregion

        #region all Errors Static
        /// <summary>
        /// Empty until InitErrors fills it; the static constructor only creates the list.
        /// </summary>
        public static List<WeatherLogError> Items { get; set; }

        static WeatherLogError()
        {
            Items = new List<WeatherLogError>();
        }

        /// <summary>
        /// Reflects over public static properties declared here whose names start with "Error",
        /// which takes Error0 to Error5 but not Items, and appends each value. A second call
        /// appends duplicates, and GetProperties returns them in no guaranteed order.
        /// </summary>
        public static void InitErrors()
        {
            var staticProperties = typeof(WeatherLogError).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
            var listOfValues = staticProperties.Where(x => x.Name.StartsWith("Error")).ToArray();

            foreach (var item in listOfValues)
            {
                var errorInstance = (WeatherLogError)item.GetValue(null, null);
                Items.Add(errorInstance);
            }
        }

        #endregion

    }



    class WeatherType
    {
    }

}
