/*
 * Fetches the data behind the tablet dashboard widgets, plus the user's profile, workhour
 * suggestion, languages and countries, and wraps each answer in a typed result object. Most widget
 * methods follow one shape. They create the result, send a GET through RequestSender, and on HTTP
 * 200 deserialize the body with GetResponceValue, mapping list data into Item or DualValueItem. On
 * any other status they set Title and Error from a ResponseMessage. Where the test flag is
 * honoured, fixed sample data is returned without touching the network. The workhour suggestion
 * methods also push the server's answer into SuggestionCache and Settings.Instance.UserObject, so
 * those stay in step with what the server last returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Profile;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.ViewModels;
using Plugin.Connectivity;
using MidaTo.Shared.Models.Widgets.TabletWidgets;


namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Builds the current user's wage summary widget. The endpoint takes no date range, unlike
        /// the admin variant below. The server's HoursPerProject rows are copied into generic Item
        /// entries so the widget can chart them.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMyWagesSummary(bool test = false)
        {
            var result = new TabletMyWagesSummaryResult();

            if (test)
            {
                // Sample path: five fixed wages, returned with status OK and no request sent, so
                // the widget can be previewed offline.
                var items = new List<Item>();

                // Post-increment hands out Ids 0 to 4 in insertion order, the same way the
                // server's Ids would be assigned one per row.
                var id = 0;
                items.Add(new Item() { Name = "Wage 1", Id = id++, Amount = 78 });
                items.Add(new Item() { Name = "Wage 2", Id = id++, Amount = 150 });
                items.Add(new Item() { Name = "Wage 3", Id = id++, Amount = 30 });
                items.Add(new Item() { Name = "Wage 4", Id = id++, Amount = 25 });
                items.Add(new Item() { Name = "Other", Id = id++, Amount = 40 });

                result.Items = items;
                result.StatusCode = System.Net.HttpStatusCode.OK;

                return result;
            }

            var serverResult = await RequestSender.SendGetRequest($"/Widget/MyWagesSummary", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The body is read as HoursPerProject rows and each is copied field by field into
                // an Item. If the server sends an empty array, Items becomes an empty list rather
                // than null.
                var items = GetResponceValue<List<HoursPerProject>>(serverResult);

                var displayItems = new List<Item>();

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    displayItems.Add(new Item() { Name = item.Name, Id = item.Id, Amount = item.Amount });
                }

                result.Items = displayItems;
            }
            else
            {
                // Title gets the localized generic error word, and Error gets the message text the
                // server put in its ResponseMessage body.
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            // The status code is copied on both paths, so callers decide success by checking
            // StatusCode rather than by looking for null Items.
            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Admin wage summary for a chosen period. It differs from GetTabletMyWagesSummary only in
        /// its result type, its endpoint, and the start and end dates it sends.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletWageSummaryAdmin(DateTime start, DateTime end, bool test = false)
        {
            var result = new TabletMyWagesSummaryAdminResult();

            if (test)
            {
                var items = new List<Item>();

                var id = 0;
                items.Add(new Item() { Name = "Wage 1", Id = id++, Amount = 78 });
                items.Add(new Item() { Name = "Wage 2", Id = id++, Amount = 150 });
                items.Add(new Item() { Name = "Wage 3", Id = id++, Amount = 30 });
                items.Add(new Item() { Name = "Wage 4", Id = id++, Amount = 25 });
                items.Add(new Item() { Name = "Other", Id = id++, Amount = 40 });

                result.Items = items;
                result.StatusCode = System.Net.HttpStatusCode.OK;

                return result;
            }

            // Each date is formatted with the invariant culture, giving the MM/dd/yyyy HH:mm:ss
            // form whatever the device locale. EscapeDataString then turns its slashes, space and
            // colons into %2F, %20 and %3A so the query string stays valid.
            var serverResult = await RequestSender.SendGetRequest(String.Format("/Widget/WagesSummaryAdmin?startDate={0}&endDate={1}", Uri.EscapeDataString(start.ToString(CultureInfo.InvariantCulture)), Uri.EscapeDataString(end.ToString(CultureInfo.InvariantCulture))), showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<HoursPerProject>>(serverResult);

                var displayItems = new List<Item>();

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    displayItems.Add(new Item() { Name = item.Name, Id = item.Id, Amount = item.Amount });
                }

                result.Items = displayItems;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Counts submitted forms per category between two dates, producing one Item per
        /// AmountPerCategory row.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletSubmittedForms(DateTime start, DateTime end, bool test = false)
        {
            var result = new TabletSubmittedFormsResult();

            if (test)
            {
                var items = new List<Item>();

                var rnd = new Random();

                // Test data is random on every call. Random.Next(1, 10) excludes its upper bound,
                // so each of "Item 1" to "Item 5" gets an amount from 1 to 9.
                for (int i = 0; i < 5; i++)
                {
                    items.Add(new Item() { Name = $"Item {i + 1}", Amount = rnd.Next(1, 10) });
                }

                result.Items = items;
                result.StatusCode = System.Net.HttpStatusCode.OK;

                return result;
            }

            var serverResult = await RequestSender.SendGetRequest(String.Format($"/Widget/SubmittedForms?startDate={Uri.EscapeDataString(start.ToString(CultureInfo.InvariantCulture))}&endDate={Uri.EscapeDataString(end.ToString(CultureInfo.InvariantCulture))}"), showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<AmountPerCategory>>(serverResult);

                var displayItems = new List<Item>();

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    // Only Name and Amount are copied, so each Item keeps its default Id. Code
                    // that tells items apart by Id will see them all as equal.
                    displayItems.Add(new Item() { Name = item.Name, Amount = item.Amount });
                }

                result.Items = displayItems;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Fetches the current user's form counts as a single MySubmittedFormsData object with
        /// Left, Center and Right values instead of a list. The deserialized object is handed over
        /// unchanged.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMySubmittedForms(bool test = false)
        {
            var result = new TabletMySubmittedFormsResult();

            if (test)
            {
                var items = new MySubmittedFormsData();

                items.Left = 2;
                items.Center = 1;
                items.Right = 3;

                result.Data = items;
                result.StatusCode = System.Net.HttpStatusCode.OK;

                return result;
            }

            // No date range is sent, so the server alone decides which period the counts cover.
            var serverResult = await RequestSender.SendGetRequest($"/Widget/MyForms", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<MySubmittedFormsData>(serverResult);

                result.Data = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        

        /// <summary>
        /// The test parameter is accepted but never read here, so this widget always goes to the
        /// server.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletTransportedByMeToday(bool test = false)
        {
            var result = new TabletTransportedByMeTodayResult();

            var serverResult = await RequestSender.SendGetRequest($"/Widget/TransportedByMeToday", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The TransportedByMeTodayData body is stored as Data without any mapping.
                var items = GetResponceValue<TransportedByMeTodayData>(serverResult);

                result.Data = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Same pattern as the today variant, with its own endpoint and data type. The test flag is
        /// ignored here as well.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletTransportedByMeThisWeek(bool test = false)
        {
            var result = new TabletTransportedByMeThisWeekResult();

            var serverResult = await RequestSender.SendGetRequest($"/Widget/TransportedByMeThisWeek", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<TransportedByMeThisWeekData>(serverResult);

                result.Data = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Machine widget with four values: Left, Right, LeftBottom and RightBottom. In test mode
        /// it returns fixed numbers for those four slots.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMachines(bool test = false)
        {
            var result = new TabletMachinesResult();

            if (test)
            {
                var items = new MachinesData();

                items.Left = 9;
                items.Right = 85;
                items.LeftBottom = 12;
                items.RightBottom = 42;

                result.Data = items;
                result.StatusCode = System.Net.HttpStatusCode.OK;

                return result;
            }

            var serverResult = await RequestSender.SendGetRequest($"/Widget/Machines", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The deserialized MachinesData goes straight to the result. The widget reads the
                // four slots from it.
                var items = GetResponceValue<MachinesData>(serverResult);

                result.Data = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Work hours per project for the given period. The test flag has no effect, so a request
        /// is always sent.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummary(DateTime start, DateTime end, bool test = false)
        {
            var result = new TabletWorkHourPerProjectSummaryResult();

            // The dates are escaped into the query exactly as in GetTabletWageSummaryAdmin. The
            // string is built by interpolation before String.Format receives it.
            var serverResult = await RequestSender.SendGetRequest(String.Format($"/Widget/WorkHourPerProjectSummary?startDate={Uri.EscapeDataString(start.ToString(CultureInfo.InvariantCulture))}&endDate={Uri.EscapeDataString(end.ToString(CultureInfo.InvariantCulture))}"), showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<HoursPerProject>>(serverResult);

                var displayItems = new List<Item>();

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    displayItems.Add(new Item() { Name = item.Name, Id = item.Id, Amount = item.Amount });
                }

                result.Items = displayItems;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Admin counterpart of GetTabletWorkHourPerProjectSummary. It uses a separate endpoint and
        /// result type but maps HoursPerProject the same way.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummaryAdmin(DateTime start, DateTime end, bool test = false)
        {
            var result = new TabletWorkHourPerProjectSummaryAdminResult();

            var serverResult = await RequestSender.SendGetRequest(String.Format($"/Widget/WorkHourPerProjectSummaryForAdmin?startDate={Uri.EscapeDataString(start.ToString(CultureInfo.InvariantCulture))}&endDate={Uri.EscapeDataString(end.ToString(CultureInfo.InvariantCulture))}"), showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<HoursPerProject>>(serverResult);

                var displayItems = new List<Item>();

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    displayItems.Add(new Item() { Name = item.Name, Id = item.Id, Amount = item.Amount });
                }

                result.Items = displayItems;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Orders widget. It sends no parameters, ignores the test flag, and stores the OrdersData
        /// body as is.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletOrders(bool test = false)
        {
            var result = new TabletOrdersResult();

            var serverResult = await RequestSender.SendGetRequest($"/Widget/Orders", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<OrdersData>(serverResult);

                result.Data = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        [Obsolete]
        public async Task<TabletWidgetResultBase> GetTabletForms(bool test = false)
        {
            await Task.Delay(100);

            return null;
        }

        /// <summary>
        /// Tools widget. It reads TabletToolsData from the MyTools endpoint and ignores the test
        /// flag.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletTools(bool test = false)
        {
            var result = new TabletToolsResult();

            var serverResult = await RequestSender.SendGetRequest($"/Widget/MyTools", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<TabletToolsData>(serverResult);

                result.Data = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Builds a per-week series with two amounts for each WeekNumber from the Forms endpoint,
        /// for the given date range.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletProcessedUnprocessedForms(DateTime start, DateTime end, bool test = false)
        {
            var result = new TabletProcessedUndprocessFormsResult();

            if (test)
            {
                // The sample covers weeks 1 to 4, and some weeks have a zero on one side so the
                // chart's empty-bar case can be seen.
                var items = new List<DualValueItem>();

                items.Add(new DualValueItem() { WeekNumber = 1, Amount = 1, SecondaryAmount = 0 });
                items.Add(new DualValueItem() { WeekNumber = 2, Amount = 4, SecondaryAmount = 4 });
                items.Add(new DualValueItem() { WeekNumber = 3, Amount = 0, SecondaryAmount = 3 });
                items.Add(new DualValueItem() { WeekNumber = 4, Amount = 3, SecondaryAmount = 1 });

                result.Items = items;
                result.StatusCode = System.Net.HttpStatusCode.OK;

                return result;
            }

            var serverResult = await RequestSender.SendGetRequest(String.Format("/Widget/Forms?startDate={0}&endDate={1}", Uri.EscapeDataString(start.ToString(CultureInfo.InvariantCulture)), Uri.EscapeDataString(end.ToString(CultureInfo.InvariantCulture))), showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<ProcessedUnprocessedPerWeek>>(serverResult);

                var displayItems = new List<DualValueItem>();

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    // WeekNumber, Amount and SecondaryAmount are copied one-to-one from each
                    // server row, in the order the server sent them.
                    displayItems.Add(new DualValueItem() { WeekNumber = item.WeekNumber, Amount = item.Amount, SecondaryAmount = item.SecondaryAmount });
                }

                result.Items = displayItems;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;

            return result;
        }

        /// <summary>
        /// Sends the new widget order to the server. Success is reported only through StatusCode;
        /// no response body is read.
        /// </summary>
        public async Task<RearangeResult> ReorderWidgetsAsync(int[] idIndices)
        {
            var result = new RearangeResult();

            // An int array serializes to a plain JSON array, for example { 3, 1, 2 } becomes
            // [3,1,2], and that is sent with the application/json content type.
            var content = JsonConvert.SerializeObject(idIndices);

            var serverResult = await RequestSender.SendPostPutRequest("/WidgetList", HttpMethod.Put, false, content, true, "application/json");

            // Title and Error are filled only on failure. On a 200 response they stay unset, so
            // callers should test StatusCode rather than Error.
            if (serverResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                result.Title = ViewModelBase.StringService.Error;
                result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
            }

            result.StatusCode = serverResult.StatusCode;
            return result;
        }

        /// <summary>
        /// Loads the user's workhour suggestion and overlays two company settings on it. It then
        /// caches the suggestion and stores it on the saved user object before returning it.
        /// </summary>
        public async Task<WorkhoursSuggestionResult> GetUserWorkhoursSuggestionAsync()
        {
            var result = new WorkhoursSuggestionResult();

            var serverResult = await RequestSender.SendGetRequest("/WorkhourSuggestion" + "/get", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var workhoursSuggestion = GetResponceValue<WorkhourSuggestion>(serverResult);
                var user = Settings.Instance.UserObject;

                // The two company flags are applied only when the company has workhour options and
                // the user already holds a stored suggestion. Otherwise they keep whatever values
                // deserialization gave them.
                if (user.Company.Options.Workhours != null && user.WorkhourSuggestion != null)
                {
                    // Both flags are stored inverted. A company with Break true gives
                    // IsCompanyNotUseBreak false, and ShowWageToUser false gives IsCompanyHideWage
                    // true.
                    workhoursSuggestion.IsCompanyNotUseBreak = !user.Company.Options.Workhours.Break;
                    workhoursSuggestion.IsCompanyHideWage = !user.Company.Options.Workhours.ShowWageToUser;
                }

                // The suggestion is passed by ref, so the cache can replace the variable. What is
                // stored on the user and returned below is whatever the cache leaves in it.
                SuggestionCache.Instance.SetSuggestions(ref workhoursSuggestion);

                user.WorkhourSuggestion = workhoursSuggestion;

                // Writes the modified user back through Settings.Instance, so the stored user
                // object carries the new suggestion.
                Settings.Instance.UserObject = user;

                result.WorkhoursSuggestion = workhoursSuggestion;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;

                // An error body is deserialized only when the response has content. An empty body
                // falls back to the localized UnexpectedError text instead of trying to parse
                // nothing.
                if (!string.IsNullOrEmpty(serverResult.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = serverResult.StatusCode;
            return result;
        }

        /// <summary>
        /// Loads the user's profile from the User endpoint and fills in the company name from local
        /// data.
        /// </summary>
        public async Task<UserProfileResult> GetUserProfileAsync()
        {
            var result = new UserProfileResult();

            var serverResult = await RequestSender.SendGetRequest("/User", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var userProfile = GetResponceValue<UserProfile>(serverResult);
                // CompanyName does not come from this response. It is copied from the company on
                // the locally stored user object.
                userProfile.CompanyName = Settings.Instance.UserObject.Company.Name;

                result.UserProfile = userProfile;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(serverResult.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = serverResult.StatusCode;
            return result;
        }

        /// <summary>
        /// Returns the language list from the server as deserialized, with the same empty-body
        /// error fallback as the profile call.
        /// </summary>
        public async Task<LanguagesResult> GetLanguagesAsync()
        {
            var result = new LanguagesResult();

            var serverResult = await RequestSender.SendGetRequest("/Language", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var languages = GetResponceValue<List<Language>>(serverResult);

                result.Languages = languages;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(serverResult.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = serverResult.StatusCode;
            return result;
        }

        public async Task<SettingsResult> GetSettingsAsync()
        {
            await Task.Delay(1000);
            return null;
        }

        public async Task<BaseResult> SaveSettingsAsync()
        {
            await Task.Delay(1000);
            return null;
        }

        /// <summary>
        /// Saves a workhour suggestion with a PUT. The server's answer replaces the cached and
        /// stored suggestion, so the app keeps the server's version rather than the one it sent.
        /// </summary>
        public async Task<BaseResult> SaveWorkhoursSuggestionAsync(WorkhourSuggestion suggestion)
        {
            var result = new BaseResult();

            // ToSuggestionsJson produces the request body, so what reaches the server is decided
            // by that method rather than by a full serialization of the object.
            var content = suggestion.ToSuggestionsJson();
           
            var serverResult = await RequestSender.SendPostPutRequest("/WorkhourSuggestion", HttpMethod.Put, false, content, true);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Unlike GetUserWorkhoursSuggestionAsync, this path does not reapply the company
                // break and wage flags before caching.
                var newSuggestion = GetResponceValue<WorkhourSuggestion>(serverResult);

                SuggestionCache.Instance.SetSuggestions(ref newSuggestion);

                // The returned BaseResult has no payload, so callers read the saved suggestion
                // from Settings.Instance.UserObject.
                var user = Settings.Instance.UserObject;
                user.WorkhourSuggestion = newSuggestion;

                Settings.Instance.UserObject = user;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                // Same rule as the other profile calls: the error body is parsed only when it is
                // non-empty; otherwise the generic UnexpectedError text is used.
                if (!string.IsNullOrEmpty(serverResult.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = serverResult.StatusCode;
            return result;
        }

        /// <summary>
        /// Returns the country list as deserialized from the Country endpoint. On failure Countries
        /// stays unset and only Title, Error and StatusCode are filled.
        /// </summary>
        public async Task<CountriesResult> GetCountriesAsync()
        {
            var result = new CountriesResult();

            var serverResult = await RequestSender.SendGetRequest("/Country", showSpinner: false, useCache: true, addUserInfo: false);

            if (serverResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var countries = GetResponceValue<List<Country>>(serverResult);

                result.Countries = countries;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;

                if (!string.IsNullOrEmpty(serverResult.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(serverResult).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = serverResult.StatusCode;
            return result;
        }
    }
}
