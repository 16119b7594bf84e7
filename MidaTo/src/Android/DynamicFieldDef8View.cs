/*
 * Binds a multiline text model to one edit box, writing each text change back into the model's
 * Text. SetSource loads the header fields and text, then sets the callback. InitializeContainer
 * finds the edit box, hooks its TextChanged and caps the title length. KeyboardType reconfigures
 * the edit box's input type, key listener, transformation and typeface for plain text, decimal or
 * integer entry; SetSource does not assign it, so it stays at its default unless set.
 */
using System;
using System.Linq;

using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Widget;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Android
{
    public class DynamicFieldDef8View : Controls.Fields.Dynamic.V2.FormControlBaseView, IValidationField
    {
        public System.Action<string> InputValueCallback;

        MidaToEditText valueEditText;
        /// <summary>
        /// Backing value for KeyboardType; the edit box is reconfigured only through the property
        /// setter.
        /// </summary>
        KeyboardTypes keyboardType;

        public string Value
        {
            get { return valueEditText.Text; }
            set { valueEditText.Text = value; }
        }

        public string Hint
        {
            get { return valueEditText.Hint; }
            set { valueEditText.Hint = value; }
        }

        public KeyboardTypes KeyboardType
        {
            get { return keyboardType; }
            set
            {
                keyboardType = value;

                // Any value other than the three handled ones is stored but leaves the edit box as
                // it was.
                switch (keyboardType)
                {
                    default:
                        {
                            break;
                        }
                    case KeyboardTypes.String:
                        {
                            // Text entry with auto-text on and no automatic capitalisation.
                            // TransformationMethod is cleared so a numeric transformation left by
                            // an earlier numeric setting no longer applies.
                            valueEditText.KeyListener = TextKeyListener.GetInstance(true, TextKeyListener.Capitalize.None);
                            valueEditText.TransformationMethod = null;
                            valueEditText.InputType = InputTypes.ClassText;
                            break;
                        }
                    case KeyboardTypes.Decimal:
                        {
                            // The digits listener is assigned after InputType, because setting
                            // InputType installs a key listener of its own that would otherwise
                            // replace it. Only digits, '.' and ',' are accepted, so both "3.5" and
                            // "3,5" can be typed.
                            valueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                            valueEditText.KeyListener = DigitsKeyListener.GetInstance("." + ",0123456789");
                            valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();

                            // The numeric modes switch the box to the bold Arial typeface; the
                            // String case does not reset it.
                            valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                            break;
                        }
                    case KeyboardTypes.Integer:
                        {
                            valueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                            valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();

                            valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                            // Only 0-9 are accepted, so "12.5" cannot be typed. The listener is
                            // set last for the same reason as in the decimal case.
                            valueEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789");
                            break;
                        }
                }
            }
        }

        public DynamicFieldDef8View(Context context, SDMultilineTextInput source) : base(context)
        {
            SetSource(source);
        }

        public DynamicFieldDef8View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public DynamicFieldDef8View(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DynamicFieldDef8View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.dynamic_field_def8);

            valueEditText = FindViewById<MidaToEditText>(Resource.Id.valueEditText);
            // Every keystroke goes through this handler to the callback, which keeps source.Text
            // current without an explicit save.
            valueEditText.TextChanged += ValueEditText_TextChanged;

            var filters = titleTextView.GetFilters().ToList();
            if(filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }
            // Appends a 500-character limit to the title's existing filters.
            filters.Add(new InputFilterLengthFilter(500));
            titleTextView.SetFilters(filters.ToArray());
        }

        protected virtual void OnInputValueCallback(string result)
        {
            InputValueCallback?.Invoke(result);
        }

        void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Fires on every edit, including the initial Value set in SetSource. On a new view the
            // callback is still null at that moment, so loading does not write back.
            OnInputValueCallback(valueEditText.Text);
        }

        void SetSource(SDMultilineTextInput source)
        {
            FieldId = source.Id;
            Title = source.Label;
            Pictures = source.Images;
            InfoMessage = source.Information;

            Value = source.Text;

            // Captures source, so each edit replaces the Text of the model passed to the
            // constructor.
            InputValueCallback = new System.Action<string>((result) =>
            {
                source.Text = result;
            });
        }

        public void Alarm(bool show = true)
        {
            valueEditText.Alarm();
        }
    }
}
