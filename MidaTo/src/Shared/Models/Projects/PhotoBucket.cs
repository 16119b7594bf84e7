/*
 * Holds one photo registration as a bindable model: project, optional subproject, comment, image
 * metadata, location, user and date. It also tracks whether these have been edited. Setting
 * Project, SubProject or Comment runs Equals(), which checks the tracked fields against a backup
 * PhotoBucket given through SetBackup. It also checks the current images against a local snapshot
 * taken by BackupImages. Track then stores the result in Changed and may raise EditStateChanged.
 * Until SetBackup is called, backup is null and every tracked edit marks the bucket as changed.
 */
using System;
using System.Linq;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Projects
{
    public class PhotoBucket : BindableBase, ICloneable, IEquatable<PhotoBucket>
    {
        #region Privates

        /// <summary>
        /// Only the reference is held. Edits made later to the object passed in change what
        /// Equals() compares against.
        /// </summary>
        PhotoBucket backup;

        protected ProjectInner project;
        protected SubProject subProject;
        protected bool isTracking;
        protected string comment;
        protected ObservableList<ImageMetaData> images;
        protected ObservableList<ImageMetaData> imagesBackup;
        /// <summary>
        /// Starts true, so EditStateChanged stays silent until a caller sets SuppresTrackEvent to
        /// false. Changed is still updated while events are suppressed.
        /// </summary>
        private bool suppressTrackEvent = true;

        private bool changed;

        #endregion Privates

        #region Properties

        private int id;
        private UserPermission byUser;
        private DateTime date;
        private ImageMetaData picture;
        private string roadReference;
        private LocationPoint geoCoordinate;
        private int lastProjectId = -1;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Both lists are created up front, so the equality, clone and backup methods can read
        /// Count without null checks.
        /// </summary>
        public PhotoBucket()
        {
            images = new ObservableList<ImageMetaData>();
            imagesBackup = new ObservableList<ImageMetaData>();
        }

        public PhotoBucket(ImageDTO dto, Project pr, SubProject subPr) : this()
        {
            // The project field is written directly, so the Project setter's subproject clearing
            // and tracking do not run. HasSubprojects stays null here, so ShowSubProject is false
            // for a bucket built from a DTO.
            if(pr != null)
            {
                project = new ProjectInner(){Id = pr.Id, Name = pr.Name};
            }

            subProject = subPr;

            // Comment goes through its setter, which runs Equals(). With no backup yet,
            // Equals(null) is false, so a bucket built by this constructor starts with Changed set
            // to true.
            Date = dto.CreationTime;
            Comment = dto.Comment;

            picture = new ImageMetaData(){Url = dto.Url};

            // A missing latitude or longitude becomes 0.
            GeoCoordinate = new LocationPoint(){Lat = dto.Latitude ?? 0, Lon = dto.Longitude ?? 0 };

            RoadReference = string.Empty;

            ByUser = new UserPermission();
        }


        #endregion Constructors

        #region Public Properties

        [Newtonsoft.Json.JsonProperty(PropertyName = "Project")]
        public virtual ProjectInner Project
        {
            get { return this.project; }
            set
            {
                // After storing the new project, the subproject is kept only when HasSubprojects
                // is null, or when it is true and the Id equals lastProjectId. Example:
                // HasSubprojects false clears it. HasSubprojects true with Id 7 and lastProjectId
                // -1 also clears it.
                SetProperty(ref project, value, "Project");
                if (project == null)
                {
                    subProject = null;
                }
                else if (project.HasSubprojects != null)
                {
                    if (project.HasSubprojects == false || (project.HasSubprojects == true && !project.Id.Equals(lastProjectId)))
                    {
                        subProject = null;
                    }
                }

                // This runs after the subproject may have been cleared, so the comparison sees the
                // cleared value. ShowSubProject is notified because it depends on the project.
                var unchanged = this.Equals();
                Track(ref unchanged);
                OnPropertyChanged("ShowSubProject");

            }
        }

        public SubProject SubProject
        {
            get { return this.subProject; }
            set
            {
                SetProperty(ref subProject, value, "SubProject");
                var unchanged = this.Equals();
                Track(ref unchanged);
            }
        }

        public string Comment
        {
            get { return this.comment; }
            set
            {
                SetProperty(ref comment, value, "Comment");
                var unchanged = this.Equals();
                Track(ref unchanged);
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public bool IsTracking
        {
            get { return this.isTracking; }
            set
            {
                SetProperty(ref isTracking, value, "IsTracking");
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public bool ShowSubProject
        {
            get
            {
                // The result is RegistrationRules.Instance.SubProject only when a project is set
                // and HasSubprojects is true. A null project, or a HasSubprojects of null or
                // false, gives false.
                if (project != null)
                {
                    if (project.HasSubprojects != null)
                    {
                        if ((bool)project.HasSubprojects)
                        {
                            return RegistrationRules.Instance.SubProject;
                        }
                    }
                }

                return false;
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public bool SuppresTrackEvent { get { return suppressTrackEvent; } set { suppressTrackEvent = value; } }

        /// <summary>
        /// The image lists, Changed, IsTracking and the suppress flag are excluded from JSON.
        /// Picture, location, user and date are serialized.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        public ObservableList<ImageMetaData> Images
        {
            get { return this.images; }
            set { SetProperty(ref images, value, "Images"); }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public ObservableList<ImageMetaData> ImagesBackup
        {
            get { return this.imagesBackup; }
            set { SetProperty(ref imagesBackup, value, "ImagesBackup"); }
        }

        public int Id
        {
            get { return this.id; }
            set
            {
                SetProperty(ref id, value, "Id");
            }
        }

        public string RoadReference
        {
            get { return this.roadReference; }
            set
            {
                SetProperty(ref roadReference, value, "RoadReference");
            }
        }

        public LocationPoint GeoCoordinate
        {
            get { return this.geoCoordinate; }
            set
            {
                SetProperty(ref geoCoordinate, value, "GeoCoordinate");
            }
        }
 
        public UserPermission ByUser
        {
            get { return this.byUser; }
            set
            {
                SetProperty(ref byUser, value, "ByUser");
            }
        }

        public DateTime Date
        {
            get { return this.date; }
            set
            {
                SetProperty(ref date, value, "Date");
            }
        }

        public ImageMetaData Picture
        {
            get { return this.picture; }
            set
            {
                SetProperty(ref picture, value, "Picture");
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public bool Changed
        {
            get { return this.changed; }
            set
            {
                SetProperty(ref changed, value, "Changed");
            }
        }

        #endregion Properties

        #region Events

        public event OnEditStateChanged EditStateChanged;

        #endregion Events

        #region Public Methods

        /// <summary>
        /// Changed is always updated. The handler gets a reference to a local copy, so if the
        /// handler rewrites that value it does not flow back into unchanged or Changed.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            this.Changed = !unchanged;

            var handler = EditStateChanged;

            if (handler != null && !suppressTrackEvent)
            {
                var edited = !unchanged;
                handler(ref edited);
            }
        }

        /// <summary>
        /// The ref parameter is only read, never reassigned; the caller's variable is left as it
        /// was.
        /// </summary>
        public void SetBackup(ref PhotoBucket backup)
        {
            this.backup = backup;
        }

        #endregion Public Methods

        #region Public Overridings

        /// <summary>
        /// Project and subproject are copied only by Id, Name and (for the project) HasSubprojects.
        /// The copy leaves out id, picture, the image snapshot, backup, the change flags and event
        /// handlers. Project, subproject and comment are written straight to fields, so no tracking
        /// runs on the new instance.
        /// </summary>
        public object Clone()
        {
            PhotoBucket pb = new PhotoBucket();

            //Project
            if (project != null)
            {
                pb.project = new ProjectInner();
                pb.project.Id = project.Id;
                pb.project.Name = project.Name;
                pb.project.HasSubprojects = project.HasSubprojects;
            }

            //SubProject
            if (subProject != null)
            {
                pb.subProject = new SubProject();
                pb.subProject.Id = subProject.Id;
                pb.SubProject.Name = subProject.Name;
            }

            pb.comment = comment;

            // Each image becomes a new ImageMetaData, so edits to the clone's images leave the
            // original's untouched.
            for(int i = 0; i < images.Count; i++)
            {
                ImageMetaData img = images[i];

                ImageMetaData imgMetaBackup = new ImageMetaData();
                imgMetaBackup.Accuracy = img.Accuracy;
                imgMetaBackup.Altitude = img.Altitude;
                imgMetaBackup.Latitude = img.Latitude;
                imgMetaBackup.Longitude = img.Longitude;
                imgMetaBackup.Status = img.Status;
                imgMetaBackup.Url = img.Url;

                pb.images.Add(imgMetaBackup);
            }

            pb.RoadReference = roadReference;

            if (geoCoordinate != null)
            {
                pb.GeoCoordinate = new LocationPoint()
                {
                    Lat = geoCoordinate.Lat,
                    Lon = geoCoordinate.Lon,
                    Accuracy = geoCoordinate.Accuracy,
                    BatteryStatus = geoCoordinate.BatteryStatus,
                    Height = geoCoordinate.Height,
                    Name = geoCoordinate.Name,
                    PositionDate = geoCoordinate.PositionDate,
                    Speed = geoCoordinate.Speed
                };
            }

            if (byUser != null)
            {
                pb.ByUser = new UserPermission()
                {
                    Id = byUser.Id,
                    Name = byUser.Name,
                    UserName = byUser.UserName,
                    Role = byUser.Role,
                    DepartmentId = byUser.DepartmentId,
                    CompanyName = byUser.CompanyName
                };
            }

            pb.date = date;

            return pb;
        }

        #endregion Public Overridings

        #region IEquitable Implementation

        /// <summary>
        /// The single &amp; evaluates both sides, so EqualsImagesLocal always runs. It sorts both
        /// image lists even when the field comparison has already failed.
        /// </summary>
        public bool Equals()       
        {
            return Equals(backup) & EqualsImagesLocal();
        }

        /// <summary>
        /// Project and subproject match by Id alone, and two nulls count as equal. Comment uses
        /// ordinal string equality. Images, road reference, location, user, date and id are not
        /// compared. Example: both project Ids are 3 but the names differ, and the result is still
        /// true.
        /// </summary>
        public bool Equals(PhotoBucket other)
        {
             if (other == null)
            {
                return false;
            }

            if((this.project != null && other.project == null) ||
                (this.project == null && other.project != null) ||
                (this.project != null && other.project != null && this.project.Id != other.project.Id))
            {
                return false;
            }

            if ((this.subProject != null && other.subProject == null) ||
               (this.subProject == null && other.subProject != null) ||
               (this.subProject != null && other.subProject != null && this.subProject.Id != other.subProject.Id))
            {
                return false;
            }

            if (this.comment != other.Comment)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks against the backup bucket's images instead of the local snapshot. The result is
        /// false when there is no backup or the counts differ. Both lists are sorted in place with
        /// ImageMetaDataComparer so positions line up. Then every index must match on Status and on
        /// Url, ignoring case.
        /// </summary>
        public virtual bool EqualsImages()
        {
            bool result = true;

            if(backup == null || images.Count != backup.images.Count)
            {
                result = false;
            }
            else
            {
                images.Sort(new ImageMetaDataComparer());
                backup.images.Sort(new ImageMetaDataComparer());

                for(var i = 0; i < images.Count; i++ )
                {
                    if(images[i].Status != backup.images[i].Status)
                    {
                        result = false;
                        break;
                    }
                }

                // There is no break here, but result can only turn false, so the outcome is the
                // same as stopping early.
                for(var i = 0; i < images.Count; i++ )
                {
                    if(string.Compare(images[i].Url, backup.images[i].Url, true) != 0)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Applies the same rule as EqualsImages to imagesBackup. BackupImages stores the same
        /// objects, so changing an item's Status or Url in place shows up in both lists and is not
        /// detected. Only adding, removing or replacing items changes the result.
        /// </summary>
        public bool EqualsImagesLocal()
        {
            bool result = true;

            if (images.Count != imagesBackup.Count)
            {
                result = false;
            }
            else
            {
                images.Sort(new ImageMetaDataComparer());
                imagesBackup.Sort(new ImageMetaDataComparer());

                for (var i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != imagesBackup[i].Status)
                    {
                        result = false;
                        break;
                    }
                }

                for (var i = 0; i < images.Count; i++)
                {
                    if (string.Compare(images[i].Url, imagesBackup[i].Url, true) != 0)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Refills the existing Images list instead of replacing it, so bindings to Images keep the
        /// same collection object.
        /// </summary>
        public void RestoreImagesBackup()
        {
            images.Clear();
            for (int i = 0 ; i < imagesBackup.Count; i++)
            {
                images.Add(imagesBackup[i]);
            }
        }

        /// <summary>
        /// Takes a snapshot of references only; it does not copy the ImageMetaData items.
        /// </summary>
        public void BackupImages()
        {
            imagesBackup.Clear();
            for(int i = 0 ; i < images.Count; i++)
            {
                imagesBackup.Add(images[i]);
            }
        }

        #endregion IEquitable Implementation
    }
}
