/*
 * A CheckBox that adds a shared font-scale offset to its text size, dims itself when disabled and
 * can be told to ignore touches. Every constructor records the starting text size and sets the
 * size to that plus FontScaleManager.Scale in pixels; the XML constructors then apply a translated
 * label and a named typeface from custom attributes. While attached to a window it listens for
 * FontScaleChanged and recomputes from the recorded size, so repeated changes never stack, and it
 * stops listening on detach.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToCheckBox : CheckBox
    {
        /// <summary>
        /// Unscaled size in pixels; every resize adds the current Scale to this value, e.g. 40 px
        /// with Scale 4 gives 44 px, and never to the current size.
        /// </summary>
        float originalTextSize;
        private bool touchEnabled = true;

        public bool TouchEnabled
        {
            get
            {
                return touchEnabled;
            }
            set
            {
                this.touchEnabled = value;
            }
        }

        /// <summary>
        /// Alpha changes only when the enabled state actually flips, so disabling an already
        /// disabled box leaves its Alpha as it is.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (this.Enabled != value)
                {
                    if (!value)
                    {
                        this.Alpha = 0.5f;
                    }
                    else
                    {
                        this.Alpha = 1f;
                    }
                }
                base.Enabled = value;
            }
        }
        public MidaToCheckBox(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize runs before ParseAttributes, so the bottom-padding adjustment there uses the
        /// already scaled text size.
        /// </summary>
        public MidaToCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
            this.ParseAttributes(attrs);
        }

        public MidaToCheckBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize();
            this.ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            this.originalTextSize = this.TextSize;
            this.SetTextSize(ComplexUnitType.Px, this.originalTextSize + FontScaleManager.Scale);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // No subscription when the text size equals 20 sp in pixels, so such a box keeps its
            // size through scale changes; the unsubscribe on detach is harmless then, since
            // removing a handler that was never added does nothing.
            if (this.TextSize != ValueConverterManager.SpToPx(20))
            {
                FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            FontScaleManager.FontScaleChanged -= this.FontScaleManager_FontScaleChanged;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // The first attribute of the localization styleable is a translation key; an empty or
            // missing key leaves the text from XML unchanged.
            using (var typedArray = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                var translateKey = typedArray.GetString(0);
                if (!string.IsNullOrEmpty(translateKey))
                {
                    this.SetText(LocalizationManager.Translate(translateKey), TextView.BufferType.Normal);
                }
                typedArray.Recycle();
            }
            using (var typedArray = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                var fontName = typedArray.GetString(0);
                if (!string.IsNullOrEmpty(fontName))
                {
                    this.SetTypeface(FontsManager.LoadByName(fontName), TypefaceStyle.Normal);
                }
                typedArray.Recycle();
            }
            // With bottom gravity the bottom padding shrinks by a fifth of the text size, e.g. 20
            // px padding and 40 px text give 20 − 8 = 12 px; a large enough text size makes it
            // negative.
            if (this.Gravity.HasFlag(GravityFlags.Bottom))
            {
                var padding = (int) Math.Round(this.PaddingBottom - this.TextSize/5.0f);
                this.SetPadding(this.PaddingLeft, this.PaddingTop, this.PaddingRight, padding);
            }
        }

        protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
        {
            this.SetTextSize(ComplexUnitType.Px, this.originalTextSize + FontScaleManager.Scale);
        }

        /// <summary>
        /// With touch disabled it returns false, so the event is not consumed and tapping does not
        /// toggle the box; Checked can still be changed from code.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (touchEnabled)
            {
                return base.OnTouchEvent(e);
            }
            else
            {
                return touchEnabled;
            }
        }

    }
}
