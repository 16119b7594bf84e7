/*
 * Formats TimeSpan and DateTime values for display, mostly through custom format strings applied
 * with the culture in Settings.Instance. That culture is read on every call, so a change to it
 * takes effect at once. The hh:mm pattern shows only the hours component and no sign, so several
 * methods branch to print total hours or a placeholder instead. The letter-style formats append
 * the localized hour abbreviation from ViewModelBase.StringService.
 */
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Shared.Helpers
{
    public static class TimeHelper
    {
        public static string[] DayNames
        {
            // The DayNames of a DateTimeFormatInfo start with Sunday at index 0.
            get { return Culture.DateTimeFormat.DayNames; }
        }
        public static string DisplayFormat(TimeSpan time)
        {
            string result = string.Empty;

            // The custom hh:mm format would drop the minus sign, so negative durations get a
            // placeholder instead.
            if (time < TimeSpan.Zero)
            {
                result = " -- : -- ";
            }
            else
            {
                // hh shows hours within the day, so 25 h prints "01:00".
                result = String.Format(Culture, "{0:hh\':\'mm}", time);
            }

            return result;
        }

        public static string DisplayFormatNews(DateTime time)
        {
            return String.Format(Culture, "{0:dd\'.\'MM\'.\'yyyy}", time);
        }

        public static string DisplayDateFormatWithTime(DateTime time)
        {
            return String.Format(Culture, "{0:dd\'.\'MM\'.\'yyyy HH\':\'mm}", time);
        }

        public static string DisplayDateFormatWithTimeWithSeconds(DateTime time)
        {
            return String.Format(Culture, "{0:dd\'.\'MM\'.\'yyyy HH\':\'mm\':\'ss}", time);
        }

        public static string DisplayDateFormat(DateTime time)
        {
            return String.Format(Culture, "{0:dd\'.\'MM\'.\'yyyy}", time);
        }

        public static string DisplayDateWithDayNameFormat(DateTime time)
        {
            return String.Format(Culture, "{0:dddd\' \'dd\'.\'MM\'.\'yy}", time);
        }

        public static string DisplayTimeFormat(TimeSpan time)
        {
            return String.Format(Culture, "{0:hh\':\'mm}", time);
        }

        public static string DisplayTimeFormatAsDouble(TimeSpan time)
        {
            // Minutes over 60 as a two-decimal number: 90 min gives 1.50, with the decimal
            // separator of the settings culture.
            return String.Format(Culture, "{0:0.00}", time.TotalMinutes / 60d);
        }

        public static string DisplayTimeFormat24(TimeSpan time)
        {
            var result = string.Empty;

            // From 24 h on, total hours replace hh, so 26 h 15 min gives "26:15".
            if (time.TotalHours < 24)
            {
                result = String.Format(Culture, "{0:hh\':\'mm}", time);
            }
            else
            {
                int totalMinutes = time.Minutes;
                int totalHours = (int)time.TotalHours;

                result = $"{totalHours:00}:{totalMinutes:00}";
            }

            return result;
        }

        public static string DisplayTimeFormat24(DateTime dateTime)
        {
            return $"{dateTime.Hour:00}:{dateTime.Minute:00}";
        }

        public static string DisplayTimeFormatSmartHour(TimeSpan time)
        {
            if (Math.Abs(time.TotalHours) > 1)
            {
                // Taking absolute parts drops the sign, so -1 h 30 min 5 s gives "01:30:05".
                // Exactly one hour is not above 1 and falls to the mm:ss branch below.
                return String.Format(Culture, "{0:00}:{1:00}:{2:00}", (int)Math.Abs(time.TotalHours), Math.Abs(time.Minutes), Math.Abs(time.Seconds));
            }

            return String.Format(Culture, "{0:mm\':\'ss}", time);
        }

        public static string DisplayTimeFormatHMin(TimeSpan time)
        {
            // For example, 1 h 5 min gives "1h 05 min".
            return String.Format(Culture, "{0:h\'h\'\' \'mm\' \'\'min\'}", time);
        }

        public static string DisplayDateFormatTotalHours(DateTime time)
        {
            string result;

            if (time.TimeOfDay.TotalHours >= 24)
            {
                result = $"{(int)time.TimeOfDay.TotalHours}:{time.ToString("mm")}";
            }
            else
            {
                result = String.Format(Culture, "{0:dd\'.\'MM\'.\'yyyy}", time);
            }

            return result;
        }

        public static string DisplayTimeFormatTotalHours(TimeSpan time)
        {
            string result;

            if (time.TotalHours >= 24)
            {
                // ToString("mm") is the minutes component, so 30 h 5 min gives "30:05".
                result = $"{(int)time.TotalHours}:{time.ToString("mm")}";
            }
            else
            {
                result = String.Format(Culture, "{0:hh\':\'mm}", time);
            }

            return result;
        }

        public static string DisplayTimeFormatTotalHoursWithLetters(TimeSpan time)
        {
            string result;

            if (time.TotalHours >= 24)
            {
                result = $"{(int)time.TotalHours}{ViewModelBase.StringService.H} {time.ToString("mm")}m";
            }
            else
            {
                result = String.Format(Culture, "{0:hh\':\'mm}", time);
            }

            return result;
        }

        public static string DisplayTimeLettersFormat(this TimeSpan time)
        {
            string result = string.Empty;

            if (time == TimeSpan.Zero)
            {
                result += "0m";
            }
            else if (time.TotalHours >= 1)
            {
                if (time.Minutes >= 1)
                {
                    result += $"{time.Hours}{ViewModelBase.StringService.H} {time.Minutes}m";
                }
                else
                {
                    // Hours excludes whole days, so this difference reaches 1 only when the span
                    // has days. For 1 day 2 h, TotalHours is 26, Hours is 2 and the difference is
                    // 24, so 26 is printed. Leftover seconds, as in 1 h 0 min 30 s, stay below 1
                    // and print just 1 with the hour abbreviation.
                    double decimalHours = time.TotalHours - time.Hours;
                    if (decimalHours >= 1)
                    {
                        result += $"{time.Hours + decimalHours}{ViewModelBase.StringService.H}";
                    }
                    else
                    {
                        result += $"{time.Hours}{ViewModelBase.StringService.H}";
                    }
                }
            }
            else
            {
                // Under one hour only minutes are shown, so 45 min gives "45m".
                result += $"{time.Minutes}m";
            }

            return result;
        }

        public static string DisplayTimeRegistrationFormat(this TimeSpan time)
        {
            string result = string.Empty;

            if (time == TimeSpan.Zero)
            {
                result += "0 min";
            }
            else if (Math.Abs(time.TotalHours) >= 1)
            {
                if (time.Minutes >= 1)
                {
                    result += $"{time.Hours}{ViewModelBase.StringService.H} {time.Minutes}m";
                }
                else
                {
                    double decimalHours = time.TotalHours - time.Hours;
                    if (decimalHours >= 1)
                    {
                        result += $"{time.Hours + decimalHours} {ViewModelBase.StringService.Hrs}.";
                    }
                    else
                    {
                        result += $"{time.Hours} {ViewModelBase.StringService.Hrs}.";
                    }
                }
            }
            else
            {
                result += $"{time.Minutes} min";
            }

            return result;
        }

        public static string GetLocalizedDayNames(int index)
        {
            // Index 0 is Sunday; an index outside 0–6 throws.
            return DayNames[index];
        }

        private static System.Globalization.CultureInfo Culture
        {
            get 
            {
                return Settings.Instance.Culture;
            }
        }
    }
}
