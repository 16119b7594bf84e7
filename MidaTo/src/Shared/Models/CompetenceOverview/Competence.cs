/*
 * Holds one competence record: its name, category, completion, notification and expiry dates,
 * comment, and attached images or PDFs. It is bound to JSON fields, and Status works out an expiry
 * state from the dates. Edits are tracked against a backup copy. SetBackup stores the reference
 * model, Equals() compares the current values with it, and Track or TrackImages set the Changed
 * flags and raise EditStateChanged. Images can be saved and restored in place through a second
 * list so they can be rolled back on cancel. Documents become Images through Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.RoadRefV3;

namespace MidaTo.Shared.Models.CompetenceOverview
{
    public class Competence : BaseINamed, ICloneable, IEquatable<Competence>
    {
        #region Fields
        private CompetenceCategory category;
        /// <summary>
        /// Reference model stored by SetBackup, and the target of Equals() and EqualsImages. It
        /// stays null until SetBackup runs.
        /// </summary>
        private Competence backup;
        /// <summary>
        /// Set by TrackImages and read only through Changed, so an image edit keeps Changed true
        /// even after Track reports the fields as unchanged.
        /// </summary>
        private bool changedImages;
        private bool changed;
        /// <summary>
        /// Working attachment list. imagesBackup holds the snapshot taken by BackupImages, and both
        /// lists are only ever cleared and refilled, never replaced, except through the property
        /// setters.
        /// </summary>
        protected List<IMetaData> images;
        protected List<IMetaData> imagesBackup;
        /// <summary>
        /// Fallback name from JSON. It is used only while no CompetenceCategory object is attached.
        /// </summary>
        private string categoryName;
        #endregion

        #region Constructor
        public Competence()
        {
            images = new List<IMetaData>();
            imagesBackup = new List<IMetaData>();
            Documents = new List<MetaDataProxy>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The numeric Id is kept out of JSON. The JSON field "Id" binds to AlternativeId instead,
        /// so deserialized records are identified by the string.
        /// </summary>
        [JsonIgnore]
        public override int Id
        {
            get
            {
                return base.Id;
            }

            set
            {
                base.Id = value;
            }
        }

        [JsonProperty("Id")]
        public override string AlternativeId
        {
            get
            {
                return base.AlternativeId;
            }

            set
            {
                base.AlternativeId = value;
            }
        }

        /// <summary>
        /// Dates are compared with today's date at midnight, and a record with no CompletionDate is
        /// always Normal. Example, with a completion date set: expiry equal to today gives Expired,
        /// whatever NotifyDate holds. With no expiry, a notify date of tomorrow gives Normal, while
        /// a notify date of today or earlier gives Notify.
        /// </summary>
        public ExpiryStatus Status
        {
            get
            {
                if (CompletionDate != null)
                {
                    if (ExpiryDate != null && (DateTime)ExpiryDate <= DateTime.Today)
                    { return ExpiryStatus.Expired; }

                    if (NotifyDate != null)
                    {
                        if ((DateTime)NotifyDate > DateTime.Today)
                            return ExpiryStatus.Normal;
                        else
                            return ExpiryStatus.Notify;
                    }
                    else
                        return ExpiryStatus.Normal;
                }
                else
                    return ExpiryStatus.Normal;
            }
        }

        [JsonProperty("Competence")]
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
        }

        [JsonProperty("Completed")]
        public DateTime? CompletionDate { get; set; }

        [JsonProperty("Notification")]
        public DateTime? NotifyDate { get; set; }

        [JsonProperty("Expire")]
        public DateTime? ExpiryDate { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Reading prefers the attached category's Name over the stored string. Writing only
        /// changes the stored string, so the written value is visible only while Category is null.
        /// </summary>
        [JsonProperty("Category")]
        public string CategoryName
        {
            get
            {
                if (category != null)
                    return category.Name;
                return categoryName;
            }
            set
            {
                categoryName = value;
            }
        }

        [JsonIgnore]
        public CompetenceCategory Category
        {
            get
            {
                return category;
            }

            set
            {
                category = value;
            }
        }

        [JsonIgnore]
        public List<IMetaData> ImagesBackup
        {
            get
            {
                return imagesBackup;
            }

            set
            {
                SetProperty(ref imagesBackup, value);
            }
        }

        [JsonIgnore]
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
        /// True when either the field edits or the image edits were flagged. Setting it only
        /// changes the field flag, so it cannot clear an image change.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get
            {
                return changed || changedImages;
            }

            set
            {
                SetProperty(ref changed, value);
            }
        }

        public List<MetaDataProxy> Documents { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Appends one IMetaData per Documents entry without clearing Images first, so a second
        /// call adds the same attachments again. The proxy is copied into a local because
        /// MetaHelper.Create takes it by ref.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < Documents.Count; i++)
            {
                MetaDataProxy pic = Documents[i];
                Images.Add(MetaHelper.Create(ref pic));
            }
        }

        /// <summary>
        /// Når du leser bilder fra backup-collection. For da kopierer denne Images-collection.
        /// </summary>
        public void RestoreImagesBackup()
        {
            // The existing list object is emptied and refilled rather than replaced, so anything
            // holding the Images list sees the restored items. The items are the same references
            // the snapshot held.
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
            // Copies references only. Later edits to an IMetaData object itself are not undone by
            // RestoreImagesBackup.
            imagesBackup.Clear();
            for (int i = 0; i < images.Count; i++)
            {
                imagesBackup.Add(images[i]);
            }
        }

        /// <summary>
        /// Builds a detached copy through the base fields, so the property setters do not run. The
        /// category is rebuilt with only Id and Name. Documents, the backup reference and the image
        /// snapshot are not copied.
        /// </summary>
        public object Clone()
        {
            Competence value = new Competence();
            value.id = id;
            value.alternativeId = alternativeId;
            value.name = name;
            value.Comment = Comment;
            value.CompletionDate = CompletionDate;
            value.ExpiryDate = ExpiryDate;
            value.NotifyDate = NotifyDate;
            value.categoryName = categoryName;

            if (category != null)
            {
                value.category = new CompetenceCategory
                {
                    Id = category.Id,
                    Name = category.Name
                };
            }

            // Attachments are copied as new objects, one per ImageMetaData or PDFMetaData. An
            // entry of any other IMetaData type is left out of the clone.
            if (images != null)
            {
                value.images = new List<IMetaData>();
                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i] is ImageMetaData)
                    {
                        ImageMetaData imd = images[i] as ImageMetaData;
                        ImageMetaData newImd = new ImageMetaData()
                        {
                            Url = imd.Url,
                            Status = imd.Status,
                            LocalUrl = imd.LocalUrl,
                            Longitude = imd.Longitude,
                            Latitude = imd.Latitude,
                            Accuracy = imd.Accuracy,
                            Altitude = imd.Altitude,
                        };
                        value.images.Add(newImd);
                    }
                    else if (images[i] is PDFMetaData)
                    {
                        PDFMetaData pdf = images[i] as PDFMetaData;
                        PDFMetaData newpdf = new PDFMetaData()
                        {
                            Url = pdf.Url,
                            LocalUrl = pdf.LocalUrl,
                            MetaStatus = pdf.MetaStatus
                        };
                        value.images.Add(newpdf);
                    }
                }
            }

            // A fresh clone starts unedited. changedImages is already false on the new object.
            value.changed = false;
            return value;
        }

        /// <summary>
        /// Compares with the model stored by SetBackup. When no backup is set, this is Equals(null)
        /// and returns false.
        /// </summary>
        public bool Equals()
        {
            return this.Equals(backup);
        }

        /// <summary>
        /// Identity is the string AlternativeId, not Id, and categories match on Id alone. Dates
        /// compare as nullable values, and the comment compares ordinally. Images must have equal
        /// counts, and neither list may hold an item that MetaDataComparer finds missing from the
        /// other. Except works on distinct items, so for example [a, a, b] and [a, b, b] count as
        /// equal.
        /// </summary>
        public bool Equals(Competence other)
        {
            if (other == null)
                return false;

            if (this.alternativeId != other.alternativeId)
                return false;

            if (!string.Equals(this.name, other.name))
                return false;

            if ((this.category != null && other.category == null) ||
                (this.category == null && other.category != null) ||
                (this.category != null && other.category != null && this.category.Id != other.category.Id))
                return false;

            if (this.CompletionDate != other.CompletionDate)
                return false;

            if (this.ExpiryDate != other.ExpiryDate)
                return false;

            if (this.NotifyDate != other.NotifyDate)
                return false;

            if (!string.Equals(this.Comment, other.Comment, StringComparison.Ordinal))
                return false;

            // Image comparison runs last and compares against other's images as sets.
            if (this.images.Count != other.images.Count ||
                this.images.Except(other.images, new MetaDataComparer()).Any() ||
                other.images.Except(this.images, new MetaDataComparer()).Any())
                return false;
            return true;
        }

        public event OnEditStateChanged EditStateChanged;
        /// <summary>
        /// The argument means "unchanged". Changed is set to its negation, and subscribers receive
        /// the negated value by ref.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            Changed = !unchanged;
            bool edited = !unchanged;
            EditStateChanged?.Invoke(ref edited);
        }

        /// <summary>
        /// Raises EditStateChanged before recording the image flag, so a handler that reads Changed
        /// still sees the old image state.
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
            // Compares the working images with the local snapshot from BackupImages. A count
            // mismatch gives false, and otherwise the result is false if either list has an item
            // missing from the other under MetaDataComparer.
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
            // Same test as EqualsImagesLocal, but against the backup model's images. It
            // dereferences backup directly, so SetBackup must have been called first.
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

        /// <summary>
        /// Setter denne modelen å være den som ble mottatt fra backend.
        /// </summary>
        public void SetBackup(ref Competence backup)
        {
            // Only the field flag is reset. An image change recorded by TrackImages still makes
            // Changed true.
            this.backup = backup;
            changed = false;
        }
        #endregion
    }
}
