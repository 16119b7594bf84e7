/*
 * Turns flat work-hour items into Day objects and then into Week objects, and pads a week list to
 * cover a date range. Each grouping step builds its objects through a dictionary, calls Process on
 * each result, and ends with a garbage-collection request. The Day list from the first method is
 * the input type of the second, and the Week list from the second is the input type of the third.
 * FillInMissingWeeks edits its list in place, inserting processed, empty Weeks where expected week
 * numbers are absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Helpers
{
    public static class DaysHelper
    {
        /// <summary>
        /// Days are keyed on the full DateTime value. Two items on the same calendar day but with
        /// different times of day therefore land in separate Day objects.
        /// </summary>
        public static void GroupItemsToDaysCollection(ref List<WorkhourItem> items, out List<Day> days)
        {
            days = new List<Day>();
            var map = new Dictionary<DateTime, Day>();

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                Day day = null;
                map.TryGetValue(item.Date, out day);

                if (day == null)
                {
                    day = new Day();
                    day.Date = item.Date;
                    map.Add(item.Date, day);
                }

                day.Add(item);
            }

            // The resulting list is not sorted by date; its order is whatever map.Values
            // enumerates.
            days.AddRange(map.Values.ToList());
            
            //Try to help the GC with cleaning up so this method won't skyrocket the app's used memory
            for (int i = 0; i < days.Count; i++)
            {
                var item = days[i];
                item.Process();
            }

            // Requests a collection of generations 0 and 1. Optimized lets the runtime skip it
            // when it judges the moment unsuitable.
            GC.Collect(1, GCCollectionMode.Optimized);
        }

        public static void GroupDaysToWeeksCollection(ref List<Day> days, out List<Week> weeks)
        {
            weeks = new List<Week>();
            var map = new Dictionary<int, Week>();

            for (int i = 0; i < days.Count; i++)
            {
                var item = days[i];
                int weekNo = item.Date.GetIso8601WeekAndYear().Item1;
                Week week = null;
                // The key is year*1000+week, with the week from Item1 and the ISO year from Item2.
                // The same week number in different years therefore never shares a Week: week 52
                // of year Y and of year Y+1 differ by 1000.
                var key = item.Date.GetIso8601WeekAndYear().Item2 * 1000 + weekNo;
                map.TryGetValue(key, out week);
                
                if (week == null)
                {
                    week = new Week();

                    week.FirstDay = item.Date.GetStartOfWeek(DayOfWeek.Monday);
                    week.LastDay = item.Date.GetEndOfWeek(DayOfWeek.Monday);

                    // Flags a week whose first and last days fall in different calendar years
                    // before Process runs.
                    if(week.FirstDay.Year != week.LastDay.Year)
                    {
                        week.PreserveDaysCountOnProcess = true;
                    }

                    week.WeekNumber = weekNo;
                    map.Add(key, week);
                }

                week.Add(item);
            }

            //Try to help the GC with cleaning up so this method won't skyrocket the app's used memory
            weeks.AddRange(map.Values.ToList());
            // x[0] always exists here because a Week is created only when a day is about to be
            // added to it.
            weeks.Sort((x, y) => x[0].Date.CompareTo(y[0].Date));
            foreach (Week item in weeks)
            {
                item.Process();
            }

            GC.Collect(1, GCCollectionMode.Optimized);
        }

        /// <summary>
        /// Pads weeks so its count equals the number of whole seven-day spans from start to end.
        /// Matching walks the list in order against consecutive numbers starting at start's week
        /// number, so existing weeks must already be in that order.
        /// </summary>
        public static void FillInMissingWeeks(ref DateTime start, ref DateTime end, ref List<Week> weeks)
        {
            var range = end.Subtract(start);
            // The +1 counts end itself. Start and end 13 days apart give (13+1)/7 = 2; 15 days
            // apart give 16/7, truncated to 2. Fractions of a day from the times of day also
            // count.
            var fullWeeks = (int)((range.TotalDays + 1) / 7);

            if (fullWeeks != weeks.Count)
            {
                int weekOffset = 0;
                var curWeekNum = start.GetWeekNumber();

                Week prevWeek = null;                

                // The bound is re-read on every pass, so inserts extend the walk. Letting i reach
                // weeks.Count allows a missing week to be appended at the end.
                for (var i = 0; i <= weeks.Count; i++)
                {
                    if (weeks.Count == fullWeeks)
                    {
                        break;
                    }

                    Week week = null;

                    if (i < weeks.Count)
                    {
                        week = weeks[i];
                    }

                    // A match advances the expected number and becomes the template for dating
                    // later gaps.
                    if (week != null && week.WeekNumber == curWeekNum + weekOffset)
                    {
                        weekOffset++;
                        prevWeek = week;
                    }
                    else
                    {
                        //Create a new week and backfill with the prev week data
                        var newWeekNumber = curWeekNum + weekOffset;

                        if (prevWeek == null)
                        {
                            // With no week matched yet, a placeholder built from start supplies
                            // the dates to copy.
                            var started = start.AddDays((7 * weekOffset));
                            var firstDaysOfWeek = start.AddDays(6);
                            prevWeek = new Week
                            {
                                FirstDay = started,
                                LastDay = firstDaysOfWeek
                            };
                        }

                        // The placeholder prevWeek takes its week number from its FirstDay, the
                        // expected one, so skip is 0 for it and the dates stay where they are.
                        var skip = newWeekNumber - prevWeek.WeekNumber;


                        // Both days shift by whole weeks from the template. A prevWeek numbered 10
                        // and an expected 12 give skip 2, so FirstDay and LastDay move 14 days
                        // later.
                        var newWeek = new Week
                        {
                            FirstDay = prevWeek.FirstDay.AddDays(7 * skip),
                            LastDay = prevWeek.LastDay.AddDays(7 * skip)
                        };

                        //process to be sure that the week is fully functional
                        newWeek.Process();                        

                        if (i < weeks.Count)
                        {
                            // Inserting at i places the new week before the existing week that did
                            // not match.
                            weeks.Insert(i, newWeek);
                        } else
                        {
                            weeks.Add(newWeek);
                        }

                        prevWeek = newWeek;
                        // Steps back so that the inserted week, numbered from its FirstDay, is matched
                        // and counted, and the existing week is then checked against the next
                        // expected number.
                        i--;
                    }
                }

            }


        }

        public static void DebugWeeks(ref List<Week> weeks, string preMessage = "")
        {
            for (int i = 0; i < weeks.Count; i++)
            {
                var week = weeks[i];

                for (int j = 0; j < week.Count; j++)
                {
                    var day = week[j] as Day;
                    if (day.Count > 0)
                    {
                        for (int k = 0; k < day.Count; k++)
                        {
                            var wi = day[k];
                        }
                    }
                }
            }
        }
    }
}
