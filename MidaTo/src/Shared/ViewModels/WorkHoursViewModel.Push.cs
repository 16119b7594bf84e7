/*
 * Keeps the work-hours view model's week list in step with push notifications. A remote push
 * downloads each registration it names, then either rebuilds the affected weeks from those items
 * plus the unchanged entries already shown (create or update), or removes matching entries in
 * place (delete). The week swap, the chart reload and the follow-up for the item being edited all
 * run in a callback posted to the captured SynchronizationContext. A local push skips downloading
 * and only rebuilds the filtered collection before raising a pulse event. CalculateWeekRange
 * reuses the same download and range logic to report the affected span as a Week.
 */
using System;
using MidaTo.Shared.Helpers;
using System.Collections.Generic;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Projects;
using System.Threading;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkDescriptions;
using WorkDescription = MidaTo.Shared.Models.WorkDescriptions.WorkDescription;
using NotificationType = MidaTo.Shared.Models.PushNotifications.NotificationType;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Runs once per type, so syncRoot and the period list are shared by every instance, and
        /// the period names are the StringService values read at that moment.
        /// </summary>
        static WorkHoursViewModel()
        {
            syncRoot = new object();
            periods = new ObservableCollection<Period>
            {
                new Period { Type = PeriodType.ThisMonth, Name = StringService.ThisMonth },
                new Period { Type = PeriodType.LastMonth, Name = StringService.LastMonth },
                new Period { Type = PeriodType.ThisYear, Name = StringService.ThisYear },
                new Period { Type = PeriodType.LastYear, Name = StringService.LastYear },
                new Period { Type = PeriodType.CustomPeriod, Name = StringService.CustomPeriod },
            };
        }

        /// <summary>
        /// Work happens in two phases: the downloads and the change calculation run here, and the
        /// results are applied to weeks and the edited item inside the callback posted at the end.
        /// </summary>
        protected async override void HandleRemotePush(PushNotification message)
        {
            // With no weeks loaded there is nothing to merge into, so the push is ignored before
            // any download starts.
            if (weeks.Count == 0)
                return;
            var ids = message.Ids;
            if (ids == null || ids.Count == 0)
                return;

            PushNotificationAction action = message.Action;
            // These flags are read in the posted callback. chartUpdate means a pushed change falls
            // on the edited item's date, currentUpdate means the edited item itself was pushed,
            // and currentDeleted means its id is among the deleted ids.
            bool chartUpdate = false;
            bool currentUpdate = false;
            bool currentDeleted = false;
            WorkhourItem updatedCurrentItem = null;
            DateTime date = DateTime.MinValue;
            // int.MinValue never matches, and the id > 0 check below also keeps an unsaved item
            // with id 0 from counting as updated.
            int id = int.MinValue;
            bool edit = false;
            object locker = new object();
            List<Day> days = null;
            List<Week> newWeeks = null;
            // Position in weeks where the first rebuilt week is written back.
            int startIndex = 0;
            // Collects the week positions that changed; it is handed to WeeksUpdated listeners.
            List<int> indices = new List<int>();

            // items can hold fewer entries than ids, since registrations that cannot be downloaded
            // are left out.
            var items = await DownloadUpdatedItems(message);

            DateTime firstDay, lastDay;
            DateTimeHelper.GetFirstAndLastDayOfWeek(DateTime.Today, out firstDay, out lastDay);

            // lastDay is the end of the week containing today, so any pushed item dated later
            // makes the future section reload.
            if (items.Any(x => x.Date > lastDay))
            {
                HideFutureWorkHours();
                await GetFutureWorkHoursAsync();
            }

            // The edited item's date and id are copied once here, so every later comparison uses
            // the same pair.
            lock (locker)
            {
                if (currentItem != null)
                {
                    edit = true;
                    date = currentItem.Date;
                    id = currentItem.Id;
                }
            }
            if (edit)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Date == date)
                    {
                        chartUpdate = true;
                    }
                    if (items[i].Id == id && id > 0)
                    {
                        currentUpdate = true;
                    }
                }
                // Deletes are matched against ids rather than items, because a deleted
                // registration may be missing from the downloaded items.
                if (action == PushNotificationAction.Deleted)
                {
                    for (int i = 0; i < ids.Count; i++)
                    {
                        if (ids[i] == currentItem.Id)
                        {
                            currentDeleted = true;
                            break;
                        }
                    }
                }
            }
            if (action == PushNotificationAction.Created ||
               action == PushNotificationAction.Updated)
            {
				// Returning here means nothing is posted, so no listeners are notified for this
				// push.
				if (items == null || items.Count == 0)
				{
                    return;
				}
                if(ids.Count > 0)
                {
					// Both bounds start at the first item's date; GetUpdatedRange widens them to
					// whole weeks and clamps them to the loaded weeks.
					DateTime min = items[0].Date;
					DateTime max = items[0].Date;

					GetUpdatedRange(items, ids, ref min, ref max);
					int i = 0;
					if (action == PushNotificationAction.Deleted)
					{
						items.Clear();
					}
					// If no week starts exactly at min, i stays 0, so rebuilding starts at the
					// first entry of weeks.
					for (int j = 0; j < weeks.Count; j++)
					{
						if (weeks[j].FirstDay == min)
						{
							i = j;
							break;
						}
					}
					startIndex = i;
					// Every stored entry (Id > 0) in the covered weeks is added unless its id was
					// pushed, so each rebuilt week holds the fresh downloads plus its unchanged
					// entries, with no duplicate copies. Entries with Id 0 are not carried over.
					while (i < weeks.Count &&
						   weeks[i].FirstDay >= min &&
						   weeks[i].LastDay <= max)
					{
						var week = weeks[i];
						for (int j = 0; j < week.Count; j++)
						{
							var day = week[j] as Day;
							for (int k = 0; k < day.Count; k++)
							{
								var item = day[k] as WorkhourItem;
								if (item != null && item.Id > 0)
								{
									if (!ids.Contains(item.Id))
										items.Add(item);
								}
							}
						}
						i++;
					}
					// Sorting by date, then by start time, gives the day grouping its entries in
					// chronological order.
					items.Sort((x, y) =>
					{
						var ret = x.Date.CompareTo(y.Date);
						return ret != 0 ? ret : x.TimeFrom.CompareTo(y.TimeFrom);
					});
					
					DaysHelper.GroupItemsToDaysCollection(ref items, out days);
					// Example: min Monday the 3rd and max Sunday the 9th give a 6-day difference,
					// so 7 days are expected. If only the 4 dates that have entries were grouped,
					// empty Day objects are added for the other dates so each week is complete.
					var dif = max.Subtract(min);
					if (days.Count != dif.TotalDays + 1)
					{
						for (DateTime date2 = min; date2 <= max; date2 = date2.AddDays(1))
						{
							Day day = new Day { Date = date2 };
							if (!days.Contains(day))
								days.Add(day);
						}
					}
					DaysHelper.GroupDaysToWeeksCollection(ref days, out newWeeks);
				}
            }
            else if (action == PushNotificationAction.Deleted)
            {
                // For each id, the scan stops at its first match. chartUpdateDone ends the day
                // loop and deletionFinished ends the week loop. The day is reset and processed
                // again, its week is processed, and the week's position is recorded.
                for (int i = 0; i < ids.Count; i++)
                {
                    bool deletionFinished = false;
                    bool chartUpdateDone = false;

                    for (int j = 0; j < weeks.Count; j++)
                    {
                        if (deletionFinished)
                            break;

                        Week week = weeks[j];
                        for (int k = 0; k < week.Count; k++)
                        {
                            if (chartUpdateDone)
                                break;

                            Day day = week[k] as Day;
                            if (day != null)
                            {
                                if (edit)
                                {
                                    // chartUpdate is set only for days reached before the matching
                                    // entry ends the scan.
                                    if (day.Date.Equals(date))
                                    {
                                        chartUpdate = true;
                                    }
                                }
                                for (int l = 0; l < day.Count; l++)
                                {
                                    WorkhourItem workhourItem = day[l] as WorkhourItem;
                                    if (workhourItem != null && workhourItem.Id == ids[i])
                                    {
                                        day.RemoveAt(l);
                                        day.SoftReset();
                                        day.Process();
										week.Process();
										chartUpdateDone = true;
                                        deletionFinished = true;
                                        // Several deleted ids in one week add the same position
                                        // more than once.
                                        indices.Add(j);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Changes to weeks, the events and the edited-item updates run on the captured
            // context. The code after each await continues there as well.
            SynchronizationContext.Post(async _ =>
            {
                lock (locker)
                {
                    if (action == PushNotificationAction.Created ||
                       action == PushNotificationAction.Updated)
                    {
                        if (newWeeks != null && newWeeks.Count > 0)
                        {
                            // newWeeks is ordered by the last day's date, newest first, to match
                            // weeks, where index 0 is the latest week. Example: startIndex 4 with
                            // two new weeks replaces weeks[4] and weeks[5] and records 4 and 5.
                            newWeeks.Sort((x, y) => (y.Last() as Day).Date.CompareTo((x.Last() as Day).Date));
                            for (int i = 0; i < newWeeks.Count; i++)
                            {
                                var index = i + startIndex;
                                weeks[index] = newWeeks[i];
                                indices.Add(index);
                            }
                        }
                    }
                    // This also runs for deletes, with the positions recorded in the delete
                    // branch.
                    OnWeeksUpdate(ref indices);
                }

                bool intersectionsCheckFailed = false;
                if (chartUpdate)
                {
                    await GetChartForDay(date, false, true);
                    if (edit)
                    {
                        if (currentItem != null)
                        {
                            if (currentItem.Id == 0 && !currentItem.IsSeries &&
                                action != PushNotificationAction.Deleted)     // New registration is created and it has no remote counterpart yet
                            {
                                // The day is taken from weeks after the swap above, so the overlap
                                // check sees the entries just applied.
                                Day currentDay = null;
                                for (int i = 0; i < weeks.Count; i++)
                                {
                                    if (currentDay != null)
                                        break;
                                    for (int j = 0; j < weeks[i].Count; j++)
                                    {
                                        var day = weeks[i][j] as Day;
                                        if (day != null && day.Date == date)
                                        {
                                            currentDay = day;
                                            break;
                                        }
                                    }
                                }
                                if (currentDay != null)
                                {
                                    intersectionsCheckFailed = CheckTimeIntersections(ref currentDay);
                                }
                            }
                        }
                    }
                }
                // The refreshed edited item is stored as pendingItem. It is applied at once only
                // when no set or cancel is in progress; otherwise it stays pending.
                if (currentUpdate)
                {
                    updatedCurrentItem = await dManager.GetSingleWorkhourRegistrationAsync(id);
                    if (updatedCurrentItem != null)
                    {
                        pendingItem = updatedCurrentItem;

                        if (!settingCurrentItem && !cancellingCurrentItem)
                            await SetPendingItemAsync();
                    }
                }
                else if (edit && currentItem != null &&
                         currentItem.Id == 0 && !currentDeleted &&
                         action != PushNotificationAction.Deleted) // New registration is created and it has no remote counterpart yet
                {
                    // An unsaved registration that now overlaps is moved to defaults. SetTime
                    // starts from 08:00–16:00 and 8 hours, and may adjust these by reference. Its
                    // break is used only when SetTime returns true, otherwise the break is zero.
                    // Listeners are then notified, the chart is reloaded and an alert is raised.
                    if (intersectionsCheckFailed)
                    {
                        var dt = currentItem.Date;
                        var defaultTimeTo = new TimeSpan(16, 0, 0);
                        var defaultTimeFrom = new TimeSpan(8, 0, 0);
                        TimeSpan newTimeTo = TimeSpan.Zero, breakLength = TimeSpan.Zero;
                        double totalHours = 8;
                        var dayOfTheWeek = dt.DayOfWeek;
                        var ret = SetTime(dt, ref defaultTimeFrom, ref defaultTimeTo, ref newTimeTo, ref breakLength, ref totalHours, ref dayOfTheWeek);

                        currentItem.TimeFrom = defaultTimeFrom;
                        currentItem.TimeTo = defaultTimeTo;
                        currentItem.BreakLength = ret ? breakLength : TimeSpan.Zero;

                        OnCurrentUpdated();
                        await GetChartForDay(currentItem.Date, false, true);
                        string alertMessage = StringService.RegistrarionTimeHasBeeenChanged;
                        string messageTitle = StringService.AlertInformation;
                        RaiseEvent(ref alertMessage, ref messageTitle);
                    }
                }
                if (currentDeleted)
                {
                    // Resetting the id to 0 makes the edited item count as a registration with no
                    // remote counterpart, the same case the checks above look for.
                    currentItem.Id = 0;
                }
            }, null);
        }
        /// <summary>
        /// Downloads each registration the push names by id. A registration that cannot be
        /// downloaded, e.g. one that was deleted, is left out.
        /// </summary>
        private async Task<PushDownloadResult> DownloadUpdatedWorkHoursAsync(PushNotification notification)
        {
            // A null id list gives an empty result with an OK status. Otherwise each id is fetched
            // in turn, with one request per id.
            PushDownloadResult result = new PushDownloadResult() { Items = new List<WorkhourItem>(), StatusCode = System.Net.HttpStatusCode.OK };
            if (notification?.Ids == null)
            {
                return result;
            }

            for (int i = 0; i < notification.Ids.Count; i++)
            {
                WorkhourItem item = await dManager.GetSingleWorkhourRegistrationAsync(notification.Ids[i]);
                if (item != null)
                {
                    result.Items.Add(item);
                }
            }
            return result;
        }

        private async Task<List<WorkhourItem>> DownloadUpdatedItems(PushNotification notification)
        {
			PushDownloadResult result = await DownloadUpdatedWorkHoursAsync(notification);
            // Unwraps the item list so callers work with the registrations directly.
            return result?.Items;
        }
        private void GetUpdatedRange(List<WorkhourItem> items, List<int> ids, ref DateTime min, ref DateTime max, bool keepMinMaxInBounds = true)
        {
            // Does nothing when ids is empty, leaving the caller's starting bounds unchanged.
            // Example: if GetWeekStart returns Mondays, items on Wednesday the 5th and Tuesday the
            // 11th give min Monday the 3rd and max Sunday the 16th.
            if(ids.Count > 0)
            {
				for (int j = 0; j < items.Count; j++)
				{
					if (items[j].Date < min)
						min = items[j].Date;
					else if (items[j].Date > max)
						max = items[j].Date;
				}
				min = DateTimeHelper.GetWeekStart(min);
				max = DateTimeHelper.GetWeekStart(max).AddDays(6);
				if(keepMinMaxInBounds)
                {
					// Clamping reads the oldest week (the last entry) and the newest week (the
					// first entry), so weeks must be non-empty when keepMinMaxInBounds is true.
					if (min < weeks[weeks.Count - 1].FirstDay)
						min = weeks[weeks.Count - 1].FirstDay;
					if (max > weeks[0].LastDay)
						max = weeks[0].LastDay;
                }
			}
        }
        /// <summary>
        /// Returns null when nothing was downloaded. The Week carries only FirstDay and LastDay,
        /// with no days. Passing false reports the span without clamping it to the loaded weeks.
        /// </summary>
        public async Task<Week> CalculateWeekRange(PushNotification notification, bool keepMinMaxInBounds = true)
        {
			List<WorkhourItem> items = await DownloadUpdatedItems(notification);
			Week week = null;
			if(items?.Count > 0)
            {
				if (notification?.Ids.Count > 0)
				{
					var min = items[0].Date;
					var max = items[0].Date;

					GetUpdatedRange(items, notification.Ids, ref min, ref max, keepMinMaxInBounds);

					week = new Week
					{
                    	FirstDay = min,
						LastDay = max
					};
				}
            }
			return week;
        }
		/// <summary>
		/// Returns true when the edited item's times overlap another non-empty entry that day.
		/// Intervals that only touch, such as 08–12 and 12–16, do not count. Pairs with one
		/// matching end, such as 08–12 against 08–10, are reported.
		/// </summary>
		private bool CheckTimeIntersections(ref Day day)
        {
            WorkhourItem item = null;
            if (day.Count > 0)
            {
                // The edited item's interval is compared with each other entry: lying inside it,
                // containing it, overlapping its start, overlapping its end, or sharing a start or
                // an end. Example: 09–11 against 08–12 matches the first case. Entries with the
                // edited item's id are skipped; when that id is 0, this includes other entries
                // whose id is 0.
                TimeSpan time1 = currentItem.TimeFrom;
                TimeSpan time2 = currentItem.TimeTo;
                for (int i = 0; i < day.Count; i++)
                {
                    item = day[i] as WorkhourItem;
                    if (!item.IsEmpty && item.Id != currentItem.Id)
                    {
                        TimeSpan stime1 = item.TimeFrom;
                        TimeSpan stime2 = item.TimeTo;
                        if (time1 > stime1 && time2 < stime2)
                            return true;
                        else if (time1 < stime1 && time2 > stime2)
                            return true;
                        else if (time1 < stime1 && time2 < stime2 && time2 > stime1)
                            return true;
                        else if (time1 > stime1 && time2 > stime2 && time1 < stime2)
                            return true;
                        else if (time1 == stime1 || time2 == stime2)
                            return true;
                    }
                }
            }
            return false;
        }
        protected override void HandleLocalPush(PushNotification message)
        {
            // The type is read before posting so the callback raises the pulse with this message's
            // type.
            var type = message.Type;
            SynchronizationContext.Post((_) =>
            {
                RebuildInternal();
                RaisePulseUpdate(ref type);
            }, null);
        }
        private void RebuildInternal()
        {
            // The search term is read first and set again after the context is reassigned through
            // its property setter, so the filter from before the rebuild is applied again.
            var filter = ContextAwareSearchTerm;
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = filter;
        }
		private void OnWeeksUpdate(ref List<int> indices)
		{
			// The event is copied to a local before the null check, so a handler removed between
			// the check and the call cannot cause a null invocation. The list is passed by
			// reference, so handlers can change it.
			var updLoad = WeeksUpdated;
			if (updLoad != null)
			{
				updLoad(ref indices);
			}
        }
        private void OnCurrentUpdated()
        {
            var updLoad = CurrentItemUpdated;
            if (updLoad != null)
				updLoad();
        }
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            // Rebuilds with the current filter and returns the resulting collection.
            RebuildInternal();
            return ContextAwareCollection;
        }
    }
}
