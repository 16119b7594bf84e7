/*
 * Input filter for time text that keeps an edit when the resulting text is shorter than four
 * characters or contains one of several digit-and-colon forms, and discards it otherwise.
 */
using System;
using System.Text.RegularExpressions;
using global::Android.Text;
using global::Android.Runtime;

namespace MidaTo.Android.Controls.Filters
{
	/// <summary>
	/// https://stackoverflow.com/questions/40821492/how-to-check-that-editable-string-is-in-time-format-in-android
	/// </summary>
	public class TimeInputFilter : Java.Lang.Object, IInputFilter
	{
		private Regex regex;
		public TimeInputFilter()
		{
			// The pattern has no anchors, so a match anywhere in the text is enough. "1230",
			// "12:30" and ":5" all match.
			this.regex = new Regex(@"\d{4}|\d{2}:\d{2}|0\d{2}:\d{2}|\d{2}:\d{1,2}|:\d{1,2}");
		}

		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			// The would-be text is built by replacing the edited range with the typed characters.
			var newText = dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString());
			// Texts of up to three characters always pass, so partial input such as "12:" can be
			// typed on the way to a full time.
			if (regex.Match(newText).Success || newText.Length < 4)
				return null;
			else return new Java.Lang.String("");
		}
	}
}
