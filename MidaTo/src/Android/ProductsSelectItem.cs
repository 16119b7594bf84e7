/*
 * A product row that keeps a long product name within four lines. When the name wraps past four
 * lines, its trailing parenthesised part is moved out into the separate units view; the full text
 * is kept so the next measure pass can start from it again.
 */
using global::Android.Content;
using System;
using System.Text.RegularExpressions;
using global::Android.Views;

namespace MidaTo.Android {
    public class ProductsSelectItem : MidaToUniversalSelectItem {
        /// <summary>
        /// Matches a parenthesised run with no nested brackets; RightToLeft makes Match return the
        /// last one, so "Seed (bag) (kg)" yields "(kg)".
        /// </summary>
        private static Regex unitsRegex = new Regex(@"\([^\(\)]+\)", RegexOptions.RightToLeft);

        private string fullText;
        private string shortText;

        public ProductsSelectItem(Context context, ISelectableViewAdapter adapter) : base(context, adapter) { }
        public ProductsSelectItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ProductsSelectItem(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public ProductsSelectItem(Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var nameView = FindViewById<MidaToTextView>(Resource.Id.name_main_text);
            var unitsView = FindViewById<MidaToTextView>(Resource.Id.name_units);

            // Puts back the full name if the view still shows the shortened one, so every pass
            // counts the lines of the real text.
            if (shortText != null && nameView.Text == shortText) {
                nameView.Text = fullText;
            }
            shortText = null;
            nameView.SetMaxLines(int.MaxValue);
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var lineCount = nameView.LineCount;
            var originalText = nameView.Text;
            if (lineCount > 4) {
                var match = unitsRegex.Match(originalText);
                var unit = "";
                if (match.Success) {
                    unit = match.Groups[0].Value;
                    fullText = originalText;
                    // Replace drops every occurrence of the unit text, not only the matched one.
                    shortText = originalText.Replace(unit, "");
                    nameView.Text = shortText;
                    unitsView.Text = unit;
                    unitsView.Visibility = ViewStates.Visible;
                } else {
                    unitsView.Visibility = ViewStates.Gone;
                }
            } else {
                unitsView.Visibility = ViewStates.Gone;
            }

            // Caps the name at four lines and measures again so the final size reflects the cap
            // and the units view's visibility.
            nameView.SetMaxLines(4);
            this.Invalidate();
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
