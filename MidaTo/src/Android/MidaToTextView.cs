/*
 * Text view that translates its layout text and hint, adds the app-wide font scale to its size,
 * and picks a typeface by whether it shows text or only its hint. At construction the size becomes
 * the base size plus FontScaleManager.Scale. It is recomputed from that same base whenever
 * FontScaleChanged fires while the view is attached. Fonts named in the layout are reapplied on
 * every text change.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Text.Util;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToTextView : TextView
    {
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Changing the value refreshes the drawable state so state-based drawables can
                // redraw; setting the same value does nothing.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RefreshDrawableState();
                }
            }
        }

        public MatchOptions LinkMatchOptions
        {
            get { return linkMatchOptions; }
            set
            {
                linkMatchOptions = value;
                AutoLinkMask = linkMatchOptions;

                // A mask of 0 turns link clicks off, and any other set of match options turns them
                // on.
                LinksClickable = linkMatchOptions == 0 ? false : true;
            }
        }

        public bool UseAutoLink
        {
            get { return useAutoLink; }
            // Setting false only stores the flag; the mask and clickability set earlier stay in
            // place.
            set
            {
                useAutoLink = value;

                if (useAutoLink)
                {
                    UpdateUseAutoLink();
                }
            }
        }

        private void UpdateUseAutoLink()
        {
            AutoLinkMask = MatchOptions.WebUrls | MatchOptions.PhoneNumbers | MatchOptions.EmailAddresses | MatchOptions.MapAddresses;
            LinksClickable = true;
        }

        private MatchOptions linkMatchOptions;
        private bool useAutoLink;
        private string fontName;
        private string hintFontName;
        private float originalTextSize;
        private bool _isSelected;

        private static int[] STATE_SELECTED = { Resource.Attribute.state_selected };

        public MidaToTextView(Context context) 
            : base(context)
        {
            Initialize();
        }

        public MidaToTextView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToTextView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToTextView(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            // The scale is added in pixels, not multiplied: a 42-pixel size with Scale 6 becomes
            // 48. Keeping the unscaled base means a later Scale of 3 gives 45 rather than building
            // on 48.
            originalTextSize = TextSize;
            SetTextSize(ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // A view whose current size is exactly 20 sp in pixels does not follow later scale
            // changes; every other view subscribes while it is attached.
            if (TextSize != ValueConverterManager.SpToPx(20))
            {
                FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // The handler is removed unconditionally; removing one that was never added has no
            // effect, and detaching drops the static event's reference to this view.
            FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;            
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                var text = a.GetString(Resource.Styleable.localization_Text);

                if (!string.IsNullOrEmpty(text))
                {
                    base.SetText(LocalizationManager.Translate(text), TextView.BufferType.Normal);
                }

                var hint = a.GetString(Resource.Styleable.localization_Hint);

                if (!string.IsNullOrEmpty(hint))
                {
                    base.Hint = LocalizationManager.Translate(hint);
                }

                a.Recycle();
            }

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                fontName = a.GetString(Resource.Styleable.font_FontName);
                hintFontName = a.GetString(Resource.Styleable.font_HintFontName);
                a.Recycle();
            }

            // Fix to Google's design issue with superscript.
            // Implemented only for text fields with gravity 'bottom'.
            if (Gravity.HasFlag(GravityFlags.Bottom))
            {
                // The bottom padding shrinks by a fifth of the text size: 50-pixel text with 20
                // pixels of padding leaves 10.
                int actualPaddingBottom = (int)Math.Round(PaddingBottom - TextSize / 5);
                SetPadding(PaddingLeft, PaddingTop, PaddingRight, actualPaddingBottom);
            }

            FontsLogic();
        }

        protected void FontScaleManager_FontScaleChanged(object sender, System.EventArgs e)
        {
            SetTextSize(ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);

            FontsLogic();
        }

        private void FontsLogic()
        {
            // Empty text selects the hint font. The typeface is set only when it differs, so
            // repeated text changes do not reapply it.
            global::Android.Graphics.Typeface font = FontsManager.LoadByName(string.IsNullOrEmpty(Text) ? hintFontName : fontName);

            if (Typeface != font)
            {
                SetTypeface(font, TypefaceStyle.Normal);
            }
        }

        public void SetFont(string newFontName)
        {
            global::Android.Graphics.Typeface font = FontsManager.LoadByName(newFontName);
            // The font is applied at once even if the field is empty, but the next text change
            // runs FontsLogic again and can switch back to the hint font.
            fontName = newFontName;

            SetTypeface(font, TypefaceStyle.Normal);
        }
    }
}
