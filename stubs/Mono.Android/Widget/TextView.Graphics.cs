// Stand-in for the Android platform (Xamarin.Android binding): android.widget.TextView, the members
// about fonts, colors, the paint and compound drawables. They are kept, not drawn.
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;

namespace Android.Widget
{
    public partial class TextView
    {
        ColorStateList textColors = ColorStateList.ValueOf(Color.Black);
        ColorStateList hintTextColors = ColorStateList.ValueOf(Color.Gray);
        TextPaint paint;

        /// <summary>
        /// The font of the text.
        /// </summary>
        public virtual Typeface Typeface { get; set; }

        /// <summary>
        /// Sets the font of the text.
        /// </summary>
        public virtual void SetTypeface(Typeface tf)
        {
            Typeface = tf;
        }

        /// <summary>
        /// Sets the font and style of the text.
        /// </summary>
        public virtual void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
        }

        /// <summary>
        /// The colors of the text by state.
        /// </summary>
        public ColorStateList TextColors => textColors;

        /// <summary>
        /// The color of the text now.
        /// </summary>
        public int CurrentTextColor => textColors.DefaultColor;

        /// <summary>
        /// Sets the color of the text.
        /// </summary>
        public virtual void SetTextColor(Color color)
        {
            textColors = ColorStateList.ValueOf(color);
        }

        /// <summary>
        /// Sets the colors of the text by state.
        /// </summary>
        public virtual void SetTextColor(ColorStateList colors)
        {
            textColors = colors ?? ColorStateList.ValueOf(Color.Black);
        }

        /// <summary>
        /// Sets the color of the hint.
        /// </summary>
        public virtual void SetHintTextColor(Color color)
        {
            hintTextColors = ColorStateList.ValueOf(color);
        }

        /// <summary>
        /// Sets the colors of the hint by state.
        /// </summary>
        public virtual void SetHintTextColor(ColorStateList colors)
        {
            hintTextColors = colors;
        }

        /// <summary>
        /// The paint of the text.
        /// </summary>
        public TextPaint Paint
        {
            get
            {
                if (paint == null)
                {
                    paint = new TextPaint();
                }
                paint.TextSize = TextSize;
                paint.SetTypeface(Typeface);
                return paint;
            }
        }

        /// <summary>
        /// The flags of the paint (underline, strike-through).
        /// </summary>
        public virtual PaintFlags PaintFlags { get; set; }
    }
}
