/*
 * Extends the platform text input with localized attributes, font switching, input filters,
 * font-scale tracking, an animated validation border and optional clickable links. The
 * constructors run Initialize and, when XML attributes are given, ParseAttributes, which sets up
 * translation, fonts, input modes and the link behaviour. FontsLogic runs on every text change and
 * switches between the text font and the hint font. Alarm drives a color animator whose end
 * handler chains a delayed fade-back, while OnDraw paints the border for as long as the alarm flag
 * is set. Focus changes switch link mode between clickable links and normal editing.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Text.Util;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Controls.Filters;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Android
{
    public class MidaToEditText : EditText
    {
        private string fontName;
        private string hintFontName;
        /// <summary>
        /// Text size in pixels before any font-scale offset; every rescale adds the offset to this
        /// value, so repeated changes do not accumulate.
        /// </summary>
        private float originalTextSize;

        public event EventHandler<ImeAction> KeyboardAction;
        public event EventHandler StartEdit;
        public event EventHandler BackPressed;

        /// <summary>
        /// Stroke paint for the validation border, whose color the animator changes on each frame.
        /// </summary>
        private Paint validationBorderPaint;
        private ValueAnimator animator;
        /// <summary>
        /// Marks that the running animation is the fade back to white, so its end turns the border
        /// off instead of scheduling another fade.
        /// </summary>
        private bool isReverse;
        private bool isAlarm;
        private const int ALARM_BORDER_WIDTH = 2;
        private const int ALARM_ANIMATION_TIME = 500;
        private const int ALARM_WAITING_TIME = 5000;

        private bool useAutoLink;
        EmailDetectionMode emailDetectionMode = EmailDetectionMode.All;
        private FieldValueStyleInfo enabledFieldValueStyleInfo;
        MatchOptions matchOptions = MatchOptions.All;

        List<ISpannable> spans = new List<ISpannable>();

        public MidaToEditText(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToEditText(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        #region Init

        /// <summary>
        /// Runs in every constructor before attributes are parsed, so the paint, animator and
        /// scaled text size exist whatever the constructor path.
        /// </summary>
        protected void Initialize()
        {
            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
            validationBorderPaint.SetStyle(global::Android.Graphics.Paint.Style.Stroke);
            animator = new ValueAnimator();
            // The colour transition takes 500 ms in each direction; ArgbEvaluator blends the
            // channels so the colour passes through intermediate shades instead of jumping.
            animator.SetDuration(ALARM_ANIMATION_TIME);
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

            // Captured before the scale is applied below; otherwise the offset would be counted
            // twice on the next scale change.
            originalTextSize = TextSize;

            // Sentence capitalization is added only when the password variation bit is absent, so
            // password fields keep their exact casing.
            if ((InputType & InputTypes.TextVariationPassword) == 0)
                InputType |= InputTypes.TextFlagCapSentences;

            // The scale is added in pixels; for example, a 40 px field with a scale of 4 is drawn
            // at 44 px.
            this.SetTextSize(global::Android.Util.ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        /// <summary>
        /// Reads three attribute groups in order: localization, then fonts, then edit-text modes.
        /// FontsLogic runs only after both font names are known.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (TypedArray localizationAttributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                // Hint and text from XML are treated as translation keys and replaced with their
                // translated values.
                string text = localizationAttributes.GetString(Resource.Styleable.localization_android_hint);
                if (!string.IsNullOrEmpty(text))
                    Hint = LocalizationManager.Translate(text);
                string value = localizationAttributes.GetString(Resource.Styleable.localization_android_text);
                if (!string.IsNullOrEmpty(value))
                    SetText(LocalizationManager.Translate(value), TextView.BufferType.Normal);
                localizationAttributes.Recycle();
            }
            using (TypedArray fontAttributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                fontName = fontAttributes.GetString(Resource.Styleable.font_android_fontName);
                hintFontName = fontAttributes.GetString(Resource.Styleable.font_hintFontName);
                fontAttributes.Recycle();
            }
            using (TypedArray edit_text_attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.midato_edit_text))
            {
                // Numeric mode restricts input to digits, uses the numeric-password input
                // variation, applies a custom transformation method and forces the bold Arial
                // face.
                if (edit_text_attributes.GetBoolean(Resource.Styleable.midato_edit_text_numeric, false))
                {
                    KeyListener = global::Android.Text.Method.DigitsKeyListener.Instance;
                    InputType |= global::Android.Text.InputTypes.NumberVariationPassword;
                    TransformationMethod = new NumericKeyboardTransformationMethod();
                    SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                }

                // Time mode takes precedence, so a time field never gets the decimal mask or the
                // phone filter.
                if (edit_text_attributes.GetBoolean(Resource.Styleable.midato_edit_text_time, false))
                    AddInputFilter(new TimeInputFilter());
                else
                {
                    var numericMask = edit_text_attributes.GetString(Resource.Styleable.midato_edit_text_decimal);
                    if (!string.IsNullOrEmpty(numericMask))
                        KeyListener = new DecimalKeyListener(numericMask);

                    // The phone filter is added when the existing input type has the phone class
                    // bit, which may come from XML.
                    if (InputType.HasFlag(global::Android.Text.InputTypes.ClassPhone))
                        AddInputFilter(new PhoneFilter()); //to correct right detection of last phone symbol
                }
            }

            FontsLogic();
            if (useAutoLink)
                UpdateUseAutoLink();

            // Records the text color as resolved after all attributes have been applied.
            enabledFieldValueStyleInfo = new FieldValueStyleInfo()
            {
                TextColor = new global::Android.Graphics.Color(CurrentTextColor)
            };
        }

        /// <summary>
        /// Uses the text font when there is text and the hint font when the field is empty. It
        /// calls SetTypeface only when the face actually changes, since it runs on every text
        /// change.
        /// </summary>
        private void FontsLogic()
        {
            Typeface newTypeFace = FontsManager.LoadByName(!string.IsNullOrEmpty(Text) ? fontName : hintFontName);
            if (Typeface != newTypeFace)
                SetTypeface(newTypeFace, TypefaceStyle.Normal);
        }

        #endregion Init

        #region Event Functions

        public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            IInputConnection connection = base.OnCreateInputConnection(outAttrs);

            // flag NO_ENTER_ACTION should be checked in case of Done action event and
            // should be removed to make possible perform default Enter key press event
            if ((outAttrs.ImeOptions & ImeFlags.NoEnterAction) != ImeFlags.None)
                outAttrs.ImeOptions &= ~ImeFlags.NoEnterAction;

            // Raised each time an input connection is created, which happens whenever the keyboard
            // attaches to this field.
            OnStartEdit();
            return connection;
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);
            FontsLogic();
        }

        /// <summary>
        /// For Done, Search and Next, focus is cleared and the keyboard hidden before
        /// KeyboardAction is raised, so handlers see an unfocused field. Every other action code is
        /// still reported.
        /// </summary>
        public override void OnEditorAction([GeneratedEnum] ImeAction actionCode)
        {
            base.OnEditorAction(actionCode);
            if (actionCode == ImeAction.Done || actionCode == ImeAction.Search || actionCode == ImeAction.Next)
            {
                ClearFocus(); //all this because on some devices clear focus not works properly, its veeery bad
                KeyboardManager.HideSoftKeyboard(ApplicationWindowToken);
            }
            KeyboardAction?.Invoke(this, actionCode);
        }

        #endregion Event Functions

        #region Public Functions

        /// <summary>
        /// Appends to the existing filters, so filters set earlier, such as a time or phone filter,
        /// keep running. SetFilters replaces the whole array with the extended one.
        /// </summary>
        public void AddInputFilter(IInputFilter inputFilter)
        {
            var filters = GetFilters().ToList();
            if (filters == null)
                filters = new List<IInputFilter>();

            filters.Add(inputFilter);
            SetFilters(filters.ToArray());
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // A field whose current size is exactly 20 sp in pixels is not subscribed, so it keeps
            // its size when the font scale changes.
            if (this.TextSize != ValueConverterManager.SpToPx(20))
                FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
        }

        public override void OnWindowFocusChanged(bool hasWindowFocus)
        {
            base.OnWindowFocusChanged(hasWindowFocus);
            // Cycling focus re-runs the focus handler, which switches back to link mode and then
            // to editing mode once the window regains focus.
            if (hasWindowFocus && UseAutoLink && IsFocused)
            {
                ClearFocus();
                RequestFocus();
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Unsubscribing is harmless even if the field never subscribed, and it keeps a
            // detached view from being resized.
            FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;
        }

        protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
        {
            this.SetTextSize(global::Android.Util.ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            // Reacts only to the release of the back key. It clears focus, raises BackPressed, and
            // returns false so the back event still reaches the window.
            if (keyCode == Keycode.Back && e.Action == KeyEventActions.Up)
            {
                ClearFocus(); //all this because on some devices clear focus not works properly, its veeery bad
                OnBackButtonPressed();

                return false; //false - back-event happens
            }
            return base.OnKeyPreIme(keyCode, e);
        }

        protected void OnStartEdit()
        {
            StartEdit?.Invoke(this, EventArgs.Empty);
        }

        protected void OnBackButtonPressed()
        {
            BackPressed?.Invoke(this, EventArgs.Empty);
        }

        #endregion Public Functions

        #region Validation mark (animated border)

        /// <summary>
        /// After the fade to red ends, a fade back to white is scheduled 5000 ms later; after that
        /// fade ends, the border is turned off. Trace: Alarm() at 0 ms turns the border red by 500
        /// ms, the fade starts at 5500 ms, and the border is gone at 6000 ms.
        /// </summary>
        protected void Animator_AnimationEnd(object sender, EventArgs e)
        {
            if (!isReverse)
                PostDelayed(() =>
                {
                    isReverse = true;
                    Alarm(false);
                }, ALARM_WAITING_TIME);
            else
                isAlarm = false;

            // Reset on every end, so the next animation counts as a fresh alarm unless the delayed
            // callback sets the flag again before starting the fade.
            isReverse = false;
        }

        protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // AnimatedValue is the ARGB integer produced by the evaluator for this frame.
            // Invalidate redraws the border in that color.
            validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (isAlarm)
            {
                // The border is drawn after the normal content, as a stroke around the current
                // clip bounds, so it sits on top of the text.
                Rect bounds = canvas.ClipBounds;

                canvas.DrawRect(bounds, validationBorderPaint);
            }
        }

        /// <summary>
        /// Sets the flag before starting the animation so OnDraw paints the border from the first
        /// frame. Passing false runs the reverse red-to-white fade.
        /// </summary>
        public void Alarm(bool show = true)
        {
            isAlarm = true;
            if (show)
                animator.SetIntValues((int)Color.White, (int)Color.Red);
            else
                animator.SetIntValues((int)Color.Red, (int)Color.White);
            animator.Start();
        }

        #endregion Validation mark (animated border)

        #region AutoLink

        /// <summary>
        /// Setting true turns on links at once. Setting false only records the value, and the link
        /// mask, movement method and focus handler already applied stay in place.
        /// </summary>
        public bool UseAutoLink
        {
            get { return useAutoLink; }
            set
            {
                useAutoLink = value;
                if (useAutoLink)
                    UpdateUseAutoLink();
            }
        }

        private void UpdateUseAutoLink()
        {
            // Removing the handler before adding it again means repeated calls leave exactly one
            // subscription.
            FocusChange -= ValueEditText_FocusChange;

            AutoLinkMask = MatchOptions.All;
            LinksClickable = true;

            FocusChange += ValueEditText_FocusChange;
            MovementMethod = LinkMovementMethod.Instance;
        }

        /// <summary>
        /// On focus, link navigation is swapped for normal cursor movement and the cursor is moved
        /// to the end, posted so it runs after the focus change has been processed. On blur, link
        /// movement returns and the text is reassigned so that the auto-link mask marks the links
        /// again.
        /// </summary>
        private void ValueEditText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (sender is MidaToEditText editText)
            {
                if (e.HasFocus)
                {
                    editText.Post(() =>
                    {
                        editText.MovementMethod = global::Android.Text.Method.ArrowKeyMovementMethod.Instance;
                        if (!string.IsNullOrEmpty(Text))
                            SetSelection(Text.Length);
                    });
                }
                else
                {
                    editText.MovementMethod = LinkMovementMethod.Instance;
                    editText.Text = editText.Text;
                }
            }
        }

        #endregion AutoLink

        #region Font

        /// <summary>
        /// Changing either font name re-runs FontsLogic at once, so the new face applies without
        /// waiting for a text change.
        /// </summary>
        public string FontName
        {
            get
            {
                return fontName;
            }

            set
            {
                fontName = value;
                FontsLogic();
            }
        }

        public string HintFontName
        {
            get
            {
                return hintFontName;
            }

            set
            {
                hintFontName = value;
                FontsLogic();
            }
        }

        #endregion Font
    }
}
