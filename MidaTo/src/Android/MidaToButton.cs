/*
 * A Button that adds a font-scale offset to its text size, hides the soft keyboard after a click,
 * and can take translated text and a named font from XML attributes. Initialize records the
 * starting text size, and every later resize adds FontScaleManager.Scale to that stored base. The
 * button subscribes to scale changes when attached to a window and unsubscribes on detach.
 */
using System;
using global::Android.Content;
using global::Android.Widget;
using global::Android.Util;
using global::Android.App;
using global::Android.Text.Method;
using global::Android.Graphics;
using global::Android.Views.InputMethods;
using global::Android.Runtime;

namespace MidaTo.Android
{
    public class MidaToButton : Button
    {
        public bool IsDisableAutoHideKeyboard { get; set; } = false;

        /// <summary>
        /// This is the base size in pixels, so offsets do not build up. For example, a base of 30
        /// with Scale 4 gives 34, and a later Scale of 6 gives 36, not 40.
        /// </summary>
        float originalTextSize = 0;

        public MidaToButton(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToButton(IntPtr javaReference, JniHandleOwnership transfer) :base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            originalTextSize = TextSize;
            SetTextSize(ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        public override bool PerformClick()
        {
            // The base click runs the click listeners first, and then the keyboard is hidden.
            var achived = base.PerformClick();

            if (!IsDisableAutoHideKeyboard)
            {
                var inputManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(WindowToken, 0);
            }

            return achived;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // Index 0 of this styleable is read as a translation key, and the button's text is
            // replaced with its translation.
            using (var t = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                SetText(LocalizationManager.Translate(t.GetString(0)), TextView.BufferType.Normal);
                t.Recycle();
            }
            using (var t = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                var fontName = t.GetString(0);
                // An empty or absent font attribute keeps the inherited typeface.
                if (!string.IsNullOrEmpty(fontName))
                {
                    SetTypeface(FontsManager.LoadByName(fontName), TypefaceStyle.Normal);
                }
                t.Recycle();
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // A button whose size equals 20sp converted to pixels never subscribes, so it keeps
            // its initial scaled size.
            if (TextSize != ValueConverterManager.SpToPx(20))
            {
                FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Removing a handler that was never added leaves the event unchanged, so this runs
            // unconditionally.
            FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;
        }

        protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
        {
            SetTextSize(ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

    }
}
