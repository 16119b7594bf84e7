/*
 * Holds one deviation report as an editable model that knows whether it differs from a reference
 * copy held in the backup field. Each tracked property setter stores the value through
 * SetProperty, compares the whole report against that backup with Equals(), and passes the result
 * to Track. Track raises EditStateChanged and updates the Changed flag. Image edits are tracked
 * apart, through BackupImages, EqualsImagesLocal and TrackImages, and Changed reports either kind
 * of edit. Clone gives an independent copy that raises no edit events, and SetBackup must be
 * called before edits are compared against anything.
 */
using Newtonsoft.Json;
using MidaTo.Shared;
using System;
using System.Linq;

namespace MidaTo.Shared.Models.Projects
{
    /// <summary>
    /// Represent DeviationReport object used for creating and viewing deviation reports.
    /// </summary>
    public class DeviationReport : BaseINamed, IEquatable<DeviationReport>, ICloneable
    {
        /// <summary>
        /// Reference copy that Equals() compares against; it stays null until SetBackup is called,
        /// and while null every tracked setter marks the report as changed.
        /// </summary>
        private DeviationReport backup;

        /// <summary>
        /// Raised from Track and TrackImages with true when the report now differs from its
        /// reference; the handler gets the flag by ref, but what it writes back is discarded.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;


        /// <summary>
        /// When true, Track and TrackImages return at once, so no event fires and neither change
        /// flag moves; only Clone sets it, on the copy it builds.
        /// </summary>
        private bool suppressTrackEvent;

        /// <summary>
        /// Set by Track from field comparisons against the backup.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// Set by TrackImages; kept apart from changed so that a field edit that matches the backup
        /// again does not clear a pending image change.
        /// </summary>
        private bool changedImages = false;

        private Project project;

        private DateTime? date;

        private string reportedBy;

        private INamed reason;

        private INamed relation;

        private INamed severity;

        private string actions;

        private string topic;

        private string description;

        private double? estimatedCost;

        private bool sendEmailToProjectManager;

        private bool sendEmailToClient;

        /// <summary>
        /// Current image list; Equals sorts it in place whenever the counts match, so its order is
        /// not stable.
        /// </summary>
        protected ObservableList<ImageMetaData> images;

        /// <summary>
        /// Snapshot of the image list taken by BackupImages; it holds the same ImageMetaData
        /// objects, not copies.
        /// </summary>
        protected ObservableList<ImageMetaData> imagesBackup;

        /// <summary>
        /// Not serialized to JSON; ProjectId carries only the Id instead.
        /// </summary>
        [JsonIgnore]
        public Project Project
        {
            get
            {
                return project;
            }

            set
            {
                this.SetProperty(ref project, value);
                var equals = Equals();
                Track(ref equals);
            }
        }
        /// <summary>
        /// Returns -1 when no project is set. The setter only builds a Project holding just the Id
        /// when none exists yet; if a project is already set, the value is ignored, and it never
        /// calls Track.
        /// </summary>
        public int ProjectId
        {
            get
            {
                if (project == null) return -1;
                return project.Id;
            }

            set
            {
                if (project == null) project = new Project() { Id = value };
            }
        }

        public DateTime? Date
        {
            get
            {
                return date;
            }

            set
            {
                this.SetProperty(ref date, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public string ReportedBy
        {
            get
            {
                return reportedBy;
            }

            set
            {
                this.SetProperty(ref reportedBy, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        [JsonIgnore]
        public INamed Reason
        {
            get
            {
                return reason;
            }

            set
            {
                this.SetProperty(ref reason, value);
                var equals = Equals();
                Track(ref equals);
            }
        }
        /// <summary>
        /// Same pattern as ProjectId: -1 when no reason is set, and the setter only fills in an Id
        /// stub when reason is null, without tracking.
        /// </summary>
        public int ReasonId
        {
            get
            {
                if (reason == null) return -1;
                return reason.Id;
            }

            set
            {
                if (reason == null) reason = new BaseINamed() { Id = value };
            }
        }

        [JsonIgnore]
        public INamed Relation
        {
            get
            {
                return relation;
            }

            set
            {
                this.SetProperty(ref relation, value);
                var equals = Equals();
                Track(ref equals);
            }
        }
        /// <summary>
        /// Same pattern as ProjectId, for relation.
        /// </summary>
        public int RelationId
        {
            get
            {
                if (relation == null) return -1;
                return relation.Id;
            }

            set
            {
                if (relation == null) relation = new BaseINamed() { Id = value };
            }
        }

        public string Actions
        {
            get
            {
                return actions;
            }

            set
            {
                this.SetProperty(ref actions, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public string Topic
        {
            get
            {
                return topic;
            }

            set
            {
                this.SetProperty(ref topic, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                this.SetProperty(ref description, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public double? EstimatedCost
        {
            get
            {
                return estimatedCost;
            }

            set
            {
                this.SetProperty(ref estimatedCost, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        /// <summary>
        /// Same pattern as ProjectId, for severity.
        /// </summary>
        public int SeverityId
        {
            get
            {
                if (severity == null) return -1;
                return severity.Id;
            }

            set
            {
                if (severity == null) severity = new BaseINamed() { Id = value };
            }
        }
        [JsonIgnore]
        public INamed Severity
        {
            get
            {
                return severity;
            }

            set
            {
                this.SetProperty(ref severity, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public bool SendEmailToProjectManager
        {
            get
            {
                return sendEmailToProjectManager;
            }

            set
            {
                this.SetProperty(ref sendEmailToProjectManager, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public bool SendEmailToClient
        {
            get
            {
                return sendEmailToClient;
            }

            set
            {
                this.SetProperty(ref sendEmailToClient, value);
                var equals = Equals();
                Track(ref equals);
            }
        }
        /// <summary>
        /// Assigning a new list is tracked through Equals and Track, but adding or removing items
        /// on the existing list is not; those edits go through TrackImages.
        /// </summary>
        public ObservableList<ImageMetaData> Images
        {
            get
            {
                return images;
            }

            set
            {
                this.SetProperty(ref images, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        /// <summary>
        /// Assigning this list does not call Track, so replacing the snapshot never changes the
        /// edit state.
        /// </summary>
        public ObservableList<ImageMetaData> ImagesBackup
        {
            get
            {
                return imagesBackup;
            }

            set
            {
                this.SetProperty(ref imagesBackup, value);
            }
        }

        /// <summary>
        /// Not serialized to JSON.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get
            {
                // True if either the fields or the images differ from their reference, so clearing
                // one flag can leave Changed true.
                return changed || changedImages;
            }

            set
            {
                // Writes only the field flag; changedImages can only be moved by TrackImages.
                this.SetProperty(ref changed, value);
            }
        }

        public bool Offline { get; set; }
        public DateTime OfflineDate { get; set; }

        /// <summary>
        /// Both image lists start empty and non-null; the comparison methods rely on this because
        /// they read Count without null checks.
        /// </summary>
        public DeviationReport() : base()
        {
            this.images = new ObservableList<ImageMetaData>();
            this.imagesBackup = new ObservableList<ImageMetaData>();
        }
        /// <summary>
        /// Receives the result of a comparison (true means equal to the backup) and turns it into
        /// the changed state. Example: the backup has Topic "A" and Topic is set to "B", so
        /// Equals() gives false, the handler gets true and Changed becomes true; setting "A" again
        /// gives Changed false unless changedImages is set.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            if (suppressTrackEvent)
            {
                return;
            }
            // The delegate is read into a local once, so a handler removed during the check is
            // still invoked or skipped consistently.
            var handler = EditStateChanged;
            if (handler != null)
            {
                bool isChanged = !unchanged;
                handler.Invoke(ref isChanged);
            }
            // Goes through the Changed setter, so SetProperty handles the change of the flag
            // itself.
            this.Changed = !unchanged;
        }
        /// <summary>
        /// Like Track, but records the result in changedImages, usually after calling
        /// EqualsImagesLocal.
        /// </summary>
        public virtual void TrackImages(ref bool unchanged)
        {
            if (suppressTrackEvent)
            {
                return;
            }
            var handler = EditStateChanged;
            if (handler != null)
            {
                bool isChanged = !unchanged;
                handler.Invoke(ref isChanged);
            }
            this.changedImages = !unchanged;
        }
        /// <summary>
        /// Puts the snapshot's items back into the existing images list rather than replacing it,
        /// so anything holding that list sees the restore.
        /// </summary>
        public void RestoreImagesBackup()
        {
            this.images.Clear();
            for (int i = 0; i < imagesBackup.Count; i++)
            {
                this.images.Add(imagesBackup[i]);
            }
        }
        /// <summary>
        /// Takes the snapshot that EqualsImagesLocal and RestoreImagesBackup work from; call it
        /// before image edits start.
        /// </summary>
        public void BackupImages()
        {
            this.imagesBackup.Clear();
            for (int i = 0; i < images.Count; i++)
            {
                this.imagesBackup.Add(images[i]);
            }
        }
        /// <summary>
        /// Compares the current images with the local snapshot and not with the backup report:
        /// counts first, then, after sorting both lists in place, status and URL position by
        /// position.
        /// </summary>
        public bool EqualsImagesLocal()
        {
            bool equals = true;
            if (images.Count != imagesBackup.Count)
            {
                equals = false;
            }
            else
            {
                // Both lists are reordered with the same comparer so that the same images line up
                // at the same index; this also reorders the lists the caller sees.
                images.Sort(new ImageMetaDataComparer());
                imagesBackup.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != imagesBackup[i].Status)
                    {
                        equals = false;
                        break;
                    }
                }
                // URL comparison ignores case, so "A.jpg" and "a.jpg" count as the same image.
                for (int i = 0; i < images.Count; i++)
                {
                    if (string.Compare(images[i].Url, imagesBackup[i].Url, true) != 0)
                    {
                        equals = false;
                    }
                }
            }
            return equals;
        }
        /// <summary>
        /// Compares against the reference set by SetBackup; with no reference it returns false.
        /// </summary>
        public bool Equals()
        {
          return Equals(backup);
        }

        /// <summary>
        /// Compares field by field and returns at the first difference. Project, reason, relation
        /// and severity match on Id only, strings match ordinally and case-sensitively, and a null
        /// value only matches null. Offline, OfflineDate and ImagesBackup are not compared.
        /// </summary>
        public bool Equals(DeviationReport other)
        {
            if (other == null)
            {
                return false;
            }
            if (this.project != null && other.project == null)
            {
                return false;
            }
            if (this.project == null && other.project != null)
            {
                return false;
            }
            if (this.project != null && other.project != null)
            {
                if (!this.project.Id.Equals(other.project.Id))
                {
                    return false;
                }
            }

             // The HasValue checks settle the one-sided null cases, so the Equals call below only
             // has to compare two dates that are both set.
             if (this.date.HasValue && !other.date.HasValue)
            {
                return false;
            }
            if (!this.date.HasValue && other.date.HasValue)
            {
                return false;
            }
            if (this.date != null && !this.date.Equals(other.date))
            {
                return false;
            }

            if (this.reportedBy != null && other.reportedBy == null)
            {
                return false;
            }
            if (this.reportedBy == null && other.reportedBy != null)
            {
                return false;
            }
            // Ordinal comparison: "Smith" and "smith" count as a change.
            if (this.reportedBy != null && other.reportedBy != null && string.Compare(this.reportedBy, other.reportedBy, StringComparison.Ordinal) != 0)
            {
                return false;
            }

            if (this.reason != null && other.reason == null)
            {
                return false;
            }
            if (this.reason == null && other.reason != null)
            {
                return false;
            }
            if (this.reason != null && other.reason != null)
            {
                if (!this.reason.Id.Equals(other.reason.Id))
                {
                    return false;
                }
            }
            if (this.relation != null && other.relation == null)
            {
                return false;
            }
            if (this.relation == null && other.relation != null)
            {
                return false;
            }
            if (this.relation != null && other.relation != null)
            {
                if (!this.relation.Id.Equals(other.relation.Id))
                {
                    return false;
                }
            }

            if (this.topic != null && other.topic == null)
            {
                return false;
            }
            if (this.topic == null && other.topic != null)
            {
                return false;
            }
            if (this.topic != null && other.topic != null && string.Compare(this.topic, other.topic, StringComparison.Ordinal) != 0)
            {
                return false;
            }
            if (this.description != null && other.description == null)
            {
                return false;
            }
            if (this.description == null && other.description != null)
            {
                return false;
            }
            if (this.description != null && other.description != null)
            {
                if (string.Compare(this.description, other.description, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
            }

            if (this.actions != null && other.actions == null)
            {
                return false;
            }
            if (this.actions == null && other.actions != null)
            {
                return false;
            }
            if (this.actions != null && other.actions != null && string.Compare(this.actions, other.actions, StringComparison.Ordinal) != 0)
            {
                return false;
            }
            if (this.estimatedCost != null && other.estimatedCost == null)
            {
                return false;
            }
            if (this.estimatedCost == null && other.estimatedCost != null)
            {
                return false;
            }
            // Exact double equality, so 10.0 and 10.000001 count as different costs.
            if (this.estimatedCost != null && !this.estimatedCost.Equals(other.estimatedCost))
            {
                return false;
            }

            if (this.severity != null && other.severity == null)
            {
                return false;
            }
            if (this.severity == null && other.severity != null)
            {
                return false;
            }
            if (this.severity != null && other.severity != null)
            {
                if (!this.severity.Id.Equals(other.severity.Id))
                {
                    return false;
                }
            }

            if (!this.sendEmailToClient.Equals(other.sendEmailToClient))
            {
                return false;
            }

            if (!this.sendEmailToProjectManager.Equals(other.sendEmailToProjectManager))
            {
                return false;
            }

            // Images are compared last, and only after every field has matched, because this step
            // sorts both image lists in place.
            if (!this.EqualsImages(other))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the images with those of the reference set by SetBackup.
        /// </summary>
        public bool EqualsImages()
        {
            return EqualsImages(backup);
        }

        /// <summary>
        /// Same steps as EqualsImagesLocal, but against another report's images, so the other
        /// report's list is reordered too.
        /// </summary>
        private bool EqualsImages(DeviationReport other)
        {
            bool equals = true;
            if (images.Count != other.images.Count)
            {
                equals = false;
            }
            else
            {
                images.Sort(new ImageMetaDataComparer());
                other.images.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != other.images[i].Status)
                    {
                        equals = false;
                        break;
                    }
                }
                for (int i = 0; i < images.Count; i++)
                {
                    if (string.Compare(images[i].Url, other.images[i].Url, true) != 0)
                    {
                        equals = false;
                    }
                }
            }
            return equals;
        }

        /// <summary>
        /// Builds an independent copy with tracking switched off. Project, reason, relation and
        /// each image get new objects, while severity is the same object as in the original.
        /// Offline, OfflineDate, the backup reference and ImagesBackup are not carried over; the
        /// copy's ImagesBackup is the empty list from the constructor.
        /// </summary>
        public object Clone()
        {
            DeviationReport deviationReport = new DeviationReport();
            // Set before any property setter runs: Date, Actions and Project still call Equals(),
            // which returns false since the copy has no backup yet, and Track then returns early
            // instead of raising events or marking the copy changed. The flag stays on for the
            // copy's lifetime.
            deviationReport.suppressTrackEvent = true;
            deviationReport.Date = this.Date;
            deviationReport.Actions = this.Actions;
            deviationReport.description = this.Description;
            deviationReport.estimatedCost = this.estimatedCost;

            // Only Id and Name go into the new Project; Equals looks at nothing else.
            deviationReport.Project = this.Project == null ? null : new Project()
            {
                Id = this.Project.Id,
                Name = this.Project.Name
            };

            deviationReport.reason = this.reason == null ? null : new BaseINamed()
            {
                Id = this.reason.Id,
                Name = this.reason.Name
            };

            deviationReport.relation = this.relation == null ? null : new BaseINamed()
            {
                Id = this.relation.Id,
                Name = this.relation.Name
            };
            deviationReport.reportedBy = this.reportedBy;
            deviationReport.sendEmailToClient = this.sendEmailToClient;
            deviationReport.sendEmailToProjectManager = this.sendEmailToProjectManager;
            deviationReport.severity = this.severity;
            deviationReport.topic = this.topic;

            // Replaces the constructor's list; each image is rebuilt from its URL, status,
            // location and accuracy values, so editing a copied image leaves the original
            // untouched.
            deviationReport.images = new ObservableList<ImageMetaData>();
            if(this.images != null && this.images.Count > 0)
            {
                int i = 0;
                for (i = 0; i < images.Count; i++)
                {
                    ImageMetaData from = images[i];
                    ImageMetaData to = new ImageMetaData()
                    {
                        Url = from.Url,
                        Status = from.Status,
                        Latitude = from.Latitude,
                        Longitude = from.Longitude,
                        Altitude = from.Altitude,
                        Accuracy = from.Accuracy
                    };
                    deviationReport.images.Add(to);
                }
            }
            return deviationReport;
        }

        /// <summary>
        /// Stores the given object itself, not a copy, so later changes to that object change what
        /// this report is compared against; passing it by ref changes nothing else.
        /// </summary>
        public void SetBackup(ref DeviationReport backup)
        {
            this.backup = backup;
        }
    }
}
