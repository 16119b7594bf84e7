/*
 * An AutoCompleteTextView that takes its hint, initial text, fonts and numeric input mode from
 * custom XML attributes and reports editing activity through events. Filtering carries the text
 * each time the view runs its filter, StartEdit fires when an input connection is created,
 * KeyboardAction carries every IME action, and BackPressed fires on release of the back key. The
 * font switches between a hint font for empty text and a normal font otherwise. While attached,
 * views whose size differs from 20 sp follow FontScaleManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.App;
using global::Android.Content;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Java.Lang;

namespace MidaTo.Android
{
    public class MidaToAutoCompleteTextView : AutoCompleteTextView
    {
        // 'Filtering' event
        public event EventHandler<string> Filtering;

        // 'KeyboardAction' event with Base
        public event EventHandler<ImeAction> KeyboardAction;

        // 'StartEdit' event with Base
        public event EventHandler StartEdit;

        public event EventHandler BackPressed;

        private string fontName = null;
        private string hintFontName = null;
        private float originalTextSize = 0;

        // Contructors
        public MidaToAutoCompleteTextView(Context context) : base(context)
        {

        }

        /// <summary>
        /// Used by the Xamarin runtime when it wraps an existing Java instance; no attributes are
        /// parsed on this path.
        /// </summary>
        public MidaToAutoCompleteTextView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public MidaToAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Get and parse custom attributes
            ParseAttributes(attrs);
        }

        public MidaToAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Get and parse custom attributes
            ParseAttributes(attrs);
        }

        /// <summary>
        /// Reads the localization, font and midato_edit_text styleables in turn. It runs only
        /// from the constructors that receive attributes, so views built from code alone keep the
        /// default hint, font and key listener.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                var hintText = a.GetString(1); // 'HintLocalKey'

                if (!string.IsNullOrEmpty(hintText))
                {
                    Hint = LocalizationManager.Translate(hintText);
                }

                var text = a.GetString(0); // 'LocalKey'

                if (!string.IsNullOrEmpty(text))
                {
                    SetText(LocalizationManager.Translate(text), BufferType.Normal);
                }

                a.Recycle();
            }

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.font))
            {
                fontName = a.GetString(0);
                hintFontName = a.GetString(1);

                a.Recycle();
            }

            // If 'InputType' is set
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.midato_edit_text))
            {
                var type = a.GetString(0); // 'InputType'

                // Any non-empty InputType string switches to a digits listener that accepts a sign
                // and a decimal point; the string's value itself is not inspected.
                if (!string.IsNullOrEmpty(type))
                {
                    KeyListener = DigitsKeyListener.GetInstance(true, true);
                }

                a.Recycle();
            }

            // If 'NumericKeyboard' is true
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.midato_edit_text))
            {
                // Read in a second pass over the same styleable. When true, it overrides the
                // listener set by the InputType pass.
                var numericKeyboard = a.GetBoolean(1, false); // 'NumericKeyboard'

                if (numericKeyboard)
                {
                    KeyListener = DigitsKeyListener.Instance; // Leve as 'Number' below not works

                    // Adds the password variation to the existing input type bits, keeping the
                    // numeric class, while the TransformationMethod below controls how the
                    // characters are displayed.
                    InputType = InputType | global::Android.Text.InputTypes.NumberVariationPassword;

                    // Uso essa conversão para ele mostrar '999,99'
                    TransformationMethod = new NumericKeyboardTransformationMethod();

                    // Set font
                    SetTypeface(FontsManager.arialBold, global::Android.Graphics.TypefaceStyle.Normal);
                }

                a.Recycle();
            }

            // Runs last, so the hint or text font chosen there replaces the bold Arial set for
            // numeric keyboards whenever the two typefaces differ.
            FontsLogic();
        }

        private void FontsLogic()
        {
            // Empty text uses hintFontName so the hint is drawn in its own font. As soon as text
            // is entered, fontName applies, and deleting all text switches back.
            global::Android.Graphics.Typeface newFont = FontsManager.LoadByName(string.IsNullOrEmpty(Text) ? hintFontName : fontName);

            // Need '!=' because 'Typeface' doesn't have '==' operator
            if (Typeface != newFont)
            {
                SetTypeface(newFont, global::Android.Graphics.TypefaceStyle.Normal);
            }
        }

        public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            IInputConnection conn = base.OnCreateInputConnection(outAttrs);
            // Clearing NoEnterAction lets the keyboard show the configured action key, such as
            // Done or Search. The flag is removed from outAttrs after the base call has filled it
            // in.
            if ((outAttrs.ImeOptions & ImeFlags.NoEnterAction) != 0)
            {
                outAttrs.ImeOptions &= ~ImeFlags.NoEnterAction;
            }

            // StartEdit fires here, each time the framework creates an input connection for this
            // view.
            OnStartEdit();

            return conn;
        }

        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);

            FontsLogic();
        }

        public override void OnEditorAction(ImeAction actionCode)
        {
            base.OnEditorAction(actionCode);

            // Subscribers see every action first; for Done and Search the view then drops focus
            // and hides the soft keyboard.
            KeyboardAction?.Invoke(this, actionCode);

            if (actionCode == ImeAction.Done || actionCode == ImeAction.Search)
            {
                ClearFocus();
                KeyboardManager.HideSoftKeyboard(ApplicationWindowToken);
            }
        }

        public void AddInputFilter(IInputFilter inputFilter)
        {
            // Appends to the filters already set, keeping any existing ones such as a length
            // limit, since SetFilters replaces the whole array.
            var filters = GetFilters().ToList() ?? new List<IInputFilter>();

            filters.Add(inputFilter);

            SetFilters(filters.ToArray());
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // If the custom 'TextSize' is different from '20px'
            if (TextSize != ValueConverterManager.SpToPx(20))
            {
                // Captured once, on the first qualifying attach, so later attaches do not take an
                // already scaled size as the base.
                if (originalTextSize == 0)
                {
                    originalTextSize = TextSize;
                }

                FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Unsubscribes on every detach; removing a handler that was never added has no effect.
            FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;
        }

        protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
        {
            // Adds the scale to the original size in pixels rather than multiplying: 30 px with a
            // scale of 4 gives 34 px.
            SetTextSize(global::Android.Util.ComplexUnitType.Px, originalTextSize + FontScaleManager.Scale);
        }

        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            // Handled on key release before the IME consumes it. Returning false lets the back key
            // continue to its normal handling after BackPressed is raised.
            if ((keyCode == Keycode.Back) && (e.Action == KeyEventActions.Up))
            {
                ClearFocus();
                OnBackButtonPressed();

                return false;
            }

            return base.OnKeyPreIme(keyCode, e);
        }

        protected void OnStartEdit()
        {
            StartEdit?.Invoke(this, System.EventArgs.Empty);
        }

        protected void OnBackButtonPressed()
        {
            BackPressed?.Invoke(this, System.EventArgs.Empty);
        }

        protected override void PerformFiltering(ICharSequence text, int keyCode)
        {
            base.PerformFiltering(text, keyCode);

            if (text != null)
            {
                // Filtering is raised after the base filter call; a null text is reported as an
                // empty string.
                OnFiltering(text?.ToString());
            }
            else
            {
                OnFiltering(string.Empty);
            }
        }

        protected void OnFiltering(string filterText)
        {
            Filtering?.Invoke(this, filterText);
        }
    }
}
