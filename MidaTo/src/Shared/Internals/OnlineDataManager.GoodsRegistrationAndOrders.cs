/*
 * Client-side calls for goods registrations (transportation, production and consumption), pictures
 * and signatures, goods flows and storage locations, ID06 filters and smart card registrations,
 * and orders, all sent over HTTP through RequestSender. Each method builds a relative URL, and for
 * writes a JSON body, awaits one request, and maps the ServerResponse into a typed result that
 * carries either the decoded items or an error title and text plus a status code. On the write
 * paths an HTTP OK is only half the outcome: the decoded body's Id must equal 1000, or the result
 * is rewritten to NotAcceptable with the server's Message or an entry from a validation-error
 * table picked by that Id. On a non-OK response the error text comes from a ResponseMessage parsed
 * out of the body when there is content, otherwise from the generic unexpected-error string. The
 * methods here do not call one another, so none of them needs another to run first.
 */
using Newtonsoft.Json;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Chooses the endpoint and entity writer from item.Mode, and POST or PUT from item.Id,
        /// then sends the written JSON. It returns NotAcceptable with the NotCompleted text, and
        /// sends nothing, for a null item, an unknown mode or empty JSON.
        /// </summary>
        public async Task<SaveGoodsRegistrationResult> SaveGoodsRegistrationAsync(GoodsItemBase item)
        {
            SaveGoodsRegistrationResult typedResult = new SaveGoodsRegistrationResult();

            // Guarding here stops the null item from being read below for Id and Mode, which would
            // throw.
            if (item == null)
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                typedResult.Title = ViewModelBase.StringService.Error;

                typedResult.Error = ViewModelBase.StringService.NotCompleted;

                return typedResult;
            }

            string json = string.Empty;

            EntityWriterBase writer = null;

            string url = string.Empty;

            // POST is the default, so an Id of 0 or below creates a new record. Only a positive Id
            // switches to PUT, and the URL stays the same: a transportation with Id 42 goes as PUT
            // /Transportations.
            HttpMethod method = HttpMethod.Post;

            if (item.Id > 0)
            {
                method = HttpMethod.Put;
            }

            // Each mode casts the item to its concrete type with 'as' and hands it by ref to the
            // matching writer. Each case also fixes the resource path that the request will use.
            switch (item.Mode)
            {
                case GoodsMode.TransportationMode:

                    GoodsTransportation transportation = item as GoodsTransportation;

                    writer = new GoodsTransportationWriter(ref transportation);

                    url = "/Transportations";

                    break;

                case GoodsMode.ProductionMode:

                    GoodsProduction production = item as GoodsProduction;

                    writer = new GoodsProductionsWriter(ref production);

                    url = "/GoodsProductions";

                    break;

                case GoodsMode.ConsumptionMode:

                    GoodsConsumption consumption = item as GoodsConsumption;

                    writer = new GoodsConsumptionsWriter(ref consumption);

                    url = "/GoodsConsumptions";

                    break;

                // Any mode without a case is rejected here, before a writer or URL exists, so
                // nothing is sent.
                default:

                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    typedResult.Error = ViewModelBase.StringService.NotCompleted;

                    return typedResult;
            }

            if (writer == null)
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                typedResult.Title = ViewModelBase.StringService.Error;

                typedResult.Error = ViewModelBase.StringService.NotCompleted;

                return typedResult;
            }

            // The builder starts as null and goes by ref into Write, which returns the whole JSON
            // text. The writer is disposed once that string is in hand, so it is not held while
            // the request is awaited.
            StringBuilder builder = null;

            json = writer.Write(ref builder);

            writer.Dispose();

            // An empty string means the writer produced no body, so the method returns a local
            // NotAcceptable result and no request is sent.
            if (string.IsNullOrEmpty(json))
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                typedResult.Title = ViewModelBase.StringService.Error;

                typedResult.Error = ViewModelBase.StringService.NotCompleted;

                return typedResult;
            }

            // The URL and HTTP method come from the switch and the Id check above. The body is the
            // JSON from the writer, sent as application/json.
            ServerResponse response = await RequestSender.SendPostPutRequest(url, method, false, json, true, "application/json", null, RequestPriority.Normal);

            // Set only when the HTTP call succeeded but the body reported a rejection. It keeps
            // the NotAcceptable status chosen below from being overwritten by the OK status at the
            // end.
            bool error = false;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The result object is replaced by the decoded body, so the server's Id and
                // Message are what get checked next.
                typedResult = this.GetResponceValue<SaveGoodsRegistrationResult>(response);

                // Any Id other than 1000 counts as a rejection even though the HTTP status was OK.
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    // IsNullOrWhiteSpace already covers the empty case. A Message with real text
                    // wins. Otherwise the Id indexes GoodsValidationError.Items directly, so Id 3
                    // with a blank Message yields Items[3].Error. The smart-card path below
                    // subtracts one instead.
                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = GoodsValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    error = true;
                }
            }
            else
            {
                // On a non-OK response the result keeps its fresh instance, and its StatusCode is
                // copied from the response in the final step.
                typedResult.Title = ViewModelBase.StringService.Error;

                // A non-empty body is read as a ResponseMessage for its Message. An empty body
                // falls back to the generic UnexpectedError text.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // Reached on success and on HTTP failure alike, so in both cases the caller sees the
            // server's real status code.
            if (!error)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }

        /// <summary>
        /// Fetches the picture URLs for one entity as a list of strings. For id 7 and type 2 the
        /// path is "/Picture/7?type=2". The status code is copied from the response on every path.
        /// </summary>
        public async Task<ImagesResult> GetImages(int type, int id)
        {
            ImagesResult typedResult = new ImagesResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/Picture" + $"/{id}?type={type}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The OK body is decoded as a plain JSON array of strings and stored as Urls.
                List<string> images = this.GetResponceValue<List<string>>(response);

                typedResult.Urls = images;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Uses the same path shape as GetImages under /Signature, but the OK body holds one
        /// Signature object rather than a list.
        /// </summary>
        public async Task<SignatureResult> GetSignature(int type, int id)
        {
            SignatureResult typedResult = new SignatureResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/Signature" + $"/{id}?type={type}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var image = this.GetResponceValue<Signature>(response);

                // The single signature is wrapped in a one-element list, so callers read
                // Signatures the same way they read list results.
                typedResult.Signatures = new List<Signature>() { image };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads all goods flows in one unpaged GET and stores the decoded list in Items.
        /// </summary>
        public async Task<GoodsFlowsResult> GetGoodsFlowsAsync()
        {
            GoodsFlowsResult typedResult = new GoodsFlowsResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/GoodsLocations/Flows", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<GoodsFlow> items = this.GetResponceValue<List<GoodsFlow>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// When active is null the path has no query and the server's default filter applies.
        /// Otherwise the bool is interpolated as "True" or "False", so active false requests
        /// "/GoodsLocations?active=False".
        /// </summary>
        public async Task<GoodsLocationsResult> GetGoodsStorageLocationsAsync(bool? active = null)
        {
            GoodsLocationsResult typedResult = new GoodsLocationsResult();

            ServerResponse response = await RequestSender.SendGetRequest(!active.HasValue ? "/GoodsLocations" : $"/GoodsLocations?active={active}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<GoodsLocation> items = this.GetResponceValue<List<GoodsLocation>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads the ID06 project filter as a list of integers from the smart-card endpoint.
        /// </summary>
        public async Task<ID06FiltersResult> GetID06FiltersAsync()
        {
            ID06FiltersResult typedResult = new ID06FiltersResult();

            ServerResponse response = await RequestSender.SendGetRequest("/SmartCard/Projects/Id06", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<int> items = this.GetResponceValue<List<int>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                // Unlike the other readers, this one checks IsNullOrWhiteSpace, so a body made
                // only of whitespace gets the UnexpectedError text instead of being parsed as a
                // ResponseMessage.
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Reads one page of smart card registrations. The id parameter is sent as cardType, so id
        /// 1, offset 20 and limit 10 give "/SmartCard?cardType=1&amp;offset=20&amp;limit=10".
        /// </summary>
        public async Task<SmartCardRegistrationResult> GetSmartCardRegistrationsAsync(int id, int offset, int limit)
        {
            SmartCardRegistrationResult typedResult = new SmartCardRegistrationResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/SmartCard" + $"?cardType={id}&offset={offset}&limit={limit}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<SmartCardRegistration> items = this.GetResponceValue<List<SmartCardRegistration>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Serializes the input with Json.NET as the body and always sends a POST, whether or not
        /// the registration already exists.
        /// </summary>
        public async Task<SmartCardRegistrationResult> ChangeSmartCardRegistrationsAsync(SmartCardRegistrationInput input)
        {
            SmartCardRegistrationResult typedResult = new SmartCardRegistrationResult();

            string json = JsonConvert.SerializeObject(input);

            ServerResponse response = await RequestSender.SendPostPutRequest($"/SmartCard", HttpMethod.Post, false, json, true, "application/json", null, RequestPriority.Normal);

            bool error = false;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // As in the goods save, the decoded body replaces the local result before its Id
                // is checked against 1000.
                typedResult = this.GetResponceValue<SmartCardRegistrationResult>(response);

                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        // This table is indexed by Id minus one, so Id 1 with a blank Message
                        // reads Items[0].Error.
                        typedResult.Error = SmartCardValidationError.Items[typedResult.Id - 1].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    // Marks the body-level rejection so the final step keeps NotAcceptable instead
                    // of copying the OK status.
                    error = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!error)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }

        /// <summary>
        /// With all false, the default, the path is "/V2/Orders/Available"; with all true it is
        /// "/V2/Orders". Both return a list of orders.
        /// </summary>
        public async Task<OrderResult> GetOrdersAsync(bool all = false)
        {
            OrderResult typedResult = new OrderResult();

            ServerResponse response = await RequestSender.SendGetRequest(all ? $"/V2/Orders" : $"/V2/Orders" + $"/Available", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<Order> items = this.GetResponceValue<List<Order>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Requests "/V2/Orders/My" and returns the decoded order list in the same result type as
        /// GetOrdersAsync.
        /// </summary>
        public async Task<OrderResult> GetMyOrdersAsync()
        {
            OrderResult typedResult = new OrderResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/V2/Orders" + $"/My", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<Order> items = this.GetResponceValue<List<Order>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads the list of order types from "/V2/Orders/types". A non-OK response follows the
        /// shared error path.
        /// </summary>
        public async Task<OrderTypeResult> GetOrderTypesAsync()
        {
            OrderTypeResult typedResult = new OrderTypeResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/V2/Orders/types", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<OrderType> items = this.GetResponceValue<List<OrderType>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads the compact work-hour entries for order id into a ChartItemsResult. Order 12
        /// requests "/V2/Orders/hours/12".
        /// </summary>
        public async Task<ChartItemsResult> GetOrderWorkHoursAsync(int id)
        {
            ChartItemsResult typedResult = new ChartItemsResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/V2/Orders/hours/{id}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<WorkhourItemCompact> items = this.GetResponceValue<List<WorkhourItemCompact>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Reads one page of goods consumptions for an order, with offset and limit in the query:
        /// id 5, offset 0, limit 50 requests
        /// "/V2/Orders/goodsconsumptions/5?offset=0&amp;limit=50".
        /// </summary>
        public async Task<ConsumptionsResult> GetOrderGoodsConsumptionsAsync(int id, int offset, int limit)
        {
            ConsumptionsResult typedResult = new ConsumptionsResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/V2/Orders/goodsconsumptions/{id}?offset={offset}&limit={limit}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<GoodsConsumption> items = this.GetResponceValue<List<GoodsConsumption>>(response);

                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches the next order number from "/OrderNumber" with a GET.
        /// </summary>
        public async Task<OrderNumberResult> GetOrderNumberAsync()
        {
            OrderNumberResult typedResult = new OrderNumberResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/OrderNumber", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The OK body is stored as Number exactly as received; it is not run through the
                // JSON decoder.
                typedResult.Number = response.Content;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Accepts order id with a PUT that carries the id both in the path and as the body. Id 15
        /// sends "15" to "/V2/Orders/My/Accept/15".
        /// </summary>
        public async Task<OrderResult> AcceptOrderAsync(int id)
        {
            OrderResult typedResult = new OrderResult();

            ServerResponse response = await RequestSender.SendPostPutRequest($"/V2/Orders" + $"/My" + $"/Accept" + $"/{id}", HttpMethod.Put, false, id.ToString(), true, "application/json", null, RequestPriority.Normal);

            bool error = false;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                typedResult = this.GetResponceValue<OrderResult>(response);

                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        // Rejection text for a blank Message comes from
                        // ProjectValidationError.Items, indexed by the Id itself.
                        typedResult.Error = ProjectValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    error = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!error)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }

        /// <summary>
        /// Loads a single order and wraps it in a one-element Items list, so it shares OrderResult
        /// with the list readers. The status code is always taken from the response.
        /// </summary>
        public async Task<OrderResult> GetOrderByIdAsync(int id)
        {
            OrderResult typedResult = new OrderResult();

            ServerResponse response = await RequestSender.SendGetRequest($"/V2/Orders" + $"/{id}", false, true, false, "application/json", null, false);

            int status = 0;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                Order item = this.GetResponceValue<Order>(response);

                typedResult.Items = new List<Order>() { item };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (status == 0)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }

        /// <summary>
        /// Replaces the workers of order id with a PUT whose body is a JSON array of the given
        /// worker id strings.
        /// </summary>
        public async Task<OrderResult> SaveOrderWorkersByIdAsync(int id, string[] workersIds)
        {
            OrderResult typedResult = new OrderResult();

            CustomJsonWriter writer = new CustomJsonWriter();

            StringBuilder builder = new StringBuilder();

            // StartArray, each WriteValue, then EndArray must run in this order on the same
            // builder to produce a valid array. An empty workersIds sends an empty array. A null
            // array throws in the foreach before any request is made.
            writer.StartArray(ref builder);

            foreach (string workerId in workersIds)
            {
                writer.WriteValue(ref builder, workerId);
            }

            writer.EndArray(ref builder);

            // The builder's text is the whole body, and the order id travels only in the path.
            ServerResponse response = await RequestSender.SendPostPutRequest($"/V2/Orders/{id}/Workers", HttpMethod.Put, false, builder.ToString(), true, "application/json", null, RequestPriority.Normal);

            bool error = false;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                typedResult = this.GetResponceValue<OrderResult>(response);

                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        // As in AcceptOrderAsync, a rejection without message text maps its Id
                        // through ProjectValidationError.Items.
                        typedResult.Error = ProjectValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    error = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!error)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }

        /// <summary>
        /// Marks order id as completed with a PUT. The body is only the billable flag, which
        /// Json.NET writes as the bare literal true or false.
        /// </summary>
        public async Task<OrderResult> SetOrderComplitedByIdAsync(int id, bool billable)
        {
            OrderResult typedResult = new OrderResult();

            string json = JsonConvert.SerializeObject(billable);

            ServerResponse response = await RequestSender.SendPostPutRequest($"/V2/Orders/{id}/Completed", HttpMethod.Put, false, json, true, "application/json", null, RequestPriority.Normal);

            // Does the same job as the error flag in the other write methods: it holds
            // NotAcceptable after a body-level rejection.
            bool validationError = false;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                typedResult = this.GetResponceValue<OrderResult>(response);

                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = ProjectValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    validationError = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!validationError)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }

        /// <summary>
        /// Writes the order with OrderWriter and sends it to "/V2/Orders" as PUT when item.Id is
        /// positive, otherwise as POST. The URL is the same for both.
        /// </summary>
        public async Task<SaveOrderResult> SaveOrderAsync(Order item)
        {
            SaveOrderResult typedResult = new SaveOrderResult();

            bool error = false;

            OrderWriter writer = new OrderWriter(ref item);

            // The builder again starts null and goes by ref into Write. The writer is disposed
            // before item.Id is read for the method choice.
            StringBuilder builder = null;

            string json = writer.Write(ref builder);

            writer.Dispose();

            HttpMethod httpMethod = item.Id > 0 ? HttpMethod.Put : HttpMethod.Post;

            ServerResponse response = await RequestSender.SendPostPutRequest($"/V2/Orders", httpMethod, false, json, true, "application/json", null, RequestPriority.Normal);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                typedResult = this.GetResponceValue<SaveOrderResult>(response);

                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;

                    typedResult.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        // When the rejection carries no message text, OrderValidationError.Items
                        // is indexed by the Id itself.
                        typedResult.Error = OrderValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    error = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // The response status is copied unless a body-level rejection already set
            // NotAcceptable.
            if (!error)
            {
                typedResult.StatusCode = response.StatusCode;
            }

            return typedResult;
        }
    }
}
