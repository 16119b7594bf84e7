/*
 * Holds one shared list of competences, a list of competence categories and one competence being
 * edited, and manages that item's images. GetInitializeAsync loads both lists at the same time,
 * and GetCompetencies pages through the server using the current list length as the offset.
 * Editing works on a clone with a stored backup, so CancelCurrentItem and ResetImages can compare
 * against the backup before changes are dropped. UploadImages pushes local images, attaches them
 * to the current competence, and after full success reloads both lists and selects the item again
 * by AlternativeId. A MultipleChoices status reports unsaved changes with a title and message, and
 * PartialContent reports images that still need another try.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.CompetenceOverview;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models.CompetenceOverview;

namespace MidaTo.Shared.ViewModels
{
    public class CompetenceViewModel: PushListenerViewModel
    {
        #region Singleton

        private static object syncRoot = new object();
        private static CompetenceViewModel instance = null;

        /// <summary>
        /// Creates the instance lazily with double-checked locking. The outer null test skips the
        /// lock once the instance exists, and the inner test stops two threads that both saw null
        /// from each building one. Every read, not only the first, also sets
        /// Settings.Instance.TopListener to this instance.
        /// </summary>
        public static CompetenceViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
					    if (instance == null)
                        {
                            instance = new CompetenceViewModel(); 
                        }
                    }
                }

                Settings.Instance.TopListener = instance;

                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object. Reset creates both empty
        /// collections, so later methods can call Count, Add and Clear without null checks.
        /// </summary>
        CompetenceViewModel()
        {

            Reset();
        }

        #endregion

        #region Properties

        private ObservableCollection<Competence> competencies;
        public ObservableCollection<Competence> Competencies
        {
            get
            {
                return competencies;
            }
            private set
            {
                competencies = value;
            }
        }

        /// <summary>
        /// Set true when a page fetch returns fewer items than requested or fails. Only a forced
        /// GetCompetencies sets it back to false.
        /// </summary>
        public bool CompteneciesOverwiewBottomReached { get; set; } = false;

        private ObservableCollection<CompetenceCategory> categories;
        public ObservableCollection<CompetenceCategory> Categories
        {
            get
            {
                return categories;
            }
            private set
            {
                categories = value;
            }
        }

        private Competence currentItem;
        public Competence CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            private set
            {
                this.SetProperty(ref currentItem, value);
            }
        }

        /// <summary>
        /// Negates currentItem.Equals(), the same test CancelCurrentItem uses to detect unsaved
        /// changes. Reading it while no item is set throws.
        /// </summary>
        public bool ShowSaveButton
        {
            get
            {
                return !this.currentItem.Equals();
            }
        }

        #endregion


        #region Asynchronous methods

        /// <summary>
        /// Both fetches start before the await, so they run at the same time. The result is OK
        /// unless a fetch failed. Its status, title and error then come from the first failing
        /// result in list order, competencies before categories, and not from the one that failed
        /// first in time.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            var result = new BaseResult()
            {
                StatusCode = HttpStatusCode.OK
            };

            var results = new List<Task<BaseResult>>();

            results.Add(GetCompetencies(force: force));
            results.Add(GetCompteneceCategories(force: force));

            var resultValues = await Task.WhenAll(results.ToArray());

            for (int i = 0; i < resultValues.Length; ++i)
            {
                if (resultValues[i].StatusCode != HttpStatusCode.OK)
                {
                    result.StatusCode = resultValues[i].StatusCode;
                    result.Title = resultValues[i].Title;
                    result.Error = resultValues[i].Error;

                    break;
                }

            }
            return result;
        }

        public async Task<BaseResult> GetCompteneceCategories(bool force = false)
        {
            var categoriesResults = new CompetenceCategoriesResult();

            // With categories already loaded and no force, no request is made, and an OK result
            // with no items comes back.
            if (!force && categories != null && categories.Count > 0)
            {
                categoriesResults.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                //Get competence categories
                categoriesResults = await DataManager.GetCompetenceCategoriesAsync();
                if (categoriesResults.StatusCode == HttpStatusCode.OK)
                {
                    // The list is cleared only after a successful fetch, so a failed forced reload
                    // keeps the old categories.
                    if (force)
                        categories.Clear();
                    // Append the newly fetched competence categories to the view model
                    for (int i = 0; i < categoriesResults.Items.Count; ++i)
                    {
                        categories.Add(categoriesResults.Items[i]);
                    }
                }
            }
            return categoriesResults;
        }

        /// <summary>
        /// Example with PageSize 20 and 45 items loaded. Without force, offset is 45 and amount is
        /// 20, which asks for the next page. With force, offset is 0 and amount is 45, and the
        /// surplus of 5 rounds it up to 60, a whole number of pages covering everything already
        /// shown. overrideCount then replaces the amount and addedCount adds to it, so override 10
        /// with added 2 requests 12.
        /// </summary>
        public async Task<BaseResult> GetCompetencies(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var competenceOverviewResult = new CompetenceOverviewResult();
            // Loading stays true across the await and drops only after the list has been updated.
            Loading = true;

            int amount = cache.PageSize;
            int offset = competencies.Count;

            if (force)
            {
                offset = 0;
                amount = competencies.Count > cache.PageSize ? competencies.Count : cache.PageSize;

                var surplus = amount % cache.PageSize;

                if (surplus != 0)
                {
                    amount = amount + (cache.PageSize - surplus);
                }

                CompteneciesOverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            // Get competence range
            competenceOverviewResult = await DataManager.GetCompetenciesAsync(offset, amount);
            if (competenceOverviewResult.StatusCode == HttpStatusCode.OK)
            {
                // The clear waits for a successful fetch, so a failed forced reload leaves the
                // current list in place.
                if (force)
                    competencies.Clear();
                // Append the newly fetched competence range to the view model
                for (int i = 0; i < competenceOverviewResult.Items.Count; ++i)
                {
                    competencies.Add(competenceOverviewResult.Items[i]);
                }

                // A short page means the server has nothing more: asking for 20 and getting 12
                // sets it true. A full page leaves it false, even when that page was exactly the
                // last one.
                CompteneciesOverwiewBottomReached = competenceOverviewResult.Items.Count < amount;
            }
            else
            {
                // A failed fetch also marks the bottom as reached, which holds until a forced
                // reload resets it.
                CompteneciesOverwiewBottomReached = true;
            }

            OnPropertyChanged("Transportations");

            Loading = false;

            return competenceOverviewResult;
        }

        /// <summary>
        /// A new, empty Competence goes through the same clone-and-backup path as an existing one.
        /// </summary>
        public async Task<BaseResult> CreateNewAsync()
        {
            var result = new BaseResult();

            var competence = new Competence();

            return await SetCurrentItemAsync(competence);
        }

        /// <summary>
        /// Returns OK with no change when nothing is being edited. Without force, unsaved changes
        /// give MultipleChoices with a warning, and the item stays as it is. With force, the local
        /// files of images still Local or Fail are deleted, and Web images are left alone.
        /// currentItem itself is not cleared here.
        /// </summary>
        public BaseResult CancelCurrentItem(bool force = false)
        {
            var result = new BaseResult();

            result.StatusCode = HttpStatusCode.OK;

            if (currentItem == null)
            {
                return result;
            }

            if (!force)
            {
                if (!currentItem.Equals())
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices; // Redirect / Pointing to register cancelation

                    result.Title = StringService.Warning;
                    result.Error = StringService.RegisterNotSaved;

                    return result;
                }
            }
            else
            {
                foreach (var md in currentItem.Images)
                {
                    // Entries that are not ImageMetaData are skipped.
                    var item = md as ImageMetaData;
                    if (item != null)
                    {
                        if (item.Status == ImageStatus.Local || item.Status == ImageStatus.Fail)
                        {
                            MediaService.DeleteImageFile(item.LocalUrl);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Edits go to a clone, so the instance held in Competencies stays unchanged until it is
        /// saved and reloaded. A second clone becomes the backup that later comparisons use. item
        /// must not be null, because Clone is called on it.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(Competence item)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            this.currentItem = (Competence)item.Clone();
            var id = currentItem.Id;
            var itemBackup = (Competence)currentItem.Clone();

            this.currentItem.SetBackup(ref itemBackup);
            this.currentItem.BackupImages();

            return result;
        }

        public async Task<CompetenceSaveResult> SaveCurrentItemAsync()
        {
            var saveResult = new CompetenceSaveResult();

            ValidationResult validation = null;

            // Validate fills validation by reference. On failure no save request is made and
            // NotAcceptable comes back with the validation error. Otherwise the DataManager save
            // result is returned as it is.
            RegistrationRules.Instance.Validate(ref validation, ref this.currentItem);
            if (!validation.Valid)
            {
                saveResult.StatusCode = HttpStatusCode.NotAcceptable;
                saveResult.Title = StringService.Warning;
                saveResult.Error = validation.Error;
                return saveResult;
            }

            return await DataManager.SaveCompetenceAsync(this.currentItem);
        }

        #endregion

        /// <summary>
        /// Empties both lists through Reset and drops the item being edited.
        /// </summary>
        public override void Clear()
        {
            Reset();

            currentItem = null;
        }

        /// <summary>
        /// Creates the collections the first time and afterwards clears them in place, so existing
        /// references to the same collections stay valid.
        /// </summary>
        public void Reset()
        {

            if (competencies == null)
            {
                competencies = new ObservableCollection<Competence>();
            }
            else
            {
                competencies.Clear();
            }

            if (categories == null)
            {
                categories = new ObservableCollection<CompetenceCategory>();
            }
            else
            {
                categories.Clear();
            }

        }

        /// <summary>
        /// Throws when no item is being edited. The new metadata is marked Local and added at the
        /// end, since inserting at Count appends. The result of EqualsImagesLocal is then passed by
        /// reference to Track.
        /// </summary>
        public void AppendImage(IMetaData md)
        {
            if (this.currentItem == null)
            {
                throw new System.NullReferenceException("CurrentItem has not been set");
            }

            md.MetaStatus = MetaDataStatus.Local;
            this.currentItem.Images.Insert(this.currentItem.Images.Count, md);

            var eq = this.currentItem.EqualsImagesLocal();
            this.currentItem.Track(ref eq);
        }

        /// <summary>
        /// An index out of range is ignored without error. Only images marked Fail or Local are
        /// removed, so an already uploaded image stays. An item must be set before calling this.
        /// </summary>
        public void RemoveImage(int index)
        {
            if (index >= 0 && index < currentItem.Images.Count)
            {
                var md = currentItem.Images[index];

                if (md.MetaStatus == MetaDataStatus.Fail || md.MetaStatus == MetaDataStatus.Local)
                {
                    currentItem.Images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// With no images and no backup images the result is plain OK. Force restores the backup.
        /// Otherwise MetaDataComparer compares the lists in both directions, because Except finds
        /// only entries of the first sequence missing from the second. Any image added or removed
        /// gives MultipleChoices with a message, and nothing is restored. Except is set-based, so
        /// differences only in order or in duplicate counts are not reported.
        /// </summary>
        public BaseResult ResetImages(bool force = false)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (currentItem.Images.Count == 0 && currentItem.ImagesBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            if (force)
            {
                currentItem.RestoreImagesBackup();
            }
            else
            {
                if (currentItem.Images.Except(currentItem.ImagesBackup, new MetaDataComparer()).Count() > 0 ||
                    currentItem.ImagesBackup.Except(currentItem.Images, new MetaDataComparer()).Count() > 0)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;

                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;

                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// The current images become the backup, so a later ResetImages compares against this
        /// state.
        /// </summary>
        public void SaveImages()
        {
            currentItem.BackupImages();
        }

        /// <summary>
        /// Each image can take two steps in one pass. A Local image is read and uploaded, becoming
        /// Unassigned. An Unassigned or Fail image is then attached to the competence by
        /// AlternativeId, becoming Web on success and Fail otherwise. Web images and entries that
        /// are not ImageMetaData are skipped. The backup is taken first.
        /// </summary>
        public async Task<BaseResult> UploadImages()
        {
            currentItem.BackupImages();

            var result = new BaseResult();
            var imageResult = new ImageResult();
            imageResult.StatusCode = HttpStatusCode.OK;

            for (var j = 0; j < currentItem.Images.Count; j++)
            {
                var imd = currentItem.Images[j] as ImageMetaData;

                // Skip MetaData that has already been uploaded
                if (imd != null && imd.Status != ImageStatus.Web)
                {
                    // Meaning it has not been uploaded yet
                    // IMD.Url is path to image
                    if (imd.Status == ImageStatus.Local)
                    {
                        var bytes = await MediaService.GetBytesAsync(imd.Url);

                        // When the bytes cannot be read, the image stays Local and is counted as
                        // failed below.
                        if (bytes == null)
                            continue;

                        // Create DTO
                        var dto = new ImageDTO(25, null, null, null, null, imd.Latitude, imd.Longitude, imd.Altitude, imd.Accuracy, imd.Url, string.Empty, null, imd.RoadReference, imd.DateTimeStr);

                        // A failed upload leaves the status Local, so the attach step is skipped
                        // and the next call tries the upload again.
                        imageResult = await dManager.UploadImageAsync(bytes, dto);

                        // Success uploading image
                        if (imageResult.StatusCode == HttpStatusCode.OK)
                        {
                            // must not delete image if offline, otherwise if parent is deleted, the file will be deleted
                            if (!IsOffline)
                            {
                                var filePath = imd.Url;
                                MediaService.DeleteImageFile(filePath);
                            }

                            // After a successful upload the image is Unassigned and its Url
                            // becomes the returned upload location, so the attach step that
                            // follows in this same pass sends that location and not the local
                            // path. The Url goes first: an http address marks the image Web.
                            imd.Url = imageResult.Url;
                            imd.Status = ImageStatus.Unassigned;
                            imd.MetaStatus = MetaDataStatus.Unassigned;
                        }
                    }

                    // Must not be an else, only in this way the statuses where uploading image succeeded but attaching it timed out can be used.
                    if (imd.Status == ImageStatus.Unassigned || imd.Status == ImageStatus.Fail)
                    {
                        var cdoc = new CompetenceDocument()
                        {
                            S3FileName = imd.Url
                        };

                        CompetenceDocumentResult attachImageResult = await DataManager.AddCompetenceDocument(currentItem.AlternativeId, cdoc);
                        if (attachImageResult.StatusCode == HttpStatusCode.OK)
                        {
                            imd.Status = ImageStatus.Web;
                            imd.MetaStatus = MetaDataStatus.Web;
                            // When the link starts with a quote, the first and last characters are
                            // removed, so a link wrapped in quotes becomes just the text inside
                            // them.
                            imd.Url = attachImageResult.Link.StartsWith("\"") ? attachImageResult.Link.Substring(1, attachImageResult.Link.Length - 2) : attachImageResult.Link;
                        }
                        else
                        {
                            // Fail lets a later call try the attach again without uploading again,
                            // because Url already holds the upload location.
                            imd.Status = ImageStatus.Fail;
                            imd.MetaStatus = MetaDataStatus.Fail;
                        }
                    }
                }
            }
            // Counts images still Local, Fail, or with MetaStatus Unassigned. Any such image gives
            // PartialContent with a message holding the count and the singular or plural word, for
            // example 1 with the lowercased Image text.
            int imagesFailedToUploadCount =
                currentItem.Images.Count(md => md is ImageMetaData && (((ImageMetaData)md).Status == ImageStatus.Local || ((ImageMetaData)md).Status == ImageStatus.Fail || ((ImageMetaData)md).MetaStatus == MetaDataStatus.Unassigned));
            if (imagesFailedToUploadCount > 0)
            {
                result.StatusCode = HttpStatusCode.PartialContent;

                if (imagesFailedToUploadCount > 0)
                {
                    var whatToRetry = (imagesFailedToUploadCount == 1) ? StringService.Image : StringService.Images;
                    var message = string.Format(StringService.ImagesFailedToUploadRetry, imagesFailedToUploadCount, whatToRetry.ToLower());

                    result.Title = StringService.Error;
                    result.Error = message;
                }
            }
            else
            {
                result.StatusCode = HttpStatusCode.OK;
                // The id is taken before the reload. It then finds the reloaded copy of the item,
                // which SetCurrentItemAsync clones into currentItem with a fresh backup. The
                // reload's own result is not checked.
                var currentItemId = currentItem.AlternativeId;

                // We need to get the competence list from the server, as of now currentItem has an s3 link to the document, we need the "outer" link
                // I.E. the hyperlink with the server ID instead of the S3 Bucket!
                await GetInitializeAsync(force: true);
                await SetCurrentItemAsync(competencies.FirstOrDefault(c => c.AlternativeId.Equals(currentItemId)));
            }

            return result;
        }
    }
}
