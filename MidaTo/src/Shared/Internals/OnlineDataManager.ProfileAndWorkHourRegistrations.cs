/*
 * Sends the app's profile, password, reminder, news, wage, break, phone-prefix, company-switch and
 * work-hour requests to the server and turns each reply into a typed result object. Most public
 * methods share one shape: send a request through RequestSender, deserialize the body with
 * GetResponceValue on HTTP 200, and otherwise fill Title and Error with localized text from
 * ViewModelBase.StringService, then copy the status code. Several methods also write shared state:
 * Settings.Instance holds the token, user object, culture and impersonation flag, and
 * SuggestionCache is seeded with breaks. Saving a profile with a new language reloads the strings
 * and both menus through MainViewModel. Work-hour registrations are grouped into days and weeks,
 * with empty days added for the dates in the range that have no items.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;


using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System.Globalization;
using System.Linq;

namespace MidaTo.Shared.Internals
{
	public partial class OnlineDataManager : IDataManager
	{
        /// <summary>
        /// Fetches the phone prefix list. On 200, Prefixes holds the deserialized list. On any
        /// other status, Prefixes stays unset and Title and Error describe the failure.
        /// </summary>
        public async Task<PhonePrefixesResult> GetPhonePrefixesAsync()
        {
            PhonePrefixesResult typedResult = new PhonePrefixesResult();

            // The named arguments show the parameter order that the later positional GET calls in
            // this file follow: signing, bearer, authorization, content type, extra headers,
            // content length.
            ServerResponse response = await RequestSender.SendGetRequest("/PhonePrefix", shouldUseSigning: false, shouldUseBarear: true, authorization: false, contentType: "application/json", additionalHeaders: null, contentLength: false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is expected to be a JSON array of prefixes; its items go straight into
                // the result.
                List<PhonePrefix> dt = GetResponceValue<List<PhonePrefix>>(response);

                typedResult.Prefixes = dt;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                // A non-empty error body is read as a ResponseMessage JSON object and its Message
                // is shown. An empty body falls back to the generic unexpected-error text.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            // StatusCode is copied on both paths, so callers can branch on it whether or not an
            // error was set.
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// PUTs the edited profile. On 200 it copies the server's name and email into the cached
        /// user. If the language changed, it also switches the app culture, reloads the strings and
        /// menus, and re-raises the GPS or Dashboard menu item.
        /// </summary>
        public async Task<BaseResult> SaveUserProfileAsync(UserProfile profile)
        {
            BaseResult typedResult = new BaseResult();
            bool languageChanged = Settings.Instance.UserObject.User.Language != profile.LanguageCode && !string.IsNullOrEmpty(profile.LanguageCode);
            string json = profile.ToUserProfileJson();
            ServerResponse response = await RequestSender.SendPostPutRequest("/User/UpdateUser", HttpMethod.Put, false, json, true, "application/json", null, RequestPriority.Normal);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                UserProfile updatedProfile = GetResponceValue<UserProfile>(response);
                // A null deserialized profile leaves the cached name and email as they were; the
                // language handling below still runs.
                if (updatedProfile != null)
                {
                    Settings.Instance.UserObject.User.Name = updatedProfile.Name;
                    Settings.Instance.UserObject.User.Email = updatedProfile.Email;
                }
                if (languageChanged)
                {
                    string token = Settings.Instance.Token;
                    Settings.Instance.UserObject.User.Language = profile.LanguageCode;
                    // Assigning the property to itself runs the UserObject setter again now that
                    // Language has changed. The direct field write above does not run that setter.
                    Settings.Instance.UserObject = Settings.Instance.UserObject;
                    // The culture is switched before StringService.Init, so the strings are
                    // re-initialized after the culture change rather than before it.
                    Settings.Instance.SetApplicationCulture(profile.LanguageCode);
                    ViewModelBase.StringService.Init();
                    // The main menu is read first only to find the first GPS or Dashboard item.
                    // The user menu is then fetched separately below.
                    BaseResult menuResult = await MainViewModel.Instance.GetMenuAsync();
                    // GetMenuAsync may not return a MenuResult with a menu. A failed menu
                    // load gives null here, and then no item is re-selected.
                    Instance gpsMenu = (menuResult as MenuResult)?.Menu?.Instances?.FirstOrDefault(x => x.ItemType == ItemType.GPS || x.ItemType == ItemType.Dashboard);
                    menuResult = await MainViewModel.Instance.GetUserMenuAsync();
                    if (gpsMenu != null) {
                        // Instance here is the menu item type, and SuppressEvent is its static
                        // switch. It is forced off so RaiseEvent fires for the found item, then
                        // put back to whatever the caller had.
                        bool previousSuppressEvent = Instance.SuppressEvent;
                        Instance.SuppressEvent = false;
                        Instance.RaiseEvent(gpsMenu);
                        Instance.SuppressEvent = previousSuppressEvent;
                    }
                }
               
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                // Whitespace-only bodies are also routed to the generic message, because they
                // cannot be read as a ResponseMessage.
                if (!string.IsNullOrEmpty(response.Content) && !string.IsNullOrWhiteSpace(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Fetches the configured work-hour breaks. On success they are returned as an
        /// ObservableCollection for binding, and the same list may seed the suggestion cache.
        /// </summary>
        public async Task<BreaksResult> GetWorkhourBreaks()
        {
            BreaksResult typedResult = new BreaksResult();

            ServerResponse response = await RequestSender.SendGetRequest("/Break", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<WorkhourDayBreak> dt = GetResponceValue<List<WorkhourDayBreak>>(response);
                typedResult.Breaks = new ObservableCollection<WorkhourDayBreak>(dt);
                // The cache is filled only when the server sent at least one break and the cache
                // is still empty. For example, a first call returning 3 breaks seeds it, and a
                // later call returning 5 leaves those 3 in place.
                if (dt.Count > 0 && SuggestionCache.Instance.BreaksCount == 0)
                {
                    SuggestionCache.Instance.SetBreaks(ref dt);
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// PUTs a password change. On 200 the reply is a full user object: it replaces the stored
        /// token and user and resets the token expiry. Failures are split by status so a bad old
        /// password gets its own message.
        /// </summary>
        public async Task<SavePasswordResult> SavePasswordAsync(UserProfile profile)
        {
            SavePasswordResult typedResult = new SavePasswordResult();

            string json = profile.ToPasswodJson();

            var headers = new Dictionary<string, string>();
            // This is the only request in this file that sends an extra header; every other call
            // passes null for headers.
            headers.Add("IntegrationToken", "<integration-token>");

            ServerResponse response = await RequestSender.SendPostPutRequest("/UserPassword/UpdatePassword", HttpMethod.Put, false, json, true, "application/json", headers, RequestPriority.Normal);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                UserObject updatedUserObject = GetResponceValue<UserObject>(response);
                // The token and the user object both come from the same reply, so the session
                // switches to the credentials issued after the password change.
                Settings.Instance.Token = updatedUserObject.Token;
                Settings.Instance.UserObject = updatedUserObject;
                // The expiry is one day from local now, minus one minute, stored as ticks. A call
                // at 10:00 stores 09:59 on the next day.
                DateTime expirationDate = DateTime.Now.AddDays(1);
                Settings.Instance.TokenExpirationDateInTicks = expirationDate.AddMinutes(-1).Ticks;
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // A 400 is always read as a wrong old password. The body is ignored, and the
                // DoesNotSeemToBeValid template is formatted with the OldPassword label.
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.OldPassword);
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    // For a 500, ExceptionMessage is preferred over Message, and the generic text
                    // is used only when both are empty.
                    ResponseMessage res = GetResponceValue<ResponseMessage>(response);
                    if (!string.IsNullOrEmpty(res.ExceptionMessage))
                    {
                        typedResult.Error = res.ExceptionMessage;
                    }
                    else if (!string.IsNullOrEmpty(res.Message))
                    {
                        typedResult.Error = res.Message;
                    }
                    else
                    {
                        typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                    }
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                // For any other status the null-conditional lets a body that deserializes to null
                // fall back to the generic text.
                typedResult.Error = GetResponceValue<ResponseMessage>(response)?.Message ?? ViewModelBase.StringService.UnexpectedError;
            }
            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Fetches the wage list, with the same success and error handling as the other list
        /// getters.
        /// </summary>
        public async Task<WagesResult> GetWagesAsync()
        {
            WagesResult typedResult = new WagesResult();
            ServerResponse response = await RequestSender.SendGetRequest("/Wages", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Wage.Output is reached through the Models namespace; it is the only model named
                // that way in this file.
                List<Models.Wage.Output> dt = GetResponceValue<List<Models.Wage.Output>>(response);
                typedResult.Wages = dt;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Uploads the raw image bytes as a multipart JPEG PUT. Success adds no data, so only
        /// errors are written into the result, which is returned as its BaseResult base.
        /// </summary>
        public async Task<BaseResult> SaveProfileImageAsync(byte[] imageBytes)
        {
            ImageUploadresult typedResult = new ImageUploadresult();
            ServerResponse response = await RequestSender.SendMultipartPostPutRequest("/UserPicture", HttpMethod.Put, imageBytes, false, true, "image/jpeg", null);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = GetResponceValue<ResponseMessage>(response)?.Message ?? ViewModelBase.StringService.UnexpectedError;
            }

            typedResult.StatusCode = response.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Reads whether reminders are enabled for the user.
        /// </summary>
        public async Task<ReminderStateResult> GetReminderStateAsync()
        {
            ReminderStateResult stateResult = new ReminderStateResult();
            ServerResponse response = await RequestSender.SendGetRequest("/User/ReminderState", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Read as a nullable bool, so IsEnabled can carry "no value" as well as true or
                // false.
                stateResult.IsEnabled = GetResponceValue<bool?>(response);
            }
            else
            {
                stateResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    stateResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    stateResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            stateResult.StatusCode = response.StatusCode;
            return stateResult;
        }
        public async Task<ReminderStateResult> SaveReminderStateAsync(bool state)
        {
            ReminderStateResult stateResult = new ReminderStateResult();
            // The body is a bare JSON boolean. bool.ToString gives "True" or "False", and
            // lowercasing turns that into the JSON literals true and false.
            ServerResponse response = await RequestSender.SendPostPutRequest("/User/ReminderState", HttpMethod.Put, false, state.ToString().ToLowerInvariant(), true, "application/json", null, RequestPriority.Normal);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Unlike the getter above, the reply here is read as a plain bool.
                stateResult.IsEnabled = GetResponceValue<bool>(response);
            }
            else if(response.StatusCode == HttpStatusCode.GatewayTimeout)
            {
                // A 504 is reported as no internet connection without reading the body. Among the
                // methods in this file, only this one treats that status separately.
                stateResult.Error = ViewModelBase.StringService.NoInternet;
                stateResult.Title = ViewModelBase.StringService.Error;
            }
            else
            {
                stateResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    stateResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    stateResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            stateResult.StatusCode = response.StatusCode;
            return stateResult;
        }
        /// <summary>
        /// Fetches the list of company news items.
        /// </summary>
        public async Task<NewsResult> GetNewsAsync()
        {

            NewsResult typedResult = new NewsResult();
            ServerResponse response = await RequestSender.SendGetRequest("/CompanyNews", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {

                List<News> dt = GetResponceValue<List<News>>(response);
                typedResult.News = dt;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Same as GetNewsAsync but reads the MidaTo news route.
        /// </summary>
        public async Task<NewsResult> GetMidaToNewsAsync()
        {

            NewsResult typedResult = new NewsResult();
            ServerResponse response = await RequestSender.SendGetRequest("/MidaToNews", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {

                List<News> dt = GetResponceValue<List<News>>(response);
                typedResult.News = dt;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Loads one article by Id from the news route that matches its type, so the full article
        /// replaces the list entry's data.
        /// </summary>
        public async Task<ArticleResult> GetArticleContentAsync(News article, NewsCompanyType newsType = NewsCompanyType.Other)
        {
            ArticleResult typedResult = new ArticleResult();
            // Only the MidaTo type uses the MidaTo news route; every other type reads company
            // news.
            string targRoute = (newsType == NewsCompanyType.MidaTo) ? "/MidaToNews" : "/CompanyNews";
            // The article Id is appended as a path segment to the chosen route.
            ServerResponse response = await RequestSender.SendGetRequest($"{targRoute}/{article.Id}", false, true, false, "application/json", null, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A static flag on News is switched on only while this single article is
                // deserialized and off again right after. The list reads in the two news getters
                // therefore run with it off.
                News.SetBody = true;
                typedResult.Article = GetResponceValue<News>(response);
                News.SetBody = false;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Sends no request. It waits one second and then returns a fixed list of four companies
        /// with ids 0 to 3 and status OK.
        /// </summary>
        public async Task<CompaniesResult> GetCompaniesAsync()
        {

            await Task.Delay(1000);
            CompaniesResult typedResult = new CompaniesResult();
            List<Company> companies = new List<Company>();
            companies.Add(new Company { Id = 0, Name = "<Company 1>" });
            companies.Add(new Company { Id = 1, Name = "<Company 2>" });
            companies.Add(new Company { Id = 2, Name = "<Company 3>" });
            companies.Add(new Company { Id = 3, Name = "<Company 4>" });
            typedResult.Companies = companies;
            typedResult.StatusCode = HttpStatusCode.OK;
            return typedResult;
        }
        /// <summary>
        /// Authorizes as the given user name and rejects roles without access. It then checks that
        /// the returned token can load the menu, and hands back the user object only when both
        /// checks pass. The stored token is left unchanged.
        /// </summary>
        public async Task<LoginResult> ChangeCompanyAsync(string username, bool impersonate = false)
        {
            LoginResult typedResult = new LoginResult();
            // When impersonate is true, IsImpersonated is cleared for the duration of the
            // Authorize request and restored to its earlier value at the end of the method.
            bool wasImpersonated = Settings.Instance.IsImpersonated;
            if (impersonate)
            {
                Settings.Instance.IsImpersonated = false;
            }
            // Unlike the other GETs here, the third flag, authorization, is true, following the
            // order shown in GetPhonePrefixesAsync.
            ServerResponse response = await RequestSender.SendGetRequest($"/Authorize?userName={username}", false, true, true, "application/json", null, false);
            bool error = false;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                UserObject userObj = GetResponceValue<UserObject>(response);
                // This relies on the numeric order of Role. Values from User to Super inclusive
                // pass, Subcontractor also passes even though it is above Super, and anything else
                // is rejected as guest access with a 400.
                if (userObj.User.Role < Role.User || (userObj.User.Role > Role.Super && userObj.User.Role != Role.Subcontractor))
                {
                    error = true;
                    typedResult.StatusCode = HttpStatusCode.BadRequest;
                    typedResult.Title = ViewModelBase.StringService.Error;
                    typedResult.Error = ViewModelBase.StringService.NoAccessForGuest;
                }
                else
                {
                    // The returned token is swapped in only long enough to probe /Menu with event
                    // suppression on. The original token and the suppression flag are restored
                    // whatever the probe returns.
                    string originalToken = Settings.Instance.Token;
                    Settings.Instance.Token = userObj.Token;
                    RequestExecutor.SuppressEvent = true;
                    ServerResponse menuResponse = await RequestSender.SendGetRequest("/Menu", false, true, false, "application/json", null, false);
                    if (menuResponse.StatusCode != HttpStatusCode.OK)
                    {
                        error = true;
                        // A failed menu probe is reported as NotAcceptable with the
                        // impersonation-banned message.
                        typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                        typedResult.Title = ViewModelBase.StringService.Error;
                        typedResult.Error = ViewModelBase.StringService.ImpersonationBanned;
                    }
                    Settings.Instance.Token = originalToken;
                    RequestExecutor.SuppressEvent = false;
                }
                if (!error)
                {
                    typedResult.UserObject = userObj;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            if (impersonate)
            {
                Settings.Instance.IsImpersonated = wasImpersonated;
            }
            // When a check failed, the status set in that branch (400 or 406) is kept instead of
            // the 200 from Authorize.
            if (!error)
            {
                typedResult.StatusCode = response.StatusCode;
            }
            return typedResult;
        }


        /// <summary>
        /// Downloads raw bytes from the given URL and returns them only on 200; on any other status
        /// it returns null.
        /// </summary>
        public async Task<byte[]> GetBytes(string url)
        {
            ByteServerResponse response = await RequestSender.SendGetRequestForBytes(url, true);
            byte[] bytes = response.ByteContent;
            if(response.StatusCode == HttpStatusCode.OK)
            {
                return bytes;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches work-hour items for a date range and widens or narrows the end date. It then
        /// builds one Day per date, including dates without items, and groups the days into weeks
        /// for display.
        /// </summary>
        public async Task<WorkHoursRegistrationsResult> GetWorkHourRegistrationsAsync(DateTime start, DateTime end)
        {
            WorkHoursRegistrationsResult typedResult = new WorkHoursRegistrationsResult();
            // Both dates are formatted with the invariant culture, giving the pattern MM/dd/yyyy
            // HH:mm:ss regardless of the device language.
            ServerResponse response = await RequestSender.SendGetRequest($"/WorkHour" + $"?dateFrom={start.ToString(CultureInfo.InvariantCulture)}&dateTo={end.ToString(CultureInfo.InvariantCulture)}", false, true, false, "application/json", null, false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The static Deserializing flag stays raised through deserialization and the
                // CheckNullReg pass, and is lowered once every item has been checked.
                Models.WorkHours.WorkhourItem.Deserializing = true;
                List<WorkhourItem> dt = GetResponceValue<List<WorkhourItem>>(response);
                for (int i = 0; i < dt.Count; i++)
                {
                    dt[i].CheckNullReg();
                }
                Models.WorkHours.WorkhourItem.Deserializing = false;
                // The first and last day of the current week act as the boundary when deciding how
                // far the range should extend.
                DateTimeHelper.GetFirstAndLastDayOfWeek(DateTime.Today, out DateTime todayFirstDayOfWeek, out DateTime todayLastDayOfWeek);
                List<Day> days = null;
                List<Week> weeks = null;
                
                //In case of when only registration are in future 
                if (start > DateTime.Now)
                {
                    // A future-only range with no items returns an empty week list and OK at once,
                    // skipping the status copy at the end.
                    if(dt.Count == 0)
                    {
                        typedResult.Weeks = new List<Week>();
                        typedResult.StatusCode = HttpStatusCode.OK;
                        return typedResult;
                    }
                    // The end becomes the date of the last item in server order, because sorting
                    // happens only further down.
                    end = dt.LastOrDefault().Date;
                }
                else if(end > todayLastDayOfWeek)
                {
                    // When the end is past this week, it moves to the last day of the week holding
                    // the last item, but never earlier than the end of this week. With no items it
                    // becomes the end of this week. For example, items up to next week give the
                    // last day of next week.
                    if(dt.Count > 0)
                    {
                        DateTimeHelper.GetFirstAndLastDayOfWeek(dt.LastOrDefault().Date,out DateTime lastItemFirstDayOfWeek, out DateTime lastItemLastDayOfWeek);
                        end = lastItemLastDayOfWeek;
                        if (end < todayLastDayOfWeek)
                        {
                            end = todayLastDayOfWeek;
                        }
                    }
                    else
                    {
                        end = todayLastDayOfWeek;
                    }
                    
                }
                // The span is used to count the expected days inclusively: 6 days between start
                // and end means 7 Day entries.
                TimeSpan intervalList = end.Subtract(start);
                if (dt.Count == 0)
                {
                    // With no items, one empty processed Day is created per date from start to end
                    // inclusive, so the weeks still show every date.
                    days = new List<Day>();
                    for(DateTime dayIterator = start; dayIterator <= end; dayIterator = dayIterator.AddDays(1))
                    {
                        Day newDay = new Day() { Date = dayIterator };
                        newDay.Process();
                        days.Add(newDay);
                    }
                    DaysHelper.GroupDaysToWeeksCollection(ref days, out weeks);
                }
                else
                {
                    // Items are sorted by date before grouping, so each day's items are in
                    // ascending order.
                    dt.Sort((x, y) => { return x.Date.CompareTo(y.Date); });
                    // This uses the DaysHelper version, not the private GroupItemsToDaysCollection
                    // below.
                    DaysHelper.GroupItemsToDaysCollection(ref dt, out days);
                    // TotalDays is a double. If start and end differ in time of day, the span is
                    // fractional, the counts never match, and the fill loop below runs.
                    if (days.Count != intervalList.TotalDays + 1)
                    {
                        for (DateTime dayIterator = start; dayIterator <= end; dayIterator = dayIterator.AddDays(1))
                        {
                            Day nd = new Day() { Date = dayIterator };
                            
                            // Contains relies on Day equality to detect dates that are already
                            // present. Missing days are appended after the existing ones rather
                            // than inserted in date order.
                            if (!days.Contains(nd))
                            {
                                nd.Process();
                                days.Add(nd);
                            }
                        }
                    }
                    DaysHelper.GroupDaysToWeeksCollection(ref days, out weeks);
                }
                typedResult.Weeks = weeks;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Fetches the change history of one work-hour registration by its id.
        /// </summary>
        public async Task<RegistrationItemLogResult> GetRegistrationItemLogAsync(int id)
        {
            RegistrationItemLogResult typedResult = new RegistrationItemLogResult();
            ServerResponse response = await RequestSender.SendGetRequest($"/WorkHourChangeLog/{id}", false, true, false, "application/json", null, false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<WorkhourChangeLog> dt = GetResponceValue<List<WorkhourChangeLog>>(response);
                typedResult.ChangeLog = dt;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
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
        /// Adding weeks thah are missing.
        /// </summary>
        private void FillInMissingWeeks(ref DateTime start, ref DateTime end, ref List<Week> weeks)
        {
            // Works out how many weeks the range should hold and inserts a generated Week wherever
            // a week number is missing, walking the list in order until the count matches.
            TimeSpan intervalList = end.Subtract(start);
            // Integer division truncates the count: a span of 13 days gives 14/7 = 2 weeks, and a
            // span of 9 days gives 10/7 = 1.
            int week_num_code = (int)((intervalList.TotalDays + 1)/7);
            if (week_num_code != weeks.Count)
            {

                int start_week_num_code = DateTimeHelper.GetWeekNumber(start);
                int add = 0;
                int last = DateTimeHelper.GetWeekNumber(end);
                Week oldWeek = null;
                for (int i = 0; i <= weeks.Count; i++)
                {
                    if (weeks.Count == week_num_code)
                    {
                        break;
                    }
                    Week newWeek = null;
                    if(i < weeks.Count)
                    {
                        newWeek = weeks[i];
                    }
                    // A week whose number equals the next expected number is accepted, and the
                    // expected number moves forward by one.
                    if (newWeek != null && newWeek.WeekNumber == start_week_num_code + add)
                    {
                        add++;
                        oldWeek = newWeek;
                        continue;
                    }
                    else
                    {
                        int needed_num_code = (start_week_num_code + add);
                        if(oldWeek == null)
                        {
                            // With no earlier week to copy from, a seed week is built from start,
                            // shifted forward by the number of weeks already matched.
                            DateTime firstDay = start.AddDays(7 * add);
                            DateTime lastDay = start.AddDays(6);
                            oldWeek = new Week { FirstDay = firstDay, LastDay = lastDay };
                        }
                        // The new week copies the last seen week's bounds shifted by whole weeks.
                        // For example, a difference of 2 moves both FirstDay and LastDay 14 days
                        // later.
                        int difference = (needed_num_code - oldWeek.WeekNumber);
                        Week newWeekTmp = new Week { FirstDay = oldWeek.FirstDay.AddDays(7 * difference), LastDay = oldWeek.LastDay.AddDays(7 * difference) };
                        newWeekTmp.Process();
                        if (i < weeks.Count) { weeks.Insert(i, newWeekTmp); }
                        else { weeks.Add(newWeekTmp); }
                        oldWeek = newWeekTmp;
                        // Stepping back makes the next pass look at the same index again. That
                        // index now holds the inserted week, which matches and moves the expected
                        // number forward.
                        i--;
                    }
                } 
            }
        }
        private void DebugWeeks(ref List<Week> weeks, string preMessage = "")
        {
            for (int i = 0; i < weeks.Count; i++)
            {
                Week w = weeks[i];
                for (int j = 0; j < w.Count; j++)
                {
                    Day d = w[j] as Day;
                    if (d.Count > 0)
                    {
                        for (int k = 0; k < d.Count; k++)
                        {
                            WorkhourItem item = d[k] as WorkhourItem;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// If source data is from API we need to process it because it does not have all days.
        /// </summary>
        private void GroupItemsToDaysCollection(ref List<WorkhourItem> items, out List<Day> days)
        {
            days = new List<Day>();
            // The dictionary is keyed by the item's full Date value, so two items on the same
            // calendar day but with different times end up in separate Day objects.
            Dictionary<DateTime, Day> tempDays = new Dictionary<DateTime, Day>();
            for (int i = 0; i < items.Count; i++)
            {
                WorkhourItem item = items[i];
                // On a miss TryGetValue leaves day null, which triggers creating and registering a
                // new Day for that date.
                tempDays.TryGetValue(item.Date, out Day day);
                if (day == null)
                {
                    day = new Day();
                    day.Date = item.Date;
                    tempDays.Add(item.Date, day);
                }
                day.Add(item);
            }
            // Days come out in the dictionary's enumeration order, not sorted by date.
            days.AddRange(tempDays.Values.ToList());
            foreach (Day day in days)
            {
                // Process runs only after all items have been added, so each day is processed once
                // with its complete item list.
                day.Process();
            }
            // Forces a blocking collection of generations 0 and 1 after each grouping.
            GC.Collect(1, GCCollectionMode.Forced);
        }
    }

}
