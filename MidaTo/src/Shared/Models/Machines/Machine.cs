/*
 * Defines a bindable machine entity used for listing and selection. It carries identity, category,
 * capacity and visibility flags, and it takes label strings from the shared string service. It
 * also has a small change tracker: setting Tracking to true or Unsaved to false calls Backup,
 * which snapshots name, id and driving time, and each read of Unsaved runs Check against that
 * snapshot. Ordering is by Id. Equality needs both the same Id and the same driving time. A
 * machine can be built from a DTO or copied with Clone.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Machines
{
    public class Machine : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, ITemporary, ICloneable
    {
        #region Properties

        /// <summary>
        /// The orig* fields are the snapshot taken by Backup, and Check compares the live values
        /// against them.
        /// </summary>
        private int id, origId;
        private string name, origName;
        private TimeSpan drivingTime, origDrivingTime;
        private string categoryName, localName;
        private int localIndex;
        private bool tracking;
        /// <summary>
        /// unsaved is an explicit flag set through Unsaved. changed is recomputed by Check every
        /// time Unsaved is read.
        /// </summary>
        private bool unsaved;
        private bool changed;
        private bool isTrailer;
        private MachineCategory category;
        private List<UserPermission> responsibleUsers;
        private double maxTon, maxM3;
        private bool isUnusable;
        private bool isFavorite;
        private bool hideInTransportation;
        private string alternativeId;
        private bool logicAttributeIsSelected;

        private bool showInWorkRegistration;


        #endregion

        #region Constructors

        public Machine()
        {
            // Starts with an empty list so that Clone can Add to the new machine's
            // ResponsibleUsers.
            responsibleUsers = new List<UserPermission>();
        }

        #endregion

        #region Public properties

        public int Id
        {
            get { return id; }
            set { SetProperty (ref id, value); }
        }

        public bool IsTrailer
        {
            get { return isTrailer; }
            set { 
				SetProperty (ref isTrailer, value);
			}
        }

        [JsonProperty("Category")]
        public MachineCategory Category
        {
            get { return category; }
            // Keeps CategoryId and CategoryName in step with the assigned object. Null resets the
            // id to 0 and the name to null. Setting CategoryId directly does not update this
            // property.
            set
            {
                category = value;
                if (category != null)
                {
                    this.CategoryId = category.Id;
                    this.CategoryName = category.Name;
                }
                else
                {
                    this.CategoryId = 0;
                    this.CategoryName = null;
                }
            }
        }

        /// <summary>
        /// A plain value that can differ from Category.Id when it is set directly, as the DTO
        /// constructor and Clone both do.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// The name used by the project owner (non temporary entity)
        /// or the current user (temporary entity)
        /// </summary>
        [JsonIgnore]
        public string LocalName
        {
            get { return localName; }
            internal set { SetProperty (ref localName, value); }
        }

        /// <summary>
        /// The local index used by a temporary entity
        /// when creating a project in offline-mode
        /// </summary>
        [JsonIgnore]
        public int LocalIndex
        {
            get { return localIndex; }
            set { localIndex = value; }
        }  

        [JsonIgnore]
        public string CategoryName
        {
            get { return this.categoryName; }
            set { SetProperty(ref categoryName, value); }
        }

        /// <summary>
        /// Returns a UI label from the string service, not machine data, and is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public string MachineCategory
        {
            get { return ViewModelBase.StringService.MachineCategory; }
        }

        [JsonIgnore]
        public string MachineDriven
        {
            get { return ViewModelBase.StringService.MachineDriven; }
        }

        [JsonIgnore]
        public string SelectText
        {
            get { return ViewModelBase.StringService.Select; }
        }

        [JsonProperty("ResponsibleUsers")]
        public List<UserPermission> ResponsibleUsers
        {
            get { return responsibleUsers; }
            set { responsibleUsers = value; }
        }

        public string InternalNumber { get; set; }

        public string Hours
        {
            get
            {
                return ViewModelBase.StringService.Hours;
            }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty (ref name, value); }
        }

        public string AlternativeId
        {
            get { return alternativeId; }
            set { SetProperty(ref alternativeId, value); }
        }

        public bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected; }
            set { SetProperty(ref logicAttributeIsSelected, value); }
        }

        public TimeSpan DrivingTime
        {
            get { return drivingTime; }
            set
            {
                // DisplayDrivingTime is derived from drivingTime, so its change must be announced
                // here explicitly.
                SetProperty (ref drivingTime, value);
                OnPropertyChanged ("DisplayDrivingTime");
            }
        }

        [JsonIgnore]
        public string DisplayDrivingTime
        {
            get
            {
                return TimeHelper.DisplayTimeRegistrationFormat(drivingTime);
            }
        }
        /// <summary>
        /// MaxTon and MaxM3 raise no change notification.
        /// </summary>
        public double MaxTon
        {
            get { return maxTon; }
            set { maxTon = value; }
        }

        public double MaxM3
        {
            get { return maxM3; }
            set { maxM3 = value; }
        }

        [JsonProperty("ShowInWorkRegistration")]
        public bool ShowInWorkRegistration
        {
            get { return showInWorkRegistration; }
            set { SetProperty(ref showInWorkRegistration, value); }
        }

        public bool HideInTransportation
        {
            get { return hideInTransportation; }
            set { SetProperty(ref hideInTransportation, value, "HideInTransportation", true); }
        }

        public bool IsUnusable
        {
            get { return isUnusable; }
            set { SetProperty (ref isUnusable, value); }
        }

        public bool IsFavorite
        {
            get { return isFavorite; }
            set { SetProperty (ref isFavorite, value); }
        }

        public bool Unsaved
        {
            // Example: with Tracking set to true while the name is "Loader", renaming to "loader"
            // leaves Unsaved false because names are compared ignoring case, while renaming to
            // "Digger" makes it true.
            get
            {
                Check ();
                return unsaved || changed;
            }
            set
            {
                // Setting true marks the machine as unsaved and clears changed. Setting false
                // makes the current values the new baseline by taking a fresh snapshot.
                unsaved = value;
                if (unsaved)
                {
                    changed = false;
                }
                else
                {
                    Backup ();
                }
            }
        }

        /// <summary>
        /// Only name, id and driving time count as changes, and the name is compared ordinally
        /// ignoring case. Other properties never affect Unsaved.
        /// </summary>
        private void Check()
        {
            changed = !string.Equals (this.name, this.origName, StringComparison.OrdinalIgnoreCase) ||
                !(this.id.Equals (this.origId)) ||
                !(this.drivingTime.Equals (this.origDrivingTime));
        }

        public bool Tracking
        {
            get { return tracking; }
            set
            {
                // Turning tracking on takes the snapshot. Turning it off leaves the last snapshot
                // in place.
                tracking = value;
                if (tracking)
                {
                    Backup ();
                }
            }
        }

        public bool IsTemporary
        {
            get; set;
        }

        public long LongId { get; set; }

        /// <summary>
        /// This constructor does not chain to the parameterless one. DrivingTime and the Category
        /// object are not set, so Category stays null while CategoryId holds the DTO value.
        /// </summary>
        public Machine(MachineDTO dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            InternalNumber = dto.InternalNumber;
            CategoryId = dto.CategoryId;
            ShowInWorkRegistration = dto.ShowInWorkRegistration;
            IsTrailer = dto.IsTrailer;
            IsFavorite = dto.IsFavorite;
            MaxTon = dto.MaxTon;
            MaxM3 = dto.MaxM3;
            HideInTransportation = dto.HideInTransportation;

            // The DTO carries the responsible users as a JSON string, and this is the only
            // assignment of the list in this constructor.
            this.ResponsibleUsers = JsonConvert.DeserializeObject<List<UserPermission>>(dto.ResponsibleUsers);
        }

        private void Backup()
        {
            this.origDrivingTime = drivingTime;
            this.origId = id;
            this.origName = name;
        }

        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {
            // Returns true only when the Ids match and the driving times are equal. other is read
            // as a Machine to get its driving time.
            if (id != other.Id)
            {
                return false;
            }
            if (!drivingTime.Equals ((other as Machine).drivingTime))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a sting that represents the current object
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public object Clone()
        {
            // Produces a separate machine. Category is copied down to Id and Name, and each
            // responsible user is cloned. IsUnusable, AlternativeId, IsTemporary, LongId and the
            // tracking snapshot are not copied, so the clone has their defaults.
            Machine machine = new Machine ();
            machine.Id = this.Id;
            machine.Name = this.Name;
            machine.DrivingTime = this.DrivingTime;
            machine.InternalNumber = this.InternalNumber;
            machine.CategoryId = this.CategoryId;
            if (category != null)
            {
                // Assigns the field, not the property, so the setter does not run and CategoryName
                // stays unset in the clone. CategoryId is copied separately above.
                machine.category = new MachineCategory ()
                {
                    Id = this.category.Id,
                    Name = this.category.Name
                };
            }
            machine.ShowInWorkRegistration = this.ShowInWorkRegistration;
            machine.IsTrailer = this.IsTrailer;
            machine.IsFavorite = this.IsFavorite;
            machine.MaxTon = this.MaxTon;
            machine.MaxM3 = this.MaxM3;
            machine.HideInTransportation = this.HideInTransportation;
            // Each permission is cloned, so editing the clone's permissions leaves the original's
            // untouched.
            for (int i = 0; i < responsibleUsers.Count; i++)
            {
                machine.ResponsibleUsers.Add ((UserPermission)responsibleUsers[i].Clone ());
            }

            return machine;
        }
        #endregion
    }
}
