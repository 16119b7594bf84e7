/*
 * Gives a ToggleButton a translated label and an optional custom typeface, both read from XML
 * attributes. Only the two constructors that receive an attribute set call ParseAttributes. The
 * plain and JNI-handle constructors run just the empty Initialize, so those instances keep the
 * default text and font. ParseAttributes reads the localization styleable once for the current
 * text and again for the on and off texts, then reads the font styleable.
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
    public class MidaToCrossToggleButton : ToggleButton
    {
        #region Constructors
        public MidaToCrossToggleButton(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToCrossToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToCrossToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToCrossToggleButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        #endregion

        private void Initialize()
        {
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // Index 0 is the first attribute of the localization styleable; its string goes
            // through LocalizationManager.Translate before it is shown.
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                SetText(LocalizationManager.Translate(typedArray.GetString(0)), TextView.BufferType.Normal);
                typedArray.Recycle();
            }

            // SetText() does not work for non-checked state (checked is OK)
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                string localizationKey = LocalizationManager.Translate(typedArray.GetString(0));
                // The same translated string goes to both states, so the label does not change
                // when the button is toggled.
                TextOn = localizationKey;
                TextOff = localizationKey;
                typedArray.Recycle();
            }


            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                string fontName = typedArray.GetString(0);
                // A missing or empty font attribute leaves the typeface the base class set up.
                if (string.IsNullOrEmpty(fontName) == false)
                {
                    this.SetTypeface(FontsManager.LoadByName(fontName), TypefaceStyle.Normal);
                }

                typedArray.Recycle();
            }
        }
    }
}
