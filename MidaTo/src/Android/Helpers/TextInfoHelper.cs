/*
 * Static text-measuring helpers that share one Paint, created in the static constructor with the
 * bold default typeface at 16 sp. GetPath and MeasureText change the shared paint's text size, and
 * MeasureString measures at whatever size was last set, so call order changes its results.
 */
using global::Android.Graphics;
using global::Android.OS;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Helpers
{
	// https://stackoverflow.com/questions/16780444/android-get-the-height-of-multiline-text-on-canvas

	public static class TextInfoHelper
	{
		public static readonly char[] SPLITCHARS = { '\n', '\r' };
		private static Paint measurePaint;
		public static Paint MeasurePaint { get => measurePaint; set => measurePaint = value; }

		static Typeface plain;
		static Typeface bold;

		static TextInfoHelper()
		{
			MeasurePaint = new Paint();
			MeasurePaint.TextSize = ValueConverterManager.SpToPx(16);
			plain = Typeface.Default;
			bold = Typeface.DefaultBold;
			MeasurePaint.SetTypeface(bold);
		}

		/// <summary>
		/// The font size is truncated to a whole number before sp conversion, so 12.7 is treated as
		/// 12.
		/// </summary>
		public static void GetPath(ref string line, out Path path, float fontSize, float x = 0f, float y = 0f)
		{
			path = new Path();
			MeasurePaint.TextSize = (float)ValueConverterManager.SpToPx((int)fontSize);
			MeasurePaint.GetTextPath(line, 0, line.Length, x, y, path);
		}

		public static void MeasureText(ref string[] lines, out float width, out float height, float fontSize = 16f, float scale = 1f)
		{
			width = 1f; height = 1f;
			if (lines == null || lines.Length == 0) return;
			Rect bounds = new Rect();
            MeasurePaint.TextSize = ValueConverterManager.SpToPx((int)fontSize) * scale;
			for (int i = 0; i < lines.Length; i++)
			{
				MeasurePaint.GetTextBounds(lines[i], 0, lines[i].Length, bounds);
				var lineWidth = (float)bounds.Width();
				var lineHeight = (float)bounds.Height();
				if (lineWidth > width) width = lineWidth;
				if (lineHeight > height) height = lineHeight;
			}
		}

		/// <summary>
		/// No text size is set here, so the result depends on the last GetPath or MeasureText call.
		/// Null or empty text gives 1x1.
		/// </summary>
		public static void MeasureString(ref string text, out float width, out float height)
		{
			width = 1f; height = 1f;
			if (string.IsNullOrEmpty(text))
				return;

			Rect bounds = new Rect();
			MeasurePaint.GetTextBounds(text, 0, text.Length, bounds);
			width = (float)bounds.Width();
			height = (float)bounds.Height();
		}
	}
}
