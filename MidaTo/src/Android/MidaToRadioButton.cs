/*
 * Extends RadioButton with the same localized text and custom font handling as the other MidaTo
 * controls, plus text that grows with the app's font scale. Initialize records the starting size
 * and adds FontScaleManager.Scale to it. The FontScaleChanged handler repeats that sum, so the
 * size is always computed from the recorded base and scale changes do not pile up. The
 * subscription is made when the view is attached and removed when it is detached.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToRadioButton : RadioButton
    {
        #region Fields
        /// <summary>
        /// Pixel text size taken in Initialize before any scaling. Example: a base of 42 px with
        /// Scale 6 shows 48 px; a later Scale of 0 returns to 42 px, not 48.
        /// </summary>
        private float originalTextSize;
        #endregion

        #region Constructors
        public MidaToRadioButton(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToRadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToRadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        #endregion

        private void Initialize()
        {
            this.originalTextSize = this.TextSize;
            // Scale is added in pixels, not multiplied.
            this.SetTextSize(global::Android.Util.ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                SetText(LocalizationManager.Translate(typedArray.GetString(0)), TextView.BufferType.Normal);
                typedArray.Recycle();
            }

            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                SetText(LocalizationManager.Translate(typedArray.GetString(0)), TextView.BufferType.Normal);
                typedArray.Recycle();
            }


            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                string fontName = typedArray.GetString(0);
                if (string.IsNullOrEmpty(fontName) == false)
                {
                    this.SetTypeface(FontsManager.LoadByName(fontName), TypefaceStyle.Normal);
                }

                typedArray.Recycle();
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // TextSize here already includes the scale. A button whose size equals 20 sp in pixels
            // is not subscribed and keeps that size on later scale changes.
            if (TextSize != ValueConverterManager.SpToPx(20))
                FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Removing a handler that was never added does nothing for a C# event, so this runs
            // without a check.
            FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;
        }

        protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
        {
            this.SetTextSize(global::Android.Util.ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }
    }
}
