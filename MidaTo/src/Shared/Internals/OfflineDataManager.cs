/*
 * Answers the app's data requests from the device while offline, implementing IDataManager over
 * the local database in ViewModelBase.DBService, the in-memory ViewModelBase.Cache and the offline
 * tables held by RegistrationRules.Instance. Reads turn stored registration rows into model
 * objects by deserializing each row's Json with Newtonsoft.Json and copying the row id onto the
 * object. Saves wrap a model in a registration DTO and hand the new local row id back in the
 * result. The menu and shortcut reads filter what the database holds against OfflineTOC and, when
 * ViewModelBase.AppState is Overdue, against the overdue tables. Many members do no work and
 * return a freshly built result object, some with StatusCode OK, so callers get an empty answer
 * instead of a failure.
 */
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Feedback;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Allowances;
using MidaTo.Shared.Models.Results.Areas;
using MidaTo.Shared.Models.Results.CompetenceOverview;
using MidaTo.Shared.Models.Results.Contacts;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Departments;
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
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.RoadRef;
using MidaTo.Shared.Models.Results.RUH;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.Results.Tools;
using MidaTo.Shared.Models.Results.Triplog;
using MidaTo.Shared.Models.Results.WorkDescriptions;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.Results.WorkPlan;
using MidaTo.Shared.Models.Results.WorkRoutes;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkRoutes;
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
    /// <summary>
    /// Each member returns a result object whose StatusCode tells the caller how the request went;
    /// where a method sets no status, the caller sees whatever the result type starts with.
    /// </summary>
    public class OfflineDataManager : IDataManager
    {
        /// <inheritdoc/>
        public async Task<ConsumptionsResult> DeleteConsumptionByIdAsync(int id)
        {
            // The result carries no items; only its status tells the caller the row is gone.
            ConsumptionsResult result = new ConsumptionsResult();

            // Consumption, production and transportation deletes all remove the same kind of
            // registration row by id.
            ViewModelBase.DBService.DeleteRegistrationItem(id);

            // OK is set whatever DeleteRegistrationItem did, because its outcome is not read.
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ProductionsResult> DeleteProductionByIdAsync(int Id)
        {
            ProductionsResult result = new ProductionsResult();

            // Same registration-row delete as DeleteConsumptionByIdAsync; the id is the local row
            // id that the reads copy onto each model.
            ViewModelBase.DBService.DeleteRegistrationItem(Id);

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<TransportationsResult> DeleteTransportationByIdAsync(int Id)
        {
            TransportationsResult result = new TransportationsResult();

            // A transportation row is removed by id just like consumption and production rows.
            ViewModelBase.DBService.DeleteRegistrationItem(Id);

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<BaseResult> FormSendMailAsync(int id, bool toProjectManager, bool toEmployer)
        {
            // No mail can go out offline; OK is returned so the calling screen carries on as if
            // the request went through.
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<ConsumptionsResult> GetConsumptionsAsync(int offset, int amount)
        {
            // This short delay makes the method yield once before it reads the database.
            await Task.Delay(1);
            ConsumptionsResult result = new ConsumptionsResult();

            // offset and amount go straight to the database read, which pages the GoodsConsumption
            // rows; ToList fills a list so the loop below can index it.
            List<RegistrationItemDTOBase> list = ViewModelBase.DBService.GetRegistrationItemsByType(RegistrationItemTypeDescriptor.GoodsConsumption, offset, amount).ToList();

            result.Items = new List<GoodsConsumption>();
            for (int i = 0; i < list.Count; i++)
            {
                // The model is built only from the row's Json, and this relies on each row's Json
                // deserializing to an object.
                result.Items.Add(JsonConvert.DeserializeObject<GoodsConsumption>(list[i].Json));
                // Each row adds exactly one item, so index i of Items matches index i of list and
                // the row id lands on the item just added, overriding any id held in the Json.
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
            // Customers cannot be saved offline; an empty result with no status set comes back.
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
            // Same stored named-item read as the reasons list, with list number 23.
            return new BaseNamedResult() { Items = ViewModelBase.DBService.GetBaseINamedItems(23), StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetDeviationsSeveritiesAsync()
        {
            // Same stored named-item read as the reasons list, with list number 24.
            return new BaseNamedResult() { Items = ViewModelBase.DBService.GetBaseINamedItems(24), StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<FormsResult> GetFormByIdAsync(int id)
        {
            FormsResult result = new FormsResult();

            // item is the stored form row; its Id is the local row id and its Json holds the form
            // itself.
            FormRegistrationItemDTO item = ViewModelBase.DBService.GetFormRegistrationItemsById(id);

            // No null check is made, so this method expects a stored form to exist for the id.
            Form form = JsonConvert.DeserializeObject<Form>(item.Json);
            // The local row id replaces whatever id the Json carried, so later reads, saves and
            // deletes address this row.
            form.Id = item.Id;
            // The template is looked up among the locally stored definitions by the definition id
            // read from the form's own Json.
            form.FormTemplate = ViewModelBase.DBService.GetFormDefinitionById(form.DefFormId);

            // A signature of type 5 is looked up for this form; only the first one found fills the
            // name and email.
            var signature = ViewModelBase.DBService.GetSignatureByPrimaryId(item.Id, 5);
            // With no signature rows, SignatureName and SignatureEmail keep whatever values the
            // Json gave them.
            if (signature != null && signature.Count > 0)
            {
                form.SignatureName = signature.FirstOrDefault().Name;
                form.SignatureEmail = signature.FirstOrDefault().Email;
            }
            // FormsResult carries a list, so the single form is wrapped in a one-element list.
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

            // The loop only reaches each category through a local variable; the list itself is not
            // reassigned.
            for (int i = 0; i < categories.Count; i++)
            {
                FormCategory category = categories[i];

                // The category is passed by ref, so SetCategoryParent could replace the local
                // copy, which is not written back to the list.
                FormHelper.SetCategoryParent(ref category);
            }

            // categories is returned as read from the database, holding whatever SetCategoryParent
            // changed on the category objects themselves.
            result.Items = categories;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<FormDefinitionResult> GetFormsDefinitionsAsync()
        {
            // Every stored definition is returned as read, without the Initialize step that
            // GetFormsDefinitionsByIdAsync runs.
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

            // The definition comes from the local store; a miss shows up as null and is handled
            // below.
            var def = ViewModelBase.DBService.GetFormDefinitionById(id);
            if (def != null)
            {
                // Initialize is run on the single definition before it is handed out.
                def.Initialize();

                result.Items = new List<FormDefinition>() { def };
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                // A missing definition is reported as NotFound with an error text, and Items is
                // left unset.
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
            // OK is returned even when no project categories are stored, with Items holding
            // whatever the database read gave.
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsResult> GetGoodsAsync(bool productionGoods = false)
        {
            GoodsResult result = new GoodsResult();

            // All goods stored on the device are put into Productions.
            result.Productions = ViewModelBase.DBService.GetGoods();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsCategoriesResult> GetGoodsCategoriesAsync()
        {
            GoodsCategoriesResult result = new GoodsCategoriesResult();

            // Goods categories come straight from the local store.
            result.Categories = ViewModelBase.DBService.GetGoodsCategories();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsUnitsResult> GetGoodsUnitsAsync()
        {
            GoodsUnitsResult result = new GoodsUnitsResult();

            // Goods units come straight from the local store.
            result.Items = ViewModelBase.DBService.GetGoodsUnits();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsFlowsResult> GetGoodsFlowsAsync()
        {
            GoodsFlowsResult result = new GoodsFlowsResult();

            // Goods flows come straight from the local store.
            result.Items = ViewModelBase.DBService.GetGoodsFlows();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<GoodsLocationsResult> GetGoodsStorageLocationsAsync(bool? active = null)
        {
            GoodsLocationsResult result = new GoodsLocationsResult();
            // Every storage location held on the device is returned as read.
            result.Items = ViewModelBase.DBService.GetGoodsStorageLocations();

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ConsumptionItemResult> GetGoodsConsumptionByIdAsync(int id)
        {
            // As in the list reads, the delay makes the method yield once before it touches the
            // database.
            await Task.Delay(1);
            ConsumptionItemResult result = new ConsumptionItemResult();

            // A null item means no row with this id exists on the device.
            RegistrationItemDTOBase item = ViewModelBase.DBService.GetRegistrationItemsById(id);

            if (item != null)
            {
                // The consumption is rebuilt from the stored Json and then given the row id.
                result.Consumption = JsonConvert.DeserializeObject<GoodsConsumption>(item.Json);
                result.Consumption.Id = item.Id;
                // The commodity list is rebuilt from the backup only when the stored JSON holds no
                // commodities.
                if (result.Consumption.Commodity.Count == 0)
                {
                    result.Consumption.RestoreGoodsBackup();
                }
            }

            // e.g. an id with no stored row gives NotFound and leaves Consumption null; a found
            // row gives OK.
            result.StatusCode = item != null ? HttpStatusCode.OK : HttpStatusCode.NotFound;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ProductionItemResult> GetGoodsProductionByIdAsync(int id)
        {
            await Task.Delay(1);
            // Same shape as GetGoodsConsumptionByIdAsync, but for a production row.
            ProductionItemResult result = new ProductionItemResult();

            RegistrationItemDTOBase item = ViewModelBase.DBService.GetRegistrationItemsById(id);

            if (item != null)
            {
                result.Production = JsonConvert.DeserializeObject<GoodsProduction>(item.Json);
                result.Production.Id = item.Id;
                // Same backup rule as the consumption read: the commodities are restored only when
                // the stored list is empty.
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

            // Unlike the consumption and production reads, a transportation gets no commodity
            // backup step.
            if (item != null)
            {
                result.Transportation = JsonConvert.DeserializeObject<GoodsTransportation>(item.Json);
                result.Transportation.Id = item.Id;
            }

            // e.g. a missing row gives NotFound with Transportation left null.
            result.StatusCode = item != null ? HttpStatusCode.OK : HttpStatusCode.NotFound;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ImagesResult> GetImages(int type, int id)
        {
            ImagesResult result = new ImagesResult();

            // The database call takes the id first and the type second, the reverse order of this
            // method's parameters.
            List<ImageDTO> images = ViewModelBase.DBService.GetImagesByPrimaryId(id, type);

            // A null list leaves Urls unset while the status is still OK.
            if (images != null)
            {
                // Only the url of each stored image is handed back, in the order the database
                // returned them.
                result.Urls = images.Select(x => x.Url).ToList();
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<FormCategoryResult> GetItemsWithTemporaryFormsAsync(int type)
        {
            FormCategoryResult result = new FormCategoryResult();

            // The list starts empty so that a device without temporary forms gets an empty result,
            // not a null one.
            List<FormCategory> categories = new List<FormCategory>();

            // Type 1 selects project temporary forms; any other value selects machine temporary
            // forms.
            var items = ViewModelBase.DBService.GetFormRegistrationItemsByType(type == 1 ? RegistrationItemTypeDescriptor.ProjectTemporaryForm : RegistrationItemTypeDescriptor.MachineTemporaryForm);

            // With no temporary forms stored, the empty list is returned with OK.
            if (items != null && items.Count() > 0)
            {
                // Forms are grouped by module instance into one category per instance, with
                // AmountOfForms counting all forms in that instance.
                var categoriesChained = items.GroupBy(x => x.ModuleInstanceId);
                foreach (var item in categoriesChained)
                {
                    // The category name comes from the first form of the group. E.g. three forms
                    // in instance 4, two of them in sub instance 9 and one with sub instance -1,
                    // give a category with Id 4 and AmountOfForms 3, holding one sub category with
                    // Id 9, AmountOfForms 2 and ParentId 4.
                    FormCategory category = new FormCategory() { Id = item.Key, Name = item.FirstOrDefault().ModuleInstanceName, AmountOfForms = item.Count() };

                    // Sub instance ids of 0 and -1 mean no sub instance, so those forms count
                    // toward the parent but get no sub category.
                    var subCategoriesChained = item.Where(x => x.ModuleSubInstanceId != 0 && x.ModuleSubInstanceId != -1).GroupBy(x => x.ModuleSubInstanceId);
                    foreach (var subItem in subCategoriesChained)
                    {
                        // Each sub category points back to its instance through ParentId, and its
                        // count covers only the forms of that sub instance.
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
            // Locations are read per locationType from the device.
            return new LocationsResult()
            {
                Items = ViewModelBase.DBService.GetLocations(locationType),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MachineCategoriesResult> GetMachineCategoriesAsync()
        {
            // Machine categories come straight from the local store.
            return new MachineCategoriesResult()
            {
                Items = ViewModelBase.DBService.GetMachineCategories(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MachinesResult> GetMachinesAsync()
        {
            // Every machine stored on the device is returned.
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
                // instance refers to the list element, so trimming its SubInstances below changes
                // the object kept in originList.
                Instance instance = originList[i];

                // An instance stays only if its id is a key of OfflineTOC; this cast assumes menu
                // ids line up with OfflineItem values.
                if (!RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)instance.Id))
                {
                    // Removing at i and stepping i back keeps the loop from skipping the element
                    // that slides into slot i.
                    originList.RemoveAt(i);
                    i--;
                    continue;
                }

                // An instance without children stays as soon as its own id is in OfflineTOC.
                if (instance.HasChildren)
                {
                    bool found = false;

                    // The sub instances are walked with the same remove-and-step-back pattern as
                    // the outer list.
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
                            // The key is known to be present here, because found stays false only
                            // when the ContainsKey check above succeeded.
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
                            // Stepping j back lets the next sub instance, which has moved into
                            // slot j, be checked.
                            instance.SubInstances.RemoveAt(j);
                            j--;
                        }
                    }

                    // An instance with children is dropped once it has no sub instances left; an
                    // instance without children is kept.
                    if (instance.SubInstances == null || instance.SubInstances.Count == 0)
                    {
                        // The same i-- step as above keeps the instance that moves into slot i
                        // from being skipped.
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
                        // Where builds a new list holding only the matching sub instances, e.g.
                        // sub ids 3, 5 and 8 with overdue keys 5 and 8 leave 5 and 8.
                        instance.SubInstances = instance.SubInstances.Where(sub => overdueItems.Contains(sub.Id)).ToList();
                    }
                }
            }

            result.Menu = new Menu();
            // Instances gets the copied list, which holds the Instance objects already trimmed
            // above.
            result.Menu.Instances = list;

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<OrderResult> GetOrdersAsync(bool all = false)
        {
            // OK is set at creation, so the one return of this method reports success either way.
            OrderResult result = new OrderResult() { StatusCode = HttpStatusCode.OK };

            List<Order> items = new List<Order>();

            // Orders are read only when all is true; otherwise an empty list is returned with OK.
            if (all)
            {
                // Only when all is true are the orders stored on the device read.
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

            // Production rows are paged by offset and amount in the database read, as in
            // GetConsumptionsAsync.
            List<RegistrationItemDTOBase> list = ViewModelBase.DBService.GetRegistrationItemsByType(RegistrationItemTypeDescriptor.GoodsProduction, offset, amount).ToList();

            result.Items = new List<GoodsProduction>();
            for (int i = 0; i < list.Count; i++)
            {
                // Unlike GetConsumptionsAsync, production items are not restored from their goods
                // backup in this list read.
                result.Items.Add(JsonConvert.DeserializeObject<GoodsProduction>(list[i].Json));
                result.Items[i].Id = list[i].Id;
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<BaseResult> GetProjectsAsync(bool includeDeactivatedProjects = false)
        {
            // A ProjectsResult is returned through the BaseResult return type, so a caller must
            // cast to reach Projects.
            return new ProjectsResult()
            {
                Projects = ViewModelBase.DBService.GetProjects(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public Task<ShortcutsResult> GetShortcutsAsync()
        {
            // This method is not async; it does all its work synchronously and wraps the result
            // with Task.FromResult at the end.
            ShortcutsResult result = new ShortcutsResult();

            List<Shortcut> shortcuts = ViewModelBase.DBService.GetShortcutItems();
            // available collects the menu shortcuts that pass the checks below, in the order they
            // were read.
            List<Shortcut> available = new List<Shortcut>();

            foreach (var shortcut in shortcuts)
            {
                if (shortcut.Type == ButtonType.Menu)
                {
                    // A menu shortcut is kept only if OfflineTOC holds its id with a non-null type
                    // list that HasTypes confirms; shortcuts of any other type are always dropped.
                    List<CollectionType> types = RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)shortcut.Id) ? RegistrationRules.Instance.OfflineTOC[(OfflineItem)shortcut.Id] : null;

                    // ContainsKey is checked again together with types, so a missing key, a null
                    // type list or a failed HasTypes each leave the shortcut out.
                    if (RegistrationRules.Instance.OfflineTOC.ContainsKey((OfflineItem)shortcut.Id) && types != null && ViewModelBase.DBService.HasTypes(ref types))
                    {
                        available.Add(shortcut);
                    }
                }
            }

            // Sets the weight of the client shortcuts
            Dictionary<int, int>.KeyCollection ids = Shortcut.OfflineShortCutsPriorities.Keys;
            // The weights set here decide the sort order applied after the overdue filter.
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
                    // e.g. offline priority 10 for id 4 gives OfflineWeight 10; in overdue mode,
                    // with no overdue entry for id 4, the weight written is 0.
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

            // The list handed back is already filtered and sorted.
            result.Shortcuts = available;
            result.StatusCode = HttpStatusCode.OK;

            return Task.FromResult(result);
        }

        /// <inheritdoc/>
        public async Task<SignatureResult> GetSignature(int type, int id)
        {
            // OK is set at creation; the result reports success whether or not signatures are
            // found.
            SignatureResult result = new SignatureResult() { StatusCode = HttpStatusCode.OK };

            List<SignatureDTO> signatures = ViewModelBase.DBService.GetSignatureByPrimaryId(id, type);

            result.Signatures = new List<Signature>();
            // Each stored signature row yields one Signature with the same name, email and url, in
            // stored order.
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
                // moduleId 1 selects the project row types and any other value selects the machine
                // row types, in both branches.
                type = moduleId == 1 ? RegistrationItemTypeDescriptor.ProjectTemporaryForm : RegistrationItemTypeDescriptor.MachineTemporaryForm;
            }
            else
            {
                type = moduleId == 1 ? RegistrationItemTypeDescriptor.ProjectForm : RegistrationItemTypeDescriptor.MachineForm;
            }

            // Dates, paging, instance, category and sub instance filters are all handed to the
            // database read.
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
                    // The row's extra columns, such as the instance and sub instance names and
                    // numbers and the serial numbers, are copied onto the form, since the Json
                    // alone does not carry them.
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


                // form is null either when deserialization threw or when the Json deserialized to
                // null, and both cases are skipped.
                if (form != null)
                {
                    // The id comes from the same row as res, read again by position.
                    form.Id = items.ElementAt(i).Id;
                    // Every stored form is shown as filled out by the signed-in user.
                    form.FilledOutBy = Settings.Instance.UserObject.User.Name;
                    reports.Add(form);
                }
            }
            // reports keeps the database order of the rows that deserialized.
            result.Items = reports;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<SubmittedPhotoResult> SavePhotoBucketAsync(PhotoBucket photoBucket)
        {
            // OK is set at creation, so the bucket is reported saved whatever id the database
            // gives back.
            SubmittedPhotoResult submittedPhotoResult = new SubmittedPhotoResult { StatusCode = HttpStatusCode.OK };

            // The bucket is passed by ref, so the DTO constructor could replace the caller's
            // bucket before it is stored.
            var item = new ImageSubmissionDTO(ref photoBucket);
            RegistrationItemDTOBase dto = item;

            // The id given to the bucket is the new row id from the local database.
            var id = ViewModelBase.DBService.SaveRegistrationItem(dto);
            // The bucket takes the new row id, and that same object is what goes back in Items.
            photoBucket.Id = id;
            // Items is used without being created here, so this line counts on a new
            // SubmittedPhotoResult already holding a list.
            submittedPhotoResult.Items.Add(photoBucket);

            return submittedPhotoResult;
        }

        /// <inheritdoc/>
        public async Task<SubmittedPhotoResult> GetSubmittedPhotosAsync(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId, bool includeForms)
        {
            SubmittedPhotoResult result = new SubmittedPhotoResult();

            // Dates, project, sub project and includeForms are all applied by the database read.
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
                    // The cast runs only after the null check. E.g. ProjectId 12 with SubProjectId
                    // null gives project 12 and a null subProject.
                    project = ViewModelBase.DBService.GetProjectById((int)list.ElementAt(i).ProjectId);
                    if (list.ElementAt(i).SubProjectId != null)
                    {
                        subProject = ViewModelBase.DBService.GetSubprojectById((int)list.ElementAt(i).SubProjectId);
                    }

                    photoBuckets.Add(new PhotoBucket(list.ElementAt(i), project, subProject));
                    // ByUser carries only a name, that of the signed-in user, on every bucket
                    // listed here.
                    photoBuckets[photoBuckets.Count - 1].ByUser = new UserPermission() { Name = Settings.Instance.UserObject.User.Name };
                    // Every listed photo is marked Offline because it was read from the local
                    // database.
                    photoBuckets[photoBuckets.Count - 1].Picture.Status = ImageStatus.Offline;
                }
            }

            // photoBuckets holds one bucket per stored photo row that has a project id.
            result.Items = photoBuckets;
            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<SubProjectsResult> GetSubprojectsAsync(int projectId = -1)
        {
            SubProjectsResult result = new SubProjectsResult();

            // -1 reads every stored sub project; any other value reads only the sub projects of
            // that project.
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
                // Each transportation is deserialized and given its row id just like the other
                // list reads.
                result.Items.Add(JsonConvert.DeserializeObject<GoodsTransportation>(list[i].Json));
                result.Items[i].Id = list[i].Id;
                // date is the value from the Json, so the minutes below are added to the stored
                // date each time the list is read.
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
            // Stored user permissions are returned as read.
            return new UserPermissionsResult()
            {
                Items = ViewModelBase.DBService.GetUserPermission(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<WorkHourTypesResult> GetWorkHourTypesAsync()
        {
            // Work hour types come straight from the local store.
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

            // The report is passed by ref into the DTO, and the report itself then takes the new
            // row id.
            RegistrationItemDTOBase dto = new DeviationReportDTO(ref currentItem);
            currentItem.Id = ViewModelBase.DBService.SaveRegistrationItem(dto);
            // An id of 0 means the row was not stored; the result then keeps its default status
            // and holds no items.
            if (currentItem.Id != 0)
            {
                // The saved report goes back as a BaseINamed item in a one-element list.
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

            // Four DTO kinds cover the two form kinds, machine or project, times the two save
            // states, temporary or final.
            FormRegistrationItemDTO dto;
            // For wich form
            if (item.ModuleId == FormsMode.Machine)
            {

                // A temporarily saved machine form goes to the machine temporary row type, which
                // GetItemsWithTemporaryFormsAsync and GetSubmittedFormsListAsync read when asked
                // for temporary forms.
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
                // Any ModuleId other than Machine is stored as a project form.
                if (item.TemporarilySaved)
                {
                    dto = new ProjectTemporaryFormDTO(ref item);
                }
                else
                {
                    dto = new ProjectFormDTO(ref item);
                }

            }

            // Id is overwritten with the id the save returns, so a form that already had an id
            // takes whatever id comes back.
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
            // DateTime.Now gives the device's local time.
            currentItem.OfflineRegisteredDate = DateTime.Now;
            // HasPictures is true as soon as one image is attached.
            currentItem.HasPictures = currentItem.Images.Count > 0;
            currentItem.IsSigned = currentItem.Signature != null && currentItem.Signature.IsReady;

            // Items starts empty and gets one GoodsProxy per saved row; StatusCode is OK whatever
            // ids come back.
            SaveGoodsRegistrationResult saveResult = new SaveGoodsRegistrationResult() { Items = new List<GoodsProxy>(), StatusCode = HttpStatusCode.OK };
            // The array holds one slot per backed-up commodity for consumption and production,
            // and a single slot for a transportation.
            RegistrationItemDTOBase[] dtos = new RegistrationItemDTOBase[currentItem is GoodsTransportation ? 1 : currentItem.CommodityBackup.Count];
            // ids is sized once dtos is filled, so it mirrors dtos one to one.
            int[] ids;

            // Each backed-up commodity becomes its own stored row: a registration with three
            // backup commodities yields three clones, three rows and three GoodsProxy ids, in
            // backup order.
            if (currentItem is GoodsConsumption)
            {
                for (int i = 0; i < currentItem.CommodityBackup.Count; i++)
                {
                    // Each clone is taken from the full original and then cut down to the single
                    // commodity in slot i.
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
                // A transportation is stored as one row in slot 0, whatever the commodity count.
                if (currentItem is GoodsTransportation)
                {
                    var transportation = currentItem as GoodsTransportation;

                    // The transportation DTO is built from the original item, not from a clone.
                    dtos[0] = new GoodsTransportationDTO(ref transportation);
                }

                if (currentItem is GoodsProduction)
                {
                    for (int i = 0; i < currentItem.CommodityBackup.Count; i++)
                    {
                        // Same per-commodity cloning as the consumption branch.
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

            // e.g. a consumption with two backup commodities fills two slots, saves two rows and
            // returns two proxies.
            ids = new int[dtos.Length];

            // An existing id is given only to the first row, so an edited item keeps its row while
            // any further rows are saved under new ids.
            if (currentItem.Id > 0)
            {
                dtos[0].Id = currentItem.Id;
            }

            for (int i = 0; i < dtos.Length; i++)
            {
                // Rows are saved in slot order, so proxy order matches CommodityBackup order.
                ids[i] = ViewModelBase.DBService.SaveRegistrationItem(dtos[i]);

                saveResult.Items.Add(new GoodsProxy() { Id = ids[i] });
            }

            return saveResult;
        }

        /// <inheritdoc/>
        public async Task<ImagesResult> UploadImageAsync(byte[] imageBytes, int[] itemIds, ImageDTO imageDTO)
        {
            // OK is set at creation, so the save is reported as done whatever SaveImageDTO does.
            ImagesResult result = new ImagesResult { StatusCode = HttpStatusCode.OK };

            //Save the picture locally
            ViewModelBase.DBService.SaveImageDTO(imageDTO);

            // Only the DTO row is saved locally; the url handed back is the one already set on
            // imageDTO before the call.
            result.Urls = new List<string>() { imageDTO.Url };

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        /// <inheritdoc/>
        public async Task<ImageResult> UploadImageAsync(byte[] imageBytes, ImageDTO imageDTO)
        {
            // Same local save as the overload above, handing back a single Url instead of a list.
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
                // e.g. itemIds {4, 9} store two signature rows, one with primary id 4 and one with
                // primary id 9.
                var dto = new SignatureDTO(pictureType, itemIds[i], name, email, url);
                ViewModelBase.DBService.SaveSignatureDTO(dto);
            }

            // The result holds no signatures; only its OK status reports the saves.
            return result;
        }

        /// <inheritdoc/>
        public async Task<RoadsResult> GetRoadsListResult(LocationPoint point)
        {
            // No road data is available offline; the result comes back empty with no status set.
            return new RoadsResult();
        }

        /// <inheritdoc/>
        public async Task<PrivacyURLResult> GetPrivacyPolicyURLAsync(string culture)
        {
            // NotFound tells the caller that no privacy policy url can be given offline.
            return new PrivacyURLResult
            {
                StatusCode = HttpStatusCode.NotFound
            };
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SetProjectAsFavoriteAsync(int id, bool isFavorite)
        {
            // Favorites cannot change offline; nothing is stored and no status is set.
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
            // No work-done items are read from the device; the result is empty.
            return new BaseNamedResult();
        }

        /// <inheritdoc/>
        public async Task<MachineRemarksResult> GetMachineRemarksAsync(int offset, int amount, MachineRemarksFilter remarksFilter)
        {
            // OK with no items lets the remarks list show as empty rather than as a failure.
            return new MachineRemarksResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<RUHReportResult> GetRUHReportAsync(int id = 0)
        {
            // RUH reports are not read from the device offline.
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
            // The report is not stored; OK is returned all the same.
            return new RUHSaveResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<RUHReportsResult> GetRUHReportsAsync(int offset, int amount, int projectId, int subProjectId, int reportType, bool onlyClosed)
        {
            // OK with no items gives an empty report list.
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
            // Messages cannot be appended offline; no status is set.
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
            // QD reports are not stored offline; an empty result with no status comes back.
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
            // External approvers are not read from the device.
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
            // No SMS code can be requested offline.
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
            // Nothing is removed offline, yet OK is returned.
            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <inheritdoc/>
        public async Task<SJAOverviewResult> GetSJAOverviewAsync(int offset, int amount, int projectId = -1, int subprojectId = -1, DateTime? from = null, DateTime? to = null, int status = -1, string submitterId = "", string searchTerm = "", string participantId = "")
        {
            // Safe job analysis data is not held on the device, so the overview is empty.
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
            // The participants are not stored; OK is returned all the same.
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
            // Not async; the finished result is wrapped with Task.FromResult.
            return Task.FromResult(new ReminderStateResult()
            {
                StatusCode = HttpStatusCode.OK,
            });
        }

        /// <inheritdoc/>
        public Task<ReminderStateResult> SaveReminderStateAsync(bool state)
        {
            // The reminder state is not stored; OK is returned in a finished task.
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
            // OK with no items gives an empty contact list offline.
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
            // OK with no items gives an empty overview.
            return new IASOverviewResult()
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<IASSaveResult> SaveIASAsync(ObservationSuggestion currentItem)
        {
            // The suggestion is not stored offline, though OK is returned.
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
            // OK is returned in a finished task with the result's remaining fields left unset.
            return Task.FromResult(new HasBarcodeResult()
            {
                StatusCode = HttpStatusCode.OK,
            });
        }

        #region Account

        /// <inheritdoc/>
        public async Task<LoginResult> LoginAsync(string username, string password, bool passThrough = false)
        {
            // Login cannot happen offline; the result comes back with no status set.
            return new LoginResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> RequestPasswordAsync(string userName, string code)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> RequestSMSCodeAsync(string userName)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<MenuResult> GetUserMenuAsync()
        {
            // Unlike GetMenuAsync, the user menu is not built from the device and comes back
            // empty.
            return new MenuResult();
        }

        #endregion

        #region Dashboard and widgets

        /// <inheritdoc/>
        public async Task<WidgetListResult> GetWidgdetsAsync()
        {
            // Widgets are not read offline.
            return new WidgetListResult();
        }

        /// <inheritdoc/>
        public async Task<WorkHoursResult> GetWorkHoursAsync(DateTime start, DateTime end)
        {
            return new WorkHoursResult();
        }

        /// <inheritdoc/>
        public async Task<FormsAndImagesResult> GetFormsAndImagesAsync(DateTime start, DateTime end)
        {
            return new FormsAndImagesResult();
        }

        /// <inheritdoc/>
        public async Task<ToolsResult> GetToolsAsync(DateTime start, DateTime end)
        {
            return new ToolsResult();
        }

        /// <inheritdoc/>
        public async Task<ShortcutsResult> DeleteShortcutAsync(int id, ButtonType type)
        {
            return new ShortcutsResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletMyRegisteredHours(bool test = false)
        {
            // Each tablet widget method returns an empty instance of its result type, with no
            // status set.
            return new TabletMyRegisteredHoursResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletHoursAttestation(DateTime start, DateTime end, bool test = false)
        {
            return new TabletHoursAttestationResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletMyWagesSummary(bool test = false)
        {
            return new TabletMyWagesSummaryResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletWageSummaryAdmin(DateTime start, DateTime end, bool test = false)
        {
            return new TabletMyWagesSummaryAdminResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletSubmittedForms(DateTime start, DateTime end, bool test = false)
        {
            return new TabletSubmittedFormsResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletMySubmittedForms(bool test = false)
        {
            return new TabletMySubmittedFormsResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletTransportedByMeToday(bool test = false)
        {
            return new TabletTransportedByMeTodayResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletTransportedByMeThisWeek(bool test = false)
        {
            return new TabletTransportedByMeThisWeekResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletMachines(bool test = false)
        {
            return new TabletMachinesResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummary(DateTime start, DateTime end, bool test = false)
        {
            return new TabletWorkHourPerProjectSummaryResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletTools(bool test = false)
        {
            return new TabletToolsResult();
        }

        /// <inheritdoc/>
        public async Task<FaultReportsResult> GetFaultReportsAsync(int reportId = -1, int offset = 0, int count = 20, FaultReportsFilter filter = null)
        {
            // Fault reports are not read from the device.
            return new FaultReportsResult();
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetSubmissionStatusesAsync()
        {
            return new BaseNamedResult();
        }

        /// <inheritdoc/>
        public async Task<Shared.Models.Results.Permissions.UserPermissionsResult> GetSubmittedByListAsync()
        {
            return new Shared.Models.Results.Permissions.UserPermissionsResult();
        }

        /// <inheritdoc/>
        public async Task<Shared.Models.Results.Permissions.UserPermissionsResult> GetRepairedByListAsync()
        {
            return new Shared.Models.Results.Permissions.UserPermissionsResult();
        }

        /// <inheritdoc/>
        public async Task<FaultReportsResult> GetFaultReportAsync(int machineId)
        {
            return new FaultReportsResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummaryAdmin(DateTime start, DateTime end, bool test = false)
        {
            return new TabletWorkHourPerProjectSummaryAdminResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletOrders(bool test = false)
        {
            return new TabletOrdersResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletForms(bool test = false)
        {
            return new TabletToolsResult();
        }

        /// <inheritdoc/>
        public async Task<TabletWidgetResultBase> GetTabletProcessedUnprocessedForms(DateTime start, DateTime end, bool test = false)
        {
            return new TabletProcessedUndprocessFormsResult();
        }

        /// <inheritdoc/>
        public async Task<RearangeResult> ReorderWidgetsAsync(int[] idIndices)
        {
            // Widget order cannot be changed offline.
            return new RearangeResult();
        }

        #endregion

        #region Profile

        /// <inheritdoc/>
        public async Task<WorkhoursSuggestionResult> GetUserWorkhoursSuggestionAsync()
        {
            return new WorkhoursSuggestionResult();
        }

        /// <inheritdoc/>
        public async Task<UserProfileResult> GetUserProfileAsync()
        {
            // The user profile is not read from the device.
            return new UserProfileResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SaveWorkhoursSuggestionAsync(WorkhourSuggestion suggestion)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<SettingsResult> GetSettingsAsync()
        {
            return new SettingsResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SaveSettingsAsync()
        {
            // Settings are not saved offline.
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<NewsResult> GetNewsAsync()
        {
            return new NewsResult();
        }

        /// <inheritdoc/>
        public async Task<NewsResult> GetMidaToNewsAsync()
        {
            return new NewsResult();
        }

        /// <inheritdoc/>
        public async Task<ArticleResult> GetArticleContentAsync(News article, NewsCompanyType newsType = NewsCompanyType.Other)
        {
            return new ArticleResult();
        }

        /// <inheritdoc/>
        public async Task<LanguagesResult> GetLanguagesAsync()
        {
            return new LanguagesResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SaveUserProfileAsync(UserProfile profile)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<CountriesResult> GetCountriesAsync()
        {
            return new CountriesResult();
        }

        /// <inheritdoc/>
        public async Task<PhonePrefixesResult> GetPhonePrefixesAsync()
        {
            return new PhonePrefixesResult();
        }

        /// <inheritdoc/>
        public async Task<BreaksResult> GetWorkhourBreaks()
        {
            return new BreaksResult();
        }

        /// <inheritdoc/>
        public async Task<SavePasswordResult> SavePasswordAsync(UserProfile profile)
        {
            return new SavePasswordResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SaveProfileImageAsync(byte[] imageBytes)
        {
            // The profile image is not stored offline.
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<WagesResult> GetWagesAsync()
        {
            return new WagesResult();
        }

        /// <inheritdoc/>
        public async Task<CompaniesResult> GetCompaniesAsync()
        {
            return new CompaniesResult();
        }

        /// <inheritdoc/>
        public async Task<LoginResult> ChangeCompanyAsync(string username, bool impersonate = false)
        {
            // Companies cannot be switched offline; an empty login result comes back.
            return new LoginResult();
        }

        /// <inheritdoc/>
        public async Task<byte[]> GetBytes(string url)
        {
            // No bytes can be fetched offline; callers get null, not an empty array.
            return null;
        }

        /// <inheritdoc/>
        public async Task<BadgesResult> GetBadgesAsync()
        {
            return new BadgesResult();
        }

        #endregion

        #region Hour bank and work hours

        /// <inheritdoc/>
        public async Task<WorkHoursRegistrationsResult> GetWorkHourRegistrationsAsync(DateTime start, DateTime end)
        {
            // Work hour registrations are not read from the device.
            return new WorkHoursRegistrationsResult();
        }

        /// <inheritdoc/>
        public async Task<RegistrationItemLogResult> GetRegistrationItemLogAsync(int id)
        {
            return new RegistrationItemLogResult();
        }

        /// <inheritdoc/>
        public async Task<HourBankStatusResult> GetHourBankStatusAsync()
        {
            return new HourBankStatusResult();
        }

        /// <inheritdoc/>
        public async Task<HourBankSettingsResult> GetHourBankSettingsAsync()
        {
            return new HourBankSettingsResult();
        }

        /// <inheritdoc/>
        public async Task<DepartmentsResult> GetDepartmentsAsync()
        {
            // Departments cached while online.
            return new DepartmentsResult()
            {
                Items = ViewModelBase.Cache.Departments?.OfType<Department>().ToList() ?? new List<Department>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<WorkDescriptionsResult> GetWorkDescriptionsAsync()
        {
            // Work descriptions cached while online.
            return new WorkDescriptionsResult()
            {
                Items = ViewModelBase.Cache.WorkDescriptions?.OfType<WorkDescription>().ToList() ?? new List<WorkDescription>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<WorkDescriptionCategoriesResult> GetWorkDescriptionCategoriesAsync()
        {
            // Work description categories cached while online.
            return new WorkDescriptionCategoriesResult()
            {
                Items = ViewModelBase.Cache.WorkDescriptionCategories?.OfType<WorkDescriptionCategory>().ToList() ?? new List<WorkDescriptionCategory>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<AreasResult> GetAreasAsync()
        {
            // Areas cached while online.
            return new AreasResult()
            {
                Items = ViewModelBase.Cache.Areas?.OfType<Area>().ToList() ?? new List<Area>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<TransactionsResult> GetHourBankTransactionsAsync(DateTime from, DateTime to)
        {
            return new TransactionsResult();
        }

        /// <inheritdoc/>
        public async Task<AllowanceResult> GetAllowancesAsync()
        {
            return new AllowanceResult();
        }

        /// <inheritdoc/>
        public async Task<WorkhourSummaryResult> GetWorkhourSummaryAsync(DateTime firstDay, DateTime lastDay)
        {
            return new WorkhourSummaryResult();
        }

        /// <inheritdoc/>
        public async Task<AdditionsResult> GetAdditions(AdditionType additionType)
        {
            return new AdditionsResult();
        }

        /// <inheritdoc/>
        public async Task<WorkhourItemSaveResult> SaveWorkhourItemAsync(WorkhourItem currentItem)
        {
            // Work hour items are not stored offline.
            return new WorkhourItemSaveResult();
        }

        /// <inheritdoc/>
        public async Task<WorkhourItemSaveResult> SaveAbsenceSeriesAsync(WorkhourItem currentItem)
        {
            return new WorkhourItemSaveResult();
        }

        /// <inheritdoc/>
        public async Task<WorkhourItemSaveResult> DeleteWorkhourItemAsync(WorkhourItem item)
        {
            return new WorkhourItemSaveResult();
        }

        /// <inheritdoc/>
        public async Task<ChartItemsResult> GetWorkHourRegistrationsForChartAsync(DateTime date)
        {
            return new ChartItemsResult();
        }

        /// <inheritdoc/>
        public async Task<ChartItemsResult> GetWorkPlanAsync()
        {
            return new ChartItemsResult();
        }

        /// <inheritdoc/>
        public async Task<RegistrationRulesResult> GetRegistrationRulesAsync()
        {
            // Registration rules are not fetched here; the offline checks read the rules already
            // held in RegistrationRules.Instance.
            return new RegistrationRulesResult();
        }

        /// <inheritdoc/>
        public async Task<DayTimeItemsResult> GetDaytimeItemsAsync()
        {
            // Daytime items cached while online.
            return new DayTimeItemsResult()
            {
                Items = ViewModelBase.Cache.DaytimItems?.OfType<DayTimeItem>().ToList() ?? new List<DayTimeItem>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<SaveProjectResult> SaveProjectItemAsync(FullProject currentItem)
        {
            // Projects are not saved offline.
            return new SaveProjectResult();
        }

        /// <inheritdoc/>
        public async Task<ProjectNumberResult> GetProjectNumberAsync(int Id = -1)
        {
            return new ProjectNumberResult();
        }

        /// <inheritdoc/>
        public async Task<CustomersResult> GetCustomersAsync()
        {
            // Customers cached while online.
            return new CustomersResult()
            {
                Items = ViewModelBase.Cache.Customers?.OfType<Customer>().ToList() ?? new List<Customer>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<ProjectItemResult> GetProjectByIdAsync(int id)
        {
            return new ProjectItemResult();
        }

        /// <inheritdoc/>
        public async Task<CompletedProjectResult> GetCompletedProjectByIdAsync(int id)
        {
            return new CompletedProjectResult();
        }

        /// <inheritdoc/>
        public async Task<FullSubProjectResult> GetSubProjectByIdAsync(int id)
        {
            return new FullSubProjectResult();
        }

        /// <inheritdoc/>
        public async Task<SaveSubProjectResult> SaveSubProjectItemAsync(FullSubProject currentItem)
        {
            return new SaveSubProjectResult();
        }

        #endregion

        #region Goods

        /// <inheritdoc/>
        public async Task<GoodsItemResult> GetGoodsItemAsync(int id, bool productionGoods = false)
        {
            // The goods item is looked up among the goods stored on the device.
            GoodsItem goods = ViewModelBase.DBService.GetGoods().FirstOrDefault(x => x.Id == id);

            // FirstOrDefault gives null when no stored goods item has the id, and that maps to
            // NotFound.
            return new GoodsItemResult()
            {
                Goods = goods,
                StatusCode = goods != null ? HttpStatusCode.OK : HttpStatusCode.NotFound
            };
        }

        /// <inheritdoc/>
        public async Task<SaveCommodityRegistrationResult> SaveGoodsItemAsync(GoodsItem currentItem)
        {
            // Goods items are not saved offline.
            return new SaveCommodityRegistrationResult();
        }

        /// <inheritdoc/>
        public async Task<StatisticsResult> GetGoodsStatisticsAsync(DateTime from, DateTime to, GoodsType type, int projId = -1, int subProjId = -1)
        {
            return new StatisticsResult();
        }

        /// <inheritdoc/>
        public async Task<SaveTransportationRegistrationResult> SaveTransportationAsync(GoodsTransportation item)
        {
            // Stored on the device for the sync, as SaveGoodsRegistrationAsync stores a transportation.
            SaveGoodsRegistrationResult saved = await SaveGoodsRegistrationAsync(item);

            // Id is the first saved row's id, or 0 when the save gave no rows; the status is
            // passed through from the save.
            return new SaveTransportationRegistrationResult()
            {
                Id = saved.Items.Count > 0 ? saved.Items[0].Id : 0,
                StatusCode = saved.StatusCode
            };
        }

        /// <inheritdoc/>
        public async Task<int> SearchForGoodsWithBarcodeAsync(string barcode)
        {
            // No barcode is stored on the device, so the barcode is unknown (-1).
            return -1;
        }

        #endregion

        #region SmartCard

        /// <inheritdoc/>
        public async Task<SmartCardRegistrationResult> GetSmartCardRegistrationsAsync(int id, int offset, int limit)
        {
            // Smart card registrations are not read from the device.
            return new SmartCardRegistrationResult();
        }

        /// <inheritdoc/>
        public async Task<SmartCardRegistrationResult> ChangeSmartCardRegistrationsAsync(SmartCardRegistrationInput input)
        {
            return new SmartCardRegistrationResult();
        }

        #endregion

        #region Orders

        /// <inheritdoc/>
        public async Task<OrderResult> GetMyOrdersAsync()
        {
            // Unlike GetOrdersAsync with all set to true, this returns an empty result without
            // reading stored orders.
            return new OrderResult();
        }

        /// <inheritdoc/>
        public async Task<OrderTypeResult> GetOrderTypesAsync()
        {
            // Order types cached while online.
            return new OrderTypeResult()
            {
                Items = ViewModelBase.Cache.OrderTypes?.OfType<OrderType>().ToList() ?? new List<OrderType>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<ChartItemsResult> GetOrderWorkHoursAsync(int id)
        {
            return new ChartItemsResult();
        }

        /// <inheritdoc/>
        public async Task<ConsumptionsResult> GetOrderGoodsConsumptionsAsync(int id, int offset, int limit)
        {
            return new ConsumptionsResult();
        }

        /// <inheritdoc/>
        public async Task<OrderNumberResult> GetOrderNumberAsync()
        {
            return new OrderNumberResult();
        }

        /// <inheritdoc/>
        public async Task<OrderResult> AcceptOrderAsync(int id)
        {
            // Orders cannot be accepted offline.
            return new OrderResult();
        }

        /// <inheritdoc/>
        public async Task<OrderResult> GetOrderByIdAsync(int id)
        {
            // The order is looked up among the orders stored on the device.
            return new OrderResult()
            {
                Items = ViewModelBase.DBService.GetOrders().Where(x => x.Id == id).ToList(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<OrderResult> SaveOrderWorkersByIdAsync(int id, string[] workersIds)
        {
            return new OrderResult();
        }

        /// <inheritdoc/>
        public async Task<OrderResult> SetOrderComplitedByIdAsync(int id, bool billable)
        {
            return new OrderResult();
        }

        /// <inheritdoc/>
        public async Task<SaveOrderResult> SaveOrderAsync(Order currentItem)
        {
            // Orders are not saved offline.
            return new SaveOrderResult();
        }

        #endregion

        #region Fenvarix VVS

        /// <inheritdoc/>
        public async Task<GoodsResult> GetFenvarixVvsProducts(object ahlVvsSearchTerm, int offset, int count)
        {
            // No product search is possible offline.
            return new GoodsResult();
        }

        #endregion

        #region GPS

        /// <inheritdoc/>
        public async Task<GPSResult> PostLocation(List<LocationPoint> points)
        {
            // Location points are not stored offline.
            return new GPSResult();
        }

        #endregion

        #region Machines

        /// <inheritdoc/>
        public async Task<MachinePartErrorTypesResult> GetMachinePartErrorTypesAsync()
        {
            // Machine part error types cached while online.
            return new MachinePartErrorTypesResult()
            {
                Items = ViewModelBase.Cache.MachinesErrorTypes?.OfType<MachinePartErrorType>().ToList() ?? new List<MachinePartErrorType>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MachinePartsResult> GetMachinePartsAsync()
        {
            // Machine parts cached while online.
            return new MachinePartsResult()
            {
                Items = ViewModelBase.Cache.MachinesParts?.OfType<MachinePart>().ToList() ?? new List<MachinePart>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<SaveMachineReportResult> SaveMachineReportAsync(MachineReport currentMachineReport)
        {
            // Machine reports are not stored offline.
            return new SaveMachineReportResult();
        }

        /// <inheritdoc/>
        public async Task<FullMachinesResult> GetFilteredMachinesAsync(int categoryId = -1, string machineSearchTerm = null, int offset = 0, int count = 20)
        {
            return new FullMachinesResult();
        }

        /// <inheritdoc/>
        public async Task<MachinesResult> GetMachineByIdAsync(int Id)
        {
            // The machine is looked up among the machines stored on the device.
            return new MachinesResult()
            {
                Items = ViewModelBase.DBService.GetMachines().Where(x => x.Id == Id).ToList(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<FullMachinesResult> GetFullMachineByIdAsync(int Id)
        {
            // Full machine data is not read from the device.
            return new FullMachinesResult();
        }

        /// <inheritdoc/>
        public async Task<FaultReportSaveResult> SaveMachineFaultReportAsync(FaultReport currentFaultReport)
        {
            // Fault reports are not stored offline.
            return new FaultReportSaveResult();
        }

        /// <inheritdoc/>
        public async Task<ToolResult> GetToolsAsync(int locationId, int categoryId, string searchQuery, int offset, int limit)
        {
            return new ToolResult();
        }

        /// <inheritdoc/>
        public async Task<ToolResult> GetToolByIdAsync(int id)
        {
            return new ToolResult();
        }

        /// <inheritdoc/>
        public async Task<ToolCategoriesResult> GetToolsCategoriesAsync()
        {
            // Tool categories cached while online.
            return new ToolCategoriesResult()
            {
                Items = ViewModelBase.Cache.ToolsCategories?.OfType<ToolCategory>().ToList() ?? new List<ToolCategory>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<MoveToolsResult> MoveToolsAsync(MoveTools item)
        {
            // Tools cannot be moved offline.
            return new MoveToolsResult();
        }

        /// <inheritdoc/>
        public async Task<MachinesResult> GetFaultyMachinesAsync(int id, string faultyMachineSearchTerm)
        {
            return new MachinesResult();
        }

        #endregion

        #region Work routes

        /// <inheritdoc/>
        public async Task<WorkroutesResult> GetWorkroutes(string searchQuery)
        {
            // Work routes are not read from the device.
            return new WorkroutesResult();
        }

        /// <inheritdoc/>
        public async Task<WorkhourItem> GetSingleWorkhourRegistrationAsync(int id)
        {
            // null is returned instead of a result object, so callers must check for null.
            return null;
        }

        /// <inheritdoc/>
        public async Task<WorkroutesActivityResult> GetWorkrouteActivityList()
        {
            return new WorkroutesActivityResult();
        }

        /// <inheritdoc/>
        public async Task<CompliteWorkRouteInstanceResult> CompliteWorkRouteInstanceAsync(WorkrouteInstance item)
        {
            return new CompliteWorkRouteInstanceResult();
        }

        /// <inheritdoc/>
        public async Task<WorkroutesResult> GetWorkrouteById(int id)
        {
            return new WorkroutesResult();
        }

        /// <inheritdoc/>
        public async Task<WorkrouteDoneResult> CompliteWorkRouteAsync(DateTime date, bool start, int id)
        {
            // Work routes cannot be completed offline.
            return new WorkrouteDoneResult();
        }

        #endregion

        #region Statuses

        /// <inheritdoc/>
        public async Task<StatusResult> GetCurrentStatusAsync()
        {
            // The current status is not read from the device.
            return new StatusResult();
        }

        /// <inheritdoc/>
        public async Task<StatusesResult> GetStatusesAsync()
        {
            return new StatusesResult();
        }

        /// <inheritdoc/>
        public async Task<SaveStatusResult> SaveUserStatusAsync(UserStatus currentStatus)
        {
            // User statuses are not saved offline.
            return new SaveStatusResult();
        }

        #endregion

        #region Forms

        /// <inheritdoc/>
        public async Task<FormDefinitionResult> GetFormDefinitionForCategoryAsync(int categoryId, int offset, int limit)
        {
            // The stored form definitions of the category, one page of them.
            return new FormDefinitionResult()
            {
                Items = ViewModelBase.DBService.GetFormDefinitions().Where(x => x.FormDefinitionCategoryId == categoryId).Skip(offset).Take(limit).ToList(),
                StatusCode = HttpStatusCode.OK
            };
        }

        #endregion

        #region Weather logs

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetWeatherStatusesAsync()
        {
            // Weather types cached while online.
            return new BaseNamedResult()
            {
                Items = ViewModelBase.Cache.WeatherTypes?.OfType<BaseINamed>().ToList() ?? new List<BaseINamed>(),
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <inheritdoc/>
        public async Task<WeatherLogResult> SaveWeatherLogAsync(WeatherLog weatherLog)
        {
            // Weather logs are not stored offline.
            return new WeatherLogResult();
        }

        #endregion

        #region Push notifications and statistics

        /// <inheritdoc/>
        public async Task<BaseResult> RegisterPushHandleAsync(DeviceHandle handle)
        {
            // Push handles are not registered offline.
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SendUsageStatisticsAsync(IList<StatisticItem> items)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<PulseResult> PulseAsync(DateTimeOffset? lastUpdateDateTime)
        {
            // No pulse check runs offline; the result is empty.
            return new PulseResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SendFeedbackAsync(FeedBack feedback)
        {
            return new BaseResult();
        }

        #endregion

        #region Live data

        /// <inheritdoc/>
        public async Task<BaseResult> TriggerRefreshAsync(bool pendingMove = false)
        {
            // No refresh can be triggered offline.
            return new BaseResult();
        }

        #endregion

        #region Triplog

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetTriplogRatesAsync()
        {
            return new BaseNamedResult();
        }

        /// <inheritdoc/>
        public async Task<TriplogAdditionResult> GetTriplogAdditionsAsync()
        {
            return new TriplogAdditionResult();
        }

        /// <inheritdoc/>
        public async Task<TriplogResult> GetTriplogItemsAsync(int offset = 0, int count = 20)
        {
            // Triplog items are not read from the device.
            return new TriplogResult();
        }

        /// <inheritdoc/>
        public async Task<TriplogResult> GetTriplogItemByIdAsync(int id)
        {
            return new TriplogResult();
        }

        /// <inheritdoc/>
        public async Task<SaveTriplogResult> SaveTriplogAsync(Shared.Models.Triplog.Triplog item)
        {
            // Triplogs are not saved offline.
            return new SaveTriplogResult();
        }

        /// <inheritdoc/>
        public async Task<BaseNamedResult> GetTriplogWorkDescriptionsAsync()
        {
            return new BaseNamedResult();
        }

        /// <inheritdoc/>
        public async Task<ID06FiltersResult> GetID06FiltersAsync()
        {
            return new ID06FiltersResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> DeleteTriplogAsync(int Id)
        {
            return new BaseResult();
        }

        #endregion

        #region My files

        /// <inheritdoc/>
        public async Task<SubmittedPhotoResult> GetSubmittedPhotoByIdAsync(int id)
        {
            // Unlike GetSubmittedPhotosAsync, this single-photo read does not look in the local
            // store and comes back empty.
            return new SubmittedPhotoResult();
        }

        /// <inheritdoc/>
        public async Task<RelatedResourcesResult> GetWorkPlanRelatedResourcesAsync(int id)
        {
            return new RelatedResourcesResult();
        }

        /// <inheritdoc/>
        public async Task<StaffListResult> GetStuffListAsync(int projectId, int subProjectId = -1)
        {
            return new StaffListResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> SetMachineAsFavoriteAsync(int id, bool isFavorite)
        {
            return new BaseResult();
        }

        #endregion

        #region Address lookup

        /// <inheritdoc/>
        public async Task<RoadsResult> GetRoadLinkAsync(double lat, double lon)
        {
            // Road lookups need a service, so an empty result comes back offline.
            return new RoadsResult();
        }

        /// <inheritdoc/>
        public async Task<MunicipalityResult> GetMunicipalities()
        {
            return new MunicipalityResult();
        }

        /// <inheritdoc/>
        public async Task<CountiesResult> GetCounties()
        {
            return new CountiesResult();
        }

        /// <inheritdoc/>
        public async Task<GoogleGeoCodeResult> GetStreetNameResult(double lat, double lon)
        {
            // Street names are not looked up offline.
            return new GoogleGeoCodeResult();
        }

        #endregion

        #region Competence overview

        /// <inheritdoc/>
        public async Task<CompetenceOverviewResult> GetCompetenciesAsync(int offset, int amount)
        {
            // Competencies are not read from the device.
            return new CompetenceOverviewResult();
        }

        /// <inheritdoc/>
        public async Task<CompetenceCategoriesResult> GetCompetenceCategoriesAsync()
        {
            return new CompetenceCategoriesResult();
        }

        /// <inheritdoc/>
        public async Task<CompetenceSaveResult> SaveCompetenceAsync(Competence item)
        {
            return new CompetenceSaveResult();
        }

        #endregion

        #region Dev urls

        /// <inheritdoc/>
        public async Task<DevUrlsResult> GetDevUrlsAsync()
        {
            // No dev urls are given offline.
            return new DevUrlsResult();
        }

        #endregion

        #region Customers

        /// <inheritdoc/>
        public async Task<CustomerNumberResult> GetNextCustomerNumber()
        {
            // No customer number can be handed out offline.
            return new CustomerNumberResult();
        }

        #endregion

        #region Document center

        /// <inheritdoc/>
        public async Task<GetProjectResult> GetGQLProject(int projectId)
        {
            // Document center data is not held on the device, so every call in this region returns
            // an empty result.
            return new GetProjectResult();
        }

        /// <inheritdoc/>
        public async Task<NodeResult> CreateFolder(string parentId, string name)
        {
            return new NodeResult();
        }

        /// <inheritdoc/>
        public async Task<NodeResult> UpdateFolderName(string folderId, string name)
        {
            return new NodeResult();
        }

        /// <inheritdoc/>
        public async Task<NodeResult> UpdateFileName(string fileId, string fileName)
        {
            return new NodeResult();
        }

        /// <inheritdoc/>
        public async Task<NodeResult> DeleteFile(string fileId)
        {
            return new NodeResult();
        }

        /// <inheritdoc/>
        public async Task<NodeResult> DeleteFolder(string folderId)
        {
            return new NodeResult();
        }

        /// <inheritdoc/>
        public async Task<NodeDeleteStatusResult> DeleteStatus(string nodeId)
        {
            return new NodeDeleteStatusResult();
        }

        /// <inheritdoc/>
        public async Task<CreateFileResult> CreateFile(string folderId, string name)
        {
            return new CreateFileResult();
        }

        /// <inheritdoc/>
        public async Task<BaseResult> CompleteUpload(string requestId, string fileId)
        {
            return new BaseResult();
        }

        /// <inheritdoc/>
        public async Task<CreateDocumentCenterResult> CreateDocumentCenter(string projectId)
        {
            return new CreateDocumentCenterResult();
        }

        /// <inheritdoc/>
        public async Task<NodeResult> GetNodePermissions(string nodeId)
        {
            return new NodeResult();
        }

        #endregion

        /// <summary>
        /// No state is set up; all data comes from the static ViewModelBase services and
        /// RegistrationRules.Instance.
        /// </summary>
        public OfflineDataManager()
        {
        }
    }
}
