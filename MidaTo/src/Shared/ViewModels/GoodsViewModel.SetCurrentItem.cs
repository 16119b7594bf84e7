/*
 * Loads a goods registration (transportation, production or consumption) into the view model as
 * the item being edited, and keeps a once-a-day reminder for transportation dates. For a saved
 * item (Id > 0) the server copy replaces the clone of the passed item, then its images and
 * signature are fetched. For a new item, project, subproject, product, category, vehicle and
 * trailer are prefilled from ProjectParam or the last-used ids in Settings, and trip fields can be
 * copied from previousTransportation. Registration rules run next, then a backup clone is taken,
 * tracking is switched on and validation descriptors are rebuilt. ReloadTransportationTicker, the
 * one-minute callback, RefreshDate and CancelRefreshDate all share Settings.TransportationTime and
 * Settings.NextDialogTime.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using System.Linq;
using System.Collections.Generic;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.Results.Goods.Transportation;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Internals;
using System.Threading;

namespace MidaTo.Shared.ViewModels
{
    public partial class GoodsViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Returns OK only when an entry was built; a failed server fetch returns that fetch's own
        /// result. For a mode outside the three handled cases, goodsEntry stays null and
        /// CurrentItem is not replaced. orderId defaults to -1 for "no order" and is read only for
        /// consumptions.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(GoodsItemBase item, int orderId = -1, ProjectParam projParam = null, bool clearTransportation = false)
        {
            BaseResult taskResult = new BaseResult();

            // Exits before Mode or any other view model state is touched.
            if (item == null)
            {
                taskResult.StatusCode = HttpStatusCode.NotAcceptable;
                taskResult.Title = StringService.Error;
                taskResult.Error = $"item is null, operation terminated";
                return taskResult;
            }

            // Mode is set first; later checks read both the mode field and currentItem.Mode.
            Mode = item.Mode;

            GoodsItemBase goodsEntry = null;
            BaseResult result = new BaseResult();

            Signature sig = new Signature();
            sig.Name = item.Signature.Name;
            sig.Email = item.Signature.Email;
            sig.Url = item.Signature.Url;

            // Clears the subprojects left over from any previously loaded item, before the
            // subproject preselection further down.
            currentSubprojects.Clear();

            switch (item.Mode)
            {
                case GoodsMode.TransportationMode:
                    // The clone is used as the entry for new items; for saved ones it only
                    // supplies the Id for the server fetch.
                    goodsEntry = item.Clone() as GoodsTransportation;
                    if (goodsEntry.Id > 0)
                    {
                        // A failed fetch returns at once. Mode has already changed and subprojects
                        // are cleared, but CurrentItem keeps the previous item.
                        result = await GetTransportationById(goodsEntry.Id);
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            goodsEntry = (result as TransportationItemResult).Transportation;
                        }
                        else
                        {
                            return result;
                        }
                    }

                    // A one-minute callback is added to TimeWatch under a new GUID kept in
                    // OneMinuteIntervalGUID. The ticker is reset to today first, so the first
                    // reminder can come no earlier than tomorrow.
                    ActionEx<bool> action = new ActionEx<bool>();
                    action.Callback = OneMinuteTimeWatchCallback;

                    OneMinuteIntervalGUID = Guid.NewGuid();

                    action.Id = OneMinuteIntervalGUID;

                    ReloadTransportationTicker(DateTime.Today);

                    TimeWatch.Instance.Append(TimeWatchInterval.One, action);

                    break;
                case GoodsMode.ProductionMode:
                    goodsEntry = item.Clone() as GoodsProduction;
                    if (goodsEntry.Id > 0)
                    {
                        result = await GetProductionById(goodsEntry.Id);
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            goodsEntry = (result as ProductionItemResult).Production;
                        }
                        else
                        {
                            return result;
                        }
                    }
                    break;
                case GoodsMode.ConsumptionMode:
                    goodsEntry = item.Clone() as GoodsConsumption;
                    // Storage locations are loaded only under the GoodsStorageLocation rule. The
                    // same rule gates the flow and location matching for saved consumptions
                    // further down.
                    if (RegistrationRules.Instance.GoodsStorageLocation)
                    {
                        result = await GetStorageLocationsAsync(true);
                    }
                    if (goodsEntry.Id > 0)
                    {
                        result = await GetConsumptionById(goodsEntry.Id);
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            goodsEntry = (result as ConsumptionItemResult).Consumption;
                        }
                        else
                        {
                            return result;
                        }
                    }
                    break;
            }

            // Orders are loaded for every mode when the orders module is on, before the project
            // lookups below.
            if (RegistrationRules.Instance.UseOrdersModule)
            {
                await GetOrdersAsync(true);
            }

            // Images and signature are fetched only for saved entries; new entries go straight to
            // BackupImages.
            if (goodsEntry != null && goodsEntry.Id > 0)
            {
                if (goodsEntry.HasPictures)
                {
                    // The picture type follows the entry's mode. On OK, each URL becomes an
                    // ImageMetaData marked Web when online and Offline otherwise. NotFound gives
                    // an empty list, and any other status leaves Images untouched.
                    ImagesResult ir = await GetImagesAsync(PictureType.FromGoodsMode(goodsEntry.Mode), goodsEntry.Id);
                    if (ir.StatusCode == HttpStatusCode.OK)
                    {
                        if (goodsEntry.Images == null)
                        {
                            goodsEntry.Images = new ObservableList<ImageMetaData>();
                        }
                        // URLs are appended, so images already on the entry are kept.
                        for (int i = 0; i < ir.Urls.Count; i++)
                        {
                            string dir = ir.Urls[i];
                            ImageMetaData imd = new ImageMetaData
                            {
                                Url = dir,
                                Status = AppState == ApplicationState.Online ? ImageStatus.Web : ImageStatus.Offline
                            };
                            goodsEntry.Images.Add(imd);
                        }
                    }
                    else if (ir.StatusCode == HttpStatusCode.NotFound)
                    {
                        goodsEntry.Images = new ObservableList<ImageMetaData>();
                    }
                }
                if (goodsEntry.IsSigned)
                {
                    string url = string.Empty;
                    string name = string.Empty;
                    string email = string.Empty;
                    // Only the first returned signature is used, with null fields turned into
                    // empty strings. A failed or empty fetch still leaves a signed entry with a
                    // blank Signature object.
                    SignatureResult sr = await DataManager.GetSignature(PictureType.FromGoodsMode(goodsEntry.Mode), goodsEntry.Id);
                    if (sr.StatusCode == HttpStatusCode.OK && sr.Signatures != null && sr.Signatures.Count > 0)
                    {
                        name = sr.Signatures[0].Name == null ? string.Empty : sr.Signatures[0].Name;
                        email = sr.Signatures[0].Email == null ? string.Empty : sr.Signatures[0].Email;
                        url = sr.Signatures[0].Url == null ? string.Empty : sr.Signatures[0].Url;
                    }
                    goodsEntry.Signature = new Signature { Url = url, Name = name, Email = email };
                }
                else
                {
                    // Unsigned saved entries get a blank signature, replacing whatever the server
                    // copy carried.
                    goodsEntry.Signature = new Signature(); // empty signature;
                }
            }

            // Runs for new and saved entries alike, after the fetched images have been added.
            goodsEntry?.BackupImages();

            if (goodsEntry != null)
            {
                CurrentItem = goodsEntry;
                // IsEditing is true only for entries that already exist on the server.
                CurrentItem.IsEditing = CurrentItem.Id > 0;

                // Set goods category from product
                if (GoodsCategories != null && GoodsCategories.Count > 0)
                {
                    // This is a new registration
                    if (currentItem.Id == 0)
                    {
                        // New registrations start on the first category; for transportations this
                        // may be replaced by the last-used category further down.
                        CurrentGoodsCategory = GoodsCategories[0];
                    }
                    else // this is an existing registration
                    {
                        // For saved items, transportations take the category from their Product
                        // and the other modes from their first commodity, falling back to the
                        // first category.
                        if (currentItem.Mode == GoodsMode.TransportationMode)
                        {
                            CurrentGoodsCategory = currentItem.Product != null ? currentItem.Product.Category : GoodsCategories[0];
                        }
                        else
                        {
                            CurrentGoodsCategory = currentItem.Commodity[0] != null ? currentItem.Commodity[0].Category : GoodsCategories[0];
                        }
                    }
                }


                // 0 means no stored choice; each id is used only for lookups by Id further down.
                int projId = 0;
                int subProjId = 0;
                int machineId = 0;
                int prodId = 0;
                int trailerId = 0;
                int prodCategoryId = 0;

                // Prefilling applies only to new registrations.
                if (CurrentItem.Id == 0)
                {
                    switch (currentItem.Mode)
                    {
                        case GoodsMode.TransportationMode:
                            // A positive id in projParam wins; otherwise the last-used id from
                            // Settings is taken. For example, projParam.ProjectId = 0 falls back
                            // to LastTransportationProjectId. Subprojects follow the same rule.
                            if (projParam == null || projParam.ProjectId <= 0)
                            {
                                projId = Settings.Instance.LastTransportationProjectId;
                            }
                            else
                            {
                                projId = projParam.ProjectId;
                            }

                            if (projParam == null || projParam.SubProjectId <= 0)
                            {
                                subProjId = Settings.Instance.LastTransportationSubProjectId;
                            }
                            else
                            {
                                subProjId = projParam.SubProjectId;
                            }

                            prodCategoryId = Settings.Instance.LastTransportationProductCategoryId;
                            prodId = Settings.Instance.LastTransportationProductId;
                            machineId = Settings.Instance.LastTransportationMachineId;
                            trailerId = Settings.Instance.LastTransportationTrailerId;
                            // Unless clearTransportation is set, the trip details of the previous
                            // transportation are copied onto CurrentTransportation, so consecutive
                            // trips start from the last one.
                            if (!clearTransportation)
                            {
                                if (previousTransportation != null)
                                {
                                    CurrentTransportation.Date = previousTransportation.Date;
                                    CurrentTransportation.PickedUpLocation = previousTransportation.PickedUpLocation;
                                    CurrentTransportation.PickedUpLocationString = previousTransportation.PickedUpLocationString;
                                    CurrentTransportation.DeliveredLocation = previousTransportation.DeliveredLocation;
                                    CurrentTransportation.DeliveredLocationString = previousTransportation.DeliveredLocationString;
                                    CurrentTransportation.Latency = previousTransportation.Latency;
                                    CurrentTransportation.WorkingHours = previousTransportation.WorkingHours;
                                    CurrentTransportation.Kilometre = previousTransportation.Kilometre;
                                    CurrentTransportation.AgreedCost = previousTransportation.AgreedCost;
                                    CurrentTransportation.Comment = previousTransportation.Comment;
                                }
                            }
                            break;

                        case GoodsMode.ProductionMode:
                            if (projParam == null || projParam.ProjectId <= 0)
                            {
                                projId = Settings.Instance.LastProductionProjectId;
                            }
                            else
                            {
                                projId = projParam.ProjectId;
                            }

                            if (projParam == null || projParam.SubProjectId <= 0)
                            {
                                subProjId = Settings.Instance.LastProductionSubProjectId;
                            }
                            else
                            {
                                subProjId = projParam.SubProjectId;
                            }

                            prodId = Settings.Instance.LastProductionProductId;
                            machineId = Settings.Instance.LastProductionMachineId;

                            break;

                        case GoodsMode.ConsumptionMode:

                            // A consumption created from an order uses orderId as the project id
                            // and leaves subProjId at 0, so no subproject is preselected.
                            if (orderId > 0) // Create a consumption on spot, from within an order.
                            {
                                projId = orderId;
                            }
                            else
                            {
                                if (projParam == null || projParam.ProjectId <= 0)
                                {
                                    projId = Settings.Instance.LastConsumptionProjectId;
                                }
                                else
                                {
                                    projId = projParam.ProjectId;
                                }

                                if (projParam == null || projParam.SubProjectId <= 0)
                                {
                                    subProjId = Settings.Instance.LastConsumptionSubProjectId;
                                }
                                else
                                {
                                    subProjId = projParam.SubProjectId;
                                }
                            }

                            // Resets the storage location held by the view model for a new
                            // consumption.
                            locationId = 0;

                            break;
                    }

                    // DateTime.MinValue in projParam means "no date given", and the item keeps its
                    // own date.
                    if (projParam != null && projParam.Date != DateTime.MinValue)
                    {
                        currentItem.Date = projParam.Date;
                    }

                    // tempProjId is the fallback index: 0 when projects exist. For projects [Id 5,
                    // Id 9], projId 9 gives index 1 and projId 7 gives 0. When impersonated and
                    // not called from an order (orderId < 0), index 0 is always used.
                    int tempProjId = -1;

                    if (this.Projects != null && this.Projects.Count > 0)
                    {
                        if (this.Projects.Count > 0)
                        {
                            tempProjId = 0;
                        }

                        ProjectBase project = this.Projects.FirstOrDefault(x => x.Id == projId);

                        int index = project == null ? tempProjId : this.Projects.IndexOf(project);

                        if (Settings.Instance.IsImpersonated && orderId < 0)
                        {
                            index = tempProjId;
                        }
                        // Prepoulate the project
                        CurrentProjectIndex = index;
                    }

                    // Subproject preselection is skipped only when impersonated without a
                    // projParam, and only positive ids are looked up.
                    if (projParam != null || !Settings.Instance.IsImpersonated)
                    {
                        if (subProjId > 0)
                        {
                            INamed subProject = CurrentSubprojects.FirstOrDefault(x => x.Id == subProjId);

                            if (subProject != null)
                            {
                                int index = CurrentSubprojects.IndexOf(subProject);

                                if (index >= 0)
                                {
                                    // The index is applied through ContextAwareSelectedIndex while
                                    // CollectionContext is Subproject. The collectionContext field
                                    // is then reset to None directly rather than through
                                    // CollectionContext.
                                    CollectionContext = GoodsRegistrationCollectionContext.Subproject;
                                    ContextAwareSelectedIndex = index;
                                    collectionContext = GoodsRegistrationCollectionContext.None;
                                }
                            }
                        }
                    }

                    // Most transportation prefills below are skipped when impersonated; the
                    // sole-product assignment further down is not.
                    if (currentItem.Mode == GoodsMode.TransportationMode)
                    {
                        if (Products != null && Products.Count > 0)
                        {
                            if (!Settings.Instance.IsImpersonated)
                            {
                                GoodsItem product = Products.FirstOrDefault(x => x.Id == prodId);
                                // The last-used product is chosen if still listed, otherwise the
                                // first product.
                                currentItem.Product = product != null ? product : Products[0];
                            }
                        }

                        if (!Settings.Instance.IsImpersonated)
                        {
                            if (GoodsCategories != null && GoodsCategories.Any())
                            {
                                // The category is replaced only when the stored id is found;
                                // otherwise the default chosen above stays.
                                GoodsCategory category = GoodsCategories.FirstOrDefault(x => x.Id == prodCategoryId);

                                if (category != null)
                                {
                                    CurrentGoodsCategory = category;
                                }
                            }

                            if (Machines != null && Machines.Any())
                            {
                                // The vehicle and the trailer are each set only when their stored
                                // id is still present in Machines or Trailers.
                                Machine machine = (from x in Machines where x.Id == machineId select x).FirstOrDefault();

                                if (machine != null)
                                {
                                    ((GoodsTransportation)currentItem).Vehicle = machine;
                                }
                            }

                            if (Trailers != null && Trailers.Any())
                            {
                                Machine trailer = (from x in Trailers where x.Id == trailerId select x).FirstOrDefault();

                                if (trailer != null)
                                {
                                    ((GoodsTransportation)currentItem).Trailer = trailer;
                                }
                            }

                            // Amount suggestions from vehicle and trailer are made only when the
                            // trip is not being cleared.
                            if (!clearTransportation)
                            {
                                ((GoodsTransportation)currentItem).SuggestAmountFromMachine();
                                ((GoodsTransportation)currentItem).SuggestAmountFromTrailer();
                            }

                            if (currentItem.Mode == GoodsMode.TransportationMode || currentItem.Mode == GoodsMode.EditTransportationMode)
                            {
                                // When a picked-up or delivered list is shown and holds exactly
                                // one location, that location is preselected.
                                if (RegistrationRules.Instance.ShowPickedUpList && CollectedLocations.Count == 1)
                                {
                                    ((GoodsTransportation)currentItem).PickedUpLocation = CollectedLocations[0];
                                }
                                if (RegistrationRules.Instance.ShowDeliveredList && DeliverLocations.Count == 1)
                                {
                                    ((GoodsTransportation)currentItem).DeliveredLocation = DeliverLocations[0];
                                }

                                // The collection context is switched to Vehicle only while
                                // PrepareMachinesCollection runs, and the saved value is written
                                // back to the field afterwards.
                                GoodsRegistrationCollectionContext prevContext = collectionContext;
                                CollectionContext = GoodsRegistrationCollectionContext.Vehicle;

                                PrepareMachinesCollection();

                                // A single visible machine overrides the last-used vehicle set
                                // above; a machine with HideInTransportation is never
                                // auto-selected.
                                if (Machines.Count == 1)
                                {
                                    Machine m = Machines[0];
                                    if (!m.HideInTransportation)
                                    {
                                        ((GoodsTransportation)currentItem).Vehicle = m;
                                    }
                                }
                                collectionContext = prevContext;
                            }
                        }
                    }

                    // Applies even when impersonated: a sole product is always assigned to a new
                    // transportation.
                    if (currentItem.Mode == GoodsMode.TransportationMode || currentItem.Mode == GoodsMode.EditTransportationMode)
                    {
                        if (Products.Count == 1)
                        {
                            ((GoodsTransportation)currentItem).Product = Products[0];
                        }
                    }
                }

                // Runs for new and saved items that carry a work-hour type, and only once
                // ConsumptionTypes is loaded.
                GoodItemWithWorkHourType ghElement = currentItem as GoodItemWithWorkHourType;
                if (ghElement != null && ConsumptionTypes != null)
                {
                    // Priority: the type and DCC number from projParam come first. Next come the
                    // previous trip's values (transportation modes, not clearing). Otherwise the
                    // type is looked up by GetIdForWorkHourType, which yields null when no
                    // consumption type matches.
                    if(projParam?.Type != null)
                    {
                        ghElement.SetType(projParam.Type);

                        if (projParam.DccNumber != null)
                        {
                            ghElement.DccNumber = projParam.DccNumber;
                        }
                    }
                    else
                    {
                        if (previousTransportation != null && !clearTransportation && (mode == GoodsMode.TransportationMode || mode == GoodsMode.EditTransportationMode))
                        {
                            CurrentTransportation.Type = previousTransportation.Type;
                            CurrentTransportation.DccNumber = previousTransportation.DccNumber;
                            CurrentTransportation.PriceWork = previousTransportation.PriceWork;
                            CurrentTransportation.Deviation = previousTransportation.Deviation;
                            CurrentTransportation.Change = previousTransportation.Change;
                        }

                        else
                        {
                            ghElement.Type = ConsumptionTypes.FirstOrDefault(x => x.Id == ghElement.GetIdForWorkHourType()) as Models.WorkHours.WorkHourType;
                        }
                    }
                    // -1 leaves no commodity selected after the item changes.
                    CurrentCommodityIndex = -1;
                }

                // For saved items, the project index follows the item's project. Projects flagged
                // IsOrder hide the subproject and leave the index unchanged.
                if (CurrentItem.Id > 0)
                {
                    int projectId = 0;
                    projectId = currentItem.Project.Id;
                    ProjectBase proj = Projects.FirstOrDefault(x => x.Id == projectId);
                    if (proj != null && proj.IsOrder)
                    {
                        currentItem.ShowSubProject = false;
                    }
                    else if (this.Projects != null && this.Projects.Count > 0)
                    {
                        for (int i = 0; i < this.Projects.Count; i++)
                        {
                            if (this.Projects[i].Id == currentItem.Project.Id)
                            {
                                CurrentProjectIndex = i;
                                break;
                            }
                        }
                    }

                    // When the FenvarixVvs rule is on and the first commodity's category id equals
                    // FenvarixVvsId, currentGoodsCategory gets int.MinValue as its Id. Otherwise
                    // it gets the first commodity's category id.
                    if (currentItem.Mode == GoodsMode.ConsumptionMode || currentItem.Mode == GoodsMode.ProductionMode)
                    {
                        if (currentItem.Mode == GoodsMode.ConsumptionMode && RegistrationRules.Instance.FenvarixVvs && currentItem.Commodity != null && currentItem.Commodity.Count > 0 && currentItem.Commodity[0].Category.Id == RegistrationRules.Instance.FenvarixVvsId)
                        {
                            currentGoodsCategory.Id = int.MinValue;
                        }
                        else if (currentItem.Commodity != null && currentItem.Commodity.Count > 0)
                        {
                            currentGoodsCategory.Id = currentItem.Commodity[0].Category.Id;
                        }
                    }

                    if (currentItem.Mode == GoodsMode.ConsumptionMode && RegistrationRules.Instance.GoodsStorageLocation)
                    {
                        GoodsItemBase gb = currentItem;

                        GoodsConsumption consumptionItem = gb as GoodsConsumption;

                        if (consumptionItem != null)
                        {
                            // Flow and location are resolved from their stored ids. The location
                            // lookup falls back to Cache.GoodsLocations when the project's
                            // GoodsLocations lack it, and locationId changes only when a location
                            // is found.
                            if (consumptionItem.FlowId != null && GoodsFlows != null)
                            {
                                consumptionItem.Flow = GoodsFlows.FirstOrDefault(x => x.Id == consumptionItem.FlowId.Value);
                            }
                            if (consumptionItem.LocationId != null && GoodsLocations != null)
                            {
                                GoodsLocation loc = GoodsLocations.FirstOrDefault(x => x.Id == consumptionItem.LocationId.Value);
                                if (loc == null)
                                {
                                    // try to get a global location that is not for current project
                                    loc = Cache.GoodsLocations.FirstOrDefault(x => x.Id == consumptionItem.LocationId.Value);
                                }
                                if (loc != null)
                                {
                                    consumptionItem.Location = loc;
                                    this.locationId = consumptionItem.LocationId.Value;
                                }
                            }
                        }
                    }
                }
                

                // Rules run after all prefilling and get currentItem by ref, so they can replace
                // the item itself as well as its fields.
                RegistrationRules.Instance.ObeyToRules(ref currentItem);

                // A cleared new transportation also loses its picked-up time, which the copy from
                // previousTransportation above did not set.
                if (currentItem.Id == 0 & clearTransportation)
                {
                    if (mode == GoodsMode.TransportationMode || mode == GoodsMode.EditTransportationMode)
                    {
                        CurrentTransportation.PickedUpClock = null;
                    }
                }

                // Guarantees a Signature object before the backup is taken and before
                // FillDescriptors reads Signature.
                if (currentItem.Signature == null)
                {
                    currentItem.Signature = new Signature();
                }

                // The backup is taken after prefill and rules, so change tracking measures edits
                // against this state rather than the raw server or caller copy.
                backup = (GoodsItemBase)currentItem.Clone();
                currentItem.SetBackup(ref backup);
                currentItem.IsTracking = true;

                taskResult.StatusCode = HttpStatusCode.OK;

                OnPropertyChanged(nameof(CurrentItem), false);
            }

            // Descriptors and the machine collection are rebuilt after CurrentItem is settled, so
            // they match its mode and signature state.
            FillDescriptors();

            PrepareMachinesCollectionForMode();

            // Image upload state starts empty for each newly set item.
            imageUploadDictionary = new Dictionary<string, List<ImageMetaData>>();

            return taskResult;
        }

        /// <summary>
        /// NextDialogTime becomes the later of tomorrow and dt + 1 day. With today as day 10, dt =
        /// day 8 gives day 11 (tomorrow), and dt = day 12 gives day 13.
        /// </summary>
        public static void ReloadTransportationTicker(DateTime dt)
        {
            Settings.Instance.TransportationTime = dt;
            DateTime today = DateTime.Today;
            DateTime tomorrow = today.AddDays(1);
            DateTime newDate = dt.AddDays(1);

            Settings.Instance.NextDialogTime = tomorrow > newDate ? tomorrow : newDate;
        }

        /// <summary>
        /// The bool argument is ignored. The check is posted to SynchronizationContext and suggests
        /// a refresh once today is later than the stored TransportationTime, that is, after
        /// midnight has passed.
        /// </summary>
        public void OneMinuteTimeWatchCallback(bool obj)
        {
            SynchronizationContext.Post(o =>
            {
                DateTime registeredDate = Settings.Instance.TransportationTime;

                DateTime now = DateTime.Today;

                if (now > registeredDate)
                {
                    RaiseDateRefreshSuggested(now);
                }
            }, null);
        }

        /// <summary>
        /// Fires only when a handler is attached and NextDialogTime has come. After a reset on day
        /// 10, NextDialogTime is day 11 at midnight, which equals DateTime.Today on day 11, so the
        /// first reminder comes then.
        /// </summary>
        private void RaiseDateRefreshSuggested(DateTime date)
        {
            string dueDateString = TimeHelper.DisplayDateFormat(date);

            bool isTimeToRemind = Settings.Instance.NextDialogTime <= date;

            if (DateRefreshSuggested != null && isTimeToRemind)
            {
                DateRefreshSuggested(StringService.AlertInformation, string.Format(StringService.DateChangegUpdateSuggested, dueDateString));
            }
        }

        /// <summary>
        /// Moves the transportation's date to now, zeroes TimeDialogRecoilMinutes and resets the
        /// ticker to today's midnight. Reminders then stop until the next day passes.
        /// </summary>
        public void RefreshDate()
        {
            if (currentItem != null && currentItem is GoodsTransportation)
            {
                ((GoodsTransportation)currentItem).RefresDate(DateTime.Now);
                var minutesToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

                Settings.Instance.TimeDialogRecoilMinutes = 0;
                ReloadTransportationTicker(minutesToDate);
            }
        }

        /// <summary>
        /// Postpones the reminder to tomorrow without changing TransportationTime, so the callback
        /// keeps finding the day changed and will remind again then.
        /// </summary>
        public void CancelRefreshDate()
        {
            DateTime dt = DateTime.Today;

            DateTime tomorrow = dt.AddDays(1);

            Settings.Instance.NextDialogTime = tomorrow;
        }

        /// <summary>
        /// Builds validation descriptors for the current item. Project always gets one, with a
        /// no-projects message when the list is empty. SubProject gets one only when mandatory, and
        /// Amount always. Product is added for both transportation modes, Vehicle only for
        /// TransportationMode, and signature name and email only while unsigned. name and type go
        /// by ref, and type switches to Signature for the signature fields.
        /// </summary>
        protected override void FillDescriptors()
        {
            base.FillDescriptors();

            Type type = currentItem.GetType();
            string name = string.Empty;
            string message = null;

            message = Projects.Count == 0 ? StringService.NoProjects : null;
            name = this.GetPropertyName<ProjectBase>(() => currentItem.Project);
            GetDescriptor(ref name, ref type, message);

            if (RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                name = this.GetPropertyName<SubProject>(() => currentItem.SubProject);
                GetDescriptor(ref name, ref type);
            }

            name = this.GetPropertyName<double>(() => currentItem.Amount);
            GetDescriptor(ref name, ref type);

            switch (currentItem.Mode)
            {
                case GoodsMode.EditTransportationMode:
                case GoodsMode.TransportationMode:
                    name = this.GetPropertyName<GoodsItem>(() => (currentItem as GoodsProduction).Product);
                    GetDescriptor(ref name, ref type);

                    if (currentItem.Mode == GoodsMode.TransportationMode)
                    {
                        name = this.GetPropertyName<Machine>(() => (currentItem as GoodsTransportation).Vehicle);
                        GetDescriptor(ref name, ref type);
                    }

                    break;
            }

            if (!currentItem.IsSigned && currentItem.Signature != null)
            {
                type = typeof(Signature);
                name = this.GetPropertyName<string>(() => currentItem.Signature.Name);
                GetDescriptor(ref name, ref type);

                name = this.GetPropertyName<string>(() => currentItem.Signature.Email);
                GetDescriptor(ref name, ref type);
            }

        }

    }
}
