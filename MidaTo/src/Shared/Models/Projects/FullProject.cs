/*
 * Holds the editable state of one project for data binding and JSON, and detects whether it has
 * been edited since a snapshot was taken. Most data setters store the value through SetProperty.
 * They then compare the whole object with the backup given to SetBackup and pass the result to
 * Track. Track updates Changed and raises EditStateChanged with true when the project differs.
 * Clone builds a detached copy that can serve as that snapshot, and Equals decides which fields
 * count as a difference. Id, IsTracking, Changed and the Show and PrivilegedUser flags are stored
 * without running that comparison.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.WorkDescriptions;
using System;

namespace MidaTo.Shared.Models.Projects
{
    /// <summary>
    /// Implements IEquatable through the field-by-field Equals below and ICloneable through a
    /// partial deep copy; the same Equals drives edit tracking, so the set of fields it compares
    /// decides which edits are reported as changes.
    /// </summary>
    public class FullProject : BindableBase, ICloneable, IEquatable<FullProject>
    {
        private string number;
        private string comment;
        private string invoiceCalculationNote;
        private LocationPoint mapPosition;
        private string projectPlace;
        private string ueCode;
        private Customer customer;
        private ObservableList<Department> departments;
        private ObservableList<SubProject> subprojects;
        private string projectManagerName;
        private string projectManagerEmail;
        private string projectManagerPhone;
        private string employerName;
        private string employerEmail;
        private string employerPhone;
        private DateTime? startDate;
        private DateTime? endDate;
        private int? calculatedHourConsumption;
        private double? hourConsumption;
        private double? hourlyRate;
        private double? internalCostPerHour;
        private string linkToDocuments;
        private bool finished;
        private bool inactive;
        private bool absence;
        private int subProjectsAmount;
        private ObservableList<WorkDescription> workDescriptions;
        private ObservableList<UserPermission> users;
        private int id;
        private string name;
        private bool hasSubprojects;
        private bool isAbsence;
        private bool showInRegistrations;
        private bool canEdit;
        private bool isActive;
        private bool isTracking;
        /// <summary>
        /// Mirrors whether the last tracked comparison found a difference; SetBackup resets it
        /// directly to false without going through the Changed setter.
        /// </summary>
        private bool changed;

        private bool suppressTrackEvent;
        /// <summary>
        /// Snapshot that every tracked setter compares against; while it is null, Equals(backup)
        /// returns false at once, so any tracked set marks the project as changed.
        /// </summary>
        private FullProject backup;

        private bool showCustomer;
        private bool showAbsence;
        private bool showDepartment;
        private bool showSubprojects;
        private bool privilegedUser;
        private bool showWorkDedscription;
        private bool showHourConsumption;
        private bool showPermissions;
        private bool showInternalCostPerHour;
        private bool showHourlyRate;
        private bool showCalculatedHourConsumption;
        /// <summary>
        /// Raised from Track after each tracked setter, carrying true when the project differs from
        /// the backup and false when it matches.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;

        /// <summary>
        /// Serialized under the name documentCenterId; as a plain auto-property it neither tracks
        /// nor is compared in Equals or copied by Clone.
        /// </summary>
        [JsonProperty("documentCenterId")]
        public string DCProjectRootNodeId { get; set; }
        [Descriptor(TypeDescriptor.Enter)]
        public string Number
        {
            get => number; set
            {
                // Values longer than 20 characters are dropped silently: the field keeps its old
                // value and no tracking runs, so a 21-character string leaves Number as it was;
                // null is accepted.
                if (value != null && value.Length > 20)
                {
                    return;
                }
                SetProperty(ref number, value);
                // Every tracked setter keeps this order: store first so the comparison sees the
                // new value, then compare with the backup and report the result through Track.
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string Comment
        {
            get => comment; set
            {
                SetProperty(ref comment, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        public string InvoiceCalculationNote
        {
            get => invoiceCalculationNote; set
            {
                SetProperty(ref invoiceCalculationNote, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Equals compares MapPosition by Lat and Lon only, and Clone copies just those two into a
        /// new LocationPoint.
        /// </summary>
        public LocationPoint MapPosition
        {
            get => mapPosition; set
            {
                SetProperty(ref mapPosition, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string ProjectPlace
        {
            get => projectPlace; set
            {
                SetProperty(ref projectPlace, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// JSON name is UE_Code; Equals compares it ignoring case like the other strings.
        /// </summary>
        [JsonProperty("UE_Code")]
        public string UEcode
        {
            get => ueCode; set
            {
                SetProperty(ref ueCode, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Equals checks only Customer.Id, so assigning a different Customer with the same Id
        /// leaves the project unchanged; Clone keeps only Id and Name.
        /// </summary>
        public Customer Customer
        {
            get => customer; set
            {
                SetProperty(ref customer, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Equals reads Count on this list and on the backup's list directly, so both must be
        /// non-null whenever a tracked setter runs; the constructor starts it as an empty list.
        /// </summary>
        public ObservableList<Department> Departments
        {
            get => departments; set
            {
                SetProperty(ref departments, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string ProjectManagerName
        {
            get => projectManagerName; set
            {
                SetProperty(ref projectManagerName, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string ProjectManagerEmail
        {
            get => projectManagerEmail; set
            {
                SetProperty(ref projectManagerEmail, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string ProjectManagerPhone
        {
            get => projectManagerPhone; set
            {
                SetProperty(ref projectManagerPhone, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Falls back from name to email to phone, skipping null or empty values: with no name and
        /// an email set it returns the email, and when name and email are both empty it returns the
        /// phone value, which may itself be null or empty.
        /// </summary>
        public string ProjectManagerDisplayName
        {
            get
            {
                var result = projectManagerName;
                if (string.IsNullOrEmpty(result))
                {
                    result = projectManagerEmail;
                }
                if (string.IsNullOrEmpty(result))
                {
                    result = projectManagerPhone;
                }
                return result;
            }
        }

        public string EmployerName
        {
            get => employerName; set
            {
                SetProperty(ref employerName, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string EmployerEmail
        {
            get => employerEmail; set
            {
                SetProperty(ref employerEmail, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string EmployerPhone
        {
            get => employerPhone; set
            {
                SetProperty(ref employerPhone, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Same fallback order as ProjectManagerDisplayName, applied to the three employer fields.
        /// </summary>
        public string EmployerDisplayName
        {
            get
            {
                var result = employerName;
                if (string.IsNullOrEmpty(result))
                {
                    result = employerEmail;
                }
                if (string.IsNullOrEmpty(result))
                {
                    result = employerPhone;
                }
                return result;
            }
        }

        public DateTime? StartDate
        {
            get => startDate; set
            {
                SetProperty(ref startDate, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public DateTime? EndDate
        {
            get => endDate; set
            {
                SetProperty(ref endDate, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Compared in Equals with nullable semantics, so going from null to 0 counts as a change.
        /// </summary>
        public int? CalculatedHourConsumption
        {
            get => calculatedHourConsumption; set
            {
                SetProperty(ref calculatedHourConsumption, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Not compared in Equals, so changing only this value reports the project as unchanged
        /// unless another compared field already differs.
        /// </summary>
        public double? HourConsumption
        {
            get => hourConsumption; set
            {
                SetProperty(ref hourConsumption, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Display flag: stored without tracking and not copied by Clone.
        /// </summary>
        public bool ShowHourConsumption
        {
            get => showHourConsumption; set => SetProperty(ref showHourConsumption, value);
        }
        
        public double? HourlyRate
        {
            get => hourlyRate; set
            {
                SetProperty(ref hourlyRate, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Compared in Equals together with HourlyRate; both are nullable doubles, so null and 0
        /// differ.
        /// </summary>
        public double? InternalCostPerHour
        {
            get => internalCostPerHour; set
            {
                SetProperty(ref internalCostPerHour, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public string LinkToDocuments
        {
            get => linkToDocuments; set
            {
                SetProperty(ref linkToDocuments, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }


        /// <summary>
        /// Finished and Inactive are both compared in Equals.
        /// </summary>
        public bool Finished
        {
            get => finished; set
            {
                SetProperty(ref finished, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        public bool Inactive
        {
            get => inactive; set
            {
                SetProperty(ref inactive, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Not compared in Equals, which checks IsAbsence instead, so a change here alone does not
        /// make the project differ from its backup.
        /// </summary>
        [Obsolete("duplicate property")]
        public bool Absence
        {
            get => absence; set
            {
                SetProperty(ref absence, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Not compared in Equals; Clone copies the number as is.
        /// </summary>
        public int SubProjectsAmount
        {
            get => subProjectsAmount; set
            {
                SetProperty(ref subProjectsAmount, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }


        /// <summary>
        /// Equals matches work descriptions by Id only and needs the list non-null on both sides;
        /// Clone keeps Name and Id of each entry.
        /// </summary>
        public ObservableList<WorkDescription> WorkDescriptions
        {
            get => workDescriptions; set
            {
                SetProperty(ref workDescriptions, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }

        /// <summary>
        /// Serialized as Permissions, and the same string is passed to SetProperty. Equals matches
        /// users only by AlternativeId and needs a non-null list on both sides.
        /// </summary>
        [JsonProperty("Permissions")]
        public ObservableList<UserPermission> Users
        {
            get => users; set
            {
                SetProperty(ref users, value, "Permissions");
                var state = Equals(backup);
                Track(ref state);
            }
        }


        /// <summary>
        /// Not tracked on set, yet Equals compares it first, so the next tracked setter reports a
        /// difference if Id no longer matches the backup.
        /// </summary>
        public int Id { get => id; set => SetProperty(ref id, value); }

        [Descriptor(TypeDescriptor.Enter)]
        public string Name
        {
            get => name; set
            {
                SetProperty(ref name, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Tracked on set but not compared in Equals, so a change here alone reports the project as
        /// unchanged.
        /// </summary>
        public bool HasSubprojects { get => hasSubprojects; set 
            {
                SetProperty(ref hasSubprojects, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Compared in Equals, unlike the obsolete Absence.
        /// </summary>
        public bool IsAbsence { get => isAbsence; set {
                SetProperty(ref isAbsence, value);
                var state = Equals(backup);
                Track(ref state);
            } 
        }
        /// <summary>
        /// Tracked on set but not compared in Equals.
        /// </summary>
        public bool ShowInRegistrations { get => showInRegistrations; set
            {
                SetProperty(ref showInRegistrations, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Tracked on set but not compared in Equals, so toggling it alone never marks the project
        /// as changed.
        /// </summary>
        public bool CanEdit { get => canEdit; set {
                SetProperty(ref canEdit, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Tracked on set but not compared in Equals.
        /// </summary>
        public bool IsActive { get => isActive; set {
                SetProperty(ref isActive, value);
                var state = Equals(backup);
                Track(ref state);
            }
        }
        /// <summary>
        /// Assigned straight to the field without SetProperty and excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsTracking { get => isTracking; set => isTracking = value; }
        /// <summary>
        /// Written by Track after each tracked set and excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public bool Changed { get => changed; set => SetProperty(ref changed, value); }
        [JsonIgnore]
        public bool ShowCustomer { get => showCustomer; set => SetProperty(ref showCustomer, value); }
        [JsonIgnore]
        public bool ShowDepartment { get => showDepartment; set => SetProperty(ref showDepartment, value); }
        [JsonIgnore]
        public bool ShowAbsence { get => showAbsence; set => SetProperty(ref showAbsence, value); }
        /// <summary>
        /// Excluded from JSON, not compared in Equals and not copied by Clone; the constructor
        /// creates its empty list through the field, so no tracking runs for it there.
        /// </summary>
        [JsonIgnore]
        public ObservableList<SubProject> Subprojects { get => subprojects; set {
                SetProperty(ref subprojects, value);
                var state = Equals(backup);
                Track(ref state);
            } 
        }
        [JsonIgnore]
        public bool ShowSubprojects { get => showSubprojects; set => SetProperty(ref showSubprojects, value); }
        [JsonIgnore]
        public bool PrivilegedUser { get => privilegedUser; set => SetProperty(ref privilegedUser, value); }
        [JsonIgnore]
        public bool ShowWorkDedscription { get => showWorkDedscription; set => SetProperty(ref showWorkDedscription, value); }
        /// <summary>
        /// These flags have internal setters, so only code in the same assembly can change them,
        /// and none of them are serialized or tracked.
        /// </summary>
        [JsonIgnore]
        public bool ShowPermissions { get => showPermissions; internal set => SetProperty(ref showPermissions, value); }
        [JsonIgnore]
        public bool ShowInternalCostPerHour { get => showInternalCostPerHour; internal set => SetProperty(ref showInternalCostPerHour, value); }
        [JsonIgnore]
        public bool ShowHourlyRate { get => showHourlyRate; internal set => SetProperty(ref showHourlyRate, value); }
        [JsonIgnore]
        public bool ShowCalculatedHourConsumption { get => showCalculatedHourConsumption; internal set => SetProperty(ref showCalculatedHourConsumption, value); }

        /// <summary>
        /// Builds the copy through the public setters, so its tracking runs with a null backup and
        /// leaves its Changed true until SetBackup is called on it. Nested objects keep only listed
        /// members: Customer keeps Id and Name, departments and work descriptions keep Name and Id,
        /// users keep Name, AlternativeId, UserName and CompanyName. Subprojects,
        /// DCProjectRootNodeId, the Show and PrivilegedUser flags, the backup and event handlers
        /// are not copied.
        /// </summary>
        public object Clone()
        {
            var result = new FullProject()
            {
                Number = number,
                Comment = comment,
                InvoiceCalculationNote = invoiceCalculationNote,
                MapPosition = mapPosition != null ? new LocationPoint() { Lat = mapPosition.Lat, Lon = mapPosition.Lon } : null,
                ProjectPlace = ProjectPlace,
                UEcode = ueCode,
                Customer = customer != null ? new Customer() { Id = customer.Id, Name = customer.Name } : null,
                ProjectManagerName = projectManagerName,
                ProjectManagerEmail = projectManagerEmail,
                ProjectManagerPhone = projectManagerPhone,
                EmployerName = employerName,
                EmployerEmail = employerEmail,
                EmployerPhone = employerPhone,
                StartDate = startDate,
                EndDate = endDate,
                CalculatedHourConsumption = calculatedHourConsumption,
                HourConsumption = hourConsumption,
                HourlyRate = hourlyRate,
                InternalCostPerHour = internalCostPerHour,
                LinkToDocuments = linkToDocuments,
                Finished = finished,
                Inactive = inactive,
                Absence = absence,
                SubProjectsAmount = subProjectsAmount,
                Id = id,
                Name = name,
                HasSubprojects = hasSubprojects,
                IsAbsence = isAbsence,
                ShowInRegistrations = showInRegistrations,
                CanEdit = canEdit,
                IsActive = isActive
            };

            // Lists go straight into the clone's fields, bypassing tracking; a null or empty
            // source list leaves the empty list that the clone's constructor created, so the
            // clone's three lists are never null.
            if (departments != null && departments.Count > 0)
            {
                result.departments = new ObservableList<Department>();
                for (int i = 0; i < departments.Count; i++)
                {
                    result.departments.Add(new Department() { Name = departments[i].Name, Id = departments[i].Id });
                }
            }

            if (users != null && users.Count > 0)
            {
                result.users = new ObservableList<UserPermission>();
                for (int i = 0; i < users.Count; i++)
                {
                    result.users.Add(new UserPermission()
                    {
                        Name = users[i].Name,
                        AlternativeId = users[i].AlternativeId,
                        UserName = users[i].UserName,
                        CompanyName = users[i].CompanyName
                    });
                }
            }

            if (workDescriptions != null && workDescriptions.Count > 0)
            {
                result.workDescriptions = new ObservableList<WorkDescription>();
                for (int i = 0; i < workDescriptions.Count; i++)
                {
                    result.workDescriptions.Add(new WorkDescription() { Name = workDescriptions[i].Name, Id = workDescriptions[i].Id });
                }
            }
            return result;
        }

        /// <summary>
        /// Compares against the current backup; returns false while no backup has been set.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Returns false at the first differing field. Strings compare ordinal ignoring case, and
        /// null differs from every non-null value, so "ABC" equals "abc" but null does not equal
        /// "". HourConsumption, SubProjectsAmount, Absence, HasSubprojects, ShowInRegistrations,
        /// CanEdit, IsActive, Subprojects, DCProjectRootNodeId and the display flags are never
        /// checked.
        /// </summary>
        public bool Equals(FullProject other)
        {
            if (other == null)
            {
                return false;
            }
            if (!id.Equals(other.id))
            {
                return false;
            }
            if (number != null && other.number == null)
            {
                return false;
            }
            if (number == null && other.number != null)
            {
                return false;
            }
            if (number != null && other.number != null && string.Compare(number, other.number, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (name != null && other.name == null)
            {
                return false;
            }
            if (name == null && other.name != null)
            {
                return false;
            }
            if (name != null && other.name != null && string.Compare(name, other.name, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (comment != null && other.comment == null)
            {
                return false;
            }
            if (comment == null && other.comment != null)
            {
                return false;
            }
            if (comment != null && other.comment != null && string.Compare(comment, other.comment, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (invoiceCalculationNote != null && other.invoiceCalculationNote == null)
            {
                return false;
            }
            if (invoiceCalculationNote == null && other.invoiceCalculationNote != null)
            {
                return false;
            }
            if (invoiceCalculationNote != null && other.invoiceCalculationNote != null && string.Compare(invoiceCalculationNote, other.invoiceCalculationNote, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (mapPosition != null && other.mapPosition == null)
            {
                return false;
            }
            if (mapPosition == null && other.mapPosition != null)
            {
                return false;
            }
            if (mapPosition != null && other.mapPosition != null)
            {
                if (!mapPosition.Lat.Equals(other.mapPosition.Lat) || !mapPosition.Lon.Equals(other.mapPosition.Lon))
                {
                    return false;
                }
            }
            if (projectPlace != null && other.projectPlace == null)
            {
                return false;
            }
            if (projectPlace == null && other.projectPlace != null)
            {
                return false;
            }
            if (projectPlace != null && other.projectPlace != null && string.Compare(projectPlace, other.projectPlace, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (ueCode != null && other.ueCode == null)
            {
                return false;
            }
            if (ueCode == null && other.ueCode != null)
            {
                return false;
            }
            if (ueCode != null && other.ueCode != null && string.Compare(ueCode, other.ueCode, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (customer != null && other.customer == null)
            {
                return false;
            }
            if (customer == null && other.customer != null)
            {
                return false;
            }
            if (customer != null && other.customer != null)
            {
                if (!customer.Id.Equals(other.customer.Id))
                {
                    return false;
                }
            }
            // Departments compare as collections of Ids regardless of order: both lists are sorted
            // by Id in place, reordering this object's and other's lists, then matched position by
            // position, so [3, 1] equals [1, 3] while [1, 1] does not equal [1, 2]. A count
            // mismatch returns false at once.
            if (departments.Count.Equals(other.departments.Count))
            {
                departments.Sort((x, y) => x.Id.CompareTo(y.Id));
                other.departments.Sort((x, y) => x.Id.CompareTo(y.Id));
                for (int i = 0; i < departments.Count; i++)
                {
                    if (!departments[i].Id.Equals(other.departments[i].Id))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            if (projectManagerName != null && other.projectManagerName == null)
            {
                return false;
            }
            if (projectManagerName == null && other.projectManagerName != null)
            {
                return false;
            }
            if (projectManagerName != null && other.projectManagerName != null && string.Compare(projectManagerName, other.projectManagerName, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (projectManagerEmail != null && other.projectManagerEmail == null)
            {
                return false;
            }
            if (projectManagerEmail == null && other.projectManagerEmail != null)
            {
                return false;
            }
            if (projectManagerEmail != null && other.projectManagerEmail != null && string.Compare(projectManagerEmail, other.projectManagerEmail, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (projectManagerPhone != null && other.projectManagerPhone == null)
            {
                return false;
            }
            if (projectManagerPhone == null && other.projectManagerPhone != null)
            {
                return false;
            }
            if (projectManagerPhone != null && other.projectManagerPhone != null && string.Compare(projectManagerPhone, other.projectManagerPhone, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (employerName != null && other.employerName == null)
            {
                return false;
            }
            if (employerName == null && other.employerName != null)
            {
                return false;
            }
            if (employerName != null && other.employerName != null && string.Compare(employerName, other.employerName, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (employerEmail != null && other.employerEmail == null)
            {
                return false;
            }
            if (employerEmail == null && other.employerEmail != null)
            {
                return false;
            }
            if (employerEmail != null && other.employerEmail != null && string.Compare(employerEmail, other.employerEmail, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (employerPhone != null && other.employerPhone == null)
            {
                return false;
            }
            if (employerPhone == null && other.employerPhone != null)
            {
                return false;
            }
            if (employerPhone != null && other.employerPhone != null && string.Compare(employerPhone, other.employerPhone, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            // Nullable comparison: two nulls are equal and null differs from any value.
            if (!startDate.Equals(other.StartDate))
            {
                return false;
            }
            if (!endDate.Equals(other.endDate))
            {
                return false;
            }
            // Only the calculated hours are compared; HourConsumption is left out.
            if (!calculatedHourConsumption.Equals(other.calculatedHourConsumption))
            {
                return false;
            }
            if (!hourlyRate.Equals(other.hourlyRate))
            {
                return false;
            }
            if (!internalCostPerHour.Equals(other.internalCostPerHour))
            {
                return false;
            }

            // Users get the same in-place sort, here by AlternativeId, and are matched by it
            // alone, so changing a user's Name, UserName or CompanyName is not detected.
            if (users.Count.Equals(other.users.Count))
            {
                users.Sort((x, y) => x.AlternativeId.CompareTo(y.AlternativeId));
                other.users.Sort((x, y) => x.AlternativeId.CompareTo(y.AlternativeId));
                for (int i = 0; i < users.Count; i++)
                {
                    if (!users[i].AlternativeId.Equals(other.users[i].AlternativeId))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            // Work descriptions follow the department rule: sorted by Id in place and matched by
            // Id only.
            if (workDescriptions.Count.Equals(other.workDescriptions.Count))
            {
                workDescriptions.Sort((x, y) => x.Id.CompareTo(y.Id));
                other.workDescriptions.Sort((x, y) => x.Id.CompareTo(y.Id));
                for (int i = 0; i < workDescriptions.Count; i++)
                {
                    if (!workDescriptions[i].Id.Equals(other.workDescriptions[i].Id))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            if (!isAbsence.Equals(other.isAbsence))
            {
                return false;
            }
            // Document links compare ignoring case like the other strings, so a change in letter
            // case alone is not detected.
            if (linkToDocuments != null && other.linkToDocuments == null)
            {
                return false;
            }
            if (linkToDocuments == null && other.linkToDocuments != null)
            {
                return false;
            }
            if (linkToDocuments != null && other.linkToDocuments != null && string.Compare(linkToDocuments, other.linkToDocuments, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if (!finished.Equals(other.Finished))
            {
                return false;
            }
            if (!inactive.Equals(other.Inactive))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the three serialized lists through their setters, which run tracking with no
        /// backup and so leave Changed true; no handler can be subscribed yet, so the event reaches
        /// nobody. Subprojects is set through the field and skips tracking.
        /// </summary>
        public FullProject()
        {
            if (Departments == null)
            {
                Departments = new ObservableList<Department>();
            }
            if (Users == null)
            {
                Users = new ObservableList<UserPermission>();
            }
            if (WorkDescriptions == null)
            {
                WorkDescriptions = new ObservableList<WorkDescription>();
            }
            if (subprojects == null)
            {
                subprojects = new ObservableList<SubProject>();
            }
        }

        /// <summary>
        /// Stores the reference, not a copy, so later edits to that object shift what this project
        /// is compared with; a Clone gives a snapshot that later edits do not reach. Resets changed
        /// through the field, without SetProperty and without raising EditStateChanged, and nothing
        /// is written back through the ref parameter.
        /// </summary>
        public void SetBackup(ref FullProject backup)
        {
            this.backup = backup;
            changed = false;
        }
        /// <summary>
        /// Takes the comparison result, where true means equal to the backup, and inverts it:
        /// Changed becomes true on a difference, and handlers get the inverted value through a
        /// separate local, so a handler altering its ref argument does not affect Changed. Copying
        /// the delegate to a local before the null check keeps a concurrent unsubscribe from
        /// causing a null invocation.
        /// </summary>
        public void Track(ref bool unchanged)
        {
            Changed = !unchanged;
            var handler = EditStateChanged;
            if (handler != null)
            {
                var state = !unchanged;
                handler(ref state);
            }
        }

        /// <summary>
        /// Detaches every subscriber at once; Track keeps updating Changed but raises nothing until
        /// new handlers are added.
        /// </summary>
        public void ClearEvents()
        {
            if (EditStateChanged != null)
            {
                EditStateChanged = null;
            }
        }
    }
}
