using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.CompetenceOverview;
using MidaTo.Shared.Models.Results.Contacts;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Documents;
using MidaTo.Shared.Models.Results.ExternalHours;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.Results.Goods.Transportation;
using MidaTo.Shared.Models.Results.Handbook;
using MidaTo.Shared.Models.Results.IAS;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.RoadRef;
using MidaTo.Shared.Models.Results.RUH;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Vector.Xamarin;

namespace MidaTo.Shared.Internals
{
    public class OfflineDataManager : IDataManager
    {
        /// <inheritdoc/>
        public async Task<ConsumptionsResult> DeleteConsumptionByIdAsync(int id)
        {
            ConsumptionsResult result = new ConsumptionsResult();

            // Consumption, production and transportation deletes all remove the same kind of
            // registration row by id.
            ViewModelBase.DBService.DeleteRegistrationItem(id);

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ProductionsResult> DeleteProductionByIdAsync(int Id)
        {
            ProductionsResult result = new ProductionsResult();

            ViewModelBase.DBService.DeleteRegistrationItem(Id);

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<TransportationsResult> DeleteTransportationByIdAsync(int Id)
        {
            TransportationsResult result = new TransportationsResult();

            ViewModelBase.DBService.DeleteRegistrationItem(Id);

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<BaseResult> FormSendMailAsync(int id, bool toProjectManager, bool toEmployer)
        {
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<ConsumptionsResult> GetConsumptionsAsync(int offset, int amount)
        {
            // This short delay makes the method yield once before it reads the database.
            await Task.Delay(1);
            ConsumptionsResult result = new ConsumptionsResult();

            List<RegistrationItemDTOBase> list = ViewModelBase.DBService.GetRegistrationItemsByType(RegistrationItemTypeDescriptor.GoodsConsumption, offset, amount).ToList();

            result.Items = new List<GoodsConsumption>();
            for (int i = 0; i < list.Count; i++)
            {
                result.Items.Add(JsonConvert.DeserializeObject<GoodsConsumption>(list[i].Json));
                result.Items[i].Id = list[i].Id;
                // Unlike the single-item read, here the backup is restored whether or not the
                // commodities are empty.
                result.Items[i].RestoreGoodsBackup();
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<SaveCustomerResult> SaveCustomerAsync(CustomerEx customer)
        {
            return new SaveCustomerResult();
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetDeviationsReasonsAsync()
        {
            // The numbers 22, 23 and 24 choose which stored named-item list is read for reasons,
            // relations and severities.
            return new BaseNamedResult() { Items = ViewModelBase.DBService.GetBaseINamedItems(22), StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetDeviationsRelationsAsync()
        {
            return new BaseNamedResult() { Items = ViewModelBase.DBService.GetBaseINamedItems(23), StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetDeviationsSeveritiesAsync()
        {
            return new BaseNamedResult() { Items = ViewModelBase.DBService.GetBaseINamedItems(24), StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<FormsResult> GetFormByIdAsync(int id)
        {
            FormsResult result = new FormsResult();

            FormRegistrationItemDTO item = ViewModelBase.DBService.GetFormRegistrationItemsById(id);

            // No null check is made, so this method expects a stored form to exist for the id.
            Form form = JsonConvert.DeserializeObject<Form>(item.Json);
            form.Id = item.Id;
            form.FormTemplate = ViewModelBase.DBService.GetFormDefinitionById(form.DefFormId);

            // A signature of type 5 is looked up for this form; only the first one found fills the
            // name and email.
            var signature = ViewModelBase.DBService.GetSignatureByPrimaryId(item.Id, 5);
            if (signature != null && signature.Count > 0)
            {
                form.SignatureName = signature.FirstOrDefault().Name;
                form.SignatureEmail = signature.FirstOrDefault().Email;
            }
            result.Items = new List<Form>() { form };

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<FormCategoryResult> GetFormsCategoriesAsync(int type)
        {
            FormCategoryResult result = new FormCategoryResult();

            //get all form Categories
            List<FormCategory> categories = ViewModelBase.DBService.GetFormCategories(type);

            for (int i = 0; i < categories.Count; i++)
            {
                FormCategory category = categories[i];

                // The category is passed by ref, so SetCategoryParent could replace the local
                // copy, which is not written back to the list.
                FormHelper.SetCategoryParent(ref category);
            }

            result.Items = categories;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<FormDefinitionResult> GetFormsDefinitionsAsync()
        {
            return new FormDefinitionResult()
            {
                Items = ViewModelBase.DBService.GetFormDefinitions(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<FormDefinitionResult> GetFormsDefinitionsByIdAsync(int id)
        {
            FormDefinitionResult result = new FormDefinitionResult();

            var def = ViewModelBase.DBService.GetFormDefinitionById(id);
            if (def != null)
            {
                def.Initialize();

                result.Items = new List<FormDefinition>() { def };
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                result.StatusCode = HttpStatusCode.NotFound;
                result.Error = "Form not found";
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<FormCategoryResult> GetFormsProjectsAsync()
        {
            FormCategoryResult result = new FormCategoryResult();

            // Category type 3 is read as the project list, and ParentId is cleared so that every
            // entry shows at the top level.
            result.Items = ViewModelBase.DBService.GetFormCategories(3);

            foreach (var item in result.Items)
            {
                item.ParentId = null;
            }
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsResult> GetGoodsAsync(bool productionGoods = false)
        {
            GoodsResult result = new GoodsResult();

            result.Productions = ViewModelBase.DBService.GetGoods();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsCategoriesResult> GetGoodsCategoriesAsync()
        {
            GoodsCategoriesResult result = new GoodsCategoriesResult();

            result.Categories = ViewModelBase.DBService.GetGoodsCategories();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsUnitsResult> GetGoodsUnitsAsync()
        {
            GoodsUnitsResult result = new GoodsUnitsResult();

            result.Items = ViewModelBase.DBService.GetGoodsUnits();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsFlowsResult> GetGoodsFlowsAsync()
        {
            GoodsFlowsResult result = new GoodsFlowsResult();

            result.Items = ViewModelBase.DBService.GetGoodsFlows();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsLocationsResult> GetGoodsStorageLocationsAsync(bool? active = null)
        {
            GoodsLocationsResult result = new GoodsLocationsResult();
            result.Items = ViewModelBase.DBService.GetGoodsStorageLocations();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ConsumptionItemResult> GetGoodsConsumptionByIdAsync(int id)
        {
            await Task.Delay(1);
            ConsumptionItemResult result = new ConsumptionItemResult();

            RegistrationItemDTOBase item = ViewModelBase.DBService.GetRegistrationItemsById(id);

            if (item != null)
            {
                result.Consumption = JsonConvert.DeserializeObject<GoodsConsumption>(item.Json);
                result.Consumption.Id = item.Id;
                // The commodity list is rebuilt from the backup only when the stored JSON holds no
                // commodities.
                if (result.Consumption.Commodity.Count == 0)
                {
                    result.Consumption.RestoreGoodsBackup();
                }
            }

            result.StatusCode = item != null ? HttpStatusCode.OK : HttpStatusCode.NotFound;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ProductionItemResult> GetGoodsProductionByIdAsync(int id)
        {
            await Task.Delay(1);
            ProductionItemResult result = new ProductionItemResult();

            RegistrationItemDTOBase item = ViewModelBase.DBService.GetRegistrationItemsById(id);

            if (item != null)
            {
                result.Production = JsonConvert.DeserializeObject<GoodsProduction>(item.Json);
                result.Production.Id = item.Id;
                if (result.Production.Commodity.Count == 0)
                {
                    result.Production.RestoreGoodsBackup();
                }
            }

            result.StatusCode = item != null ? HttpStatusCode.OK : HttpStatusCode.NotFound;
            return result;
        }

        /// <inheritdoc/>
        public async Task<TransportationItemResult> GetGoodsTransportationByIdAsync(int id)
        {
            await Task.Delay(1);
            TransportationItemResult result = new TransportationItemResult();

            RegistrationItemDTOBase item = ViewModelBase.DBService.GetRegistrationItemsById(id);

            if (item != null)
            {
                result.Transportation = JsonConvert.DeserializeObject<GoodsTransportation>(item.Json);
                result.Transportation.Id = item.Id;
            }

            result.StatusCode = item != null ? HttpStatusCode.OK : HttpStatusCode.NotFound;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ImagesResult> GetImages(int type, int id)
        {
            ImagesResult result = new ImagesResult();

            List<ImageDTO> images = ViewModelBase.DBService.GetImagesByPrimaryId(id, type);

            if (images != null)
            {
                result.Urls = images.Select(x => x.Url).ToList();
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<FormCategoryResult> GetItemsWithTemporaryFormsAsync(int type)
        {
            FormCategoryResult result = new FormCategoryResult();

            List<FormCategory> categories = new List<FormCategory>();

            // Type 1 selects project temporary forms; any other value selects machine temporary
            // forms.
            var items = ViewModelBase.DBService.GetFormRegistrationItemsByType(type == 1 ? RegistrationItemTypeDescriptor.ProjectTemporaryForm : RegistrationItemTypeDescriptor.MachineTemporaryForm);

            if (items != null && items.Count() > 0)
            {
                // Forms are grouped by module instance into one category per instance, with
                // AmountOfForms counting all forms in that instance.
                var categoriesChained = items.GroupBy(x => x.ModuleInstanceId);
                foreach (var item in categoriesChained)
                {
                    FormCategory category = new FormCategory() { Id = item.Key, Name = item.FirstOrDefault().ModuleInstanceName, AmountOfForms = item.Count() };

                    // Sub instance ids of 0 and -1 mean no sub instance, so those forms count
                    // toward the parent but get no sub category.
                    var subCategoriesChained = item.Where(x => x.ModuleSubInstanceId != 0 && x.ModuleSubInstanceId != -1).GroupBy(x => x.ModuleSubInstanceId);
                    foreach (var subItem in subCategoriesChained)
                    {
                        category.SubProjects.Add(new FormCategory() { Id = subItem.Key, Name = subItem.FirstOrDefault().ModuleSubInstanceName, AmountOfForms = subItem.Count(), ParentId = item.Key });
                    }
                    categories.Add(category);
                }
            }

            result.Items = categories;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<LocationsResult> GetLocations(LocationType locationType, bool activeOnly = true)
        {
            return new LocationsResult()
            {
                Items = ViewModelBase.DBService.GetLocations(locationType),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MachineCategoriesResult> GetMachineCategoriesAsync()
        {
            return new MachineCategoriesResult()
            {
                Items = ViewModelBase.DBService.GetMachineCategories(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MachinesResult> GetMachinesAsync()
        {
            return new MachinesResult()
            {
                Items = ViewModelBase.DBService.GetMachines(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MenuResult> GetMenuAsync()
        {
            MenuResult result = new MenuResult();

            //get all instances and subinstances
            List<Instance> originList = ViewModelBase.DBService.GetMenuItems();

            // Hide menu items not available offline
            for (int i = 0; i < originList.Count; i++)
            {
                Instance instance = originList[i];

                // An instance stays only if its id is a key of OfflineTOC; this cast assumes menu
                // ids line up with OfflineItem values.
                if (!RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)instance.Id))
                {
                    originList.RemoveAt(i);
                    i--;
                    continue;
                }

                if (instance.HasChildren)
                {
                    bool found = false;

                    for (int j = 0; j < instance.SubInstances.Count; j++)
                    {
                        SubInstance subInstance = instance.SubInstances[j];

                        // found is reset for each sub instance; here true means the sub instance
                        // is to be removed.
                        found = false;

                        // Make sure the sub instance is available on the device
                        if (!RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)subInstance.Id))
                        {
                            found = true;
                        }

                        // Double check the sub instance is available on the device with the send types from the back office
                        if (!found)
                        {
                            List<CollectionType> types = RegistrationRules.Instance.OfflineTOC[(OfflineItem)subInstance.Id];

                            // A null type list counts as available; a non-null list must be
                            // matched by HasTypes on the device.
                            if (types != null && !ViewModelBase.DBService.HasTypes(ref types))
                            {
                                found = true;
                            }
                        }


                        if (found)
                        {
                            instance.SubInstances.RemoveAt(j);
                            j--;
                        }
                    }

                    // An instance with children is dropped once it has no sub instances left; an
                    // instance without children is kept.
                    if (instance.SubInstances == null || instance.SubInstances.Count == 0)
                    {
                        originList.RemoveAt(i);
                        i--;
                    }
                }
            }

            // This copy is a new list holding the same Instance objects, so the overdue filter
            // below, run over originList, still changes what ends up in the menu.
            List<Instance> list = originList.ToList();

            // Only keep sub instances allowed in overdue mode
            if (ViewModelBase.AppState == ApplicationState.Overdue)
            {
                // In overdue mode only sub instances whose ids are keys of Instance.OverdueItems
                // are kept, and an instance emptied by this filter is not removed.
                Dictionary<int, int>.KeyCollection overdueItems = Instance.OverdueItems.Keys;
                foreach (var instance in originList)
                {
                    if (instance.SubInstances != null)
                    {
                        instance.SubInstances = instance.SubInstances.Where(sub => overdueItems.Contains(sub.Id)).ToList();
                    }
                }
            }

            result.Menu = new Menu();
            result.Menu.Instances = list;

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<OrderResult> GetOrdersAsync(bool all = false)
        {
            OrderResult result = new OrderResult() { StatusCode = HttpStatusCode.OK };

            List<Order> items = new List<Order>();

            // Orders are read only when all is true; otherwise an empty list is returned with OK.
            if (all)
            {
                items = ViewModelBase.DBService.GetOrders();
            }

            result.Items = items;

            return result;
        }

        /// <inheritdoc/>
        public async Task<ProductionsResult> GetProductionsAsync(int offset, int amount)
        {
            await Task.Delay(1);

            ProductionsResult result = new ProductionsResult();

            List<RegistrationItemDTOBase> list = ViewModelBase.DBService.GetRegistrationItemsByType(RegistrationItemTypeDescriptor.GoodsProduction, offset, amount).ToList();

            result.Items = new List<GoodsProduction>();
            for (int i = 0; i < list.Count; i++)
            {
                result.Items.Add(JsonConvert.DeserializeObject<GoodsProduction>(list[i].Json));
                result.Items[i].Id = list[i].Id;
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<BaseResult> GetProjectsAsync(bool includeDeactivatedProjects = false)
        {
            return new ProjectsResult()
            {
                Projects = ViewModelBase.DBService.GetProjects(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public Task<ShortcutsResult> GetShortcutsAsync()
        {
            ShortcutsResult result = new ShortcutsResult();

            List<Shortcut> shortcuts = ViewModelBase.DBService.GetShortcutItems();
            List<Shortcut> available = new List<Shortcut>();

            foreach (var shortcut in shortcuts)
            {
                if (shortcut.Type == ButtonType.Menu)
                {
                    // A menu shortcut is kept only if OfflineTOC holds its id with a non-null type
                    // list that HasTypes confirms; shortcuts of any other type are always dropped.
                    List<CollectionType> types = RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)shortcut.Id) ? RegistrationRules.Instance.OfflineTOC[(OfflineItem)shortcut.Id] : null;

                    if (RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)shortcut.Id) && types != null && ViewModelBase.DBService.HasTypes(ref types))
                    {
                        available.Add(shortcut);
                    }
                }
            }

            // Sets the weight of the client shortcuts
            Dictionary<int, int>.KeyCollection ids = Shortcut.OfflineShortCutsPriorities.Keys;
            available.ForEach(shortcut =>
            {
                if (ids.Contains(shortcut.Id))
                {
                    // If TryGetValue misses, the out value is 0, not int.MinValue, because
                    // TryGetValue always writes the out parameter.
                    int weight = int.MinValue;
                    if (ViewModelBase.AppState == ApplicationState.Overdue)
                    {
                        // In overdue mode the weight comes from the overdue table, but only for
                        // ids that are also in the offline table.
                        Shortcut.OverdueShortcutsPriorities.TryGetValue(shortcut.Id, out weight);
                    }
                    else
                    {
                        Shortcut.OfflineShortCutsPriorities.TryGetValue(shortcut.Id, out weight);
                    }
                    shortcut.OfflineWeight = weight;
                }
            });

            // Hide shortcuts not supported in overdue mode
            if (ViewModelBase.AppState == ApplicationState.Overdue)
            {
                Dictionary<int, int>.KeyCollection overdueItems = Shortcut.OverdueShortcutsPriorities.Keys;
                // Overdue mode keeps only shortcuts whose ids are keys of
                // OverdueShortcutsPriorities.
                available = available.Where(shortcut => overdueItems.IndexOf(shortcut.Id) >= 0).ToList();
                // Sort remaining so that they are always shown in the same order
                available = available.OrderByDescending(shortcut => shortcut.OfflineWeight).ToList();
            }
            else
            {
                // The highest weight comes first; shortcuts never given a weight keep their
                // default OfflineWeight.
                available = available.OrderByDescending(shortcut => shortcut.OfflineWeight).ToList();
            }

            result.Shortcuts = available;
            result.StatusCode = HttpStatusCode.OK;

            return Task.FromResult(result);
        }

        /// <inheritdoc/>
        public async Task<SignatureResult> GetSignature(int type, int id)
        {
            SignatureResult result = new SignatureResult() { StatusCode = HttpStatusCode.OK };

            List<SignatureDTO> signatures = ViewModelBase.DBService.GetSignatureByPrimaryId(id, type);

            result.Signatures = new List<Signature>();
            for (int i = 0; i < signatures.Count; i++)
            {
                result.Signatures.Add(new Signature() { Name = signatures[i].Name, Email = signatures[i].Email, Url = signatures[i].Url });
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<FormsResult> GetSubmittedFormsListAsync(int moduleId, DateTime? startDate, DateTime? endDate, int offset, int limit, int moduleInstanceId, int categoryId, bool temporaryForms, bool byCurrentUser, int moduleSubInstanceId = -1, string searchTerm = null)
        {
            FormsResult result = new FormsResult();

            RegistrationItemTypeDescriptor type;
            if (temporaryForms)
            {
                type = moduleId == 1 ? RegistrationItemTypeDescriptor.ProjectTemporaryForm : RegistrationItemTypeDescriptor.MachineTemporaryForm;
            }
            else
            {
                type = moduleId == 1 ? RegistrationItemTypeDescriptor.ProjectForm : RegistrationItemTypeDescriptor.MachineForm;
            }

            var items = ViewModelBase.DBService.GetFormRegistrationItemsByType(type, startDate, endDate, offset, limit, moduleInstanceId, categoryId, moduleSubInstanceId);

            var reports = new List<Form>();

            // Count and ElementAt on the sequence may go over the source again on each step, so
            // the cost can grow with the square of the item count.
            for (int i = 0; i < items.Count(); i++)
            {
                var res = items.ElementAt(i);
                Form form = null;
                // A row whose JSON fails to parse is skipped, so the list can hold fewer forms
                // than the rows it read.
                try
                {
                    form = JsonConvert.DeserializeObject<Form>(res.Json);
                    form.InstanceName = res.InstanceName;
                    form.SubInstanceName = res.SubInstanceName;
                    form.MainSerialNumberFormatted = res.MainSerialNumberFormatted;
                    form.SerialNumber = res.SerialNumber;
                    form.ModuleInstanceNumber = res.InstanceNumber;
                    form.ModuleSubInstanceNumber = res.SubInstanceNumber;

                }
                catch (Exception)
                {
                }


                if (form != null)
                {
                    form.Id = items.ElementAt(i).Id;
                    // Every stored form is shown as filled out by the signed-in user.
                    form.FilledOutBy = Settings.Instance.UserObject.User.Name;
                    reports.Add(form);
                }
            }
            result.Items = reports;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<SubmittedPhotoResult> SavePhotoBucketAsync(PhotoBucket photoBucket)
        {
            SubmittedPhotoResult submittedPhotoResult = new SubmittedPhotoResult { StatusCode = HttpStatusCode.OK };

            var item = new ImageSubmissionDTO(ref photoBucket);
            RegistrationItemDTOBase dto = item;

            // The id given to the bucket is the new row id from the local database.
            var id = ViewModelBase.DBService.SaveRegistrationItem(dto);
            photoBucket.Id = id;
            submittedPhotoResult.Items.Add(photoBucket);

            return submittedPhotoResult;
        }

        /// <inheritdoc/>
        public async Task<SubmittedPhotoResult> GetSubmittedPhotosAsync(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId, bool includeForms)
        {
            SubmittedPhotoResult result = new SubmittedPhotoResult();

            var list = ViewModelBase.DBService.GetSubmittedImagesByFilter(fromDate, toDate, projectId, subProjectId, includeForms);

            var photoBuckets = new List<PhotoBucket>();

            for (int i = 0; i < list.Count(); i++)
            {
                Project project = null;
                SubProject subProject = null;

                // A photo row without a project id is left out of the result; the sub project is
                // looked up only when a project id is present.
                if (list.ElementAt(i).ProjectId != null)
                {
                    project = ViewModelBase.DBService.GetProjectById((int)list.ElementAt(i).ProjectId);
                    if (list.ElementAt(i).SubProjectId != null)
                    {
                        subProject = ViewModelBase.DBService.GetSubprojectById((int)list.ElementAt(i).SubProjectId);
                    }

                    photoBuckets.Add(new PhotoBucket(list.ElementAt(i), project, subProject));
                    photoBuckets[photoBuckets.Count - 1].ByUser = new UserPermission() { Name = Settings.Instance.UserObject.User.Name };
                    // Every listed photo is marked Offline because it was read from the local
                    // database.
                    photoBuckets[photoBuckets.Count - 1].Picture.Status = ImageStatus.Offline;
                }
            }

            result.Items = photoBuckets;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<SubProjectsResult> GetSubprojectsAsync(int projectId = -1)
        {
            SubProjectsResult result = new SubProjectsResult();

            var list = projectId == -1 ? ViewModelBase.DBService.GetSubprojects() : ViewModelBase.DBService.GetSubprojectsForProjectId(projectId);

            result.SubProjects = list;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<TransportationsResult> GetTransportationsAsync(int offset, int amount)
        {
            await Task.Delay(1);

            TransportationsResult result = new TransportationsResult();

            List<RegistrationItemDTOBase> list = ViewModelBase.DBService.GetRegistrationItemsByType(RegistrationItemTypeDescriptor.GoodsTransportation, offset, amount).ToList();

            result.Items = new List<GoodsTransportation>();
            for (int i = 0; i < list.Count; i++)
            {
                result.Items.Add(JsonConvert.DeserializeObject<GoodsTransportation>(list[i].Json));
                result.Items[i].Id = list[i].Id;
                var date = result.Items[i].Date;
                // The stored date gains the hour and minute of the row's creation time, e.g. a
                // creation time of 14:30 adds 870 minutes to the date.
                result.Items[i].Date = date.AddMinutes(list[i].CreationTime.Minute + (list[i].CreationTime.Hour * 60));
                // The shown amount includes the trailer, e.g. 10 plus a trailer of 5 shows 15; a
                // null trailer adds nothing.
                result.Items[i].Amount += result.Items[i].AmountTrailer.HasValue ? result.Items[i].AmountTrailer.Value : 0;
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<UserPermissionsResult> GetUserPermissionsAsync(bool all = false)
        {
            return new UserPermissionsResult()
            {
                Items = ViewModelBase.DBService.GetUserPermission(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<WorkHourTypesResult> GetWorkHourTypesAsync()
        {
            return new WorkHourTypesResult()
            {
                Items = ViewModelBase.DBService.GetWorkHourTypes(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<SaveDeviationResult> SaveDeviationReportAsync(DeviationReport currentItem)
        {
            SaveDeviationResult result = new SaveDeviationResult();

            RegistrationItemDTOBase dto = new DeviationReportDTO(ref currentItem);
            currentItem.Id = ViewModelBase.DBService.SaveRegistrationItem(dto);
            // An id of 0 means the row was not stored; the result then keeps its default status
            // and holds no items.
            if (currentItem.Id != 0)
            {
                result.Items = new List<BaseINamed>() { currentItem };
                result.StatusCode = HttpStatusCode.OK;
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<SaveFormResult> SaveFormAsync(Form item)
        {
            await Task.Delay(1);
            SaveFormResult result = new SaveFormResult();

            FormRegistrationItemDTO dto;
            // For wich form
            if (item.ModuleId == FormsMode.Machine)
            {

                if (item.TemporarilySaved)
                {
                    dto = new MachineTemporaryFormDTO(ref item);
                }
                else
                {
                    dto = new MachineFormDTO(ref item);
                }

            }
            else
            {
                if (item.TemporarilySaved)
                {
                    dto = new ProjectTemporaryFormDTO(ref item);
                }
                else
                {
                    dto = new ProjectFormDTO(ref item);
                }

            }

            item.Id = ViewModelBase.DBService.SaveFormRegistrationItem(dto);

            // An id of 0 means the form was not stored, so the result keeps its default status.
            if (item.Id != 0)
            {
                result.Result = new List<Form>() { item };
                result.StatusCode = HttpStatusCode.OK;
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<SaveGoodsRegistrationResult> SaveGoodsRegistrationAsync(GoodsItemBase currentItem)
        {
            await Task.Delay(1);

            // Flags are set on the original before it is cloned, so every clone and row carries
            // the same offline date, picture flag and signature flag.
            currentItem.Offline = true;
            currentItem.OfflineRegisteredDate = DateTime.Now;
            currentItem.HasPictures = currentItem.Images.Count > 0;
            currentItem.IsSigned = currentItem.Signature != null && currentItem.Signature.IsReady;

            SaveGoodsRegistrationResult saveResult = new SaveGoodsRegistrationResult() { Items = new List<GoodsProxy>(), StatusCode = HttpStatusCode.OK };
            // The array is sized by Commodity but filled by CommodityBackup, so the two counts
            // must match for consumption and production, or the save loop meets null slots or the
            // fill runs past the end.
            RegistrationItemDTOBase[] dtos = new RegistrationItemDTOBase[currentItem.Commodity.Count()];
            int[] ids;

            // Each backed-up commodity becomes its own stored row: a registration with three
            // backup commodities yields three clones, three rows and three GoodsProxy ids, in
            // backup order.
            if (currentItem is GoodsConsumption)
            {
                for (int i = 0; i < currentItem.CommodityBackup.Count; i++)
                {
                    var clone = (currentItem as GoodsConsumption).Clone() as GoodsConsumption;
                    clone.CommodityBackup.Clear();
                    clone.CommodityBackup.Add(currentItem.CommodityBackup[i]);
                    // A clone's Amount is the amount of its single commodity, not the total of the
                    // original registration.
                    clone.Amount = currentItem.CommodityBackup[i].Amount;
                    clone.HasPictures = currentItem.HasPictures;
                    clone.IsSigned = currentItem.IsSigned;
                    dtos[i] = new GoodsConsumptionDTO(ref clone);
                }
            }
            else
            {
                // A transportation is stored as one row in slot 0, whatever the commodity count,
                // and the other slots of the array stay null.
                if (currentItem is GoodsTransportation)
                {
                    var transportation = currentItem as GoodsTransportation;

                    dtos[0] = new GoodsTransportationDTO(ref transportation);
                }

                if (currentItem is GoodsProduction)
                {
                    for (int i = 0; i < currentItem.CommodityBackup.Count; i++)
                    {
                        var clone = (currentItem as GoodsProduction).Clone() as GoodsProduction;
                        clone.CommodityBackup.Clear();
                        clone.CommodityBackup.Add(currentItem.CommodityBackup[i]);
                        clone.Amount = currentItem.CommodityBackup[i].Amount;
                        clone.HasPictures = currentItem.HasPictures;
                        clone.IsSigned = currentItem.IsSigned;
                        // Duration and fuel consumption stay only on the first row, so that the
                        // rows of one production, taken together, carry them once.
                        clone.Duration = i == 0 ? clone.Duration : null;
                        clone.FuelConsumption = i == 0 ? clone.FuelConsumption : null;
                        dtos[i] = new GoodsProductionDTO(ref clone);
                    }
                }
            }

            ids = new int[dtos.Length];

            // An existing id is given only to the first row, so an edited item keeps its row while
            // any further rows are saved under new ids.
            if (currentItem.Id > 0)
            {
                dtos[0].Id = currentItem.Id;
            }

            for (int i = 0; i < dtos.Length; i++)
            {
                ids[i] = ViewModelBase.DBService.SaveRegistrationItem(dtos[i]);

                saveResult.Items.Add(new GoodsProxy() { Id = ids[i] });
            }

            return saveResult;
        }

        /// <inheritdoc/>
        public async Task<ImagesResult> UploadImageAsync(byte[] imageBytes, int[] itemIds, ImageDTO imageDTO)
        {
            ImagesResult result = new ImagesResult { StatusCode = HttpStatusCode.OK };

            //Save the picture locally
            ViewModelBase.DBService.SaveImageDTO(imageDTO);

            result.Urls = new List<string>() { imageDTO.Url };

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ImageResult> UploadImageAsync(byte[] imageBytes, ImageDTO imageDTO)
        {
            ImageResult result = new ImageResult { StatusCode = HttpStatusCode.OK };

            //Save the picture locally
            ViewModelBase.DBService.SaveImageDTO(imageDTO);

            result.Url = imageDTO.Url;

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<SignatureResult> UploadSignatureAsync(byte[] signatureBytes, int pictureType, int[] itemIds, int dtoRefPrimaryId, string name, string email, string url, int documentVersion = 0)
        {
            SignatureResult result = new SignatureResult { StatusCode = HttpStatusCode.OK };

            // One signature row is stored for each item id, all with the same type, name, email
            // and url; the signature bytes are not stored.
            for (int i = 0; i < itemIds.Length; i++)
            {
                var dto = new SignatureDTO(pictureType, itemIds[i], name, email, url);
                ViewModelBase.DBService.SaveSignatureDTO(dto);
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<RoadsResult> GetRoadsListResult(LocationPoint point)
        {
            return new RoadsResult();
        }

        /// <inheritdoc/>
        public async Task<PrivacyURLResult> GetPrivacyPolicyURLAsync(string culture)
        {
            return new PrivacyURLResult
            {
                StatusCode = HttpStatusCode.NotFound
            };
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SetProjectAsFavoriteAsync(int id, bool isFavorite)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SetSubProjectAsFavoriteAsync(int id, bool isFavorite)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetWorkDoneItemsAsync()
        {
            return new BaseNamedResult();
        }

        /// <inheritdoc/>
        public async Task<MachineRemarksResult> GetMachineRemarksAsync(int offset, int amount, MachineRemarksFilter remarksFilter)
        {
            return new MachineRemarksResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<RUHReportResult> GetRUHReportAsync(int id = 0)
        {
            return new RUHReportResult();
        }

        /// <inheritdoc/>
        public async Task<RUHCollectionResult> GetRUHCollectionAsync()
        {
            return new RUHCollectionResult();
        }

        /// <inheritdoc/>
        public async Task<RUHCollectionResult> GetQDCollectionAsync()
        {
            return new RUHCollectionResult();
        }

        /// <inheritdoc/>
        public async Task<RUHSaveResult> SaveRUHReportAsync(RUHReport report)
        {
            return new RUHSaveResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<RUHReportsResult> GetRUHReportsAsync(int offset, int amount, int projectId, int subProjectId, int reportType, bool onlyClosed)
        {
            return new RUHReportsResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<RUHReportsResult> GetRUHReportsBackCompatibleAsync(int offset, int amount, int projectId, int subProjectId, bool onlyClosed)
        {
            return new RUHReportsResult()
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<RUHMessagesResult> GetRUHReportMessagesAsync(int reportId)
        {
            return new RUHMessagesResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<BaseResult> AppendRUHReportMessageAsync(int id, string message)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<RUHReportResult> GetQDReportAsync(int id = 0)
        {
            return new RUHReportResult();
        }

        /// <inheritdoc/>
        public async Task<RUHSaveResult> SaveQDReportAsync(RUHReport currentItem)
        {
            return new RUHSaveResult();
        }

        /// <inheritdoc/>
        public async Task<RUHMessagesResult> GetQDReportMessagesAsync(int reportId)
        {
            return new RUHMessagesResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<BaseResult> AppendQDReportMessageAsync(int id, string message)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<ApproversResult> GetExternalApproversAsync(int projectId)
        {
            return new ApproversResult();
        }

        /// <inheritdoc/>
        public async Task<OverviewResult> GetExternalHoursOverviewAsync(ExternalHourFilter filter)
        {
            return new OverviewResult();
        }

        /// <inheritdoc/>
        public async Task<VerificationCodeResult> RequestSMSCodeForNumberAsync(string mobileNumebrWithCode)
        {
            return new VerificationCodeResult();
        }

        /// <inheritdoc/>
        public async Task<SaveApproverResult> SaveExternalApproverAsync(ExternalApprover currentApprover)
        {
            return new SaveApproverResult();
        }

        /// <inheritdoc/>
        public async Task<ExternalApprovalResult> SaveAttestationAsync(ExternalHoursAttestation attestation, string deviceName = null)
        {
            return new ExternalApprovalResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> RemoveApproverAsync(int approverId, int projectId)
        {
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<SJAOverviewResult> GetSJAOverviewAsync(int offset, int amount, int projectId = -1, int subprojectId = -1, DateTime? from = null, DateTime? to = null, int status = -1, string submitterId = "", string searchTerm = "", string participantId = "")
        {
            return new SJAOverviewResult();
        }

        /// <inheritdoc/>
        public async Task<SJASaveResult> SaveSJAAsync(SJAnalysis item)
        {
            return new SJASaveResult();
        }

        /// <inheritdoc/>
        public async Task<SJAResult> GetSafeJobAnalysisAsync(int id)
        {
            return new SJAResult();
        }

        /// <inheritdoc/>
        public async Task<SJAReasonsResult> GetSJAReasonsAsync()
        {
            return new SJAReasonsResult();
        }

        /// <inheritdoc/>
        public async Task<SJAHazardsResult> GetSJAPotentialHazardsAsync()
        {
            return new SJAHazardsResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> ToggleSJACompletionStateAsync(int id, SJAPhase phaze)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> RequestSignaturesAsync(int id)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> AppendParticipantsAsync(int id, IList<SJAParticipant> diffList)
        {
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<CompetenceDocumentResult> AddCompetenceDocument(string competenceGuid, CompetenceDocument competenceDocument)
        {
            return new CompetenceDocumentResult();
        }

        /// <inheritdoc/>
        public Task<ReminderStateResult> GetReminderStateAsync()
        {
            return Task.FromResult(new ReminderStateResult()
            {
                StatusCode = HttpStatusCode.OK,
            });
        }

        /// <inheritdoc/>
        public Task<ReminderStateResult> SaveReminderStateAsync(bool state)
        {
            return Task.FromResult(new ReminderStateResult()
            {
                StatusCode = HttpStatusCode.OK,
            });
        }

        /// <inheritdoc/>
        public async Task<HandBookResult> GetHSEDocumentAsync(bool includeNodeContent = false)
        {
            return new HandBookResult();
        }

        /// <inheritdoc/>
        public async Task<ContactsResult> GetContactsAsync()
        {
            return new ContactsResult()
            {
                StatusCode = HttpStatusCode.OK,
            };
        }

        /// <inheritdoc/>
        public async Task<GroupsResult> GetGroupsAsync()
        {
            return new GroupsResult()
            {
                StatusCode = HttpStatusCode.OK,
            };
        }

        /// <inheritdoc/>
        public async Task<IASOverviewResult> GetIASOverviewAsync(int offset, int amount)
        {
            return new IASOverviewResult()
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<IASSaveResult> SaveIASAsync(ObservationSuggestion currentItem)
        {
            return new IASSaveResult()
            {
                StatusCode = HttpStatusCode.OK,
            };
        }

        /// <inheritdoc/>
        public async Task<BaseResult> AddIASDocuments(int reportId, IList<string> urlList, ObservationSuggestion item)
        {
            return new BaseResult()
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<NodeResult> GetDCMetaTreeAsync(string rootId, string path)
        {
            return new NodeResult()
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public Task<HasBarcodeResult> GetCompanyHasBarcode()
        {
            return Task.FromResult(new HasBarcodeResult()
            {
                StatusCode = HttpStatusCode.OK,
            });
        }

        public OfflineDataManager()
        {
        }
    }
}
