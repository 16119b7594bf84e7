/*
 * Singleton view model that loads work routes, makes one of them the current route, and lets the
 * user complete that route's instances one at a time with images attached. A route is chosen from
 * the loaded list or by id. Choosing it appends Done and Not done activities with negative ids,
 * and for GPS routes the instances may be sorted by position. Completing an instance first gets a
 * route-level done id from the data manager when none exists. It then posts the instance, uploads
 * its local images and merges refreshed server state back into the current route; the route itself
 * is closed once no uncompleted instances remain. Nearly every method reads the shared current
 * route and current instance fields, so a route, and for image work an instance, must be set
 * first, and image edits are compared against a backup taken when the instance is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.WorkRoutes;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkRoutes;

namespace MidaTo.Shared.ViewModels
{
    public class WorkRoutesViewModel : PushListenerViewModel
    {
        #region MainProperties
        private ObservableCollection<Workroute> workRoutesCollection;
        /// <summary>
        /// The comparison ignores case, so changing only the letter case (for example "Road" to
        /// "road") stores nothing and raises no notification. An accepted value is also copied into
        /// lastWorkRoutesSearchTerm.
        /// </summary>
        public string WorkRoutesSearchTerm
        {
            get => workRoutesSearchTerm; set
            {
                if (string.Compare(workRoutesSearchTerm, value, true) != 0)
                {
                    SetProperty(ref workRoutesSearchTerm, value);
                    OnPropertyChanged("WorkRoutesSearchTerm");
                    lastWorkRoutesSearchTerm = workRoutesSearchTerm;
                }
            }
        }

        public ObservableCollection<Workroute> WorkRoutesCollection { get => workRoutesCollection; set => SetProperty(ref workRoutesCollection, value); }
        public Workroute CurrentItem { get => currentItem; set => SetProperty(ref currentItem, value); }

        public WorkrouteInstance CurrentInstanceItem { get => currentInstanceItem; set => SetProperty(ref currentInstanceItem, value); }

        /// <summary>
        /// The choice is persisted to settings only outside impersonation and only when the current
        /// route has GPS. The backing field is updated in every case. The setter reads
        /// currentItem.HasGps whenever it is not impersonated, so it expects a current route.
        /// </summary>
        public bool SortByGps
        {
            get => sortByGps;
            set
            {
                if (!Settings.Instance.IsImpersonated)
                {
                    if (currentItem.HasGps)
                    {
                        Settings.Instance.WorkrouteLastSortbyGPS = value;
                        Settings.Instance.FlushIndices();
                    }
                }
                SetProperty(ref sortByGps, value);
            }
        }
        #endregion

        #region Fields, Instance
        private bool workRoutesOverwiewBottomReached;
        private string workRoutesSearchTerm;
        private Workroute currentItem;
        private WorkrouteInstance currentInstanceItem;
        private WorkrouteInstance backupInstanceItem;
        private bool sortByGps;
        /// <summary>
        /// Time the current route was selected. It becomes an instance's start time when completing
        /// from the list, and it is filled in by completion if it was never set.
        /// </summary>
        private DateTime startWorkRoute;
        /// <summary>
        /// Set only after a successful list load.
        /// </summary>
        private DateTime lastWorkRouteUpdateTime;
        

        /// <summary>
        /// Reset leaves the collection non-null, so methods that read workRoutesCollection.Count
        /// can rely on it from construction.
        /// </summary>
        private WorkRoutesViewModel()
        {
            Reset();
        }

        private static WorkRoutesViewModel instance;

        /// <summary>
        /// Double-checked locking on syncRoot creates the single instance. Every read of this
        /// property, not just the first, sets this instance as Settings.Instance.TopListener.
        /// </summary>
        public static new WorkRoutesViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WorkRoutesViewModel();
                    }
                }
                Settings.Instance.TopListener = instance;
                return instance;
            }
        }
        /// <summary>
        /// Kept in step with the search term setter and cleared together with the term in
        /// ClearTemporaryItems.
        /// </summary>
        private string lastWorkRoutesSearchTerm = string.Empty;
        #endregion

        #region Public Methods
        /// <summary>
        /// Clears the search term through the field, so no notification is raised, and empties or
        /// creates the collection before loading. Results are checked in order and the first non-OK
        /// one is returned; otherwise a new OK result is returned. Loading is turned on here and
        /// turned off by GetWorkRoutesList.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync()
        {
            Loading = true;
            workRoutesSearchTerm = string.Empty;
            List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();
            if (workRoutesCollection == null)
                workRoutesCollection = new ObservableCollection<Workroute>();
            else
                workRoutesCollection.Clear();
            tasks.Add(GetWorkRoutesList());

            BaseResult[] results = await Task.WhenAll(tasks);
            foreach (BaseResult item in results)
            {
                if (item.StatusCode != System.Net.HttpStatusCode.OK)
                    return item;
            }
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Fetches routes matching the current search term. On OK it replaces the collection with a
        /// new instance holding res.Items in server order. Because the field is assigned directly,
        /// the change notification is raised by hand. On any other status the old collection stays
        /// as it was. Loading is reset either way, and the server result is returned as is.
        /// </summary>
        public async Task<BaseResult> GetWorkRoutesList()
        {
            WorkroutesResult res = new WorkroutesResult();
            int pageSize = cache.PageSize;
            int skipItems = workRoutesCollection.Count;
            Loading = true;            
            res = await dManager.GetWorkroutes(workRoutesSearchTerm);
            if (res.StatusCode == HttpStatusCode.OK)
            {
                lastWorkRouteUpdateTime = DateTime.Now;
                workRoutesCollection = new ObservableCollection<Workroute>();

                for (int i = 0; i < res.Items.Count; i++)
                {
                    workRoutesCollection.Add(res.Items[i]);
                }

                OnPropertyChanged("WorkRoutesCollection");
            }
            Loading = false;
            return res;
        }

        

        /// <summary>
        /// Passes the data manager's result through unchanged; callers check StatusCode and Items
        /// themselves.
        /// </summary>
        public async Task<WorkroutesResult> GetWorkRouteByIdAsync(int routeId)
        {
            WorkroutesResult res = new WorkroutesResult();
            
            res = await dManager.GetWorkrouteById(routeId);
            return res;
        }

        /// <summary>
        /// A Done activity (id -2) is added only when the route has none of its own, so a route
        /// with server activities gets only Not done (id -1) appended. A null route produces a
        /// NotAcceptable result with error text and changes nothing.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(Workroute workroute)
        {
            WorkroutesResult res = new WorkroutesResult();
            Loading = true;
            if (workroute != null)
            {
                CurrentItem = workroute;
                if (currentItem.Activities.Count == 0)
                {
                    currentItem.Activities.Add(new WorkrouteActivity() { Name = StringService.Done, Id = -2, NotDone = false });
                }
                // Not done is appended only once, so calling this twice on the same
                // Workroute object leaves no duplicates.
                if (!currentItem.Activities.Any(x => x.Id == -1))
                    currentItem.Activities.Add(new WorkrouteActivity() { Name = StringService.NotDone, Id = -1, NotDone = true });
                // Stays false under impersonation, so a GPS route is then sorted with the GPS
                // option off rather than the saved preference.
                bool lastSortByGps = false;
                if (!Settings.Instance.IsImpersonated)
                {
                    if (currentItem.HasGps)
                    {
                        lastSortByGps = Settings.Instance.WorkrouteLastSortbyGPS;
                    }
                }
                if (currentItem.HasGps)
                {
                    await SortWorkroutAsync(lastSortByGps);
                }

                OnPropertyChanged("CurrentItem");
                Loading = false;
                // Recorded on each successful selection; CompliteWorkRouteInstanceAsync uses it as
                // the start time when completing from the list.
                startWorkRoute = DateTime.Now;
            }
            else
            {
                res.StatusCode = HttpStatusCode.NotAcceptable;
                res.Title = StringService.Error;
                res.Error = StringService.UnexpectedError;
            }
            Loading = false;
            return res;
        }

        /// <summary>
        /// Re-fetches the current route by id and merges completion data into the local instances
        /// that match by id. It looks first in the uncompleted list, then in the completed list.
        /// Local objects are updated in place, so anything bound to them keeps the same references;
        /// server instances with no local match are ignored. With no current route it returns
        /// NotModified without calling the server.
        /// </summary>
        public async Task<BaseResult> RefreshCurrentWorkRoutAsync()
        {
            WorkroutesResult res = new WorkroutesResult();
            if (currentItem == null)
            {
                res.StatusCode = HttpStatusCode.NotModified;
                return res;
            }

            res = await GetWorkRouteByIdAsync(currentItem.Id);
            if (res.StatusCode == HttpStatusCode.OK && res.Items != null && res.Items.Count > 0)            
            {
                Workroute wr = res.Items[0];
                WorkrouteInstance fromWri = null;
                WorkrouteInstance toWri = null;

                for (int i = 0; i < wr.WorkrouteInstances.Count; i++)
                {
                    var item = wr.WorkrouteInstances[i];
                    toWri = currentItem.UncomplitedInstances.FirstOrDefault(x => x.Id == item.Id);
                    if (toWri != null)
                    {
                        fromWri = item;
                        CopyFields(ref fromWri, ref toWri);
                    }
                    else
                    {
                        toWri = currentItem.ComplitedInstances.FirstOrDefault(x => x.Id == item.Id);
                        if (toWri != null)
                        {
                            fromWri = item;
                            CopyFields(ref fromWri, ref toWri);
                        }
                    }                
                }
            }
            return res;
        }

        /// <summary>
        /// Only last completed time, last completed user, last activity and coordinate are copied;
        /// every other field of the local instance is kept. The ref parameters are not reassigned,
        /// only their members are written.
        /// </summary>
        private void CopyFields(ref WorkrouteInstance fromWri, ref WorkrouteInstance toWri)
        {
            toWri.LastCompleted = fromWri.LastCompleted;
            toWri.LastCompletedBy = fromWri.LastCompletedBy;
            toWri.LastActivity = fromWri.LastActivity;
            toWri.GeoCoordinate = fromWri.GeoCoordinate;
        }

        /// <summary>
        /// Fetches the route by id before selecting it. For a GPS route it makes sure location
        /// tracking is on, toggling tracking once if needed and re-reading the mode. If tracking is
        /// still off, it clears currentItem and returns NotAcceptable with an error. A non-OK fetch
        /// status is returned unchanged, and an OK fetch with no items becomes NotAcceptable.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(int id)
        {
            WorkroutesResult res = new WorkroutesResult();
            Loading = true;
            res = await dManager.GetWorkrouteById(id);
            if (res.StatusCode == HttpStatusCode.OK)
            {
                if (res.Items != null && res.Items.Count > 0)
                {
                    Workroute item = res.Items[0];
                    var mode = GeopositioningSettings.Instance.LocationManagerMode;
                    // Tracking counts as on in TrackingMode or All; any other mode triggers the
                    // toggle below.
                    bool isLocationTracking = mode == LocationManagerState.TrackingMode || mode == LocationManagerState.All;
                    if (item.HasGps && !isLocationTracking)
                    {
                        await MainViewModel.Instance.ToggleLocationTrackingAsync();
                        mode = GeopositioningSettings.Instance.LocationManagerMode;
                        isLocationTracking = mode == LocationManagerState.TrackingMode || mode == LocationManagerState.All;
                        if (!isLocationTracking)
                        {
                            currentItem = null;
                            res.StatusCode = HttpStatusCode.NotAcceptable;
                            res.Title = StringService.Error;
                            res.Error = StringService.CouldNotStartLocationTracking;
                            return res;
                        }

                    }

                    // The field is assigned directly, so the CurrentItem notification is raised by
                    // hand further down. Here the added activities use ids -20 and -10, and Not
                    // done is appended without checking for an existing one.
                    currentItem = item;
                    if (currentItem.Activities.Count == 0)
                    {
                        currentItem.Activities.Add(new WorkrouteActivity() { Name = StringService.Done, Id = -20, NotDone = false });
                    }
                    currentItem.Activities.Add(new WorkrouteActivity() { Name = StringService.NotDone, Id = -10, NotDone = true });
                    bool lastSortByGps = false;
                    if (!Settings.Instance.IsImpersonated)
                    {
                        if(currentItem.HasGps)
                        {
                            lastSortByGps = Settings.Instance.WorkrouteLastSortbyGPS;
                            Settings.Instance.FlushIndices();
                        }
                    }
                    if(currentItem.HasGps)
                    {
                        await SortWorkroutAsync(lastSortByGps);
                    }
                    
                    OnPropertyChanged("CurrentItem");
                    startWorkRoute = DateTime.Now;
                }
                else
                {
                    res.StatusCode = HttpStatusCode.NotAcceptable;
                    res.Title = StringService.Error;
                    res.Error = StringService.UnexpectedError;
                }
            }
            Loading = false;
            return res;
        }

        /// <summary>
        /// A null instance throws. For an instance already completed on the server (CompliteId not
        /// 0), Images is replaced by a fresh list of Web entries built from the URLs the server
        /// returns. If that fetch fails, the list stays empty.
        /// </summary>
        public async Task<BaseResult> SetCurrentWorkrouteInstanceAsync(WorkrouteInstance instance)
        {
            if (instance == null)
            {
                throw new Exception("Invalid argument");
            }
            CurrentInstanceItem = instance;

            Loading = true;
            if (instance.CompliteId != 0)
            {
                CurrentInstanceItem.Images = new ObservableList<ImageMetaData>();
                var res = await dManager.GetImages(14, instance.CompliteId);
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    for (int i = 0; i < res.Urls.Count; i++)
                    {
                        ImageMetaData md = new ImageMetaData() 
                        {
                            Status = ImageStatus.Web,
                            Url = res.Urls[i],
                        };
                        CurrentInstanceItem.Images.Add(md);
                    }
                }
            }

            // An uncompleted instance gets the route's first activity preselected. After selection
            // that is Done whenever the route had no activities of its own.
            if (!CurrentInstanceItem.IsComplited && currentItem != null && currentItem.Activities != null && currentItem.Activities.Any())
            {
                CurrentInstanceItem.Activity = currentItem.Activities[0];
            }

            // Defaults are applied before the clone and image backup are taken. The backup
            // therefore already includes the preselected activity and start time, so later change
            // checks see only the user's edits. The method always returns OK.
            CurrentInstanceItem.Start = DateTime.Now;
            CurrentInstanceItem.Changed = false;
            WorkrouteInstance backup = (WorkrouteInstance)CurrentInstanceItem.Clone();
            CurrentInstanceItem.SetBackup(ref backup);
            CurrentInstanceItem.BackupImages();
            Loading = false;
            OnPropertyChanged("CurrentInstanceItem");
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// When the id differs from the current instance, that instance is looked up in the route
        /// and made current; an unknown id throws. With formList true, the start time is the route
        /// selection time; otherwise it is the instance's own Start. If the route has no done id
        /// yet, a route-level done record is opened first (flag true, route id) and its id is kept.
        /// A failed open is returned without posting the instance.
        /// </summary>
        public async Task<BaseResult> CompliteWorkRouteInstanceAsync(int id, bool formList = false)
        {
            CompliteWorkRouteInstanceResult res = new CompliteWorkRouteInstanceResult();            
            if (currentItem == null)
            {
                throw new Exception("Invalid argument, CurrentItem = null");
            }
            if (currentInstanceItem == null || currentInstanceItem.Id != id)
            {
                var item = currentItem.WorkrouteInstances.FirstOrDefault(x => x.Id == id);
                if (item == null)
                {
                    throw new Exception(string.Format("Invalid argument. Instance for id={0}, not found", id));
                }
                CurrentInstanceItem = item;
            }
            DateTime actualTime = formList ? startWorkRoute : currentInstanceItem.Start;
            if (currentItem.DoneId == 0)
            {
                WorkrouteDoneResult wres = await dManager.CompliteWorkRouteAsync(actualTime, true, currentItem.Id);
                if (wres.StatusCode == HttpStatusCode.OK)
                {
                    currentItem.DoneId = wres.Id;
                }
                else
                {
                    return wres;
                }
            }
            // Covers an OK response that still carries id 0.
            if (currentItem.DoneId == 0)
            {
                throw new Exception("Invalid argument. currentItem.DoneId= 0");
            }
            currentInstanceItem.WorkrouteDoneId = currentItem.DoneId;
            // An unassigned DateTime holds MinValue, so these lines fill in start times that were
            // never recorded with the chosen start time.
            if (startWorkRoute == DateTime.MinValue)
            {
                startWorkRoute = actualTime;
            }
            if (currentInstanceItem.Start == DateTime.MinValue)
            {
                currentInstanceItem.Start = actualTime;
            }
            currentInstanceItem.End = DateTime.Now;
            res = await dManager.CompliteWorkRouteInstanceAsync(currentInstanceItem);
            if (res.StatusCode == HttpStatusCode.OK)
            {
                // Copies the server's completion id and completion details onto the route's own
                // instance with that id and marks it completed and unchanged.
                WorkrouteInstance item =  currentItem.WorkrouteInstances.FirstOrDefault(x => x.Id == currentInstanceItem.Id);
                if (item != null)
                {
                    item.CompliteId = res.Result.Id;
                    item.IsComplited = true;
                    item.Changed = false;
                    item.LastCompleted = res.Result.DoneDate;
                    item.LastCompletedBy = res.Result.DoneByUser;
                    item.LastActivity = res.Result.DoneActivity;
                    // An activity is filled in only when the instance has none and the route's
                    // first activity has a negative id, meaning it is one of the activities
                    // appended at selection.
                    if(item.Activity == null && currentItem.Activities != null && currentItem.Activities.Any() && currentItem.Activities[0].Id < 0)
                    {
                        item.Activity = currentItem.Activities[0];
                    }
                }
                string message = string.Empty;  
                List<BaseResult> results = new List<BaseResult>();
                // Images are uploaded only when there are some. Otherwise results stays empty and
                // the check below finds no failure. On full success message stays empty, so both
                // Message and Error are set to an empty string.
                if(currentInstanceItem.Images.Count > 0)
                {
                    results = await UploadImagesAsync(new int[] { currentInstanceItem.CompliteId });
                }                
                if (results.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK) != null)
                {
                    message = StringService.WorkrouteInstanceComplited + ", " + StringService.HoweverErrorsWithImagesOccured;
                }
                res.Message = message;
                res.Error = message;
                // Pulls the server's view of all instances back into the local route after this
                // one is posted.
                await RefreshCurrentWorkRoutAsync();
            }
            // Runs whether or not posting succeeded. When nothing is left uncompleted, the route
            // is closed with force, and that call's result is not returned.
            if (currentItem.UncomplitedInstances.Count == 0)
            {                
                await CompliteWorkRouteAsync(true);
            }
            return res;
        }

        /// <summary>
        /// With force, the route's done record is closed at the current time (flag false, done id)
        /// and the route list is reloaded on success. Without force it only checks: OK when no done
        /// record exists or nothing is left uncompleted, otherwise Ambiguous with a confirmation
        /// prompt, so a caller can ask the user and call again with force.
        /// </summary>
        public async Task<BaseResult> CompliteWorkRouteAsync(bool force)
        {
            if (currentItem == null && currentItem.DoneId == 0)
            {
                throw new Exception("Invalid argument");
            }
            WorkrouteDoneResult res;
            if (force)
            {
                res = await dManager.CompliteWorkRouteAsync(DateTime.Now, false, currentItem.DoneId);
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    await GetWorkRoutesList();
                }
            }
            else
            {
                res = new WorkrouteDoneResult();
                if (currentItem.DoneId == 0 || !currentItem.UncomplitedInstances.Any())
                {
                    res.StatusCode = HttpStatusCode.OK;
                }
                else
                {
                    res.StatusCode = HttpStatusCode.Ambiguous;
                    res.Title = StringService.Warning;
                    res.Error = StringService.AreYouSureYouWantToCancel;
                }
            }
            return res;
        }

        /// <summary>
        /// Uploads each image of the current instance that is not already Web, attaching it to the
        /// given completion ids. Images whose bytes come back null are skipped and add no result,
        /// so the returned list only covers attempted uploads. A failure marks the image Fail,
        /// which keeps it removable and deletable on cancel.
        /// </summary>
        private async Task<List<BaseResult>> UploadImagesAsync(int[] ids)
        {
            ImagesResult res = new ImagesResult();
            res.StatusCode = HttpStatusCode.OK;
            List<BaseResult> results = new List<BaseResult>();

            for (int i = 0; i < currentInstanceItem.Images.Count; i++)
            {
                ImageMetaData imd = currentInstanceItem.Images[i];
                if (imd.Status != ImageStatus.Web)
                {
                    byte[] bytes = await MediaService.GetBytesAsync(imd.Url);
                    if (bytes != null)
                    {
                        ImageDTO dto = new ImageDTO(14, null, null, null, null, imd.Latitude, imd.Longitude, imd.Altitude, imd.Accuracy, imd.Url, string.Empty, null, imd.RoadReference, imd.DateTimeStr);
                        res = await dManager.UploadImageAsync(bytes, ids, dto);
                        if (res.StatusCode == HttpStatusCode.OK)
                        {
                            // The local file is deleted only when online.
                            if (!IsOffline)
                            {
                                string localFileName = imd.Url;
                                MediaService.DeleteImageFile(localFileName);
                            }
                            imd.Status = ImageStatus.Web;
                            // If the returned URL starts with a double quote, its first and last
                            // characters are removed: a returned value of "x" wrapped in quotes is
                            // stored as x.
                            imd.Url = res.Urls[0].StartsWith("\"") ? res.Urls[0].Substring(1, res.Urls[0].Length - 2) : res.Urls[0];
                        }
                        else
                        {
                            imd.Status = ImageStatus.Fail;
                        }
                        results.Add(res);
                    }
                }
            }
            return results;
        }



        /// <summary>
        /// Assigning the property applies the persistence rules of the SortByGps setter. Sorting
        /// happens only if GetPointAsync returns a point; otherwise the instances keep their
        /// current order.
        /// </summary>
        public async Task SortWorkroutAsync(bool _sortByGps)
        {
            SortByGps = _sortByGps;            
            LocationPoint current = await LocationManager.GetPointAsync(3000);
            if (current != null)
            {
                currentItem.SortInstances(sortByGps, current);
            }            
        }
        #endregion



        #region Images handling

        /// <summary>
        /// With no current route it returns OK and does nothing. Without force it only compares the
        /// instance with its backup through Equals(): unchanged gives OK, changed gives Ambiguous
        /// with a prompt, and nothing is discarded. With force, the LocalUrl files of Local and
        /// Fail images are deleted before ResetChange; Web images are left alone.
        /// </summary>
        public BaseResult CancelCompliteWorkRouteInstance(bool force = false)
        {
            BaseResult res = new BaseResult();
            res.StatusCode = HttpStatusCode.OK;
            if (currentItem == null)
            {
                return res;
            }
            if(!force)
            {
                if (!currentInstanceItem.Equals())
                {
                    res.StatusCode = HttpStatusCode.Ambiguous;
                    res.Title = StringService.Warning;
                    res.Error = StringService.AreYouSureYouWantToCancel;
                }
                return res;
            }
            foreach (var item in currentInstanceItem.Images)
            {
                if (item.Status == ImageStatus.Local || item.Status == ImageStatus.Fail)
                {
                    MediaService.DeleteImageFile(item.LocalUrl);
                }
            }
            currentInstanceItem.ResetChange();
            return res;
        }

        /// <summary>
        /// Marks the image Local and appends it at the end. It then passes the result of
        /// EqualsImagesLocal to Track, so the instance records whether its images still match the
        /// backup.
        /// </summary>
        public void AppendImage(ImageMetaData md)
        {
            if (currentItem == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");                
            }
            md.Status = ImageStatus.Local;
            CurrentInstanceItem.Images.Insert(CurrentInstanceItem.Images.Count, md);
            var unchanged = CurrentInstanceItem.EqualsImagesLocal();
            CurrentInstanceItem.Track(ref unchanged);
        }

        /// <summary>
        /// Out-of-range indices are ignored, and only Local or Fail images can be removed. Web
        /// images stay in the list, and no file is deleted here.
        /// </summary>
        public void RemoveImage(int index)
        {
            if (index >= 0 && index < CurrentInstanceItem.Images.Count)
            {
                ImageMetaData md = CurrentInstanceItem.Images[index];
                if(md.Status == ImageStatus.Fail || md.Status == ImageStatus.Local)
                    CurrentInstanceItem.Images.RemoveAt(index);
            }
        }

        /// <summary>
        /// Returns OK at once when there are neither images nor backed-up images. With force, the
        /// backup is restored. Without force it changes nothing and compares both ways with
        /// ImageMetaDataComparer: an added image shows up in the first Except, a removed one in the
        /// second, and either case returns Ambiguous with a warning.
        /// </summary>
        public BaseResult ResetImages(bool force = false)
        {
            BaseResult res = new BaseResult();
            res.StatusCode = HttpStatusCode.OK;
            if(CurrentInstanceItem.Images.Count == 0 && CurrentInstanceItem.ImagesBackup.Count == 0)
            {
                res.StatusCode = HttpStatusCode.OK;
                return res;
            }
            if (force)
            {
                CurrentInstanceItem.RestoreImagesBackup();
            }
            else
            {
                if (CurrentInstanceItem.Images.Except(CurrentInstanceItem.ImagesBackup, new ImageMetaDataComparer()).Count() > 0)
                {
                    res.StatusCode = HttpStatusCode.Ambiguous;
                    res.Title = StringService.AlertInformation;
                    res.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return res;
                }
                else if (CurrentInstanceItem.ImagesBackup.Except(CurrentInstanceItem.Images, new ImageMetaDataComparer()).Count() > 0)
                {
                    res.StatusCode = HttpStatusCode.Ambiguous;
                    res.Title = StringService.AlertInformation;
                    res.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return res;
                }
            }
            return res;
        }

        /// <summary>
        /// Makes the current images the new baseline for ResetImages and change tracking.
        /// </summary>
        public void SaveImages()
        {
            CurrentInstanceItem.BackupImages();
        }
        #endregion


        #region Sugessts
        /// <summary>
        /// Does nothing when no user id is set. Convert.ToBoolean on an int is true for any
        /// non-zero value, so state 2 marks the guide completed and only 0 clears it.
        /// </summary>
        public void SetWRGuideState(int state)
        {            
            string user = Settings.Instance.UserId;
            if (!string.IsNullOrEmpty(user))
            {
                WRGuideSource wrgs = new WRGuideSource();
                wrgs.UserId = user;
                wrgs.State = state;
                DBService.SetWRGuide(wrgs);
                Settings.Instance.CompletedWRGuide = Convert.ToBoolean(state);
            }
        }
        #endregion

        /// <summary>
        /// Clears the existing collection rather than replacing it when one exists. Current route
        /// and instance are cleared through their properties, so change notifications are raised.
        /// </summary>
        private void Reset()
        {
            if (workRoutesCollection == null)
                workRoutesCollection = new ObservableCollection<Workroute>();
            else
                workRoutesCollection.Clear();            
            CurrentItem = null;
            CurrentInstanceItem = null;
        }

        /// <summary>
        /// Delegates to Reset; the search term fields are left as they are.
        /// </summary>
        public override void Clear()
        {
            Reset();
        }

        public override void Refresh()            
        {
        }

        public override void ResetIntermidiateViewState()
        {           
        }

        /// <summary>
        /// Writes both fields directly, so no property change is raised.
        /// </summary>
        private void ClearTemporaryItems()
        {
            workRoutesSearchTerm = string.Empty;
            lastWorkRoutesSearchTerm = string.Empty;
        }
    }
}
