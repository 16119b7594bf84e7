/*
 * Input filter that keeps an edit only when the whole resulting text matches a number pattern with
 * limited digits before and after a dot or comma.
 */
using System;
using System.Text.RegularExpressions;
using global::Android.Runtime;
using global::Android.Text;

namespace MidaTo.Android.Controls.Filters
{
	// https://stackoverflow.com/questions/5357455/limit-decimal-places-in-android-edittext/44170521#44170521
	public class DecimalDigitsInputFilter : Java.Lang.Object, IInputFilter
	{
		private Regex regex;
		
		public DecimalDigitsInputFilter(int digitsBeforeDecimal, int digitsAfterDecimal, bool allowLessThanZero = true)
		{
			string lt = allowLessThanZero ? "-*" : "";
			// With 3 and 2 the pattern accepts "12", "123.4" and "12,45" but rejects "1234". When
			// negatives are allowed, any number of leading minus signs may come before the digits.
			this.regex = new Regex("^(" + lt + @"\d{0," + (digitsBeforeDecimal) + @"})([.,]\d{0," + (digitsAfterDecimal) + @"})?$");
		}

		/// <summary>
		/// Returning null keeps the change as typed, and returning an empty string discards it.
		/// </summary>
		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			var newText = dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString());
			if (regex.Match(newText).Success)
				return null;
			else return new Java.Lang.String("");
		}

	}
}
