/*
 * Holds an observation suggestion: its project and sub-project, type, title, description, comment
 * and attached images, plus submission data read from JSON. Several setters call TrackChanges:
 * Project, SubProject, Title, Description and IASType. TrackChanges compares the whole model with
 * the backup set by SetBackup, then passes the result to Track. Track updates Changed and raises
 * EditStateChanged. Images follow the same backup and restore scheme as the competence model, and
 * Pictures become Images through Initialize. ImagesToAttach lists the URLs of images not yet
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.IAS
{
    public class ObservationSuggestion : BindableBase, IEquatable<ObservationSuggestion>, ICloneable
    {
        #region Fields
        private ProjectBase project;
        private SubProject subProject;
        private List<IMetaData> images;
        private List<IMetaData> imagesBackup;
        /// <summary>
        /// Reference model from SetBackup. Until it is set, every tracked setter sees Equals() as
        /// false and marks the model changed.
        /// </summary>
        private ObservationSuggestion backup;
        private bool changedImages;
        private IASType iasType;
        private string comment;
        private string title = string.Empty;
        private string description = string.Empty;
        #endregion

        #region Constructor
        public ObservationSuggestion()
        {
            images = new List<IMetaData>();
            imagesBackup = new List<IMetaData>();
            Pictures = new List<MetaDataProxy>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// ProjectId and ProjectName go through JSON, while the Project object beside them is
        /// JsonIgnore and is not derived from them here.
        /// </summary>
        public int ProjectId { get; set; }
        public string ProjectName { get; set; }

        [JsonIgnore]
        public ProjectBase Project
        {
            get
            {
                return project;
            }
            set
            {
                project = value;
                TrackChanges();
            }
        }

        public int? SubProjectId { get; set; }
        public string SubProjectName { get; set; }

        [JsonIgnore]
        public SubProject SubProject
        {
            get
            {
                return subProject;
            }
            set
            {
                subProject = value;
                TrackChanges();
            }
        }

        /// <summary>
        /// The only tracked setter that raises a property change through SetProperty. Description,
        /// Project, SubProject and IASType assign their fields silently before tracking.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value);
                TrackChanges();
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
                description = value;
                TrackChanges();
            }
        }

        /// <summary>
        /// Not tracked on assignment, although Equals does compare Comment.
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        public string SerialNumber { get; set; }

        /// <summary>
        /// The serialized "Type" value. The IASType object is separate, and Equals compares only
        /// IASType.
        /// </summary>
        [JsonProperty("Type")]
        public IASEType TypeProxy { get; set; }

        public IASType IASType
        {
            get
            {
                return iasType;
            }
            set
            {
                iasType = value;
                TrackChanges();
            }
        }

        public List<IMetaData> Images
        {
            get
            {
                return images;
            }
            set
            {
                SetProperty(ref images, value);
            }
        }

        /// <summary>
        /// Returns the Url of each image whose MetaStatus is Unassigned. A null or empty Images
        /// gives a new empty list, never null.
        /// </summary>
        public List<string> ImagesToAttach
        {
            get
            {
                if (Images != null && Images.Count != 0)
                    return Images.Where(t => t.MetaStatus == MetaDataStatus.Unassigned).Select(imd => imd.Url).ToList();
                return new List<string>();
            }
        }

        public List<MetaDataProxy> Pictures { get; set; }
        public int Id { get; set; }
        public bool ShowSubProject { get; set; }
        /// <summary>
        /// Written only by Track, from the result of the last comparison.
        /// </summary>
        public bool Changed { get; private set; }
        public DateTime DateSubmitted { get; set; }

        /// <summary>
        /// Bound to the JSON field "SubmitterName".
        /// </summary>
        [JsonProperty("SubmitterName")]
        public string OwnerName { get; set; }
        public string OwnerId { get; set; }

        [JsonIgnore]
        public IASStatus Status { get; set; }

        /// <summary>
        /// The JSON "Status" field binds here. The IASStatus object is JsonIgnore and is not
        /// compared in Equals.
        /// </summary>
        [JsonProperty("Status")]
        public IASEStatus StatusProxy { get; set; }

        public int MessagesCount { get; set; }

        public List<IMetaData> ImagesBackup
        {
            get
            {
                return imagesBackup;
            }
            private set
            {
                imagesBackup = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Recomputes equality on every tracked assignment, so its cost grows with the number of
        /// images through the Except comparisons.
        /// </summary>
        private void TrackChanges()
        {
            bool equal = Equals();
            Track(ref equal);
        }

        /// <summary>
        /// Appends without clearing, so repeated calls duplicate attachments. Each proxy is copied
        /// into a local for the ref call.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < Pictures.Count; i++)
            {
                MetaDataProxy pic = Pictures[i];
                Images.Add(MetaHelper.Create(ref pic));
            }
        }

        /// <summary>
        /// Copies ids and names, and rebuilds Project, SubProject, IASType and Status as new
        /// objects with only their identifying fields. Images are new lists holding the same
        /// IMetaData references, not copies. SubProject and IASType are assigned through their
        /// properties, which run TrackChanges on the clone. With no backup there, Equals() is
        /// false, so the clone comes back with Changed true whenever either is non-null.
        /// </summary>
        public object Clone()
        {
            ObservationSuggestion value = new ObservationSuggestion();
            value.Id = this.Id;
            value.ProjectId = this.ProjectId;
            value.ProjectName = this.ProjectName;
            value.SubProjectId = this.SubProjectId;
            value.SubProjectName = this.SubProjectName;

            if (project != null && project != null)
            {
                // ProjectType picks the concrete subclass. Anything other than
                // ProjectBaseType.Project becomes an Order.
                if (project.ProjectType == ProjectBaseType.Project)
                    value.project = new Project();
                else
                    value.project = new Order();
                value.project.Name = project.Name;
                value.project.Id = project.Id;
            }

            if (subProject != null)
            {
                value.SubProject = new SubProject();
                value.SubProject.Name = subProject.Name;
                value.SubProject.Id = subProject.Id;
            }

            value.TypeProxy = TypeProxy;
            if (this.IASType != null)
            {
                value.IASType = new IASType()
                {
                    Name = this.IASType.Name,
                    Id = this.IASType.Id,
                    Type = this.IASType.Type
                };
            }

            value.StatusProxy = StatusProxy;
            if (this.Status != null)
            {
                value.Status = new IASStatus()
                {
                    Id = this.Status.Id,
                    Name = this.Status.Name,
                    Status = this.Status.Status
                };
            }

            value.title = this.title;
            value.description = this.description;
            value.comment = this.comment;
            if (this.images != null)
            {
                value.Images = new List<IMetaData>();
                for (int i = 0; i < this.images.Count; i++)
                {
                    value.images.Add(this.images[i]);
                }
            }
            return value;
        }

        /// <summary>
        /// Setter denne modelen å være den som ble mottatt fra backend.
        /// </summary>
        public void SetBackup(ref ObservationSuggestion backup)
        {
            this.backup = backup;
        }

        /// <summary>
        /// Sammeligner med backupmodel som ble satt med metoden SetBackup.
        /// Denne sjekker basert på verdiene. For å oppdatere bg.teller.
        /// </summary>
        /// <returns><c>true</c>, if equalsed was bakced, <c>false</c> otherwise.</returns>
        public bool Equals()
        {
            // Null backup means not equal, so tracked setters report an edit before SetBackup has
            // run.
            return this.Equals(backup);
        }

        /// <summary>
        /// Sammeligner med parameteret (som oftest backupmodel).
        /// Denne sjekker basert på verdiene. For å oppdatere bg.teller.
        /// </summary>
        /// <returns><c>true</c>, if equalsed was bakced, <c>false</c> otherwise.</returns>
        public bool Equals(ObservationSuggestion other)
        {
            // Checked in order: Id; Title, Description and Comment (ordinal); Project, SubProject
            // and IASType (both null, or both set with the same Id); then images. Images need
            // equal counts and no item missing either way under MetaDataComparer. ProjectId,
            // SerialNumber, Status and dates are not compared.
            if (other == null)
                return false;

            //Id/Key/aKey
            if (other.Id != this.Id)
                return false;

            //Title
            if (!string.Equals(other.Title, this.Title, StringComparison.Ordinal))
                return false;

            //Description
            if (!string.Equals(other.Description, this.Description, StringComparison.Ordinal))
                return false;

            //Kommentar
            if (!string.Equals(other.Comment, this.Comment, StringComparison.Ordinal))
                return false;

            //Prosjekt
            if (other.Project != null && this.Project == null)
                return false;
            if (other.Project == null && this.Project != null)
                return false;
            if (other.Project != null && this.Project != null
                && other.Project.Id != this.Project.Id)
                return false;

            //Delprosjekt
            if (other.SubProject != null && this.SubProject == null)
                return false;
            if (other.SubProject == null && this.SubProject != null)
                return false;
            if (other.SubProject != null && this.SubProject != null
                && other.SubProject.Id != this.SubProject.Id)
                return false;

            //Type
            if (other.IASType != null && this.IASType == null)
                return false;
            if (other.IASType == null && this.IASType != null)
                return false;
            if (other.IASType != null && this.IASType != null
                && other.IASType.Id != this.IASType.Id)
                return false;

            // Images are compared with other's images as sets after a count check.
            if (this.images.Count != other.images.Count
                || this.images.Except(other.images, new MetaDataComparer()).Any()
                || other.images.Except(this.images, new MetaDataComparer()).Any())
                return false;
            return true;
        }

        /// <summary>
        /// Når du leser bilder fra backup-collection. For da kopierer denne Images-collection.
        /// </summary>
        public void RestoreImagesBackup()
        {
            // Refills the existing list in place so holders of the Images reference see the
            // restored items.
            images.Clear();
            for (int i = 0; i < imagesBackup.Count; i++)
            {
                images.Add(imagesBackup[i]);
            }
        }

        /// <summary>
        /// Ta backup av images, slik at den kan komme tilbake ved cancel (går opp til denne stien).
        /// </summary>
        public void BackupImages()
        {
            // Snapshot of references only, not of the IMetaData objects.
            imagesBackup.Clear();
            for (int i = 0; i < images.Count; i++)
            {
                imagesBackup.Add(images[i]);
            }
        }

        public event OnEditStateChanged EditStateChanged;
        /// <summary>
        /// Called with true when the model equals its backup. Changed becomes the negation, and
        /// subscribers get that negation by ref.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            Changed = !unchanged;
            bool edited = !unchanged;
            EditStateChanged?.Invoke(ref edited);
        }

        /// <summary>
        /// Records the image flag after notifying. Changed here is not combined with this flag.
        /// </summary>
        public virtual void TrackImages(ref bool unchanged)
        {
            bool edited = !unchanged;
            EditStateChanged?.Invoke(ref edited);
            changedImages = !unchanged;
        }

        /// <summary>
        /// Sammeligner med backupvariabelen på modellen.
        /// </summary>
        /// <returns><c>true</c>, if images local was equalsed, <c>false</c> otherwise.</returns>
        public bool EqualsImagesLocal()
        {
            // Count mismatch gives false. Otherwise false if either list holds an item the other
            // lacks under MetaDataComparer.
            bool value = true;

            if (this.images.Count != this.imagesBackup.Count)
            {
                value = false;
            }
            else
            {
                if (this.images.Except(this.imagesBackup, new MetaDataComparer()).Count() > 0)
                {
                    return false;
                }
                if (this.imagesBackup.Except(this.images, new MetaDataComparer()).Count() > 0)
                {
                    return false;
                }
            }
            return value;
        }

        /// <summary>
        /// Sammeligner med backupmodel.
        /// </summary>
        /// <returns><c>true</c>, if images was equalsed, <c>false</c> otherwise.</returns>
        public bool EqualsImages()
        {
            // Reads backup.images without a null check, so SetBackup must have been called first.
            bool value = true;

            if (this.images.Count != this.backup.images.Count)
            {
                value = false;
            }
            else
            {
                if (this.images.Except(this.backup.Images, new MetaDataComparer()).Count() > 0)
                {
                    return false;
                }
                if (this.backup.Images.Except(this.images, new MetaDataComparer()).Count() > 0)
                {
                    return false;
                }
            }
            return value;
        }
        #endregion
    }
}
