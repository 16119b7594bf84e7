/*
 * Talks to the backend over HTTP for login and for menu, badge, shortcut and dashboard widget
 * data, turning each ServerResponse into a typed result that carries a StatusCode and, on failure,
 * a localized Title and Error. Each public call sends one request through RequestSender, parses
 * the JSON body with GetResponceValue or its error-tolerant variant, and maps known failure codes
 * to StringService messages. LoginAsync tries candidate servers in order; on success HandleLogin
 * writes the session into the shared Settings singleton and the view models, and the main view
 * model is then initialized. Some results are also written to the local DBService cache. A
 * connection handler starts location and usage-statistics posts when the network becomes active
 * and stored location points exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.Widgets;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        // for json result parsing
        private JsonSerializerSettings settings;

        // for json result parsing with result errors suppressed
        private JsonSerializerSettings errorlessSettings;

        private volatile bool isLocationPostRunning;

        /// <summary>
        /// Sets up the two parser settings and subscribes to connection changes. Every construction
        /// also forces Settings.Instance.UseUrlSuffix to false, which is a process-wide value read
        /// through the Settings singleton.
        /// </summary>
        public OnlineDataManager()
        {
            Settings.Instance.UseUrlSuffix = false;

            // Invariant culture makes numbers and dates in JSON parse the same way whatever the
            // device language is.
            settings = new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture };
            errorlessSettings = new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture };
            // Marking every error as handled lets Newtonsoft skip what it cannot read and keep
            // going, so a malformed body yields a partly filled or null object instead of an
            // exception.
            errorlessSettings.Error += delegate (object serializer, Newtonsoft.Json.Serialization.ErrorEventArgs err) {
                err.ErrorContext.Handled = true;
            };
            // From here on, connection changes from NetMon reach NetMon_ConnectionStateChanged;
            // this class never unsubscribes.
            NetMon.ConnectionStateChanged += NetMon_ConnectionStateChanged;
        }

        /// <summary>
        /// Acts only when the status becomes Active and the local database holds at least one
        /// location point. It then starts the location post and the statistics post together and
        /// awaits both, so neither waits for the other. With no points the task list stays empty
        /// and WhenAll completes at once.
        /// </summary>
        private async void NetMon_ConnectionStateChanged(ConnectionStatus status)
        {
            if (status == ConnectionStatus.Active)
            {
                var postings = new List<Task>();
                var points = ViewModelBase.DBService.GetLocationPoints();
                if (points != null && points.Any())
                {
                    postings.Add(this.PostLocation(new List<MidaTo.Shared.Models.LocationPoint>()));
                    postings.Add(this.SendUsageStatisticsAsync(new List<Models.UsageStatistics.StatisticItem>()));
                }
                await Task.WhenAll(postings);
            }
        }

        /// <summary>
        /// Login and set correct server
        /// </summary>
        public async Task<LoginResult> LoginAsync(string username, string password, bool passThrough = false)
        {
            // Filled across the loop below: each failed candidate overwrites its Title and Error,
            // and HandleLogin adds UserObject on success.
            LoginResult typedResult = new LoginResult();
            bool userObjectSuccess = false;

            #region basic input check
            // An empty username or password returns at once with ExpectationFailed and a localized
            // message, before any request is sent.
            if (string.IsNullOrEmpty(username))
            {
                return new LoginResult()
                {
                    UserObject = null,
                    StatusCode = HttpStatusCode.ExpectationFailed,
                    Title = ViewModelBase.StringService.Error,
                    Error = ViewModelBase.StringService.UsernameCannotBeEmpty,
                };
            }

            if (string.IsNullOrEmpty(password))
            {
                return new LoginResult()
                {
                    UserObject = null,
                    StatusCode = HttpStatusCode.ExpectationFailed,
                    Title = ViewModelBase.StringService.Error,
                    Error = ViewModelBase.StringService.PasswordCannotBeEmpty,
                };
            }
            #endregion

            // The same serialized body is posted to every candidate server.
            var loginParam = new LoginParam(username, password, "<integration-token>");
            var jsonLogin = Newtonsoft.Json.JsonConvert.SerializeObject(loginParam);

            APIEndPoint[] results = null;
            ServerResponse integrationResult = null;

            bool needUrlLookup = false;

            // Lookup runs only for a normal login with lookup not suppressed in Settings. With
            // passThrough or SuppressUrlLookup, one request goes to the relative Authorize path
            // instead.
            needUrlLookup = !passThrough && !Settings.Instance.SuppressUrlLookup;

            if (needUrlLookup)
            {
                // One candidate per static endpoint, in cache order. Id is the index, so the first
                // endpoint gets 0.
                results = new APIEndPoint[CollectionCache.Instance.StaticEndpoints.Count];

                for (int i = 0; i < CollectionCache.Instance.StaticEndpoints.Count; i++)
                {
                    var endpoint = CollectionCache.Instance.StaticEndpoints[i];
                    results[i] = new APIEndPoint()
                    {
                        Name = endpoint.Name,
                        Id = i,
                        Urls = new UrlsCollection() { Url = endpoint.Urls.Url, WebUrl = endpoint.Urls.WebUrl, BffUrl = endpoint.Urls.BffUrl },
                    };
                }
            }
            else
            {
                // A single candidate when no lookup is needed, so the loop below runs once.
                results = new APIEndPoint[1];
                results[0] = new APIEndPoint() { Urls = new UrlsCollection() { Url = "/Authorize?integrationToken={0}&userName={1}&password={2}&unitId={3}&os={4}&app={5}&phone={6}" } };
            }

            // Candidates are tried in order and the first OK response wins. Example: with three
            // endpoints where the first returns NotFound and the second OK, the first's error is
            // recorded, the second's URLs become the session's, and the third is never called.
            foreach (var candidate in results)
            {
                // With lookup, the candidate's base URL is prefixed to the Authorize path;
                // otherwise the relative path is sent. The query placeholders go to RequestSender
                // as written.
                integrationResult = await RequestSender.SendPostPutRequest(
                                        needUrlLookup ? candidate.Urls.Url + "/Authorize?integrationToken={0}&userName={1}&password={2}&unitId={3}&os={4}&app={5}&phone={6}" : "/Authorize?integrationToken={0}&userName={1}&password={2}&unitId={3}&os={4}&app={5}&phone={6}",
                                        HttpMethod.Post,
                                        needUrlLookup,
                                        jsonLogin,
                                        false);

                // Recorded on every attempt, so after a loop with no success this holds the last
                // candidate's code.
                typedResult.StatusCode = integrationResult.StatusCode;

                if (integrationResult.StatusCode != HttpStatusCode.OK)
                {
                    // Each failure replaces Title and Error, leaving only the last candidate's
                    // message; the mapping after the loop may overwrite it again.
                    AppendIntegrationError(ref typedResult, ref integrationResult);
                }
                else
                {
                    if (needUrlLookup)
                    {
                        // Only a successful candidate's URLs are saved, and this happens before
                        // HandleLogin runs, so later requests go to the server that accepted the
                        // login.
                        Settings.Instance.MainUrl = candidate.Urls.Url;
                        Settings.Instance.WebUrl = candidate.Urls.WebUrl;
                        Settings.Instance.BffUrl = candidate.Urls.BffUrl;
                    }
                    // The break follows HandleLogin even when it refuses the role, so an OK server
                    // with a refused user ends the search instead of trying the next endpoint.
                    userObjectSuccess = HandleLogin(username, passThrough, ref typedResult, ref integrationResult);

                    break;
                }
            }

            // On failure, the last server status is turned into a user message.
            if (!userObjectSuccess)
            {
                // An OK server response here means HandleLogin's role check refused the user.
                // Skipping this block keeps that message from being replaced by whatever
                // the server returned.
                if (integrationResult.StatusCode != HttpStatusCode.OK)
                {
                    // BadRequest with an empty body is read as wrong credentials. With a body, the
                    // server's own message is shown, or UnexpectedError when the tolerant parse
                    // gives null.
                    if (integrationResult.StatusCode == HttpStatusCode.BadRequest)
                    {
                        if (string.IsNullOrEmpty(integrationResult.Content))
                        {
                            typedResult.Error = ViewModelBase.StringService.UsernameOrPasswordDoesNotMatch;
                        }
                        else
                        {
                            var error = this.GetResponceErrorlessValue<ResponseMessage>(integrationResult);
                            typedResult.Error = error == null ? ViewModelBase.StringService.UnexpectedError : error.Message;
                        }
                        typedResult.Title = ViewModelBase.StringService.Error;
                    }
                    else if (integrationResult.StatusCode == HttpStatusCode.GatewayTimeout)
                    {
                        // GatewayTimeout is shown as no internet, the same mapping the menu calls
                        // use.
                        typedResult.Error = ViewModelBase.StringService.NoInternet;
                        typedResult.Title = ViewModelBase.StringService.Error;
                    }
                    else
                    {
                        typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                        typedResult.Title = ViewModelBase.StringService.Error;
                    }
                    typedResult.StatusCode = integrationResult.StatusCode;
                }
            }
            else
            {
                typedResult.StatusCode = HttpStatusCode.OK;
            }

            // The main view model is initialized only after a full login, and that call is
            // awaited, so the returned task completes after that data is loaded. PassThrough
            // logins return without touching it.
            if (userObjectSuccess && !passThrough)
            {
                await ViewModels.MainViewModel.Instance.GetInititalizeAsync(false);
            }

            return typedResult;
        }

        /// <summary>
        /// Parses the user object from an OK response, applies the role gate and, for a normal
        /// login, stores the session. Returns false only when the role is refused. With passThrough
        /// the user object is still put on the result, but nothing is written to Settings or the
        /// view models.
        /// </summary>
        private bool HandleLogin(string username, bool passThrough, ref LoginResult typedResult, ref ServerResponse result)
        {
            bool returnValue = true;
            // Recorded before the role check, so a refused login still updates PreviosAppVersion.
            Settings.Instance.PreviosAppVersion = ViewModelBase.SystemInfo.ApplicationVersion;
            var userObject = this.GetResponceValue<UserObject>(result);

            // Only roles 1 through 5 and role 7 may sign in. Role 0, role 6 and anything above 7
            // are refused with BadRequest, and the generic error mapping after the loop leaves
            // the access message in place.
            if (userObject.User.Role < Role.User || (userObject.User.Role > Role.Super && userObject.User.Role != Role.Subcontractor))
            {
                returnValue = false;
                typedResult.StatusCode = HttpStatusCode.BadRequest;
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.NoAccessForGuest;
            }

            if (returnValue)
            {
                if (!passThrough)
                {
                    if (userObject.WorkhourSuggestion != null && userObject.Company.Options.Workhours != null)
                    {
                        // Company options are copied inverted onto the suggestion: Break false
                        // becomes IsCompanyNotUseBreak true, and ShowWageToUser false becomes
                        // IsCompanyHideWage true. This is skipped when either object is missing.
                        userObject.WorkhourSuggestion.IsCompanyNotUseBreak = !userObject.Company.Options.Workhours.Break;
                        userObject.WorkhourSuggestion.IsCompanyHideWage = !userObject.Company.Options.Workhours.ShowWageToUser;
                    }

                    // Passed by ref, so the rest of this method works on whatever object
                    // RegistrationRules leaves in the variable.
                    RegistrationRules.Instance.Initialize(ref userObject);

                    if (userObject != null && userObject.User != null && !string.IsNullOrEmpty(userObject.User.Language))
                    {
                        // The culture must be set before StringService.Init so that strings load
                        // in the user's language.
                        Settings.Instance.SetApplicationCulture(userObject.User.Language);
                    }

                    ViewModelBase.StringService.Init();

                    Settings.Instance.Token = userObject.Token;
                    Settings.Instance.UserObject = userObject;
                    // Expiry is one day minus one minute from now on the local clock: a login at
                    // 10:00 expires at 09:59 the next day.
                    DateTime tomorrow = DateTime.Now.AddDays(1);
                    Settings.Instance.TokenExpirationDateInTicks = tomorrow.AddMinutes(-1).Ticks;
                    Settings.Instance.UserId = userObject.User.Id.ToString();
                    Settings.Instance.Username = username;
                    Settings.Instance.IsLoggedIn = true;

                    // The view models get the user object only after Settings holds the session.
                    ViewModels.MainViewModel.Instance.SetUserObject(ref userObject);
                    DashboardViewModel.Instance.MainWidgetId = userObject.MainWidgetId;
                }

                typedResult.UserObject = userObject;
            }

            return returnValue;
        }

        /// <summary>
        /// Fills Title and Error for a failed login attempt, replacing a null typedResult through
        /// ref. The message is the server's when the body parses, else UnexpectedError for an empty
        /// or unreadable body.
        /// </summary>
        private void AppendIntegrationError(ref LoginResult typedResult, ref ServerResponse integrationResult)
        {
            if (typedResult == null)
            {
                typedResult = new LoginResult();
            }

            typedResult.Title = ViewModelBase.StringService.Error;
            if (!string.IsNullOrEmpty(integrationResult.Content))
            {
                try
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(integrationResult).Message;
                }
                catch
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            else
            {
                typedResult.Error = ViewModelBase.StringService.UnexpectedError;
            }
        }

        /// <summary>
        /// Fetches the menu and caches its instances in the local database. On OK, any parse or
        /// storage exception is caught, leaving Menu null while StatusCode stays OK, so callers
        /// need to check Menu as well.
        /// </summary>
        public async Task<MenuResult> GetMenuAsync()
        {
            MenuResult typedResult = new MenuResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest("/Menu");

            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    var menu = this.GetResponceValue<Menu>(httpCallResult);
                    // The cache is written before Menu is assigned, so a failed store also leaves
                    // Menu unset.
                    ViewModelBase.DBService.SetMenuItems(menu.Instances);
                    typedResult.Menu = menu;
                }
                catch (Exception)
                {
                }
            }
            else if (httpCallResult.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // ServiceUnavailable, GatewayTimeout and InternalServerError get fixed localized
                // messages; any other status shows the server's message when the body parses.
                typedResult.Error = ViewModelBase.StringService.ConnectionPropblems;
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            else if (httpCallResult.StatusCode == HttpStatusCode.GatewayTimeout)
            {
                typedResult.Error = ViewModelBase.StringService.NoInternet;
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            else if (httpCallResult.StatusCode == HttpStatusCode.InternalServerError)
            {
                typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            else
            {
                // Error-tolerant parse: null means there is no readable message, which falls back
                // to UnexpectedError.
                var error = this.GetResponceErrorlessValue<ResponseMessage>(httpCallResult);
                if (error != null)
                {
                    typedResult.Error = error == null ? ViewModelBase.StringService.UnexpectedError : error.Message;
                    typedResult.Title = ViewModelBase.StringService.Error;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                    typedResult.Title = ViewModelBase.StringService.Error;
                }
            }

            // The raw server status is passed through on every branch.
            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same status mapping as GetMenuAsync, but the menu is neither cached nor wrapped in a
        /// try/catch.
        /// </summary>
        public async Task<MenuResult> GetUserMenuAsync()
        {
            MenuResult typedResult = new MenuResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest("/UserMenu");
            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                typedResult.Menu = this.GetResponceValue<Menu>(httpCallResult);
            }
            else if (httpCallResult.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                typedResult.Error = ViewModelBase.StringService.ConnectionPropblems;
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            else if (httpCallResult.StatusCode == HttpStatusCode.GatewayTimeout)
            {
                typedResult.Error = ViewModelBase.StringService.NoInternet;
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            else if (httpCallResult.StatusCode == HttpStatusCode.InternalServerError)
            {
                typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            else
            {
                var error = this.GetResponceErrorlessValue<ResponseMessage>(httpCallResult);
                if (error != null)
                {
                    typedResult.Error = error == null ? ViewModelBase.StringService.UnexpectedError : error.Message;
                    typedResult.Title = ViewModelBase.StringService.Error;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                    typedResult.Title = ViewModelBase.StringService.Error;
                }
            }

            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Badges are not cached. On failure the message comes from the body, or is UnexpectedError
        /// when the body is empty.
        /// </summary>
        public async Task<BadgesResult> GetBadgesAsync()
        {
            BadgesResult typedResult = new BadgesResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest("/Badge");

            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                var badges = this.GetResponceValue<List<MidaTo.Shared.Models.Menu.Badge>>(httpCallResult);
                typedResult.Badges = badges;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(httpCallResult.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Shortcuts are stored in the local database on success. A whitespace-only error body
        /// counts as empty here, unlike the badge call, and gets UnexpectedError.
        /// </summary>
        public async Task<ShortcutsResult> GetShortcutsAsync()
        {
            ShortcutsResult typedResult = new ShortcutsResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest("/Buttons");
            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                var shortcuts = this.GetResponceValue<List<Shortcut>>(httpCallResult);
                typedResult.Shortcuts = shortcuts;
                ViewModelBase.DBService.SetShortCutItems(shortcuts);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(httpCallResult.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
                typedResult.Title = ViewModelBase.StringService.Error;
            }
            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Sends a PUT with no body to the shortcut's id, with the type as its integer value.
        /// Example: id 12 and a type whose value is 2 give /Buttons/12?type=2.
        /// </summary>
        public async Task<ShortcutsResult> DeleteShortcutAsync(int id, ButtonType type)
        {
            ShortcutsResult typedResult = new ShortcutsResult();

            var serverResponse = await RequestSender.SendPostPutRequest($"{"/Buttons"}/{id}?type={(int)type}", HttpMethod.Put, false, null, true);
            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                typedResult.Shortcuts = new List<Shortcut>();
                typedResult.Shortcuts = this.GetResponceValue<List<Shortcut>>(serverResponse);
                typedResult.StatusCode = HttpStatusCode.OK;

                // An OK reply with no body is reported as BadRequest with DeletingIsNotReady, so
                // callers treat it as a failed delete.
                if (string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.StatusCode = HttpStatusCode.BadRequest;
                    typedResult.Title = ViewModelBase.StringService.Error;
                    typedResult.Error = ViewModelBase.StringService.DeletingIsNotReady;
                }
            }
            else
            {
                // On failure the message is read from the response body.
                typedResult.StatusCode = serverResponse.StatusCode;
                typedResult.Error = this.GetResponceValue<ResponseMessage>(serverResponse).Message;
                typedResult.Title = ViewModelBase.StringService.Error;
            }

            return typedResult;
        }

        /// <summary>
        /// Dates go out as invariant-culture text and are URL-escaped, so the query does not depend
        /// on device language, and the spaces, slashes and colons in that text are encoded.
        /// </summary>
        public async Task<WorkHoursResult> GetWorkHoursAsync(DateTime start, DateTime end)
        {
            WorkHoursResult typedResult = new WorkHoursResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest(string.Format(
                                            "/Widget/Workhours?startDate={0}&endDate={1}",
                                            Uri.EscapeDataString(start.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                            Uri.EscapeDataString(end.ToString(System.Globalization.CultureInfo.InvariantCulture))));

            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                var data = this.GetResponceValue<WorkHoursData>(httpCallResult);

                // A null Items list becomes an empty collection, so the result never carries a
                // null Range.
                if (data.Items == null)
                {
                    typedResult.Range = new ObservableCollection<DayWorkHour>();
                }
                else
                {
                    // Days are ordered newest first.
                    typedResult.Range = new ObservableCollection<DayWorkHour>(
                                            from i in data.Items
                                            orderby i.Date descending
                                            select i);
                }

                // Totals are copied as the server sends them; nothing here recomputes them from
                // the items.
                typedResult.TodayCount = data.HoursToday;
                typedResult.RangeCount = data.HoursRange;
                typedResult.BreakToday = data.BreakToday;
                typedResult.BreakCurrentWeek = data.BreakCurrentWeek;
                typedResult.MachineHoursCurrentWeek = data.MachineCurrentWeek;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(httpCallResult.Content))
                {
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same request, null handling and ordering pattern as GetWorkHoursAsync, with form and
        /// image totals instead of hours.
        /// </summary>
        public async Task<FormsAndImagesResult> GetFormsAndImagesAsync(DateTime start, DateTime end)
        {
            FormsAndImagesResult typedResult = new FormsAndImagesResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest(string.Format(
                                            "/Widget/FormsAndImages?startDate={0}&endDate={1}",
                                            Uri.EscapeDataString(start.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                            Uri.EscapeDataString(end.ToString(System.Globalization.CultureInfo.InvariantCulture))));

            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                var data = this.GetResponceValue<FormsAndImagesData>(httpCallResult);

                if (data.Items == null)
                {
                    typedResult.Range = new ObservableCollection<DayFormImage>();
                }
                else
                {
                    typedResult.Range = new ObservableCollection<DayFormImage>(
                                            from i in data.Items
                                            orderby i.Date descending
                                            select i);
                }

                typedResult.TotalUnprocessedForms = data.TotalUnprocessedForms;
                typedResult.TotalUploadedImages = data.TotalUploadedImages;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
            }

            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same pattern again, this time for tool usage by day with available and today's tool
        /// counts.
        /// </summary>
        public async Task<ToolsResult> GetToolsAsync(DateTime start, DateTime end)
        {
            ToolsResult typedResult = new ToolsResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest(string.Format(
                                            "/Widget/Tools?startDate={0}&endDate={1}",
                                            Uri.EscapeDataString(start.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                            Uri.EscapeDataString(end.ToString(System.Globalization.CultureInfo.InvariantCulture))));

            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                var data = this.GetResponceValue<ToolsData>(httpCallResult);

                if (data.Items == null)
                {
                    typedResult.Range = new ObservableCollection<DayTool>();
                }
                else
                {
                    typedResult.Range = new ObservableCollection<DayTool>(
                                            from i in data.Items
                                            orderby i.Date descending
                                            select i);
                }

                typedResult.ToolsAvailable = data.ToolsAvailable;
                typedResult.ToolsToday = data.ToolsToday;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
            }

            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// A null widget list from the parser becomes an empty list, so callers can enumerate it
        /// without a null check.
        /// </summary>
        public async Task<WidgetListResult> GetWidgdetsAsync()
        {
            WidgetListResult typedResult = new WidgetListResult();

            ServerResponse httpCallResult = await RequestSender.SendGetRequest(string.Format("/WidgetList"));

            if (httpCallResult.StatusCode == HttpStatusCode.OK)
            {
                typedResult.Widgets = this.GetResponceValue<List<WidgetBase>>(httpCallResult);
                if (typedResult.Widgets == null)
                {
                    typedResult.Widgets = new List<WidgetBase>();
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
            }

            typedResult.StatusCode = httpCallResult.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// With test set, returns fixed sample values with OK and sends no request. Otherwise it
        /// fetches the data and passes the server status through.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMyRegisteredHours(bool test = false)
        {
            TabletMyRegisteredHoursResult typedResult = new TabletMyRegisteredHoursResult();

            if (test)
            {
                MyRegisteredHoursData data = new MyRegisteredHoursData() { Left = 7, Right = 31 };
                typedResult.StatusCode = HttpStatusCode.OK;
                typedResult.Data = data;
            }
            else
            {
                var httpCallResult = await RequestSender.SendGetRequest(string.Format("/Widget/MyRegisteredHours"));
                if (httpCallResult.StatusCode == HttpStatusCode.OK)
                {
                    var data = this.GetResponceValue<MyRegisteredHoursData>(httpCallResult);
                    typedResult.Data = data;
                }
                else
                {
                    typedResult.Title = ViewModelBase.StringService.Error;
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
                }
                typedResult.StatusCode = httpCallResult.StatusCode;
            }

            return typedResult;
        }

        /// <summary>
        /// Same test switch as GetTabletMyRegisteredHours. The real request sends the date range in
        /// the same escaped invariant form as the other widget calls.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletHoursAttestation(DateTime start, DateTime end, bool test = false)
        {
            TabletHoursAttestationResult typedResult = new TabletHoursAttestationResult();

            if (test)
            {
                HoursAttestationData data = new HoursAttestationData() { Left = 720, Right = 693 };
                typedResult.Data = data;
                typedResult.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                var httpCallResult = await RequestSender.SendGetRequest(string.Format(
                                                "/Widget/HoursAttestation?startDate={0}&endDate={1}",
                                                Uri.EscapeDataString(start.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                                Uri.EscapeDataString(end.ToString(System.Globalization.CultureInfo.InvariantCulture))));
                if (httpCallResult.StatusCode == HttpStatusCode.OK)
                {
                    var data = this.GetResponceValue<HoursAttestationData>(httpCallResult);
                    typedResult.Data = data;
                }
                else
                {
                    typedResult.Title = ViewModelBase.StringService.Error;
                    typedResult.Error = this.GetResponceValue<ResponseMessage>(httpCallResult).Message;
                }
                typedResult.StatusCode = httpCallResult.StatusCode;
            }

            return typedResult;
        }
    }
}
