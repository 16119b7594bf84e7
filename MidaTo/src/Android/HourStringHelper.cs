/*
 * Parses short digit strings typed as times into TimeSpans and formats TimeSpans back as hh:mm.
 * ConvertStringToDatetime uses leading zeros and digit count to decide whether the digits mean
 * minutes, hours, or hours plus minutes, and returns null when no reading fits.
 */
using System;
namespace MidaTo.Android
{
	public static class HourStringHelper
	{
		/// <summary>
		/// Uses Hours, not TotalHours, so a value of one whole day, such as a parsed "2400", prints
		/// as "00:00".
		/// </summary>
		public static string TimespanToTimeStringFormat(TimeSpan time)
		{
			return string.Format("{0}:{1}", time.Hours.ToString("D2"), time.Minutes.ToString("D2"));
		}

		public static TimeSpan? ConvertStringToDatetime(string text)
		{
			var val = NumbersManager.Convert<int>(text);

			if (val == int.MinValue || string.IsNullOrEmpty(text))
			{
				return null;
			}

			var zeroFill = text[0] == '0';

			if (text.Length > 2 && zeroFill && text[1] == '0' && text[2] == '0')
			{
				if (val < 10)
				{
					return new TimeSpan(0, val, 0);
				}
				else
				{
					return null;
				}
			}
			if (text.Length > 1 && zeroFill && text[1] == '0')
			{
				if (val < 60)
				{
					return new TimeSpan(0, val, 0);
				}
				else
				{
					return null;
				}
			}

			if (val == 0)
			{
				return new TimeSpan(0, 0, 0);
			}

			// Single digits 1 and 2 expand to 10 and 20 hours, and the values 3 to 24 are whole
			// hours, so "7" gives 07:00.
			if (val < 25 && !zeroFill)
			{
				switch (val)
				{
					case 1:
						return new TimeSpan(10, 0, 0);
					case 2:
						return new TimeSpan(20, 0, 0);
					default:
						return new TimeSpan(val, 0, 0);
				}
			}

			if (val < 100)
			{
				if (zeroFill)
				{
					if (val < 10)
					{
						return new TimeSpan(val, 0, 0);
					}
					var h = val / 10;
					var m = val % 10;
					// A second digit below 6 counts as tens of minutes, so "45" gives 4:50, but
					// "48" gives 4:08.
					m *= m < 6 ? 10 : 1;
					return new TimeSpan(h, m, 0);
				}
				var h2 = val / 10;
				var m2 = val % 10;
				m2 *= m2 < 6 ? 10 : 1;
				return new TimeSpan(h2, m2, 0);

			}

			if (val < 241 && !zeroFill)
			{
				var h = val / 10;
				var m = val % 10;
				// "130" gives 13:00, but a last digit above 5 splits the value as h:mm instead, so
				// "127" gives 1:27.
				if (m > 5)
				{
					h = val / 100;
					m = val % 100;
				}
				else
				{
					m *= 10;
				}
				return new TimeSpan(h, m, 0);
			}

			if (val < 2401)
			{
				if (zeroFill)
				{
					if (val > 999)
					{
						return null;
					}

					var h = val / 100;
					var m = val % 100;

					if (m > 59)
					{
						return null;
					}

					return new TimeSpan(h, m, 0);
				}

				var h2 = val / 100;
				var m2 = val % 100;

				if (m2 > 59)
				{
					return null;
				}

				return new TimeSpan(h2, m2, 0);
			}

			return null;
		}
	}
}
