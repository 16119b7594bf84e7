/*
 * Binds a single checkbox plus a free-text box to a model, writing each toggle and each text edit
 * back into it. SetSource copies the model's header fields, checkbox label and state, and text
 * into the subviews, then sets callbacks that assign into the same model. InitializeContainer must
 * have run first, because those setters dereference the subviews. Change events from the checkbox
 * and the text box pass through overridable On... methods to those callbacks, and Alarm highlights
 * the text box for validation.
 */
using System;

using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Text;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared.Models.Forms.Controls;
using System.Linq;

namespace MidaTo.Android
{
    public class DynamicFieldDef6View : Controls.Fields.Dynamic.V2.FormControlBaseView, IValidationField
    {
        public System.Action<bool> InputValueCallback;
        public System.Action<string> InputCommentValueCallback;

        MidaToFieldCheckSubView valueCheckSubView;
        MidaToEditText commentValueEditText;

        /// <summary>
        /// Unlike the three-checkbox field, a null label here does not hide the checkbox; it only
        /// sets the text.
        /// </summary>
        public string ValueTitle
        {
            get { return valueCheckSubView.ValueText; }
            set { valueCheckSubView.ValueText = value; }
        }

        public bool Value
        {
            get { return valueCheckSubView.Value; }
            set { valueCheckSubView.Value = value; }
        }

        public string CommentValue
        {
            get { return commentValueEditText.Text; }
            set { commentValueEditText.Text = value; }
        }

        public DynamicFieldDef6View(Context context, SDCheckboxWithTextInput source) : base(context)
        {
            SetSource(source);
        }

        public DynamicFieldDef6View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public DynamicFieldDef6View(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DynamicFieldDef6View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.dynamic_field_def6);

            valueCheckSubView = FindViewById<MidaToFieldCheckSubView>(Resource.Id.valueCheckSubView);
            commentValueEditText = FindViewById<MidaToEditText>(Resource.Id.commentValueEditText);

            // Without these subscriptions neither the toggle nor the typed text would reach the
            // model.
            valueCheckSubView.ValueChanged += ValueCheckSubView_ValueChanged;
            commentValueEditText.TextChanged += CommentValueEditText_TextChanged;

            var filters = titleTextView.GetFilters().ToList();
            if(filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }
            // Appends a 200-character limit to the title's existing filters.
            filters.Add(new InputFilterLengthFilter(200));
            titleTextView.SetFilters(filters.ToArray());
        }


        void ValueCheckSubView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnInputValueCallback(valueCheckSubView.Value);
        }

        protected void CommentValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnInputCommentValueCallback(commentValueEditText.Text);
        }

        /// <summary>
        /// Virtual so a subclass can intercept a change; skipping the base call stops the
        /// write-back to source.CheckBoxValue.
        /// </summary>
        protected virtual void OnInputValueCallback(bool result)
        {
            InputValueCallback?.Invoke(result);
        }

        protected virtual void OnInputCommentValueCallback(string result)
        {
            InputCommentValueCallback?.Invoke(result);
        }

        void SetSource(SDCheckboxWithTextInput source)
        {
            FieldId = source.Id;
            Title = source.Label;
            Pictures = source.Images;
            InfoMessage = source.Information;

            ValueTitle = source.CheckBoxLabel;
            Value = source.CheckBoxValue;

            // Assigning the text raises TextChanged, but on a fresh view the comment callback is
            // still unset at this point, so loading does not rewrite the model.
            CommentValue = source.Text;

            // Both closures capture source, so edits go into the model object passed to the
            // constructor.
            InputValueCallback = new System.Action<bool>((result) =>
            {
                source.CheckBoxValue = result;
            });

            InputCommentValueCallback = new System.Action<string>((result) =>
            {
                source.Text = result;
            });
        }

        public void Alarm(bool show = true)
        {
            commentValueEditText.Alarm();
        }
    }
}
