/*
 * Binds a three-checkbox form model to a view with an optional comment box, and writes each user
 * change straight back into that model. The constructor hands the model to SetSource, which copies
 * its labels, values, info text and comment into the subviews that InitializeContainer looked up.
 * SetSource then installs callbacks that assign into the same model object. InitializeContainer
 * wires each checkbox's ValueChanged and the comment's TextChanged to handlers. Those handlers
 * forward the current value through overridable On... methods to the callbacks, and Alarm lets
 * validation highlight the comment box.
 */
using System;
using System.Linq;

using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Text;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Android
{
    public class DynamicFieldDef3View : Controls.Fields.Dynamic.V2.FormControlBaseView, IValidationField
    {
        /// <summary>
        /// Hooks called with a checkbox's new state or the comment's new text. SetSource points
        /// them at the source model, and being public they can be replaced from outside.
        /// </summary>
        public System.Action<bool> InputValue1Callback;
        public System.Action<bool> InputValue2Callback;
        public System.Action<bool> InputValue3Callback;
        public System.Action<string> InputCommentValueCallback;

        /// <summary>
        /// Looked up in InitializeContainer; every property below dereferences these, so none of
        /// them may be used before that has run.
        /// </summary>
        MidaToFieldCheckSubView value1CheckSubView;
        MidaToFieldCheckSubView value2CheckSubView;
        MidaToFieldCheckSubView value3CheckSubView;
        MidaToEditText commentValueEditText;

        public string Value1Title
        {
            get { return value1CheckSubView.ValueText; }
            // A null title hides the whole checkbox row as Gone, so it takes no space, while an
            // empty string keeps the row visible with blank text. Example: a null CheckBox2Label
            // in SetSource leaves only rows 1 and 3 on screen.
            set
            {
                value1CheckSubView.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible;
                value1CheckSubView.ValueText = value;
            }
        }
        public string Value2Title
        {
            get { return value2CheckSubView.ValueText; }
            set
            {
                value2CheckSubView.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible;
                value2CheckSubView.ValueText = value;
            }
        }

        public string Value3Title
        {
            get { return value3CheckSubView.ValueText; }
            set
            {
                value3CheckSubView.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible;
                value3CheckSubView.ValueText = value;
            }
        }

        public string CommentValue
        {
            get { return commentValueEditText.Text; }
            set { commentValueEditText.Text = value; }
        }

        public bool Value1
        {
            get { return value1CheckSubView.Value; }
            set { value1CheckSubView.Value = value; }
        }

        public bool Value2
        {
            get { return value2CheckSubView.Value; }
            set { value2CheckSubView.Value = value; }
        }

        public bool Value3
        {
            get { return value3CheckSubView.Value; }
            set { value3CheckSubView.Value = value; }
        }

        public bool ShowCommentValue
        {
            // Only Visible counts as shown, so a box that is Invisible reports false here.
            get { return commentValueEditText.Visibility == ViewStates.Visible; }
            set { commentValueEditText.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
        }

        /// <summary>
        /// Used when a form is built from a model. The three constructors below create the view
        /// without one, so nothing is bound and the callbacks stay null until they are assigned.
        /// </summary>
        public DynamicFieldDef3View(Context context, SDCheckbox source) : base(context)
        {
            SetSource(source);
        }

        public DynamicFieldDef3View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public DynamicFieldDef3View(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DynamicFieldDef3View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            // Inflates this field's own layout into the base container before the subviews are
            // looked up, since FindViewById only finds views that are already inflated.
            base.InitializeContainer(Resource.Layout.dynamic_field_def3);

            value1CheckSubView = FindViewById<MidaToFieldCheckSubView>(Resource.Id.value1CheckSubView);
            value2CheckSubView = FindViewById<MidaToFieldCheckSubView>(Resource.Id.value2CheckSubView);
            value3CheckSubView = FindViewById<MidaToFieldCheckSubView>(Resource.Id.value3CheckSubView);
            commentValueEditText = FindViewById<MidaToEditText>(Resource.Id.commentValueEditText);

            // Each checkbox and the comment box push their changes to a matching handler; without
            // these subscriptions the model would never see user edits.
            value1CheckSubView.ValueChanged += Value1CheckSubView_ValueChanged;
            value2CheckSubView.ValueChanged += Value2CheckSubView_ValueChanged;
            value3CheckSubView.ValueChanged += Value3CheckSubView_ValueChanged;
            commentValueEditText.TextChanged += CommentValueEditText_TextChanged;

            // Keeps whatever filters the title already has and appends a 200-character length
            // limit, so a longer title is cut at 200 characters.
            var filters = titleTextView.GetFilters().ToList();
            if(filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }
            filters.Add(new InputFilterLengthFilter(200));
            titleTextView.SetFilters(filters.ToArray());
        }

        /// <summary>
        /// Reads the state from the subview rather than from the event args, so the callback
        /// receives the checkbox's own Value.
        /// </summary>
        void Value1CheckSubView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnInputValue1Callback(value1CheckSubView.Value);
        }

        void Value2CheckSubView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnInputValue2Callback(value2CheckSubView.Value);
        }

        void Value3CheckSubView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnInputValue3Callback(value3CheckSubView.Value);
        }

        protected void CommentValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnInputCommentValueCallback(commentValueEditText.Text);
        }

        /// <summary>
        /// Virtual so a subclass can intercept a change; an override that skips this base call
        /// stops the write-back to the model.
        /// </summary>
        protected virtual void OnInputValue1Callback(bool result)
        {
            InputValue1Callback?.Invoke(result);
        }

        protected virtual void OnInputValue2Callback(bool result)
        {
            InputValue2Callback?.Invoke(result);
        }

        protected virtual void OnInputValue3Callback(bool result)
        {
            InputValue3Callback?.Invoke(result);
        }

        protected virtual void OnInputCommentValueCallback(string result)
        {
            InputCommentValueCallback?.Invoke(result);
        }

        /// <summary>
        /// Requires InitializeContainer to have run, because every setter here dereferences the
        /// subviews. Values are loaded first and the callbacks are assigned last, so on a fresh
        /// view any change event raised while loading finds them null and writes nothing back.
        /// </summary>
        void SetSource(SDCheckbox source)
        {
            FieldId = source.Id;
            Title = source.Label;
            Pictures = source.Images;

            Value1Title = source.CheckBox1Label;
            Value1 = source.CheckBox1Value;
            Value2Title = source.CheckBox2Label;
            Value2 = source.CheckBox2Value;
            Value3Title = source.CheckBox3Label;
            Value3 = source.CheckBox3Value;

            InfoMessage = source.Information;

            CommentValue = source.Comment;
            ShowCommentValue = source.ShowComment;

            // Each lambda captures source itself, so later edits land on the same model object
            // that was passed to the constructor.
            InputValue1Callback = new System.Action<bool>((result) =>
            {
                source.CheckBox1Value = result;
            });

            InputValue2Callback = new System.Action<bool>((result) =>
            {
                source.CheckBox2Value = result;
            });

            InputValue3Callback = new System.Action<bool>((result) =>
            {
                source.CheckBox3Value = result;
            });

            InputCommentValueCallback = new System.Action<string>((result) =>
            {
                source.Comment = result;
            });
        }

        /// <summary>
        /// Validation highlight goes only to the comment box.
        /// </summary>
        public void Alarm(bool show = true)
        {
            // Passes show through, so Alarm(false) clears the comment box highlight.
            commentValueEditText.Alarm(show);
        }
    }
}
