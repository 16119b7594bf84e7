/*
 * A text view that shows two strings joined by a separator. When the joined line is wider than the
 * measured width, it shortens one or both strings one character at a time, marking each shortened
 * string with "...". The text is rebuilt after every measure, and whenever FirstValue, SecondValue
 * or Separator changes once the view has a width. Each string's budget is half the measured width.
 */
using System;
using System.Collections.Generic;

using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics;
using global::Android.Content.Res;

namespace MidaTo.Android
{
    public class MidaToSpecialTrimTextView : MidaToTextView
    {
        #region Members
        private string firstValue;
        private string secondValue;
        private string separator;
        /// <summary>
        /// Share of the measured width each value may use before it is judged too long; e.g. 300px
        /// wide gives 150px each.
        /// </summary>
        private float FIRST_VALUE_MAX = 0.5f; // 5/10
        private float SECOND_VALUE_MAX = 0.5f; // 5/10

        /// <summary>
        /// Used only to measure candidate strings, never to draw.
        /// </summary>
        private Paint paint;
        #endregion
        #region Constructor
        public MidaToSpecialTrimTextView(Context context)
            : base(context)
        {
            Initialize();
        }

        public MidaToSpecialTrimTextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToSpecialTrimTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToSpecialTrimTextView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        #endregion

        protected void Initialize()
        {
            paint = new Paint();
            // UpdateText copies the view's current typeface and size into the paint before it
            // measures.
            paint.SetTypeface(this.Typeface);
            paint.TextSize = this.TextSize;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Runs after base measuring so that MeasuredWidth holds this pass's width when the
            // text is fitted.
            UpdateText();
        }

        private void UpdateText()
        {
            // With either value empty no measuring happens and the separator is dropped; e.g.
            // first "Alpha" with second empty shows just "Alpha".
            if (string.IsNullOrEmpty(firstValue) && string.IsNullOrEmpty(secondValue))
            {
                base.Text = string.Empty;
                return;
            }
            else if (!string.IsNullOrEmpty(firstValue) && string.IsNullOrEmpty(secondValue))
            {
                base.Text = firstValue;
                return;
            }
            else if (string.IsNullOrEmpty(firstValue) && !string.IsNullOrEmpty(secondValue))
            {
                base.Text = secondValue;
                return;
            }

            // Refreshed on every call because the view's typeface or size may have changed since
            // Initialize.
            paint.SetTypeface(this.Typeface);
            paint.TextSize = this.TextSize;

            var result = $"{firstValue}{separator}{secondValue}";
            var width = paint.MeasureText(result);
            var measuredWidth = MeasuredWidth;

            // E.g. measured width 300 and joined text 240 wide: the joined text is shown
            // untrimmed.
            if (width <= measuredWidth)
            {
                base.Text = result;
                return;
            }

            var calculatedFirstWidth = paint.MeasureText(firstValue);
            var calculatedSecondWidth = paint.MeasureText(secondValue);
            var maxWidthForFirst = measuredWidth * FIRST_VALUE_MAX;
            var maxWidthForSecond = measuredWidth * SECOND_VALUE_MAX;

            // Eli valus on liian pitkiä. Molemmat pitää lyhentää
            if (calculatedFirstWidth > maxWidthForFirst && calculatedSecondWidth > maxWidthForSecond)
            {
                // Both values lose their last character each pass, and both get "...". The loop
                // stops once the joined text fits or either value has fallen within its half,
                // showing the string built in that last pass.
                var determinedFirstValue = firstValue;
                var determinedSecondValue = secondValue;
                do
                {
                    result = $"{determinedFirstValue}...{separator}{determinedSecondValue}...";

                    var currentWidth = paint.MeasureText(result);
                    calculatedFirstWidth = paint.MeasureText(determinedFirstValue);
                    calculatedSecondWidth = paint.MeasureText(determinedSecondValue);

                    if (currentWidth <= measuredWidth || calculatedFirstWidth <= maxWidthForFirst || calculatedSecondWidth <= maxWidthForSecond)
                    {
                        break;
                    }

                    var lastIndex = determinedFirstValue.Length - 1;
                    if (lastIndex >= 0)
                    {
                        determinedFirstValue = determinedFirstValue.Remove(lastIndex, 1);
                    }

                    lastIndex = determinedSecondValue.Length - 1;
                    if (lastIndex >= 0)
                    {
                        determinedSecondValue = determinedSecondValue.Remove(lastIndex, 1);
                    }
                } while (determinedFirstValue.Length != 0 || determinedSecondValue.Length != 0);

                base.Text = result;
            }
            // Eli ekan pituus on hyväksyttävää, mutta tokan ei. Lyhennetään tokaa.
            else if (calculatedFirstWidth <= maxWidthForFirst)
            {
                // Reached when the first value fits its half. E.g. width 300, first 100, second
                // 250: the second is cut until the joined text fits; if it never fits, the last
                // string built keeps one character of the second value.
                var determinedFirstValue = firstValue;
                var determinedSecondValue = secondValue;
                do
                {
                    result = $"{determinedFirstValue}{separator}{determinedSecondValue}...";

                    var currentWidth = paint.MeasureText(result);
                    if (currentWidth <= measuredWidth)
                    {
                        break;
                    }
                    
                    var lastIndex = determinedSecondValue.Length - 1;
                    if (lastIndex >= 0)
                    {
                        determinedSecondValue = determinedSecondValue.Remove(lastIndex, 1);
                    }
                } while (determinedSecondValue.Length != 0);

                base.Text = result;
            }
            // Eli ekan pituus ei ole hyväksyttävää, mutta tokan on. Lyhennetään ekaa.
            else if (calculatedFirstWidth > maxWidthForFirst && calculatedSecondWidth <= maxWidthForSecond)
            {
                // Mirror of the branch above: only the first value is cut, and "..." goes before
                // the separator.
                var determinedFirstValue = firstValue;
                var determinedSecondValue = secondValue;
                do
                {
                    result = $"{determinedFirstValue}...{separator}{determinedSecondValue}";

                    var currentWidth = paint.MeasureText(result);
                    if (currentWidth <= measuredWidth)
                    {
                        break;
                    }

                    var lastIndex = determinedFirstValue.Length - 1;
                    if (lastIndex >= 0)
                    {
                        determinedFirstValue = determinedFirstValue.Remove(lastIndex, 1);
                    }
                } while (determinedFirstValue.Length != 0);

                base.Text = result;
            }
        }

        #region Getter / Setter
        public string FirstValue
        {
            get { return firstValue; }
            set
            {
                firstValue = value;

                // Before the first layout MeasuredWidth is 0, so the setter only stores the value
                // and the next OnMeasure builds the text; otherwise it refits now and redraws.
                if (MeasuredWidth > 0)
                {
                    UpdateText();
                    Invalidate();
                }
            }
        }
        
        public string SecondValue
        {
            get { return secondValue; }
            set
            {
                secondValue = value;

                if (MeasuredWidth > 0)
                {
                    UpdateText();
                    Invalidate();
                }
            }
        }
        
        public string Separator
        {
            get { return separator; }
            set
            {
                separator = value;

                if (MeasuredWidth > 0)
                {
                    UpdateText();
                    Invalidate();
                }
            }
        }
        #endregion
    }
}
