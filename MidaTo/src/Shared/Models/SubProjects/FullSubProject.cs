/*
 * Models an editable subproject for a form and tracks whether the user's edits differ from a
 * stored backup. Each editable setter stores its value, compares the whole object with the backup
 * through Equals, and passes the result to Track. Track sets Changed and raises EditStateChanged
 * with the edited flag. Until SetBackup supplies a baseline, Equals(null) is false, so every edit
 * reports a change. SubProjectValidationError offers nine numbered errors with localized texts,
 * which InitErrors gathers into Items by reflection.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;

using MidaTo.Shared;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.SubProjects
{
    public class FullSubProject : BindableBase, ICloneable, IEquatable<FullSubProject>
    {
        private int id;
        private string name;
        private string invoiceCalculationNote;
        private string number;
        private string linkToDocuments;
        private string comment;

        private LocationPoint mapPosition;
        
        private string ueCode;

        private double hours;

        private FullProject project;

        /// <summary>
        /// Raised by Track with the edited flag passed by reference. ClearEvents removes all
        /// handlers at once.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;

        #region Save states flags

        private bool isTracking;

        private bool changed;

        /// <summary>
        /// The baseline that every tracked setter compares against. It is set only through
        /// SetBackup, and while it is null every comparison reports a change.
        /// </summary>
        private FullSubProject backup;

        private bool privilegedUser;

        private bool showHours;

        #endregion

        #region Create Resource Group Fields section

        /// <summary>
        /// Assigning a different project object with the same Id as the backup's still counts as
        /// unchanged, because Equals compares projects by Id only.
        /// </summary>
        [Descriptor(TypeDescriptor.Select)]
        public FullProject Project
        {
            get =>
                project;
            set
            {
                SetProperty(ref project, value, nameof(Project));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        /// <summary>
        /// Values longer than 50 characters are dropped silently: the old value stays and no
        /// notification or tracking happens. Null is accepted.
        /// </summary>
        [Descriptor(TypeDescriptor.Enter)]
        public string Number
        {
            get => number;
            set
            {
                if (value != null && value.Length > 50)
                {
                    return;
                }

                SetProperty(ref number, value, nameof(Number));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        public string Comment
        {
            get => comment;
            set
            {
                SetProperty(ref comment, value, nameof(Comment));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        public LocationPoint MapPosition
        {
            get => mapPosition;
            set
            {
                SetProperty(ref mapPosition, value, nameof(MapPosition));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        [Descriptor(TypeDescriptor.Enter)]
        public string Name
        {
            get => name;
            set
            {
                SetProperty(ref name, value, nameof(Name));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        public string InvoiceCalculationNote
        {
            get => invoiceCalculationNote;
            set
            {
                SetProperty(ref invoiceCalculationNote, value, nameof(InvoiceCalculationNote));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        /// <summary>
        /// Id does not call Track, unlike the other form fields, although Equals does compare it.
        /// </summary>
        public int Id
        {
            get => id;
            set =>
                SetProperty(ref id, value, nameof(Id));
        }

        public string LinkToDocuments
        {
            get => linkToDocuments;
            set
            {
                SetProperty(ref linkToDocuments, value, nameof(LinkToDocuments));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        /// <summary>
        /// Equals does not compare UEcode, so editing only this field leaves Changed false when
        /// everything else matches the backup.
        /// </summary>
        [JsonProperty("UE_Code")]
        public string UEcode
        {
            get => ueCode;
            set
            {
                SetProperty(ref ueCode, value, nameof(UEcode));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }

        /// <summary>
        /// Hours is also left out of Equals, so a change to Hours alone reports unchanged whenever
        /// the other fields match the backup.
        /// </summary>
        public double Hours
        {
            get => hours;
            set
            {
                SetProperty(ref hours, value, nameof(Hours));

                bool unchanged = Equals(backup);
                this.Track(ref unchanged);
            }
        }
        #endregion

        #region Not shared fields
        /// <summary>
        /// Set by Track and reset by SetBackup. SetBackup writes the field directly, so no
        /// notification is raised when it returns to false.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get => changed;
            set =>
                SetProperty(ref changed, value, nameof(Changed));
        }

        [JsonIgnore]
        public bool IsTracking
        {
            get => isTracking;
            set =>
                isTracking = value;
        }

        [JsonIgnore]
        public bool PrivilegedUser
        {
            get => privilegedUser;
            set =>
                SetProperty(ref privilegedUser, value, nameof(PrivilegedUser));
        }

        [JsonIgnore]
        public bool ShowHours
        {
            get => showHours;
            set =>
                SetProperty(ref showHours, value, nameof(ShowHours));
        }

        #endregion
        public FullSubProject()
        {
        }

        /// <summary>
        /// Stores the reference itself, not a copy, so later edits to the passed object move the
        /// baseline too.
        /// </summary>
        public void SetBackup(ref FullSubProject backup)
        {
            this.backup = backup;
            this.changed = false;
        }

        /// <summary>
        /// Changed goes through SetProperty, but the event fires on every call, even when the
        /// edited state has not changed since the last call.
        /// </summary>
        public void Track(ref bool unchanged)
        {
            Changed = !unchanged;
            bool edited = !unchanged;
            this.EditStateChanged?.Invoke(ref edited);
        }

        /// <summary>
        /// The initializer runs the tracked setters on an object with no backup, so the clone
        /// starts with Changed true until SetBackup is called on it. MapPosition is copied into a
        /// new LocationPoint and Project is copied through FullProject.Clone. UEcode, Hours,
        /// PrivilegedUser and ShowHours are not copied.
        /// </summary>
        public object Clone()
        {
            FullSubProject cloned = new FullSubProject()
            {
                Number = number,
                Comment = comment,
                MapPosition = mapPosition != null ? new LocationPoint() { Lat = mapPosition.Lat, Lon = mapPosition.Lon } : null,
                LinkToDocuments = this.linkToDocuments,
                Id = this.id,
                Name = this.name,
                InvoiceCalculationNote = this.InvoiceCalculationNote,
                Project = project == null ? null : project.Clone() as FullProject,
            };

            return cloned;
        }

        /// <summary>
        /// Strings are compared with ordinal case-insensitive rules, so "A-1" equals "a-1", and
        /// null matches only null. MapPosition compares Lat and Lon exactly, and project compares
        /// by Id only. The chain stops at the first difference it finds.
        /// </summary>
        public bool Equals(FullSubProject other)
        {
            if (other == null)
            {
                return false;
            }

            if (!id.Equals(other.id))
            {
                return false;
            }
            else if (number != null && other.number == null)
            {
                return false;
            }
            else if (number == null && other.number != null)
            {
                return false;
            }
            else if (number != null && other.number != null && string.Compare(number, other.number, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            else if (name != null && other.name == null)
            {
                return false;
            }
            else if (name == null && other.name != null)
            {
                return false;
            }
            else if (name != null && other.name != null && string.Compare(name, other.name, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            else if (comment != null && other.comment == null)
            {
                return false;
            }
            else if (comment == null && other.comment != null)
            {
                return false;
            }
            else if (comment != null && other.comment != null && string.Compare(comment, other.comment, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            else if (invoiceCalculationNote != null && other.invoiceCalculationNote == null)
            {
                return false;
            }
            else if (invoiceCalculationNote == null && other.invoiceCalculationNote != null)
            {
                return false;
            }
            else if (invoiceCalculationNote != null && other.invoiceCalculationNote != null && string.Compare(invoiceCalculationNote, other.invoiceCalculationNote, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            else if (mapPosition != null && other.mapPosition == null)
            {
                return false;
            }
            else if (mapPosition == null && other.mapPosition != null)
            {
                return false;
            }
            else if (mapPosition != null && other.mapPosition != null)
            {
                if (!mapPosition.Lat.Equals(other.mapPosition.Lat) || !mapPosition.Lon.Equals(other.mapPosition.Lon))
                {
                    return false;
                }
            }

            // Reached only when every earlier field matched, including equal positions. This
            // separate chain then checks linkToDocuments and finally the project Id.
            if (linkToDocuments != null && other.linkToDocuments == null)
            {
                return false;
            }
            else if (linkToDocuments == null && other.linkToDocuments != null)
            {
                return false;
            }
            else if (linkToDocuments != null && other.linkToDocuments != null && string.Compare(linkToDocuments, other.linkToDocuments, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            else if (project != null && other.project == null)
            {
                return false;
            }
            else if (project == null && other.project != null)
            {
                return false;
            }
            else if (project != null && other.project != null && project.Id != other.project.Id)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Drops every subscriber in one step, so this object no longer holds references to them.
        /// </summary>
        public void ClearEvents()
        {
            if (EditStateChanged != null)
            {
                this.EditStateChanged = null;
            }
        }
    }

    /// <summary>
    /// Each ErrorN property builds a new instance on every read, taking its text from the string
    /// service at that moment.
    /// </summary>
    public class SubProjectValidationError
    {
        public int Code { get; set; }

        public string Error { get; set; }

        public static SubProjectValidationError Error1 => new SubProjectValidationError() { Code = 1, Error = ViewModelBase.StringService.SubProjectError1 };
        public static SubProjectValidationError Error2 => new SubProjectValidationError() { Code = 2, Error = ViewModelBase.StringService.SubProjectError2 };
        public static SubProjectValidationError Error3 => new SubProjectValidationError() { Code = 3, Error = ViewModelBase.StringService.SubProjectError3 };
        public static SubProjectValidationError Error4 => new SubProjectValidationError() { Code = 4, Error = ViewModelBase.StringService.SubProjectError4 };
        public static SubProjectValidationError Error5 => new SubProjectValidationError() { Code = 5, Error = ViewModelBase.StringService.SubProjectError5 };
        public static SubProjectValidationError Error6 => new SubProjectValidationError() { Code = 6, Error = ViewModelBase.StringService.SubProjectError6 };
        public static SubProjectValidationError Error7 => new SubProjectValidationError() { Code = 7, Error = ViewModelBase.StringService.SubProjectError7 };
        public static SubProjectValidationError Error8 => new SubProjectValidationError() { Code = 8, Error = ViewModelBase.StringService.SubProjectError8 };
        public static SubProjectValidationError Error9 => new SubProjectValidationError() { Code = 9, Error = ViewModelBase.StringService.SubProjectError9 };

        public static List<SubProjectValidationError> Items { get; set; } = new List<SubProjectValidationError>();

        /// <summary>
        /// Reads the public static properties declared on this class whose names start with
        /// "Error", which picks up Error1 to Error9 but skips Items. Items is never cleared, so a
        /// second call adds all nine entries again. Reflection does not guarantee any property
        /// order, so Items may not be sorted by Code.
        /// </summary>
        public static void InitErrors()
        {
            foreach (var errorInfo in typeof(SubProjectValidationError).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly).Where(x => x.Name.StartsWith("Error")).ToArray())
            {
                SubProjectValidationError error = (SubProjectValidationError)errorInfo.GetValue(null);
                Items.Add(error);
            }
        }
    }
}
