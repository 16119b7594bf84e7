/*
 * Implements IDataManager entirely in memory: each method either waits on Task.Delay or returns at
 * once, then hands back a fixed object without any network or storage access. The methods fall
 * into four groups: some build populated results from literal values, some return an empty result
 * object (with or without StatusCode set to OK), some complete with null, and some throw
 * NotImplementedException. The class has no fields, so calls share no state and may be made in any
 * order, and nothing passed to a save method shows up in a later get. Callers therefore have to
 * cope with null results, unset properties and thrown exceptions as well as filled results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Profile;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Allowances;
using MidaTo.Shared.Models.Results.Areas;
using MidaTo.Shared.Models.Results.CompetenceOverview;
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
using MidaTo.Shared.Models.Results.WorkPlan;
using MidaTo.Shared.Models.Results.WorkRoutes;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.WorkPlan;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.Models.CompetenceOverview;

namespace MidaTo.Shared.Internals
{
	/// <summary>
	/// Has no fields and no constructor logic, so every instance behaves the same. No method reads
	/// its arguments, so apart from DateTime.Now timestamps a result depends only on which method
	/// is called.
	/// </summary>
	public class DummyDataManager : IDataManager
	{
		/// <summary>
		/// Waits one second and then completes with null rather than a LoginResult, so a caller
		/// must test the result for null before reading StatusCode. ChangeCompanyAsync further down
		/// returns a filled object instead.
		/// </summary>
		public async Task<LoginResult> LoginAsync(string username, string password, bool passThrough = false)
		{
			// Most methods here wait 1000 ms before completing, so code that awaits them goes
			// through its loading path for that long. The methods that use a shorter or longer
			// delay, or none at all, are noted where they occur.
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// Both menu getters complete with null, so menu-building code must handle a missing
		/// MenuResult rather than an empty menu.
		/// </summary>
		public async Task<MenuResult> GetMenuAsync()
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<MenuResult> GetUserMenuAsync()
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// Completes with null after the delay, so there is no widget list to iterate, not even an
		/// empty one.
		/// </summary>
		public async Task<WidgetListResult> GetWidgdetsAsync()
		{
			await Task.Delay(1000);
			return null;

		}

		/// <summary>
		/// The result is null whatever start and end are passed, including an end before start. The
		/// same holds for the forms and tools range queries that follow.
		/// </summary>
		public async Task<WorkHoursResult> GetWorkHoursAsync(DateTime start, DateTime end)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<FormsAndImagesResult> GetFormsAndImagesAsync(DateTime start, DateTime end)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<ToolsResult> GetToolsAsync(DateTime start, DateTime end)
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// Completes with null, and DeleteShortcutAsync below does the same. A screen that deletes
		/// a shortcut and then reloads the list gets null both times.
		/// </summary>
		public async Task<ShortcutsResult> GetShortcutsAsync()
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// Nothing is removed for any id or ButtonType, and the call completes with null rather
		/// than an updated ShortcutsResult.
		/// </summary>
		public async Task<ShortcutsResult> DeleteShortcutAsync(int id, ButtonType type)
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// Every GetTablet method in this run completes with null after one second. Neither the
		/// test flag nor the date range, where there is one, changes that, so each widget loader
		/// must treat null as its only outcome.
		/// </summary>
		public async Task<TabletWidgetResultBase> GetTabletMyRegisteredHours(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// start and end have no effect here, the same as for the admin wage, submitted-forms and
		/// per-project summary variants that follow.
		/// </summary>
		public async Task<TabletWidgetResultBase> GetTabletHoursAttestation(DateTime start, DateTime end, bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletMyWagesSummary(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletWageSummaryAdmin(DateTime start, DateTime end, bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletSubmittedForms(DateTime start, DateTime end, bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletMySubmittedForms(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletTransportedByMeToday(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletTransportedByMeThisWeek(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletMachines(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummary(DateTime start, DateTime end, bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletTools(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummaryAdmin(DateTime start, DateTime end, bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletOrders(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletForms(bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		public async Task<TabletWidgetResultBase> GetTabletProcessedUnprocessedForms(DateTime start, DateTime end, bool test)
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// No order is stored. The result is null for any idIndices, including a null or empty
		/// array, and a later GetWidgdetsAsync call is unaffected.
		/// </summary>
		public async Task<RearangeResult> ReorderWidgetsAsync(int[] idIndices)
		{
			await Task.Delay(1000);
			return null;
		}

		/// <summary>
		/// Builds a single WorkhourSuggestion with seven zero-length days and returns it with
		/// status OK. It waits 500 ms, half the usual delay.
		/// </summary>
		public async Task<WorkhoursSuggestionResult> GetUserWorkhoursSuggestionAsync()
		{
			await Task.Delay(500);

			var result = new WorkhoursSuggestionResult();

			var suggestion = new WorkhourSuggestion();
			// Both company flags are set to false explicitly, so this suggestion carries no
			// hide-wage or no-break setting.
			suggestion.IsCompanyHideWage = false;
			suggestion.IsCompanyNotUseBreak = false;

			//DateTime.DayOfWeek
			//Sunday = 0,
			//		 Monday = 1,
			//		 Saturday = 6
			var days = new List<WorkhourDay>();

				// i runs from 1 (DayOfWeek.Monday) to 7. i % 7 maps 1 to 6 onto Monday to Saturday
				// and maps 7 to 0, which is DayOfWeek.Sunday. The list is therefore ordered Monday
				// first and Sunday last, while each Day value still uses DayOfWeek numbering.
				for (int i = (int)DayOfWeek.Monday; i <= 7; i++)
				{
					var day = new WorkhourDay();
					day.Day = i % 7;
					// All four TimeSpans are zero, so every day has no working span, no break
					// length and a break time of midnight.
					day.StartTime = new TimeSpan();
					day.EndTime = new TimeSpan();
					day.BreakLength = new TimeSpan();
					day.BreakTime = new TimeSpan();
					days.Add(day);
				}

			// Each day contributes EndTime minus StartTime minus BreakLength; BreakTime plays no
			// part. For example, a day from 08:00 to 16:00 with a 0:30 break length adds 7.5
			// hours. With the zero values above, the total is TimeSpan.Zero.
			suggestion.WorkhoursPerWeek = TimeSpan.FromHours(
				days.Sum(d => (d.EndTime - d.StartTime - d.BreakLength).TotalHours));


			suggestion.Days = days;


			result.WorkhoursSuggestion = suggestion;

			// Only this method and a few others set StatusCode explicitly. Results created without
			// it keep whatever default their type gives.
			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Returns the same profile on every call, with name, phone, company and email filled in.
		/// Any other UserProfile property keeps its initial value, because only these four are
		/// assigned.
		/// </summary>
		public async Task<UserProfileResult> GetUserProfileAsync()
		{
			await Task.Delay(1000);

			var result = new UserProfileResult();

			// Each call builds a new UserProfile, so a caller that edits the returned object does
			// not change what the next call returns.
			var profile = new UserProfile();
			profile.Name = "John doe";
			profile.PhoneNumber = "123 45 678";
			profile.CompanyName = "The Company Inc.";
			profile.Email = "Johndoe@domain.com";



			result.UserProfile = profile;

			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// The returned settings have Medium font size and the registration reminder turned on.
		/// SaveSettingsAsync below does not change them.
		/// </summary>
		public async Task<SettingsResult> GetSettingsAsync()
		{
			await Task.Delay(1000);

			var result = new SettingsResult();
			var settings = new UserSettings();
			settings.FontSize = FontSizeType.Medium;
			settings.IsRegisteredReminder = true;
			result.Settings = settings;
			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Takes no argument and stores nothing. It returns a SettingsResult through the BaseResult
		/// return type with only StatusCode OK set, and its Settings property is never assigned.
		/// </summary>
		public async Task<BaseResult> SaveSettingsAsync()
		{
			var result = new SettingsResult();

			await Task.Delay(1000);

			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Returns 16 items that all share one Title. Only the first and the fourth are flagged
		/// IsNotRead, so an unread count taken over this list comes out as 2.
		/// </summary>
		public async Task<NewsResult> GetNewsAsync()
		{
			await Task.Delay(1000);

			var result = new NewsResult
			{
				News = new List<News>
				{
					new News()
					{
						// DatePosted is set from DateTime.Now for each item while the initializer
						// runs. All items therefore carry practically the same local time, and
						// sorting by date does not give a meaningful order.
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
						IsNotRead = true
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
						IsNotRead = true
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
				},
				StatusCode = HttpStatusCode.OK
			};

			return result;
		}

		/// <summary>
		/// Has the same shape as GetNewsAsync, with 16 items and one shared Title. Here the first,
		/// fourth, fifth and sixth items are unread, so the unread count is 4, which lets the two
		/// feeds be told apart.
		/// </summary>
		public async Task<NewsResult> GetMidaToNewsAsync()
		{
			await Task.Delay(1000);

			var result = new NewsResult
			{
				News = new List<News>
				{
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
						IsNotRead = true
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
						IsNotRead = true
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
						IsNotRead = true
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
						IsNotRead = true
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
					new News()
					{
						Title = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.",
						DatePosted = DateTime.Now,
					},
				},
				StatusCode = HttpStatusCode.OK
			};

			return result;
		}

		/// <summary>
		/// Stores nothing from the suggestion, so a later GetUserWorkhoursSuggestionAsync still
		/// returns the zero-hour week. The result carries only StatusCode OK.
		/// </summary>
		public async Task<BaseResult> SaveWorkhoursSuggestionAsync(WorkhourSuggestion suggestion)
		{
			BaseResult result = new BaseResult();
			await Task.Delay(1000);

			result.StatusCode = HttpStatusCode.OK;

			return result;
		}

		/// <summary>
		/// Returns nine languages in a fixed order, each with an Id, a Code and a display Name,
		/// wrapped in a result with OK.
		/// </summary>
		public async Task<LanguagesResult> GetLanguagesAsync()
		{
			await Task.Delay(1000);

			var result = new List<Language>();

			// index++ yields the current value and then increments it. Ids therefore run from 0
			// for English to 8 for German, and inserting a line in the middle shifts every Id
			// after it.
			int index = 0;
			result.Add(new Language { Id = index++, Code = "en", Name = "English" });
			result.Add(new Language { Id = index++, Code = "no", Name = "Norwegian" });
			result.Add(new Language { Id = index++, Code = "sv", Name = "Swedish" });
			result.Add(new Language { Id = index++, Code = "ua", Name = "Ukrainian" });
			result.Add(new Language { Id = index++, Code = "ru", Name = "Russian" });
			result.Add(new Language { Id = index++, Code = "pb", Name = "Portuguese" });
			result.Add(new Language { Id = index++, Code = "es", Name = "Spanish" });
			result.Add(new Language { Id = index++, Code = "pl", Name = "Polish" });
			result.Add(new Language { Id = index++, Code = "de", Name = "German" });

			return new LanguagesResult { StatusCode = HttpStatusCode.OK, Languages = result };
		}

		/// <summary>
		/// The profile argument is not kept, so GetUserProfileAsync returns the same fixed profile
		/// after this call. The result only sets StatusCode OK.
		/// </summary>
		public async Task<BaseResult> SaveUserProfileAsync(UserProfile profile)
		{
			var result = new BaseResult();

			await Task.Delay(1000);

			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Returns four countries in a fixed order. Each is constructed with Id 0, so only Name
		/// tells them apart.
		/// </summary>
		public async Task<CountriesResult> GetCountriesAsync()
		{
			await Task.Delay(1000);
			var result = new CountriesResult();
			var countries = new List<Country>();

			countries.Add(new Country() { Id = 0, Name = "Ukraine" });
			countries.Add(new Country() { Id = 0, Name = "Norway" });
			countries.Add(new Country() { Id = 0, Name = "Sweden" });
			countries.Add(new Country() { Id = 0, Name = "Other" });


			result.Countries = countries;

			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Returns three entries, each pairing a CountryName with a Prefix string and Id 0. There
		/// is no entry named Other, unlike the country list above, so matching a prefix by country
		/// name finds nothing for Other.
		/// </summary>
		public async Task<PhonePrefixesResult> GetPhonePrefixesAsync()
		{
			await Task.Delay(1000);

			var result = new PhonePrefixesResult();
			var prefixes = new List<PhonePrefix>();

			prefixes.Add(new PhonePrefix() { Id = 0, CountryName = "Ukraine", Prefix = "+38" });
			prefixes.Add(new PhonePrefix() { Id = 0, CountryName = "Norway", Prefix = "+40" });
			prefixes.Add(new PhonePrefix() { Id = 0, CountryName = "Sweden", Prefix = "+41" });

			result.Prefixes = prefixes;

			result.StatusCode = HttpStatusCode.OK;

			return result;
		}

		/// <summary>
		/// Waits 200 ms and returns ten break options in an ObservableCollection, together with
		/// status OK.
		/// </summary>
		public async Task<BreaksResult> GetWorkhourBreaks()
		{
			await Task.Delay(200);

			var breaksList = new ObservableCollection<WorkhourDayBreak>();

			// minutes starts at 15 and grows by 15 after each entry, so the ten entries span 15 to
			// 150 minutes. For example, at i = 3 the entry is named break 4 and lasts 60 minutes.
			int minutes = 15;
			var maxBrakes = 10;

			for (var i = 0; i < maxBrakes; i++)
			{
				// The name uses i + 1 so that labels start at 1 while the loop index starts at 0.
				// The Value is taken before minutes is increased.
				breaksList.Add(new WorkhourDayBreak() { Name = "break " + (i + 1), Value = TimeSpan.FromMinutes(minutes) });
				minutes += 15;
			}

			return new BreaksResult { StatusCode = HttpStatusCode.OK, Breaks = breaksList };
		}

		/// <summary>
		/// Waits only 150 ms and reports OK without reading the profile. No password is stored
		/// anywhere, so any password is accepted.
		/// </summary>
		public async Task<SavePasswordResult> SavePasswordAsync(UserProfile profile)
		{
			// simulate save
			await Task.Delay(150);

			return new SavePasswordResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Returns 20 Output entries. Each Id equals the loop index and each Name is Wage followed
		/// by that index, from Wage 0 to Wage 19.
		/// </summary>
		public async Task<WagesResult> GetWagesAsync()
		{
			await Task.Delay(150);
			var result = new WagesResult();
			result.Wages = new List<Output>();

			for (var i = 0; i < 20; i++)
			{
				result.Wages.Add(new Output() { Id = i, Name = "Wage " + i });

			}


			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Waits 1.5 s and returns an ImageUploadresult with OK through the BaseResult type. The
		/// bytes are never read, so null, empty or large arrays all give the same outcome.
		/// </summary>
		public async Task<BaseResult> SaveProfileImageAsync(byte[] imageBytes)
		{
			// simulate save
			await Task.Delay(1500);
			return new ImageUploadresult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Waits 2 s, the longest delay in this class, and returns the same body for every article
		/// and newsType. The News it returns is new, with only Body set, so the Title and other
		/// fields of the article passed in are not copied over.
		/// </summary>
		public async Task<ArticleResult> GetArticleContentAsync(News article, NewsCompanyType newsType = NewsCompanyType.Other)
		{
			var result = new ArticleResult();

			await Task.Delay(2000);

			// Body holds a complete HTML document in a verbatim string. Consumers receive markup
			// rather than plain text, and the line breaks inside the literal are part of the
			// value.
			result.Article = new News() { Body = @"<!DOCTYPE html>
<html>
<body>

<article>
  <h1>Dummy Article</h1>
  <p>bla bla bla</p>
</article>

</body>
</html>
" };
			result.StatusCode = HttpStatusCode.OK;

			return result;
		}

		/// <summary>
		/// Returns four companies with Ids 0 to 3. The angle brackets in each name are literal
		/// characters, not markup.
		/// </summary>
		public async Task<CompaniesResult> GetCompaniesAsync()
		{
			await Task.Delay(1000);
			var result = new CompaniesResult();
			var companies = new List<Company>();

			companies.Add(new Company() { Id = 0, Name = "<Company 1>" });
			companies.Add(new Company() { Id = 1, Name = "<Company 2>" });
			companies.Add(new Company() { Id = 2, Name = "<Company 3>" });
			companies.Add(new Company() { Id = 3, Name = "<Company 4>" });


			result.Companies = companies;

			result.StatusCode = HttpStatusCode.OK;
			return result;
		}

		/// <summary>
		/// Returns a LoginResult with only StatusCode OK set, for any username and either
		/// impersonate value. This differs from LoginAsync, which completes with null.
		/// </summary>
		public async Task<LoginResult> ChangeCompanyAsync(string username, bool impersonate = false)
		{
			await Task.Delay(1000);

			return new LoginResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Not async, so it returns null as the Task itself rather than a finished task holding
		/// null. A caller has to test the returned Task for null before awaiting it, because
		/// awaiting null throws NullReferenceException.
		/// </summary>
		public Task<byte[]> GetBytes(string url)
		{
			return null;
		}

		/// <summary>
		/// Returns an empty but non-null Badges list with OK, so code that counts or iterates
		/// badges gets zero items instead of a null list.
		/// </summary>
		public async Task<BadgesResult> GetBadgesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return new BadgesResult() { Badges = new List<Badge>(), StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Completes with null for any range. The two hour bank queries that follow do the same.
		/// </summary>
		public async Task<WorkHoursRegistrationsResult> GetWorkHourRegistrationsAsync(DateTime start, DateTime end)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<HourBankStatusResult> GetHourBankStatusAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<HourBankSettingsResult> GetHourBankSettingsAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Declared to return BaseResult rather than a project-specific result type. It completes
		/// with null whether or not deactivated projects are requested.
		/// </summary>
		public async Task<BaseResult> GetProjectsAsync(bool includeDeactivatedProjects = false)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// projectId defaults to 0, and the result is null for that value as for any other.
		/// </summary>
		public async Task<SubProjectsResult> GetSubprojectsAsync(int projectId = 0)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<RegistrationItemLogResult> GetRegistrationItemLogAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<DepartmentsResult> GetDepartmentsAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<WorkHourTypesResult> GetWorkHourTypesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<WorkDescriptionsResult> GetWorkDescriptionsAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<WorkDescriptionCategoriesResult> GetWorkDescriptionCategoriesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<AreasResult> GetAreasAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<MachinesResult> GetMachinesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<TransactionsResult> GetHourBankTransactionsAsync(DateTime from, DateTime to)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<AllowanceResult> GetAllowancesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Contains no await and no delay, so the returned task is already complete. The
		/// WeekSummaryResult carries only StatusCode OK, whatever firstDay and lastDay are passed.
		/// </summary>
		public async Task<WeekSummaryResult> GetWageSummaryAsync(DateTime firstDay, DateTime lastDay)
		{
			return new WeekSummaryResult
			{
				StatusCode = HttpStatusCode.OK
			};
		}

		/// <summary>
		/// Completes with null for every AdditionType value.
		/// </summary>
		public async Task<AdditionsResult> GetAdditions(AdditionType additionType)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<MachineCategoriesResult> GetMachineCategoriesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Completes with null. SaveAbsenceSeriesAsync and DeleteWorkhourItemAsync below behave the
		/// same, so any caller reading a WorkhourItemSaveResult must check it for null first.
		/// </summary>
		public async Task<WorkhourItemSaveResult> SaveWorkhourItemAsync(WorkhourItem currentItem)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<WorkhourItemSaveResult> SaveAbsenceSeriesAsync(WorkhourItem currentItem)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<WorkhourItemSaveResult> DeleteWorkhourItemAsync(WorkhourItem item)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ChartItemsResult> GetWorkHourRegistrationsForChartAsync(DateTime date)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Completes with null for any user name and code, so neither a new password nor an SMS
		/// code is ever issued.
		/// </summary>
		public async Task<BaseResult> RequestPasswordAsync(string userName, string code)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<BaseResult> RequestSMSCodeAsync(string userName)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<DayTimeItemsResult> GetDaytimeItemsAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// The project is not kept, and a later GetProjectByIdAsync call also completes with null.
		/// </summary>
		public async Task<SaveProjectResult> SaveProjectItemAsync(FullProject item)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ProjectNumberResult> GetProjectNumberAsync(int Id = 0)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<CustomersResult> GetCustomersAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Has no await and no delay. It returns a new SaveCustomerResult at once without setting
		/// StatusCode, unlike the null that GetCustomersAsync gives.
		/// </summary>
		public async Task<SaveCustomerResult> SaveCustomerAsync(CustomerEx customer)
		{
			return new SaveCustomerResult();
		}

		public async Task<UserPermissionsResult> GetUserPermissionsAsync(bool all = false)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ProjectItemResult> GetProjectByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<CompletedProjectResult> GetCompletedProjectByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Completes with null for both values of productionGoods, and so does GetGoodsItemAsync
		/// below.
		/// </summary>
		public async Task<GoodsResult> GetGoodsAsync(bool productionGoods = false)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<GoodsItemResult> GetGoodsItemAsync(int id, bool productionGoods = false)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<SaveCommodityRegistrationResult> SaveGoodsItemAsync(GoodsItem item)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<SaveTransportationRegistrationResult> SaveTransportationAsync(GoodsTransportation item)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<FullSubProjectResult> GetSubProjectByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<SaveSubProjectResult> SaveSubProjectItemAsync(FullSubProject currentItem)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Completes with null for any offset and amount, so paging code gets no first page. The
		/// consumptions query that follows does the same.
		/// </summary>
		public async Task<TransportationsResult> GetTransportationsAsync(int offset, int amount)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ConsumptionsResult> GetConsumptionsAsync(int offset, int amount)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// This overload takes a date, and the offset-based GetProductionsAsync further down takes
		/// paging values. Both complete with null.
		/// </summary>
		public async Task<ProductionsResult> GetProductionsAsync(DateTime date, int amount)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Nothing is deleted, and the result is null rather than a refreshed ProductionsResult.
		/// The transportation and consumption deletes behave the same way.
		/// </summary>
		public async Task<ProductionsResult> DeleteProductionByIdAsync(int Id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}


		public async Task<TransportationsResult> DeleteTransportationByIdAsync(int Id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<LocationsResult> GetLocations(LocationType locationType, bool activeOnly = true)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// The default -1 for projId and subProjId does not change the outcome, because the result
		/// is null for any filter.
		/// </summary>
		public async Task<StatisticsResult> GetGoodsStatisticsAsync(DateTime from, DateTime to, GoodsType type, int projId = -1, int subProjId = -1)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<GoodsCategoriesResult> GetGoodsCategoriesAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<GoodsUnitsResult> GetGoodsUnitsAsync()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ProductionItemResult> GetGoodsProductionByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<TransportationItemResult> GetGoodsTransportationByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ProductionsResult> GetProductionsAsync(int offset, int amount)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ConsumptionsResult> DeleteConsumptionByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<ConsumptionItemResult> GetGoodsConsumptionByIdAsync(int id)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		public async Task<SaveGoodsRegistrationResult> SaveGoodsRegistrationAsync(GoodsItemBase currentItem)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}



		/// <summary>
		/// Completes with 0 for any barcode, including null or empty, so a lookup always yields the
		/// value 0.
		/// </summary>
		public async Task<int> SearchForGoodsWithBarcodeAsync(string barcode)
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return 0;
		}

		/// <summary>
		/// From here on, most methods return a new, empty result object instead of null. Callers
		/// need no null check for these, but StatusCode keeps the type's default unless a method
		/// sets it explicitly.
		/// </summary>
		public async Task<ImagesResult> GetImages(int type, int id)
		{
			await Task.Delay(1000);


			// not implemented in dataManager
			return new ImagesResult();
		}


		public async Task<SignatureResult> GetSignature(int type, int id)
		{
			await Task.Delay(1000);

			// not implemented in dataManager
			return new SignatureResult();
		}

		public async Task<GoodsFlowsResult> GetGoodsFlowsAsync()
		{
			await Task.Delay(1000);


			// not implemented in dataManager
			return new GoodsFlowsResult();
		}

		/// <summary>
		/// active defaults to null, and the empty GoodsLocationsResult is the same for null, true
		/// or false.
		/// </summary>
		public async Task<GoodsLocationsResult> GetGoodsStorageLocationsAsync(bool? active = null)
		{
			await Task.Delay(1000);


			// not implemented in dataManager
			return new GoodsLocationsResult();
		}

		/// <summary>
		/// This overload takes itemIds and returns ImagesResult, while the next overload takes no
		/// ids and returns ImageResult. Both wait one second and keep none of the bytes.
		/// </summary>
		public async Task<ImagesResult> UploadImageAsync(byte[] imageBytes, int[] itemIds, ImageDTO imageDTO)
		{
			await Task.Delay(1000);

			return new ImagesResult();
		}

		public async Task<ImageResult> UploadImageAsync(byte[] imageBytes, ImageDTO imageDTO)
		{
			await Task.Delay(1000);

			return new ImageResult();
		}


		/// <summary>
		/// None of the signer details or the documentVersion default is read. Any input produces an
		/// empty SignatureResult after one second.
		/// </summary>
		public async Task<SignatureResult> UploadSignatureAsync(byte[] signatureBytes, int pictureType, int[] itemIds, int dtoRefPrimaryId, string name, string email, string url, int documentVersion = 0)
		{
			await Task.Delay(1000);

			return new SignatureResult();
		}

		/// <summary>
		/// The search term is typed as object. The result is an empty GoodsResult whatever term,
		/// offset and count are passed.
		/// </summary>
		public async Task<GoodsResult> GetFenvarixVvsProducts(object ahlVvsSearchTerm, int offset, int count)
		{
			await Task.Delay(1000);

			return new GoodsResult();
		}

		/// <summary>
		/// The points list is neither read nor kept, so a null, empty or long list gives the same
		/// empty GPSResult.
		/// </summary>
		public async Task<GPSResult> PostLocation(List<LocationPoint> points)
		{
			await Task.Delay(1000);

			return new GPSResult();
		}

		/// <summary>
		/// The smart card read and the change below both return an empty
		/// SmartCardRegistrationResult, so a change never appears in a later read.
		/// </summary>
		public async Task<SmartCardRegistrationResult> GetSmartCardRegistrationsAsync(int id, int offset, int limit)
		{
			await Task.Delay(1000);

			return new SmartCardRegistrationResult();
		}

		public async Task<SmartCardRegistrationResult> ChangeSmartCardRegistrationsAsync(SmartCardRegistrationInput input)
		{
			await Task.Delay(1000);

			return new SmartCardRegistrationResult();
		}

		/// <summary>
		/// The order queries, accept, worker assignment, completion and save that follow all wait
		/// one second and return new empty results. An accepted or saved order is not visible to a
		/// later GetOrderByIdAsync.
		/// </summary>
		public async Task<OrderResult> GetOrdersAsync(bool all = false)
		{
			await Task.Delay(1000);

			return new OrderResult();
		}

		public async Task<OrderResult> GetMyOrdersAsync()
		{
			await Task.Delay(1000);

			return new OrderResult();
		}

		public async Task<OrderTypeResult> GetOrderTypesAsync()
		{
			await Task.Delay(1000);

			return new OrderTypeResult();
		}

		public async Task<ChartItemsResult> GetOrderWorkHoursAsync(int id)
		{
			await Task.Delay(1000);

			return new ChartItemsResult();
		}

		public async Task<ConsumptionsResult> GetOrderGoodsConsumptionsAsync(int id, int offset, int limit)
		{
			await Task.Delay(1000);

			return new ConsumptionsResult();
		}

		public async Task<OrderNumberResult> GetOrderNumberAsync()
		{
			await Task.Delay(1000);

			return new OrderNumberResult();
		}
		public async Task<OrderResult> AcceptOrderAsync(int id)
		{
			await Task.Delay(1000);

			return new OrderResult();
		}
		public async Task<OrderResult> GetOrderByIdAsync(int id)
		{
			await Task.Delay(1000);

			return new OrderResult();
		}

		public async Task<OrderResult> SaveOrderWorkersByIdAsync(int id, string[] workersIds)
		{
			await Task.Delay(1000);

			return new OrderResult();
		}

		/// <summary>
		/// Neither billable value is recorded, and the OrderResult is empty.
		/// </summary>
		public async Task<OrderResult> SetOrderComplitedByIdAsync(int id, bool billable)
		{
			await Task.Delay(1000);

			return new OrderResult();
		}

		public async Task<SaveOrderResult> SaveOrderAsync(Order currentItem)
		{
			await Task.Delay(1000);

			return new SaveOrderResult();
		}

		/// <summary>
		/// The machine part lookups and the fault report queries after them return empty results,
		/// so pickers built from them have no entries.
		/// </summary>
		public async Task<MachinePartErrorTypesResult> GetMachinePartErrorTypesAsync()
		{
			await Task.Delay(1000);

			return new MachinePartErrorTypesResult();
		}

		public async Task<MachinePartsResult> GetMachinePartsAsync()
		{
			await Task.Delay(1000);

			return new MachinePartsResult();
		}

		/// <summary>
		/// The default id of -1 and any other id give the same empty FaultReportsResult.
		/// </summary>
		public async Task<FaultReportsResult> GetMyFaultReportsAsync(int id = -1)
		{
			await Task.Delay(1000);

			return new FaultReportsResult();
		}

		public async Task<SaveMachineReportResult> SaveMachineReportAsync(MachineReport currentMachineReport)
		{
			await Task.Delay(1000);

			return new SaveMachineReportResult();
		}

		/// <summary>
		/// This overload filters by location, category and search text. It returns an empty
		/// ToolResult, while the date-range GetToolsAsync near the top completes with null.
		/// </summary>
		public async Task<ToolResult> GetToolsAsync(int locationId, int categoryId, string searchQuery, int offset, int limit)
		{
			await Task.Delay(1000);

			return new ToolResult();
		}

		public async Task<ToolResult> GetToolByIdAsync(int id)
		{
			await Task.Delay(1000);

			return new ToolResult();
		}

		public async Task<ToolCategoriesResult> GetToolsCategoriesAsync()
		{
			await Task.Delay(1000);

			return new ToolCategoriesResult();
		}

		public async Task<MoveToolsResult> MoveToolsAsync(MoveTools item)
		{
			await Task.Delay(1000);

			return new MoveToolsResult();
		}

		/// <summary>
		/// filter may be null, and offset and count default to 0 and 20. None of these values
		/// changes the empty result.
		/// </summary>
		public async Task<FaultReportsResult> GetFaultReportsAsync(int reportId = -1, int offset = 0, int count = 20, FaultReportsFilter filter = null)
		{
			await Task.Delay(1000);
			return new FaultReportsResult();
		}

		public async Task<BaseNamedResult> GetSubmissionStatusesAsync()
		{
			await Task.Delay(1000);

			return new BaseNamedResult();
		}

		public async Task<UserPermissionsResult> GetSubmittedByListAsync()
		{
			await Task.Delay(1000);

			return new UserPermissionsResult();
		}

		public async Task<UserPermissionsResult> GetRepairedByListAsync()
		{
			await Task.Delay(1000);

			return new UserPermissionsResult();
		}

		/// <summary>
		/// Not async, so NotImplementedException is thrown during the call itself, before any Task
		/// exists. A caller that stores the task to await later still gets the exception at the
		/// call site.
		/// </summary>
		public Task<FaultReportsResult> GetFaultReportAsync(int machineId)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns an empty MachinesResult for any id and search term, including null.
		/// </summary>
		public async Task<MachinesResult> GetFaultyMachinesAsync(int id, string faultyMachineSearchTerm)
		{
			await Task.Delay(1000);

			return new MachinesResult();
		}

		public async Task<FaultReportSaveResult> SaveMachineFaultReportAsync(FaultReport currentFaultReport)
		{
			await Task.Delay(1000);

			return new FaultReportSaveResult();
		}

		public async Task<WorkroutesResult> GetWorkroutes(string searchQuery)
		{
			await Task.Delay(1000);

			return new WorkroutesResult();
		}

		public async Task<WorkroutesResult> GetWorkrouteById(int id)
		{
			await Task.Delay(1000);

			return new WorkroutesResult();
		}

		public async Task<WorkroutesActivityResult> GetWorkrouteActivityList()
		{
			await Task.Delay(1000);

			return new WorkroutesActivityResult();
		}

		/// <summary>
		/// The route instance is not recorded, and CompliteWorkRouteAsync below likewise keeps
		/// neither its date nor its start flag.
		/// </summary>
		public async Task<CompliteWorkRouteInstanceResult> CompliteWorkRouteInstanceAsync(WorkrouteInstance item)
		{
			await Task.Delay(1000);

			return new CompliteWorkRouteInstanceResult();
		}
		/// <summary>
		/// Returns a bare WorkhourItem rather than a result wrapper, so there is no StatusCode to
		/// check. The object is new for any id.
		/// </summary>
		public async Task<WorkhourItem> GetSingleWorkhourRegistrationAsync(int id)
		{
			await Task.Delay(1000);

			return new WorkhourItem();
		}


		public async Task<WorkrouteDoneResult> CompliteWorkRouteAsync(DateTime date, bool start, int id)
		{
			await Task.Delay(1000);

			return new WorkrouteDoneResult();
		}

		/// <summary>
		/// The result object is created before the delay. No other code reaches it in between, so
		/// it is returned empty for any type.
		/// </summary>
		public async Task<FormCategoryResult> GetFormsCategoriesAsync(int type)
		{
			var typedResult = new FormCategoryResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<FormCategoryResult> GetItemsWithTemporaryFormsAsync(int type)
		{
			var typedResult = new FormCategoryResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// This and the next two status methods are not async, so each throws
		/// NotImplementedException synchronously during the call.
		/// </summary>
		public Task<StatusResult> GetCurrentStatusAsync()
		{
			throw new NotImplementedException();
		}

		public Task<StatusesResult> GetStatusesAsync()
		{
			throw new NotImplementedException();
		}

		public Task<SaveStatusResult> SaveUserStatusAsync(UserStatus currentStatus)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns an empty FormDefinitionResult regardless of the categoryId, offset and limit
		/// passed.
		/// </summary>
		public async Task<FormDefinitionResult> GetFormDefinitionForCategoryAsync(int categoryId, int offset, int limit)
		{
			var typedResult = new FormDefinitionResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<FormCategoryResult> GetFormsProjectsAsync()
		{
			var typedResult = new FormCategoryResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// None of the filters, paging values or optional arguments are read, so the same empty
		/// FormsResult comes back for every combination.
		/// </summary>
		public async Task<FormsResult> GetSubmittedFormsListAsync(int moduleId, DateTime? startDate, DateTime? endDate, int offset, int limit, int moduleInstanceId, int categoryId, bool temporaryForms, bool byCurrentUser, int moduleSubInstanceId = -1, string searhTerm = null)
		{
			var typedResult = new FormsResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<FormDefinitionResult> GetFormsDefinitionsAsync()
		{
			var typedResult = new FormDefinitionResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<FormDefinitionResult> GetFormsDefinitionsByIdAsync(int id)
		{
			var typedResult = new FormDefinitionResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// The form is not kept, so a later GetFormByIdAsync returns an empty FormsResult rather
		/// than the saved form.
		/// </summary>
		public async Task<SaveFormResult> SaveFormAsync(Form item)
		{
			var typedResult = new SaveFormResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// No mail is sent to either recipient, and the BaseResult is returned without a StatusCode
		/// being set.
		/// </summary>
		public async Task<BaseResult> FormSendMailAsync(int id, bool toProjectManager, bool toEmployer)
		{
			var typedResult = new BaseResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// The deviation reason, relation and severity lists are all empty BaseNamedResult objects,
		/// and the report save below keeps nothing.
		/// </summary>
		public async Task<BaseNamedResult> GetDeviationsReasonsAsync()
		{
			var typedResult = new BaseNamedResult();
			await Task.Delay(1000);
			return typedResult;
		}
		public async Task<BaseNamedResult> GetDeviationsRelationsAsync()
		{
			var typedResult = new BaseNamedResult();
			await Task.Delay(1000);
			return typedResult;
		}
		public async Task<BaseNamedResult> GetDeviationsSeveritiesAsync()
		{
			var typedResult = new BaseNamedResult();
			await Task.Delay(1000);
			return typedResult;
		}
		public async Task<SaveDeviationResult> SaveDeviationReportAsync(DeviationReport currentItem)
		{
			var typedResult = new SaveDeviationResult();
			await Task.Delay(1000);
			return typedResult;
		}
		/// <summary>
		/// Returns an empty ChartItemsResult, the same type used by the order work hours query.
		/// </summary>
		public async Task<ChartItemsResult> GetWorkPlanAsync()
		{
			var typedResult = new ChartItemsResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<FormsResult> GetFormByIdAsync(int id)
		{
			var typedResult = new FormsResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<RegistrationRulesResult> GetRegistrationRulesAsync()
		{
			var typedResult = new RegistrationRulesResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// Sets StatusCode OK explicitly, as do the weather log save, push handle registration,
		/// pulse and feedback methods that follow.
		/// </summary>
		public async Task<BaseNamedResult> GetWeatherStatusesAsync()
		{
			await Task.Delay(1000);
			return new BaseNamedResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<WeatherLogResult> SaveWeatherLogAsync(WeatherLog weatherLog)
		{
			await Task.Delay(1000);
			return new WeatherLogResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<BaseResult> RegisterPushHandleAsync(DeviceHandle handle)
		{
			await Task.Delay(1000);
			return new BaseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// The result is the same whether lastUpdateDateTime is null or holds any value.
		/// </summary>
		public async Task<PulseResult> PulseAsync(DateTimeOffset? lastUpdateDateTime)
		{
			await Task.Delay(1000);
			return new PulseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// The Feedback type is written fully qualified because its namespace is not among this
		/// file's using directives.
		/// </summary>
		public async Task<BaseResult> SendFeedbackAsync(MidaTo.Shared.Models.Feedback.FeedBack feedback)
		{
			await Task.Delay(1000);
			return new BaseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Both values of pendingMove give an empty BaseResult with StatusCode not set.
		/// </summary>
		public async Task<BaseResult> TriggerRefreshAsync(bool pendingMove = false)
		{
			var typedResult = new BaseResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// The items are not read or counted, so a null or empty list gives the same result.
		/// </summary>
		public async Task<BaseResult> SendUsageStatisticsAsync(IList<StatisticItem> items)
		{
			var typedResult = new BaseResult();
			await Task.Delay(1000);
			return typedResult;
		}
		/// <summary>
		/// The triplog methods through DeleteTriplogAsync each create their result before the
		/// one-second delay and return it empty, so a saved triplog never appears in later reads.
		/// </summary>
		public async Task<BaseNamedResult> GetTriplogRatesAsync()
		{
			var typedResult = new BaseNamedResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<TriplogAdditionResult> GetTriplogAdditionsAsync()
		{
			var typedResult = new TriplogAdditionResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<TriplogResult> GetTriplogItemsAsync(int offset = 0, int count = 20)
		{
			var typedResult = new TriplogResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<TriplogResult> GetTriplogItemByIdAsync(int id)
		{
			var typedResult = new TriplogResult();
			await Task.Delay(1000);
			return typedResult;
		}

		public async Task<SaveTriplogResult> SaveTriplogAsync(Triplog item)
		{
			var typedResult = new SaveTriplogResult();
			await Task.Delay(1000);
			return typedResult;
		}

		/// <summary>
		/// Returns an empty ID06FiltersResult after one second.
		/// </summary>
		public async Task<ID06FiltersResult> GetID06FiltersAsync()
		{
			var result = new ID06FiltersResult();
			await Task.Delay(1000);
			return result;
		}

		public async Task<BaseNamedResult> GetTriplogWorkDescriptionsAsync()
		{
			var result = new BaseNamedResult();
			await Task.Delay(1000);
			return result;
		}

		public async Task<BaseResult> DeleteTriplogAsync(int Id)
		{
			var result = new BaseResult();
			await Task.Delay(1000);
			return result;
		}

		/// <summary>
		/// Neither the nullable dates, the project and subproject ids nor includeForms affects the
		/// empty result.
		/// </summary>
		public async Task<SubmittedPhotoResult> GetSubmittedPhotosAsync(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId, bool includeForms)
		{
			var result = new SubmittedPhotoResult();
			await Task.Delay(1000);
			return result;
		}

		public async Task<SubmittedPhotoResult> GetSubmittedPhotoByIdAsync(int id)
		{
			var result = new SubmittedPhotoResult();
			await Task.Delay(1000);
			return result;
		}
		public async Task<RelatedResourcesResult> GetWorkPlanRelatedResourcesAsync(int id)
		{
			var result = new RelatedResourcesResult();
			await Task.Delay(1000);
			return result;
		}

		/// <summary>
		/// Returns an empty FullMachinesResult after one second, for the default arguments and for
		/// any others.
		/// </summary>
		public async Task<FullMachinesResult> GetFilteredMachinesAsync(int categoryId = -1, string machineSearchTerm = null, int offset = 0, int count = 20)
		{
			var result = new FullMachinesResult();
			await Task.Delay(1000);
			return result;
		}

		/// <summary>
		/// Has no await and no delay, so the returned task is already complete. The photo bucket is
		/// not kept, and the result carries OK.
		/// </summary>
		public async Task<SubmittedPhotoResult> SavePhotoBucketAsync(PhotoBucket photoBucket)
		{
			return new SubmittedPhotoResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// The by-id machine queries return objects with only StatusCode OK, and they complete
		/// without waiting.
		/// </summary>
		public async Task<MachinesResult> GetMachineByIdAsync(int Id)
		{
			return new MachinesResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<FullMachinesResult> GetFullMachineByIdAsync(int Id)
		{
			return new FullMachinesResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Completes at once with only StatusCode OK set, for any date range.
		/// </summary>
		public async Task<WorkhourSummaryResult> GetWorkhourSummaryAsync(DateTime firstDay, DateTime lastDay)
		{
			return new WorkhourSummaryResult()
			{
				StatusCode = HttpStatusCode.OK
			};
		}



		/// <summary>
		/// Not async, so NotImplementedException is thrown during the call rather than placed in
		/// the returned Task.
		/// </summary>
		public Task<StaffListResult> GetStuffListAsync(int projectId, int subProjectId = -1)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns OK at once, and the favorite flag is not stored, so reloaded machines do not
		/// reflect it.
		/// </summary>
		public async Task<BaseResult> SetMachineAsFavoriteAsync(int id, bool isFavorite)
		{
			return new BaseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Declared async, so NotImplementedException is captured in the returned task and appears
		/// when the task is awaited, not during the call. The municipality, county and street name
		/// lookups below work the same way.
		/// </summary>
		public async Task<RoadsResult> GetRoadLinkAsync(double lat, double lon)
		{
			throw new NotImplementedException();
		}

		public async Task<MunicipalityResult> GetMunicipalities()
		{
			throw new NotImplementedException();
		}

		public async Task<CountiesResult> GetCounties()
		{
			throw new NotImplementedException();
		}

		public async Task<GoogleGeoCodeResult> GetStreetNameResult(double lat, double lon)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns an empty RoadsResult at once, without setting StatusCode, whatever point is
		/// passed, including null.
		/// </summary>
		public async Task<RoadsResult> GetRoadsListResult(LocationPoint point)
		{
			return new RoadsResult();
		}

		/// <summary>
		/// The only method here that sets a non-OK status explicitly. It returns NotFound for every
		/// culture, so callers take their not-found path.
		/// </summary>
		public async Task<PrivacyURLResult> GetPrivacyPolicyURLAsync(string culture)
		{
			return new PrivacyURLResult() { StatusCode = HttpStatusCode.NotFound };
		}

		/// <summary>
		/// The project and subproject favorite setters return a plain BaseResult with no status
		/// set, unlike SetMachineAsFavoriteAsync, which returns OK.
		/// </summary>
		public async Task<BaseResult> SetProjectAsFavoriteAsync(int id, bool isFavorite)
		{
			return new BaseResult();
		}

		public async Task<BaseResult> SetSubProjectAsFavoriteAsync(int id, bool isFavorite)
		{
			return new BaseResult();
		}

		public async Task<BaseNamedResult> GetWorkDoneItemsAsync()
		{
			return new BaseNamedResult();
		}

		public async Task<MachineRemarksResult> GetMachineRemarksAsync(int offset, int amount, MachineRemarksFilter remarksFilter)
		{
			return new MachineRemarksResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Returns an empty RUHReportResult at once for the default id 0 and for any other id.
		/// </summary>
		public async Task<RUHReportResult> GetRUHReportAsync(int id = 0)
		{
			// not implemented in dataManager
			return new RUHReportResult();
		}

		public async Task<RUHCollectionResult> GetRUHCollectionAsync()
		{
			// not implemented
			return new RUHCollectionResult();
		}

		/// <summary>
		/// The QD collection uses the same RUHCollectionResult type as the RUH collection, so both
		/// produce the same empty shape.
		/// </summary>
		public async Task<RUHCollectionResult> GetQDCollectionAsync()
		{
			return new RUHCollectionResult();
		}

		/// <summary>
		/// Returns OK without keeping the report, so GetRUHReportAsync still returns an empty
		/// result afterwards.
		/// </summary>
		public async Task<RUHSaveResult> SaveRUHReportAsync(RUHReport report)
		{
			// not implemented in dataManager
			return new RUHSaveResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Both report list variants return OK with no reports. The second variant has no
		/// reportType parameter, and neither variant reads onlyClosed.
		/// </summary>
		public async Task<RUHReportsResult> GetRUHReportsAsync(int offset, int amount, int projectId, int subProjectId, int reportType, bool onlyClosed)
		{
			return new RUHReportsResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<RUHReportsResult> GetRUHReportsBackCompatibleAsync(int offset, int amount, int projectId, int subProjectId, bool onlyClosed)
		{
			return new RUHReportsResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<RUHMessagesResult> GetRUHReportMessagesAsync(int reportId)
		{
			return new RUHMessagesResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// The message is not appended, and the RUH message list above stays empty.
		/// </summary>
		public async Task<BaseResult> AppendRUHReportMessageAsync(int id, string message)
		{
			return new BaseResult();
		}

		/// <summary>
		/// The QD report methods reuse the RUH report and save types. Their statuses match the RUH
		/// ones: unset for the get, save and append, and OK for the message list.
		/// </summary>
		public async Task<RUHReportResult> GetQDReportAsync(int id = 0)
		{
			return new RUHReportResult();
		}

		public async Task<RUHSaveResult> SaveQDReportAsync(RUHReport currentItem)
		{
			return new RUHSaveResult();
		}

		public async Task<RUHMessagesResult> GetQDReportMessagesAsync(int reportId)
		{
			return new RUHMessagesResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<BaseResult> AppendQDReportMessageAsync(int id, string message)
		{
			return new BaseResult();
		}

		/// <summary>
		/// The external hours methods return empty results at once, so the approver list, overview,
		/// SMS code and attestation all come back with StatusCode not set.
		/// </summary>
		public async Task<ApproversResult> GetExternalApproversAsync(int projectId)
		{
			return new ApproversResult();
		}
		public async Task<OverviewResult> GetExternalHoursOverviewAsync(ExternalHourFilter filter)
		{
			return new OverviewResult();
		}
		public async Task<VerificationCodeResult> RequestSMSCodeForNumberAsync(string mobileNumebrWithCode)
		{
			return new VerificationCodeResult();
		}
		public async Task<SaveApproverResult> SaveExternalApproverAsync(ExternalApprover currentApprover)
		{
			return new SaveApproverResult();
		}
		public async Task<ExternalApprovalResult> SaveAttestationAsync(ExternalHoursAttestation attestation, string deviceName = null)
		{
			return new ExternalApprovalResult();
		}

		/// <summary>
		/// Returns OK, but no approver is removed, since none is ever stored.
		/// </summary>
		public async Task<BaseResult> RemoveApproverAsync(int approverId, int projectId)
		{
			return new BaseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Returns OK at once without keeping the document for any competenceGuid.
		/// </summary>
		public async Task<CompetenceDocumentResult> AddCompetenceDocument(string competenceGuid, CompetenceDocument competenceDocument)
		{
			return new CompetenceDocumentResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// None of the filter arguments is read. Every combination, including the -1 and empty
		/// string defaults, returns an empty SJAOverviewResult.
		/// </summary>
		public async Task<SJAOverviewResult> GetSJAOverviewAsync(int offset, int amount, int projectId = -1, int subprojectId = -1, DateTime? from = null, DateTime? to = null, int status = -1, string submitterId = "", string searchTerm = "", string participantId = "")
		{
			return new SJAOverviewResult();
		}

		/// <summary>
		/// The safe job analysis save, lookup, reason and hazard lists all return empty results
		/// without a status, so an item saved here is not found by GetSafeJobAnalysisAsync.
		/// </summary>
		public async Task<SJASaveResult> SaveSJAAsync(SJAnalysis item)
		{
			return new SJASaveResult();
		}

		public async Task<SJAResult> GetSafeJobAnalysisAsync(int id)
		{
			return new SJAResult();
		}

		public async Task<SJAReasonsResult> GetSJAReasonsAsync()
		{
			return new SJAReasonsResult();
		}

		public async Task<SJAHazardsResult> GetSJAPotentialHazardsAsync()
		{
			return new SJAHazardsResult();
		}

		/// <summary>
		/// The completion state is not toggled for either SJAPhase, and signatures are not
		/// requested by the next method.
		/// </summary>
		public async Task<BaseResult> ToggleSJACompletionStateAsync(int id, SJAPhase phaze)
		{
			return new BaseResult();
		}

		public async Task<BaseResult> RequestSignaturesAsync(int id)
		{
			return new BaseResult();
		}

		/// <summary>
		/// Returns OK at once, whatever diffList contains, including null.
		/// </summary>
		public async Task<BaseResult> AppendParticipantsAsync(int id, IList<SJAParticipant> diffList)
		{
			return new BaseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Not async, so Task.FromResult hands back a task that is already complete and holds a
		/// result with OK. The save method below does the same for either state.
		/// </summary>
		public Task<ReminderStateResult> GetReminderStateAsync()
		{
			return Task.FromResult(new ReminderStateResult() { StatusCode = HttpStatusCode.OK });
		}

		public Task<ReminderStateResult> SaveReminderStateAsync(bool state)
		{
			return Task.FromResult(new ReminderStateResult() { StatusCode = HttpStatusCode.OK });
		}

		/// <summary>
		/// Declared async, so this and the next three methods return a faulted task. The
		/// NotImplementedException surfaces only when that task is awaited.
		/// </summary>
		public async Task<CompetenceOverviewResult> GetCompetenciesAsync(int offset, int amount)
		{
			throw new NotImplementedException();
		}

		public async Task<CompetenceCategoriesResult> GetCompetenceCategoriesAsync()
		{
			throw new NotImplementedException();
		}

		public async Task<CompetenceSaveResult> SaveCompetenceAsync(Competence item)
		{
			throw new NotImplementedException();
		}

		public async Task<DevUrlsResult> GetDevUrlsAsync()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// includeNodeContent makes no difference, and the HandBookResult is returned at once
		/// without a status.
		/// </summary>
		public async Task<HandBookResult> GetHSEDocumentAsync(bool includeNodeContent = false)
		{
			return new HandBookResult();
		}

		/// <summary>
		/// Contact and group results are written with the Models.Results.Contacts prefix and carry
		/// OK with nothing else set.
		/// </summary>
		public async Task<Models.Results.Contacts.ContactsResult> GetContactsAsync()
		{
			return new Models.Results.Contacts.ContactsResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<Models.Results.Contacts.GroupsResult> GetGroupsAsync()
		{
			return new Models.Results.Contacts.GroupsResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// The IAS overview and save return OK at once, and the save keeps nothing for the overview
		/// to show.
		/// </summary>
		public async Task<IASOverviewResult> GetIASOverviewAsync(int offset, int amount)
		{
			return new IASOverviewResult() { StatusCode = HttpStatusCode.OK };
		}

		public async Task<IASSaveResult> SaveIASAsync(ObservationSuggestion currentItem)
		{
			return new IASSaveResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Not async, so NotImplementedException is thrown during the call itself.
		/// </summary>
		public Task<HasBarcodeResult> GetCompanyHasBarcode()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Waits one second and completes with null, unlike the neighbouring methods, which return
		/// objects at once.
		/// </summary>
		public async Task<CustomerNumberResult> GetNextCustomerNumber()
		{
			await Task.Delay(1000);
			// not implemented in dataManager
			return null;
		}

		/// <summary>
		/// Returns an ImageResult with OK through the BaseResult type. The url list and item are
		/// not read.
		/// </summary>
		public async Task<BaseResult> AddIASDocuments(int reportId, IList<string> urlList, ObservationSuggestion item)
		{
			return new ImageResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Not async, so the exception is raised synchronously, before a task exists.
		/// </summary>
		public Task<GetProjectResult> GetGQLProject(int i)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns a NodeResult with only OK set, for any rootId and path.
		/// </summary>
		public async Task<NodeResult> GetDCMetaTreeAsync(string rootId, string path)
		{
			return new NodeResult()
			{
				StatusCode = HttpStatusCode.OK
			};
		}

		/// <summary>
		/// Returns a plain Task with no result type, and as it is not async it throws
		/// synchronously.
		/// </summary>
		public Task LoginWithSmartApiToken()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The folder and file methods from here to the end are not async, so each throws
		/// NotImplementedException while being called. A try block must therefore wrap the call
		/// itself and not just the await.
		/// </summary>
		public Task<NodeResult> CreateFolder(string parentId, string name)
		{
			throw new NotImplementedException();
		}

		public Task<NodeResult> UpdateFolderName(string folderId, string name)
		{
			throw new NotImplementedException();
		}

		public Task<NodeResult> UpdateFileName(string fileId, string fileName)
		{
			throw new NotImplementedException();
		}

		public Task<NodeResult> DeleteFile(string nodeId)
		{
			throw new NotImplementedException();
		}

		public Task<NodeResult> DeleteFolder(string folderId)
		{
			throw new NotImplementedException();
		}

		public Task<NodeDeleteStatusResult> DeleteStatus(string nodeId)
		{
			throw new NotImplementedException();
		}

		public Task<CreateFileResult> CreateFile(string folderId, string name)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Throws during the call, as do the document center and permission methods that follow.
		/// </summary>
		public Task<BaseResult> CompleteUpload(string requestId, string fileId)
		{
			throw new NotImplementedException();
		}

		public Task<CreateDocumentCenterResult> CreateDocumentCenter(string projectId)
		{
			throw new NotImplementedException();
		}

		public Task<NodeResult> GetNodePermissions(string nodeId)
		{
			throw new NotImplementedException();
		}
	}
}
