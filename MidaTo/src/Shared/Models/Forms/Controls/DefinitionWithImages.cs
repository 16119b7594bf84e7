/*
 * Adds an image list with a working copy and a backup to a form definition, so edits can be
 * compared with the backed-up state and rolled back to it. BackupImages snapshots Images into
 * ImagesBackup, RestoreImagesBackup copies them back, and EqualsImagesLocal tells whether the two
 * still match. Track stores the result of such a check in Changed and passes it on to
 * EditStateChanged listeners. Both comparison methods sort the lists they compare in place.
 */
using Newtonsoft.Json;
using System.Linq;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class DefinitionWithImages : DefinitionBase, IImageContainer
    {
        public event OnEditStateChanged EditStateChanged;

        [JsonIgnore]
        public int Id => definitionId;

        [JsonIgnore]
        public int PictureType => pictureType;

        /// <summary>
        /// Serialized under the JSON name "Pictures"; Id, PictureType, the backup list and Changed
        /// stay out of the JSON.
        /// </summary>
        [JsonProperty("Pictures")]
        public ObservableList<ImageMetaData> Images
        {
            get { return images; }
            set { SetProperty(ref images, value); }
        }

        [JsonIgnore]
        public ObservableList<ImageMetaData> ImagesBackup
        {
            get { return imagesBackup; }
            set { SetProperty(ref imagesBackup, value); }
        }

        [JsonIgnore]
        public bool Changed
        {
            get { return changed; }
            set { SetProperty(ref changed, value); }
        }

        protected ObservableList<ImageMetaData> images;
        protected ObservableList<ImageMetaData> imagesBackup;
        bool suppressTrackEvent = false;
        bool changed = false;

        /// <summary>
        /// Both lists start empty, so the comparison and copy methods can run before any images are
        /// set.
        /// </summary>
        public DefinitionWithImages()
        {
            images = new ObservableList<ImageMetaData>();
            imagesBackup = new ObservableList<ImageMetaData>();
        }

        /// <summary>
        /// Equal only when both lists have the same count and, after each is sorted with
        /// ImageMetaDataComparer, every position holds the same Status and a Url that matches
        /// ignoring case. For example, two entries with equal statuses and Urls "A.jpg" and "a.jpg"
        /// count as equal.
        /// </summary>
        public bool EqualsImagesLocal()
        {
            var result = true;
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
        /// unchanged is only read here; the handler gets its own copy by reference, so anything it
        /// writes there does not reach the caller.
        /// </summary>
        public void Track(ref bool unchanged)
        {
            Changed = !unchanged;
            OnEditStateChanged stateHandler = EditStateChanged;
            if (stateHandler != null && !suppressTrackEvent)
            {
                var state = !unchanged;
                stateHandler(ref state);
            }
        }

        /// <summary>
        /// Refills the existing Images list instead of assigning ImagesBackup to it, so the two
        /// lists remain separate instances and later additions or removals in Images leave the
        /// backup as it is.
        /// </summary>
        public void RestoreImagesBackup()
        {
            images.Clear();
            for (var i = 0; i < imagesBackup.Count; i++)
            {
                images.Add(imagesBackup[i]);
            }
        }

        public void BackupImages()
        {
            imagesBackup.Clear();
            for (var i = 0; i < images.Count; i++)
            {
                imagesBackup.Add(images[i]);
            }
        }

        /// <summary>
        /// Same test as EqualsImagesLocal, but against other's Images, which is sorted in place as
        /// well.
        /// </summary>
        public bool DefinitionWithImagesEquals(DefinitionWithImages other)
        {
            var result = true;
            if (images.Count != other.Images.Count)
            {
                result = false;
            }
            else
            {
                images.Sort(new ImageMetaDataComparer());
                other.Images.Sort(new ImageMetaDataComparer());
                for (var i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != other.Images[i].Status)
                    {
                        result = false;
                        break;
                    }
                }

                for (var i = 0; i < images.Count; i++)
                {
                    if (string.Compare(images[i].Url, other.Images[i].Url, true) != 0)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}
