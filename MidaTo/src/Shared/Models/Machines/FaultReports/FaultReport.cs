/*
 * Holds an editable machine fault report and tracks whether it differs from a backup report.
 * Tracked setters store the value with SetProperty, compare the whole report with the backup
 * through Equals(), and pass the result to Track. Track raises EditStateChanged and sets Changed
 * unless tracking is suppressed. The constructor starts with tracking suppressed, so edits count
 * only after SuppresTrackEvent is cleared, and the comparison needs a backup from SetBackup. Clone
 * builds a deep copy of most fields for that purpose. Images keep their own snapshot list that can
 * be restored, the SMS flags are mirrored into the first two responsible users, and edit
 * permissions come from the current user's role in the shared settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.Models.Projects;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace  MidaTo.Shared.Models.Machines.FaultReports
{
    public class FaultReport : BindableBase, IEquatable<FaultReport>, ICloneable
    {
        /// <summary>
        /// Used by Equals to compare error parts; the same instance serves both Except directions.
        /// </summary>
        FaultReportComparer comparer;
        #region Constructor

        public FaultReport()
        {
            // Tracking starts off, so setters used while filling a new report raise no
            // EditStateChanged and leave Changed alone; a caller must set SuppresTrackEvent to
            // false before edits are tracked.
            suppressTrackEvent = true;
            // The lists start non-null, so Equals, EqualsImages and BackupImages can read their
            // counts without null checks.
            errorParts = new ObservableList<MachinePart>();
            images = new ObservableList<ImageMetaData>();
            imagesBackup = new ObservableList<ImageMetaData>();
            comparer = new FaultReportComparer();
            responsibleUsers = new ObservableList<UserPermission>();
        }

        #endregion

        bool suppressTrackEvent;

        #region Track Editing

        public event OnEditStateChanged EditStateChanged;

        [JsonIgnore]
        public bool SuppresTrackEvent
        {
            get { return suppressTrackEvent; }
            set { suppressTrackEvent = value; }
        }

        bool changed;
        bool changedImages;

        /// <summary>
        /// Reads true if either the tracked flag or changedImages is set; setting it only updates
        /// the tracked flag and raises a notification for Changed.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get { return changed || changedImages; }
            set { SetProperty(ref changed, value, "Changed"); }
        }
        #endregion


        #region Properties

        /// <summary>
        /// Id, ErrorMessageNumber, DateCreated, Status and SubmittedBy are plain auto-properties:
        /// setting them raises no notification and runs no tracking, though Id and Status are
        /// compared in Equals.
        /// </summary>
        public int Id { get; set; }
        Machine machine;
        public Machine Machine
        {
            get { return machine; }
            set
            {
                var org = -10;
                if (machine != null)
                    org = -machine.Id;
                SetProperty(ref machine, value);
                if (machine != null)
                {
                    if (org != machine.Id)
                    {
                        // Rebuilds the list in place from the new machine's users; the copies take
                        // identity and display fields, but LogicAttributeIsSelected is not copied
                        // from the machine's users.
                        responsibleUsers.Clear();
                        for (int i = 0; i < machine.ResponsibleUsers.Count; i++)
                        {
                            var resuser = machine.ResponsibleUsers[i];
                            var user = new UserPermission
                            {
                                Id = resuser.Id,
                                AlternativeId = resuser.AlternativeId,
                                Name = resuser.Name,
                                UserName = resuser.UserName,
                                Role = resuser.Role,
                                DepartmentId = resuser.DepartmentId,
                                CompanyName = resuser.CompanyName
                            };
                            responsibleUsers.Add(user);
                        }
                        // Raised explicitly because the list object is kept and only its content
                        // changes, so no property setter runs.
                        OnPropertyChanged("ResponsibleUsers");
                    }
                }

                // Runs after the users are rebuilt, so the new user list is part of the comparison
                // with the backup.
                var track = Equals();
                Track(ref track);
            }
        }

        ObservableList<UserPermission> responsibleUsers;

        public ObservableList<UserPermission> ResponsibleUsers
        {
            get { return responsibleUsers; }
            // Replaces the list without change notification or tracking.
            set
            {
                responsibleUsers = value;
            } }
        public int ErrorMessageNumber { get; set; }


        ObservableList<MachinePart> errorParts;
        /// <summary>
        /// Not serialized; the JSON field ErrorCodes binds to ErrorCodeProxies instead, which
        /// Equals and Clone do not use.
        /// </summary>
        [JsonIgnore]
        public ObservableList<MachinePart> ErrorParts
        {
            get
            {
                return this.errorParts;
            }
        }

        [JsonProperty("ErrorCodes")]
        public List<PartErrorPair> ErrorCodeProxies { get; set; }

        public DateTime DateCreated { get; set; }
        /// <summary>
        /// The JSON field DateRepaired binds here; the setter copies the value into the
        /// DateRepaired property, which is not serialized, using DateTime.MinValue for null, and
        /// that setter runs the change tracking.
        /// </summary>
        [JsonProperty("DateRepaired")]
        public DateTime? FixDate
        {
            get { return fixDate; }
            set
            {
                SetProperty(ref fixDate, value);
                DateRepaired = fixDate.HasValue ? fixDate.Value : DateTime.MinValue;
            }
        }

        DateTime? fixDate;

        DateTime dateRepaired;
        [JsonIgnore]
        public DateTime DateRepaired
        {
            get { return dateRepaired; }
            set
            {
                SetProperty(ref dateRepaired, value);
                // Equals compares DateRepaired rather than fixDate, so a cleared FixDate matches a
                // backup whose date is also MinValue.
                bool track = Equals();

                Track(ref track);
            }
        }
        public string Status { get; set; }
        public UserPermission SubmittedBy { get; set; }

        /// <summary>
        /// Serialized as BeingFixedBy, while the BeingFixedBy property below is serialized as
        /// BeeingFixedBy; this string is neither compared nor cloned.
        /// </summary>
        [JsonProperty("BeingFixedBy")]
        public string FixedByProxy { get; set; }

        string fixedBy;
        /// <summary>
        /// Equals treats null, empty and whitespace-only alike and otherwise compares
        /// case-sensitively.
        /// </summary>
        [JsonProperty("RepairedBy")]
        public string FixedBy
        {
            get { return fixedBy; }
            set { SetProperty(ref fixedBy, value);
                var track = Equals();
                Track(ref track);
            }
        }

        UserPermission beingFixedBy;
        /// <summary>
        /// Equals compares only AlternativeId, and Clone copies only AlternativeId and Name, with
        /// Id set to -1.
        /// </summary>
        [JsonProperty("BeeingFixedBy")]
        public UserPermission BeingFixedBy
        {
            get { return beingFixedBy; }
            set { SetProperty(ref beingFixedBy, value);
                var track = Equals();
                Track(ref track);
            }
        }


        bool canNotBeUsed;
        public bool CanNotBeUsed
        {
            get { return canNotBeUsed; }
            set { SetProperty(ref canNotBeUsed, value);
                var track = Equals();
                Track(ref track);
            }
        }

        string comments;
        public string Comments
        {
            get { return comments; }
            set
            {
                SetProperty(ref comments, value);
                var track = Equals();
                Track(ref track);
            }
        }

        string feedback;
        public string Feedback
        {
            get { return feedback; }
            set
            {
                SetProperty(ref feedback, value);
                var track = Equals();
                Track(ref track);
            }
        }

        int? kilometers;
        public int? Kilometers
        {
            get { return kilometers; }
            set
            {
                SetProperty(ref kilometers, value);
                var track = Equals();
                Track(ref track);
            }
        }

        int? hours;
        public int? Hours
        {
            get { return hours; }
            set
            {
                SetProperty(ref hours, value);
                var track = Equals();
                Track(ref track);
            }
        }


        bool sendSmsToResponsible1;
        public bool SendSmsToResponsible1
        {
            get { return sendSmsToResponsible1; }
            set
            {
                SetProperty(ref sendSmsToResponsible1, value);
                // Mirrors the flag into the first responsible user's LogicAttributeIsSelected;
                // Equals does not compare this field, only the users through
                // UserPermissionSelectionStateComparer. With an empty list the flag is stored but
                // nothing is mirrored.
                if (ResponsibleUsers != null && ResponsibleUsers.Count > 0)
                {
                    ResponsibleUsers[0].LogicAttributeIsSelected = sendSmsToResponsible1;
                }

                var track = Equals();
                Track(ref track);
            }
        }

        bool sendSmsToResponsible2;
        public bool SendSmsToResponsible2
        {
            get { return sendSmsToResponsible2; }
            set
            {
                SetProperty(ref sendSmsToResponsible2, value);
                // Same mirroring for the second user, only when at least two users exist.
                if (ResponsibleUsers != null && ResponsibleUsers.Count > 1)
                {
                    ResponsibleUsers[1].LogicAttributeIsSelected = sendSmsToResponsible2;
                }
                var track = Equals();
                Track(ref track);
            }
        }

        #endregion

        /// <summary>
        /// The argument is the result of Equals(), true when the report matches the backup;
        /// handlers receive the inverted value, true meaning edited. While tracking is suppressed,
        /// neither the event nor Changed is touched.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            if (SuppresTrackEvent)
                return;
            var handler = EditStateChanged;
            if (handler != null)
            {
                // A local copy is passed by ref, so a handler that rewrites it does not change
                // what Changed is set to.
                var tmpChanged = !unchanged;
                handler(ref tmpChanged);
            }

            Changed = !unchanged;
        }


        #region Equals

        /// <summary>
        /// Compares with the backup set by SetBackup; with no backup it returns false, so every
        /// tracked edit reports a change.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Checks fields in a fixed order and returns false at the first difference. Error parts
        /// and responsible users are compared as sets, images as sorted lists, strings with their
        /// own null rules, and reference fields by a single key.
        /// </summary>
        public bool Equals(FaultReport other)
        {
            if (other == null)
                return false;

            if (Id != other.Id)
                return false;

            // 1. Compare ErrorParts
            if (errorParts != null && other.errorParts == null) {
                return false;
            }
            if (errorParts == null && other.errorParts != null) {
                return false;
            }
      
            // Except in both directions finds parts that are missing on either side under
            // FaultReportComparer. Because Except works on sets, order and duplicates are ignored,
            // so [A, A] and [A] compare equal.
            if (errorParts != null && other.errorParts != null)
            {
                var myOtherErrors = errorParts.Except(other.errorParts, comparer);
                if (myOtherErrors.Count() > 0)
                    return false;

                var myMissingOtherErrors = other.errorParts.Except(errorParts, comparer);
                if (myMissingOtherErrors.Count() > 0)
                    return false;
            }

            if (responsibleUsers != null && other.responsibleUsers != null)
            {
                // Same two-way set comparison as for error parts, using
                // UserPermissionSelectionStateComparer on the users.
                var UsersWithOtherSendSmsToState = responsibleUsers.Except(other.responsibleUsers, new UserPermissionSelectionStateComparer());

                if (UsersWithOtherSendSmsToState.Count() > 0)
                    return false;
            
                var OtherUsersWithOtherSendSmsToState = other.responsibleUsers.Except(responsibleUsers, new UserPermissionSelectionStateComparer());

                if (OtherUsersWithOtherSendSmsToState.Count() > 0)
                    return false;
            }
            else
            {
                // A null user list on either side, including both sides, makes the reports
                // unequal.
                return false;
            }

            // 12. Hours
            if (hours != other.hours)
                return false;

            // 13. Kilometers
            if (kilometers != other.kilometers)
                return false;

            // 2. Compare Machine
            if (machine != null && other.machine == null)
                return false;
            if (machine == null && other.machine != null)
                return false;
            // Machines are matched only by Id, so a different Machine object with the same Id
            // counts as equal.
            if (machine != null && other.machine != null)
                if (machine.Id != other.machine.Id)
                    return false;

            // 3. Compare CanNotBeUsed
            if (canNotBeUsed != other.canNotBeUsed)
                return false;

            // 4. Compare Comments
            if (comments != other.comments)
                return false;

            // 5. Compare Feedback
            if (String.IsNullOrEmpty(feedback) && !String.IsNullOrEmpty((other.feedback)))
                return false;
            if (!String.IsNullOrEmpty(feedback) && String.IsNullOrEmpty((other.feedback)))
                return false;
            // With the two checks above, null and empty feedback count as equal, and non-empty
            // values use ordinal ==. Comments uses == directly, so there null and empty differ.
            if (!string.IsNullOrEmpty(feedback) && !string.IsNullOrEmpty((other.feedback)))
                if (feedback != other.feedback)
                    return false;

            // 6. Compare Images
            if (!EqualsImages(other))
                return false;

            // 7. Status
            if (Status != other.Status)
                return false;

            // 8. DateRepaired
            if (DateRepaired != other.DateRepaired)
                return false;

            // 9. BeingFixedBy
            if (beingFixedBy == null && other.beingFixedBy != null)
                return false;
            if (beingFixedBy != null && other.beingFixedBy == null)
                return false;
            // Matched only by AlternativeId.
            if (beingFixedBy != null && other.beingFixedBy != null)
                if (beingFixedBy.AlternativeId != other.beingFixedBy.AlternativeId)
                    return false;

            // 10. FixedBy
            if (!string.IsNullOrWhiteSpace(fixedBy) && string.IsNullOrWhiteSpace(other.fixedBy))
                return false;
            if (string.IsNullOrWhiteSpace(fixedBy) && !string.IsNullOrWhiteSpace(other.fixedBy))
                return false;
            // string.Compare with ignoreCase false is case-sensitive, so "Abc" and "abc" differ.
            if (!string.IsNullOrWhiteSpace(fixedBy) && !string.IsNullOrWhiteSpace(other.fixedBy))
                if (string.Compare(fixedBy, other.fixedBy, false) != 0)
                    return false;

            // 11. ReportStatus
            if (reportStatus == null && other.reportStatus != null)
                return false;
            if (reportStatus != null && other.reportStatus == null)
                return false;
            // Matched only by status Id.
            if (reportStatus != null && other.reportStatus != null)
                if (reportStatus.Id != other.reportStatus.Id)
                    return false;

            // 15. SendSmsToSubmitter
            if (Id > 0 && sendSmsToSubmitter != other.sendSmsToSubmitter)
                return false;

            // DateCreated, ErrorMessageNumber, SubmittedBy, FixedByProxy, ErrorCodeProxies,
            // HasPictures, the Show flags and the two SendSmsToResponsible fields are not
            // compared. SendSmsToSubmitter is skipped for reports with Id 0 or less.
            return true;
        }

        /// <summary>
        /// Compares the live images with the ImagesBackup snapshot instead of another report, using
        /// the same rules as EqualsImages(FaultReport).
        /// </summary>
        public bool EqualsImagesLocal()
        {
            var isEqual = true;
            if (images.Count != imagesBackup.Count)
            {
                isEqual = false;
            }
            else
            {
                // The loops index the lists after sorting, so a different order alone does not
                // count as a difference.
                images.Sort(new ImageMetaDataComparer());
                imagesBackup.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != imagesBackup[i].Status)
                    {
                        isEqual = false;
                        break;
                    }
                }

                // Urls compare case-insensitively, so A.JPG matches a.jpg; Status must match
                // exactly in the loop above.
                for (int i = 0; i < images.Count; i++)
                {
                    if (string.Compare(images[i].Url, imagesBackup[i].Url, true) != 0)
                    {
                        isEqual = false;
                        break;
                    }
                }
            }
            return isEqual;
        }

        /// <summary>
        /// Needs SetBackup first, because the private overload reads other.images without a null
        /// check.
        /// </summary>
        public bool EqualsImages()
        {
            return EqualsImages(backup);
        }

        private bool EqualsImages(FaultReport other)
        {
            var isEqual = true;
            // Different counts end the comparison at once; two empty lists are equal.
            if (images.Count != other.images.Count)
            {
                isEqual = false;
            }
            else
            {
                // The other report's list is sorted too, so that both sides share one order for
                // the index-by-index loops.
                images.Sort(new ImageMetaDataComparer());
                other.images.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != other.images[i].Status)
                    {
                        isEqual = false;
                        break;
                    }
                }

                for (int i = 0; i < images.Count; i++)
                {
                    if (string.Compare(images[i].Url, other.images[i].Url, true) != 0)
                    {
                        isEqual = false;
                        break;
                    }
                }
            }
            return isEqual;
        }

        #endregion
        /// <summary>
        /// Holds a reference to the object passed in, so later changes to that object change what
        /// Equals compares against.
        /// </summary>
        FaultReport backup;
        public void SetBackup(ref FaultReport other)
        {
            backup = other;
        }

        /// <summary>
        /// Returns a new report that has tracking suppressed (from the constructor) and no backup.
        /// Error parts, responsible users, report status, images and the being-fixed-by user are
        /// rebuilt as new objects, while Machine and SubmittedBy are shared. fixDate,
        /// ErrorCodeProxies, FixedByProxy, the Show flags and statusChanged are not copied.
        /// </summary>
        public object Clone()
        {
            var clone = new FaultReport();
            clone.Id = Id;

            clone.canNotBeUsed = canNotBeUsed;
            clone.comments = comments;
            clone.DateCreated = DateCreated;

            clone.errorParts = new ObservableList<MachinePart>();
            if (errorParts != null && errorParts.Count > 0)
            {
                for (int i = 0; i < errorParts.Count; i++)
                {
                    var part = errorParts[i];
                    var cpart = new MachinePart();
                    cpart.Id = part.Id;
                    // Part selection is reset to false, and only Id, Name, AlternativeId and the
                    // error code's Id and Name carry over.
                    cpart.LogicAttributeIsSelected = false;
                    cpart.Name = part.Name;
                    cpart.AlternativeId = part.AlternativeId;
                    if (part.ErrorCode != null)
                    {
                        var et = new MachinePartErrorType
                        {
                            Id = part.ErrorCode.Id,
                            Name = part.ErrorCode.Name
                        };
                        cpart.ErrorCode = et;
                    }

                    clone.errorParts.Add(cpart);
                }
            }

            if (clone.responsibleUsers == null)
            {
                clone.responsibleUsers = new ObservableList<UserPermission>();
            }
            else if (clone.responsibleUsers.Count > 0)
            {
                clone.responsibleUsers.Clear();
            }
            if (responsibleUsers != null && responsibleUsers.Count > 0)
            {
                for (int i = 0; i < responsibleUsers.Count; i++)
                {
                    var responsibleUser = responsibleUsers[i];
                    // Unlike the Machine setter, this copy keeps LogicAttributeIsSelected, so the
                    // clone keeps the SMS selections mirrored onto the users.
                    var clonedRespUser = new UserPermission
                    {
                        Id = responsibleUser.Id,
                        AlternativeId = responsibleUser.AlternativeId,
                        Name = responsibleUser.Name,
                        UserName = responsibleUser.UserName,
                        Role = responsibleUser.Role,
                        DepartmentId = responsibleUser.DepartmentId,
                        CompanyName = responsibleUser.CompanyName,
                        LogicAttributeIsSelected = responsibleUser.LogicAttributeIsSelected
                    };
                    clone.responsibleUsers.Add(clonedRespUser);
                }
            }

            if (reportStatus != null)
                clone.reportStatus = new FaultReportStatus { Id = reportStatus.Id, Name = reportStatus.Name };
            // Goes through the property setter, but tracking is suppressed on the new clone, so no
            // edit event fires; the same holds for Feedback, FixedBy and DateRepaired below.
            if (beingFixedBy != null)
                clone.BeingFixedBy = new UserPermission
                {
                    Id = -1,
                    AlternativeId = beingFixedBy.AlternativeId,
                    Name = beingFixedBy.Name
                };



            clone.ErrorMessageNumber = ErrorMessageNumber;
            clone.HasPictures = HasPictures;
            clone.hours = hours;
            clone.kilometers = kilometers;
            // Shared by reference; Equals checks only the machine Id.
            clone.machine = machine;
            clone.sendSmsToResponsible1 = sendSmsToResponsible1;
            clone.sendSmsToResponsible2 = sendSmsToResponsible2;
            clone.Status = Status;
            clone.SubmittedBy = SubmittedBy;
            clone.Feedback = feedback;
            clone.FixedBy = fixedBy;
            clone.DateRepaired = dateRepaired;

            // With no images the clone keeps the empty lists from its constructor; otherwise
            // BackupImages makes the clone's ImagesBackup match the copied images.
            if (images != null && images.Count > 0)
            {
                clone.images = new ObservableList<ImageMetaData>();
                for (int i = 0; i < images.Count; i++)
                {
                    var image = images[i];
                    var cloneImg = new ImageMetaData
                    {
                        Url = image.Url,
                        Status = image.Status,
                        Longitude = image.Longitude,
                        Latitude = image.Latitude,
                        Altitude = image.Altitude,
                        Accuracy = image.Accuracy
                    };
                    clone.images.Add(cloneImg);
                }
                clone.BackupImages();
            }

            return clone;
        }

        #region Images

        protected ObservableList<ImageMetaData> images;
        [JsonIgnore]
        public ObservableList<ImageMetaData> Images
        {
            get { return images; }
            set
            {
                SetProperty(ref images, value);
            }
        }

        protected ObservableList<ImageMetaData> imagesBackup;
        [JsonIgnore]
        public ObservableList<ImageMetaData> ImagesBackup
        {
            get { return imagesBackup; }
            set
            {
                SetProperty(ref imagesBackup, value);
            }
        }

        public bool ShowCustomer { get; set; }

        public bool ShowGoods { get; set; }

        public bool ShowWorkhours { get; set; }

        /// <summary>
        /// Clears the live list and refills it with the ImagesBackup entries, undoing image changes
        /// made since BackupImages; ImagesBackup itself is left as it was.
        /// </summary>
        public void RestoreImagesBackup()
        {
            images.Clear();
            for (int i = 0; i < imagesBackup.Count; i++)
            {
                images.Add(imagesBackup[i]);
            }
        }
        /// <summary>
        /// Snapshots the current images for RestoreImagesBackup and EqualsImagesLocal, replacing
        /// any earlier snapshot.
        /// </summary>
        public void BackupImages()
        {
            imagesBackup.Clear();
            for (int i = 0; i < images.Count; i++)
            {
                imagesBackup.Add(images[i]);
            }
        }

        FaultReportStatus reportStatus;
        [JsonProperty("FaultStatusType")]
        public FaultReportStatus ReportStatus
        {
            get { return reportStatus; }
            set
            {
                SetProperty(ref reportStatus, value);
                var track = Equals();
                Track(ref track);
                // StatusChanged is updated only when a backup with a status exists. It is true
                // when the new status Id differs from the backup's: a backup of 2 and a new value
                // of 3 give true, and going back to 2 gives false.
                if (backup != null && backup.reportStatus != null)
                {

                    StatusChanged = (reportStatus.Id == backup.reportStatus.Id) ? false : true;
                }
            }
        }

        bool statusChanged;
        public bool StatusChanged
        {
            get { return statusChanged; }
            // A status back at the backup's value turns off all three SMS flags through their
            // setters, which also clears the mirrored user selections where those users exist and
            // runs change tracking.
            private set { SetProperty(ref statusChanged, value);
                if (!statusChanged)
                {
                    SendSmsToResponsible1 = false;
                    SendSmsToResponsible2 = false;
                    SendSmsToSubmitter = false;
                }
            }
        }

        public bool AllowEditBasicInfo
        {
            get
            {
                var role = Shared.Settings.Instance.UserObject.User.Role;
                var allow = true;
                // Reports with Id 0 or less are always editable. Otherwise && binds tighter than
                // ||, so roles 2 to 5 may edit, or the submitter matching the current UserId when
                // the status Id is 4. Example: role 1 on one's own report with status 4 gives
                // true, and status 3 gives false.
                if (Id > 0)
                {
                    allow = role > 1 && role < 6 || SubmittedBy.AlternativeId == MidaTo.Shared.Settings.Instance.UserId && reportStatus.Id == 4;
                }
                return allow;
            }
        }

        public bool AllowEditRepairInfo
        {
            get
            {
                var role = Shared.Settings.Instance.UserObject.User.Role;
                // Depends only on the role, 2 to 5 inclusive, whatever the Id or status.
                return role > 1 && role < 6;
            }
        }

        bool sendSmsToSubmitter;
        public bool SendSmsToSubmitter
        {
            get { return sendSmsToSubmitter; }
            set
            {
                SetProperty(ref sendSmsToSubmitter, value);
                // Equals compares this flag only for reports with Id above zero.
                var track = Equals();
                Track(ref track);
            }
        }

        /// <summary>
        /// Copied by Clone but not compared in Equals and not derived from Images.
        /// </summary>
        public bool HasPictures { get; set; }
        #endregion
    }
}
