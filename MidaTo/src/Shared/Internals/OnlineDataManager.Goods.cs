/*
 * Sends the goods-related REST requests of the data manager through RequestSender and turns each
 * reply into a typed result object for the view models. Most methods share one shape: build a
 * path, await the request, parse a 200 body with GetResponceValue into the result, and otherwise
 * fill Title and Error from a ResponseMessage body or the generic UnexpectedError text. Save
 * methods first serialize the item with an entity writer and pick PUT or POST from its Id. They
 * then treat a numeric code in a 200 body as a second verdict that can turn the call into
 * NotAcceptable. The only shared pieces are RequestSender and the ViewModelBase.StringService
 * texts; callers are expected to read StatusCode before using any payload.
 */
using global::Android.OS;
using Java.Security;
using Newtonsoft.Json;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using Plugin.Connectivity;
using System.Net;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.Results.Goods.Transportation;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.EntityWriters;
using System.Diagnostics.CodeAnalysis;
using MidaTo.Shared.Models.Results.Goods.Consumption;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        #region Transportation
        /// <summary>
        /// Saves one goods transportation and returns the server's save result, with StatusCode,
        /// Title and Error set so the caller can show a failure without inspecting the HTTP reply.
        /// </summary>
        public async Task<SaveTransportationRegistrationResult> SaveTransportationAsync(GoodsTransportation item)
        {
            // This object is returned as built only for a null item or a non-200 reply; a 200
            // reply replaces it with the parsed body.
            var typedResult = new SaveTransportationRegistrationResult();
            string postJson = string.Empty;
            EntityWriterBase entityWriter = null;

            // A null item returns at once with NotAcceptable and the NotCompleted text, so no
            // request is sent and the writer is never created.
            if (item != null)
            {
                entityWriter = new GoodsTransportationWriter(ref item);
            }
            else
            {
                typedResult.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }
            // The builder starts as null and is handed to Write by reference; only the string that
            // Write returns is used afterwards.
            StringBuilder sb = null;
            // The JSON is captured as a string before the writer is disposed, so disposing it
            // cannot change what gets sent.
            postJson = entityWriter.Write(ref sb);

            // Dispose writer for memory efficiency
            entityWriter.Dispose();

            // An Id above zero is treated as an existing record and sent with PUT; zero or a
            // negative Id is sent with POST, for example Id 0 gives POST and Id 17 gives PUT.
            var httpMethod = item.Id > 0 ? HttpMethod.Put : HttpMethod.Post;
            // Both verbs go to the same path, which carries no Id.
            var response = await RequestSender.SendPostPutRequest("/Transportations", httpMethod, false, postJson, true, "application/json", priority: RequestPriority.Normal);

            // Set only when the status has already been replaced by NotAcceptable, so the last
            // step does not overwrite it with the 200 from the reply.
            bool handled = false;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<SaveTransportationRegistrationResult>(response);

                // A 200 alone does not mean the save was accepted: the body's Id must equal 1000,
                // and any other value is handled as a rejection. For example, a reply with Id 3
                // and an empty Message yields NotAcceptable with Error taken from
                // SubProjectValidationError.Items[3].
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModelBase.StringService.Error;

                    // A Message with visible text wins; a null, empty or whitespace-only Message
                    // falls back to the table entry for the returned code.
                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                        typedResult.Error = SubProjectValidationError.Items[typedResult.Id].Error;
                    else
                        typedResult.Error = typedResult.Message;

                    handled = true;
                }
            }
            else
            {
                // On a non-200 reply a non-empty body is parsed as a ResponseMessage and its
                // Message is shown; an empty body gives the generic UnexpectedError text.
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // Reached for a 200 whose code is 1000 and for every non-200 reply, and in both cases
            // the HTTP status is passed through unchanged.
            if (!handled)
                typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        #endregion Transportation
        #region SubProject
        /// <summary>
        /// Loads one sub-project by id into FullSubProject; on failure that property is left unset
        /// and only Title, Error and StatusCode tell the caller why.
        /// </summary>
        public async Task<FullSubProjectResult> GetSubProjectByIdAsync(int id)
        {
            var typedResult = new FullSubProjectResult();
            var response = await RequestSender.SendGetRequest($"/SubProjects/{id}");

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var item = GetResponceValue<FullSubProject>(response);

                typedResult.FullSubProject = item;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // The HTTP status is copied in every case, so StatusCode is the value to test before
            // reading FullSubProject.
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Saves a sub-project with the same steps as SaveTransportationAsync, using
        /// SubProjectWriter for the JSON and the /SubProjects path.
        /// </summary>
        public async Task<SaveSubProjectResult> SaveSubProjectItemAsync(FullSubProject item)
        {
            var typedResult = new SaveSubProjectResult();
            string postJson = string.Empty;
            EntityWriterBase entityWriter = null;

            // A null item returns NotAcceptable with the NotCompleted text before any writer is
            // built or request sent.
            if (item != null)
            {
                entityWriter = new SubProjectWriter(ref item);
            }
            else
            {
                typedResult.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }
            StringBuilder sb = null;
            // Write returns the finished JSON; the writer is disposed right after, once its output
            // is held as a string.
            postJson = entityWriter.Write(ref sb);

            // Dispose writer for memory efficiency
            entityWriter.Dispose();

            // Existing sub-projects (Id above zero) are updated with PUT, new ones (Id zero or
            // less) are created with POST.
            var httpMethod = item.Id > 0 ? HttpMethod.Put : HttpMethod.Post;
            var response = await RequestSender.SendPostPutRequest("/SubProjects", httpMethod, false, postJson, true, "application/json", priority: RequestPriority.Normal);

            bool handled = false;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<SaveSubProjectResult>(response);

                // A 200 body whose Id is not 1000 is downgraded to NotAcceptable, with the error
                // text taken from Message or, if that is blank, from
                // SubProjectValidationError.Items by the returned code.
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                        typedResult.Error = SubProjectValidationError.Items[typedResult.Id].Error;
                    else
                        typedResult.Error = typedResult.Message;

                    // Keeps the NotAcceptable set above from being replaced by the reply's 200 at
                    // the end.
                    handled = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // A 200 with code 1000 and any non-200 reply both keep the HTTP status as returned.
            if (!handled)
                typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }
        #endregion SubProject
        #region Transportation
        /// <summary>
        /// Reads one page of transportations; amount is sent as the limit parameter.
        /// </summary>
        public async Task<TransportationsResult> GetTransportationsAsync(int offset, int amount)
        {
            var typedResult = new TransportationsResult();
            // For example, offset 20 and amount 10 request /Transportations?offset=20&limit=10.
            var response = await RequestSender.SendGetRequest($"/Transportations" + string.Format("?offset={0}&limit={1}", offset, amount));

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<GoodsTransportation>>(response);

                // On success the parsed list is stored as returned, without further processing,
                // unlike productions.
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        #endregion Transportation
        #region Consumption
        /// <summary>
        /// Reads one page of goods consumptions with the same offset and limit query as
        /// transportations.
        /// </summary>
        public async Task<ConsumptionsResult> GetConsumptionsAsync(int offset, int amount)
        {
            var typedResult = new ConsumptionsResult();
            // For example, offset 0 and amount 50 request /GoodsConsumptions?offset=0&limit=50.
            var response = await RequestSender.SendGetRequest($"/GoodsConsumptions" + string.Format("?offset={0}&limit={1}", offset, amount));

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<GoodsConsumption>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        #endregion Consumption
        #region Production
        /// <summary>
        /// Reads one page of goods productions, and each item's Process runs before the list
        /// reaches the caller.
        /// </summary>
        public async Task<ProductionsResult> GetProductionsAsync(int offset, int amount)
        {
            var typedResult = new ProductionsResult();
            var response = await RequestSender.SendGetRequest($"/GoodsProductions" + string.Format("?offset={0}&limit={1}", offset, amount));

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<GoodsProduction>>(response);

                // Runs Process on every parsed item, so callers never receive a production
                // straight from the JSON.
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].Process();
                }

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Deletes a goods production by id and reports only the outcome; Items is never filled,
        /// even on success.
        /// </summary>
        public async Task<ProductionsResult> DeleteProductionByIdAsync(int Id)
        {
            var typedResult = new ProductionsResult();
            // The id is appended as a path segment, for example id 42 targets
            // /GoodsProductions/42.
            var response = await RequestSender.SendDeleteRequest($"/GoodsProductions" + string.Format("/{0}", Id));

            // Only a non-200 reply fills Title and Error; a successful delete leaves them unset
            // and carries just the status.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }
        #endregion Production
        #region DeleteTransportation
        /// <summary>
        /// Deletes a transportation by id with the same steps as the production delete, targeting
        /// /Transportations/{id}.
        /// </summary>
        public async Task<TransportationsResult> DeleteTransportationByIdAsync(int Id)
        {
            var typedResult = new TransportationsResult();
            var response = await RequestSender.SendDeleteRequest($"/Transportations" + string.Format("/{0}", Id));

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }
        #endregion DeleteTransportation
        #region DeleteConsumption
        /// <summary>
        /// Deletes a goods consumption by id, targeting /GoodsConsumptions/{id}; success sets
        /// nothing but StatusCode.
        /// </summary>
        public async Task<ConsumptionsResult> DeleteConsumptionByIdAsync(int id)
        {
            var typedResult = new ConsumptionsResult();
            var response = await RequestSender.SendDeleteRequest($"/GoodsConsumptions" + string.Format("/{0}", id));

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }
        #endregion DeleteConsumption

        #region GetProductionById
        /// <summary>
        /// Loads one goods production by id, runs Process on it, and reports a 200 with an empty
        /// body as NotFound.
        /// </summary>
        public async Task<ProductionItemResult> GetGoodsProductionByIdAsync(int id)
        {
            var typedResult = new ProductionItemResult();
            var response = await RequestSender.SendGetRequest($"/GoodsProductions" + string.Format("/{0}", id), forceGet: false);

            // Starts as OK and changes only when a 200 reply parses to null, so a non-200 reply
            // keeps its own status and error text.
            var tempStatusCode = System.Net.HttpStatusCode.OK;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var item = GetResponceValue<GoodsProduction>(response);

                // A null item, for example from a body that parses to nothing, marks the result
                // NotFound instead of passing through the 200.
                if (item == null)
                {
                    tempStatusCode = System.Net.HttpStatusCode.NotFound;
                }
                else
                {
                    // Process runs only on a non-null item; the null case skips it and is stored
                    // as null.
                    item.Process();
                }

                typedResult.Production = item;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // Traced cases: a 200 with an item gives 200; a 200 with no item gives NotFound plus
            // the UnexpectedError text; a non-200 such as a 500 keeps 500 and the error parsed
            // from the body.
            if (tempStatusCode == System.Net.HttpStatusCode.OK)
                typedResult.StatusCode = response.StatusCode;
            else
            {
                typedResult.StatusCode = tempStatusCode;

                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            return typedResult;
        }
        #endregion GetProductionById

        #region TransportationById
        /// <summary>
        /// Loads one transportation by id with the same null-body-to-NotFound rule as productions,
        /// but without a Process step.
        /// </summary>
        public async Task<TransportationItemResult> GetGoodsTransportationByIdAsync(int id)
        {
            var typedResult = new TransportationItemResult();
            var response = await RequestSender.SendGetRequest($"/Transportations" + string.Format("/{0}", id), forceGet: false);

            // Stays OK unless a 200 reply yields a null transportation.
            var tempStatusCode = System.Net.HttpStatusCode.OK;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var item = GetResponceValue<GoodsTransportation>(response);

                if (item == null)
                {
                    tempStatusCode = System.Net.HttpStatusCode.NotFound;
                }

                typedResult.Transportation = item;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // A 200 with no item is reported as NotFound with the generic error text, overriding
            // the Title and Error logic above.
            if (tempStatusCode == System.Net.HttpStatusCode.OK)
                typedResult.StatusCode = response.StatusCode;
            else
            {
                typedResult.StatusCode = tempStatusCode;
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            return typedResult;
        }
        #endregion TransportationById

        #region ConsumptionById
        /// <summary>
        /// Loads one goods consumption by id, using the same null-body-to-NotFound rule as the
        /// production and transportation lookups.
        /// </summary>
        public async Task<ConsumptionItemResult> GetGoodsConsumptionByIdAsync(int id)
        {
            var typedResult = new ConsumptionItemResult();
            var response = await RequestSender.SendGetRequest($"/GoodsConsumptions" + string.Format("/{0}", id), forceGet: false);
            var tempStatusCode = System.Net.HttpStatusCode.OK;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var item = GetResponceValue<GoodsConsumption>(response);

                if (item == null)
                {
                    tempStatusCode = System.Net.HttpStatusCode.NotFound;
                }

                typedResult.Consumption = item;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // Only the 200-with-null-body case replaces the HTTP status; other replies keep their
            // own status code.
            if (tempStatusCode == System.Net.HttpStatusCode.OK)
                typedResult.StatusCode = response.StatusCode;
            else
            {
                typedResult.StatusCode = tempStatusCode;
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            return typedResult;
        }
        #endregion ConsumptionById

        /// <summary>
        /// Lists locations of one type, by default restricted to active ones, and returns them in
        /// Items on success.
        /// </summary>
        public async Task<LocationsResult> GetLocations(LocationType locationType, bool activeOnly = true)
        {
            var typedResult = new LocationsResult();
            // The enum is sent as its integer value and the bool as True or False, so the default
            // call ends with activeOnly=True.
            var response = await RequestSender.SendGetRequest($"/Locations?locationType={(int)locationType}&activeOnly={activeOnly}");
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<Location>>(response);
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches goods statistics for a time range of transportations, productions or
        /// consumptions, optionally narrowed to a project and sub-project.
        /// </summary>
        public async Task<StatisticsResult> GetGoodsStatisticsAsync(DateTime from, DateTime to, GoodsType type, int projId = -1, int subProjId = -1)
        {
            var typedResult = new StatisticsResult();
            var api = "";
            // The goods type picks the endpoint; each case adds the from and to query values.
            switch (type)
            {
                case GoodsType.Transportation:
                    // The invariant culture keeps the date text in the query the same whatever the
                    // device's locale.
                    api = string.Format(CultureInfo.InvariantCulture, "/TransportStatistics?from={0}&to={1}", from, to);
                    break;
                case GoodsType.Production:
                    api = string.Format(CultureInfo.InvariantCulture, "/GoodsProductionStatistics?from={0}&to={1}", from, to);
                    break;
                case GoodsType.Consumption:
                    api = string.Format(CultureInfo.InvariantCulture, "/GoodsConsumptionStatistics?from={0}&to={1}", from, to);
                    break;
                default:
                    break;
            }
            // The sub-project filter is added only together with a project filter. For example,
            // projId 5 and subProjId 12 append &projectId=5&subprojectId=12, while projId -1
            // appends nothing, even when subProjId is set.
            if (projId > -1)
            {
                api += string.Format("&projectId={0}", projId);
                if (subProjId > -1)
                    api += string.Format("&subprojectId={0}", subProjId);
            }
            var response = await RequestSender.SendGetRequest(api, logResponse: false);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<GoodsStatistics>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads the list of goods categories into Categories; on failure only Title, Error and
        /// StatusCode are set.
        /// </summary>
        public async Task<GoodsCategoriesResult> GetGoodsCategoriesAsync()
        {
            var typedResult = new GoodsCategoriesResult();
            var response = await RequestSender.SendGetRequest($"/GoodsCategories", logResponse: false);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<GoodsCategory>>(response);

                typedResult.Categories = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads the list of goods units into Items, with the same error handling as the categories
        /// call.
        /// </summary>
        public async Task<GoodsUnitsResult> GetGoodsUnitsAsync()
        {
            var typedResult = new GoodsUnitsResult();
            var response = await RequestSender.SendGetRequest($"/GoodsUnits", logResponse: false);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<GoodsUnit>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Looks up goods by barcode and returns the matched number taken from the body, or -1 when
        /// nothing matches or the request fails.
        /// </summary>
        public async Task<int> SearchForGoodsWithBarcodeAsync(string barcode)
        {
            var response = await RequestSender.SendGetRequest($"/Goods/BarcodeSearch?Barcode={barcode}");

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The body is read as raw text, not parsed as JSON, so the literal text null means
                // no match and returns -1.
                if (response.Content == "null")
                    return -1;
                else
                    return Int32.Parse(response.Content);
            }
            // Every non-200 reply also returns -1, so a failed request looks the same as no match
            // to the caller.
            return -1;
        }

        /// <summary>
        /// Asks whether the company uses barcodes and returns the answer with the HTTP status.
        /// </summary>
        public async Task<HasBarcodeResult> GetCompanyHasBarcode()
        {
            var typedResult = new HasBarcodeResult();
            var response = await RequestSender.SendGetRequest($"/Goods/HasBarcode");

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The raw body is parsed with bool.Parse, which accepts true or false in any
                // letter case and throws a FormatException on other text.
                typedResult.HasBarcode = bool.Parse(response.Content);
            }
            // Unlike most calls here, a non-200 reply sets no Title or Error, and HasBarcode keeps
            // its initial value.
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Requests the next free customer number from the server and returns it as text in Number.
        /// </summary>
        public async Task<CustomerNumberResult> GetNextCustomerNumber()
        {
            var typedResult = new CustomerNumberResult();
            var response = await RequestSender.SendGetRequest($"/Customers/NextAvailableCustomerNumber");

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The number is read through GetResponceValue as a string, not taken from the raw
                // body as in the barcode calls.
                typedResult.Number = GetResponceValue<string>(response);
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                else
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
            // The status is copied on both paths, so a caller tests it before using Number, which
            // stays unset on failure.
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }
    }
}
