/*
 * Shows name, email and phone inside an expandable field, each as either an editable box or a
 * read-only text row inside a horizontal scroll. The permissionForEdit flag decides which of the
 * two is shown. Each change to it, and each UseAutoLink assignment, goes through
 * UpdatePermissionForEdit, which also runs at the end of Initialize. Typing in any box passes
 * through its TextChanged handler into OnValueChanged, which raises ValueChanged with the box's
 * text and an Input tag. Alarm expands the field and marks the box that AlarmField selects, and a
 * small transformation class appends a trailing space to the text it displays.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using MidaTo.Android.Managers;
using Vector.Xamarin;
using XamSvg;
using static MidaTo.Android.MidaToFieldExpandableInfoEditType1View;

namespace MidaTo.Android
{
    public class MidaToFieldExpandableInfoEditType1View : LinearLayout, IValidationField
    {
        private MidaToEditText nameEditText;
        private MidaToEditText emailEditText;
        private MidaToEditText phoneEditText;

        private MidaToExpandableField expandableField;

        /// <summary>
        /// Key listeners given back to the edit texts in edit mode. ChangeStateForEditText only
        /// restores one that is not null.
        /// </summary>
        IKeyListener nameBaseIKeyListener;
        IKeyListener emailBaseIKeyListener;
        IKeyListener phoneBaseIKeyListener;

        bool useAutoLink;

        /// <summary>
        /// These are the read-only counterparts of the edit texts. Initialize hides their scroll
        /// containers, then UpdatePermissionForEdit sets them from permissionForEdit.
        /// </summary>
        HorizontalScrollView emailTextViewScroll;
        TextView emailTextView;

        HorizontalScrollView phoneTextViewScroll;
        TextView phoneTextView;

        HorizontalScrollView nameTextViewScroll;
        TextView nameTextView;

        /// <summary>
        /// Starts true, so a new view shows the edit texts, and the PermissionForEdit setter only
        /// does work when the value flips.
        /// </summary>
        bool permissionForEdit = true;
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// An immutable snapshot built when the event fires, so Text keeps the box's text from that
        /// moment even if the box changes later.
        /// </summary>
        public class ValueChangedEventArgs : EventArgs
        {
            string text;
            Input input;

            public string Text
            {
                get => text;
            }

            public Input Input
            {
                get => input;
            }

            public ValueChangedEventArgs(string text, Input input)
            {
                this.text = text;
                this.input = input;
            }
        }

        public enum Input {Name, Email, Phone}

        public string Title
        {
            get => expandableField.Title;
            set
            {
                expandableField.Title = value;
            }
        }

        public int TitleMaxLines
        {
            set => expandableField.TitleMaxlines = value;
        }

        public string Name
        {
            get => nameEditText.Text;
            // Writes both the edit text and the read-only view so they match whichever mode is
            // shown. The translated placeholder goes only on the read-only view, and only for a
            // null or empty value.
            set
            {
                nameEditText.Text = value;
                nameTextView.Text = value;

                if (string.IsNullOrEmpty(value))
                {
                    nameTextView.Hint = LocalizationManager.Translate("Name");
                }
            }
        }

        public string Email
        {
            get => emailEditText.Text;
            // Uses the same two-view write as Name, with the translated Email placeholder for an
            // empty value.
            set
            {
                emailEditText.Text = value;
                emailTextView.Text = value;

                if (string.IsNullOrEmpty(value))
                {
                    emailTextView.Hint = LocalizationManager.Translate("Email");
                }
            }
        }

        public string Phone
        {
            get => phoneEditText.Text;
            set
            {
                phoneEditText.Text = value;
                phoneTextView.Text = value;

                if (string.IsNullOrEmpty(value))
                {
                    phoneTextView.Hint = LocalizationManager.Translate("Phone");
                }
            }
        }

        /// <summary>
        /// Defaults to Input.Name, the first enum value, so Alarm marks the name box until another
        /// input is chosen.
        /// </summary>
        public Input AlarmField { get; set; }

        public bool IsExpanded
        {
            get => expandableField.IsExpanded;
            set => expandableField.IsExpanded = value;
        }

        public bool PermissionForEdit
        {
            get => permissionForEdit;
            set
            {
                // Assigning the same value is ignored, so UpdatePermissionForEdit only runs on a
                // real change.
                if (permissionForEdit != value)
                {
                    permissionForEdit = value;
                    UpdatePermissionForEdit();
                }
            }
        }

        public bool UseAutoLink
        {
            get => useAutoLink;
            set
            {
                // Unlike PermissionForEdit, this setter calls UpdatePermissionForEdit on every
                // assignment, even an unchanged one.
                useAutoLink = value;

                if (useAutoLink)
                {
                    emailEditText.UseAutoLink = emailEditText.UseAutoLink = phoneEditText.UseAutoLink = true;
                }
                else
                {
                    emailEditText.UseAutoLink = emailEditText.UseAutoLink = phoneEditText.UseAutoLink = false;
                }

                UpdatePermissionForEdit();
            }
        }

        #region Constructors

        public MidaToFieldExpandableInfoEditType1View(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldExpandableInfoEditType1View(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldExpandableInfoEditType1View(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldExpandableInfoEditType1View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        #endregion

        /// <summary>
        /// Runs from every constructor before ParseAttributes. It makes all three edit texts
        /// visible and then lets UpdatePermissionForEdit apply the starting permission.
        /// </summary>
        protected void Initialize()
        {
            // needed to intercept touches
            this.Clickable = true;

            this.Orientation = Orientation.Vertical;

            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.widget_midato_stack_field_expandable_info_edit_type_1, this);

            expandableField = FindViewById<MidaToExpandableField>(Resource.Id.midatoexpandablefield);

            emailTextViewScroll = FindViewById<HorizontalScrollView>(Resource.Id.emailTextViewScroll);
            emailTextView = FindViewById<TextView>(Resource.Id.emailTextView);

            phoneTextViewScroll = FindViewById<HorizontalScrollView>(Resource.Id.phoneTextViewScroll);
            phoneTextView = FindViewById<TextView>(Resource.Id.phoneTextView);

            nameTextViewScroll = FindViewById<HorizontalScrollView>(Resource.Id.nameTextViewScroll);
            nameTextView = FindViewById<TextView>(Resource.Id.nameTextView);
            
            nameEditText = FindViewById<MidaToEditText>(Resource.Id.midatoedittext_name);
            // The name box capitalises each word. The email box has sentence capitalisation
            // cleared from whatever input type the layout gave it.
            nameEditText.InputType |= InputTypes.TextFlagCapWords;

            emailEditText = FindViewById<MidaToEditText>(Resource.Id.midatoedittext_email);
            emailEditText.UseAutoLink = true;
            emailEditText.InputType = emailEditText.InputType & ~InputTypes.TextFlagCapSentences;

            phoneEditText = FindViewById<MidaToEditText>(Resource.Id.midatoedittext_phone);
            emailEditText.UseAutoLink = true;
            phoneEditText.TransformationMethod = new NumericKeyboardTransformationMethod();

            nameEditText.TextChanged += NameEditText_TextChanged;
            emailEditText.TextChanged += EmailEditText_TextChanged;
            phoneEditText.TextChanged += PhoneEditText_TextChanged;

            nameTextViewScroll.Visibility = ViewStates.Gone;
            emailTextViewScroll.Visibility = ViewStates.Gone;
            phoneTextViewScroll.Visibility = ViewStates.Gone;

            nameEditText.Visibility = ViewStates.Visible;
            emailEditText.Visibility = ViewStates.Visible;
            phoneEditText.Visibility = ViewStates.Visible;

            UpdatePermissionForEdit();
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {

        }

        protected void NameEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A change that neither removed nor inserted characters is ignored, for example
            // BeforeCount 0 and AfterCount 0. Typing "a" into an empty box (0 removed, 1 inserted)
            // or clearing "ab" (2 removed, 0 inserted) is reported. The email and phone handlers
            // use the same test.
            if (e.BeforeCount == 0 && e.AfterCount == 0)
            {
                return;
            }

            OnValueChanged(nameEditText, Input.Name);
        }

        protected void EmailEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.BeforeCount == 0 && e.AfterCount == 0)
            {
                return;
            }

            OnValueChanged(emailEditText, Input.Email);
        }

        protected void PhoneEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(e.BeforeCount == 0 && e.AfterCount == 0)
            {
                return;
            }

            OnValueChanged(phoneEditText, Input.Phone);
        }

        protected void OnValueChanged(MidaToEditText view, Input type)
        {
            // The changed edit text is the sender, and its full current text, not just the changed
            // span, goes into the arguments.
            ValueChanged?.Invoke(view, new ValueChangedEventArgs(view.Text, type));
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While disabled, returning true claims every touch, so no child view receives it.
            if (!Enabled)
                return true;

            return base.OnInterceptTouchEvent(ev);
        }

        void UpdatePermissionForEdit()
        {
            // Each edit text is set from permissionForEdit. The read-only scroll rows are then
            // passed the same flag through GoneIfTrue, so both sets of views follow one value.
            ChangeStateForEditText(nameEditText, nameBaseIKeyListener);
            ChangeStateForEditText(emailEditText, emailBaseIKeyListener);
            ChangeStateForEditText(phoneEditText, phoneBaseIKeyListener);

            nameTextViewScroll.GoneIfTrue(permissionForEdit);
            emailTextViewScroll.GoneIfTrue(permissionForEdit);
            phoneTextViewScroll.GoneIfTrue(permissionForEdit);
        }

        void ChangeStateForEditText(MidaToEditText editText, IKeyListener baseKeyListener)
        {
            // Without permission the box is only hidden. Its enabled and focus flags stay as they
            // were; only the edit branch below resets them.
            if (!permissionForEdit)
            {
                editText.Visibility = ViewStates.Gone;
            }
            else
            {
                editText.Visibility = ViewStates.Visible;

                editText.Enabled = editText.Focusable = editText.FocusableInTouchMode = true;
                // Edit mode restores a fixed dark text colour and clears any ellipsis truncation
                // before restoring a saved key listener.
                editText.SetTextColor(Color.ParseColor("#1e1e1e"));

                editText.Ellipsize = null;

                if(baseKeyListener != null)
                    editText.KeyListener = baseKeyListener;
            }
        }

        public void Alarm(bool show = true)
        {
            // Showing an alarm first expands a collapsed field. Clearing one (show false) leaves
            // the expansion as it is.
            if (show && !IsExpanded)
            {
                IsExpanded = true;
            }

            // Only the box selected by AlarmField is marked or cleared. The other two are not
            // touched, so an alarm set before AlarmField changed stays on its box.
            switch (AlarmField)
            {
                case Input.Name:
                    nameEditText.Alarm(show);
                    break;
                case Input.Email:
                    emailEditText.Alarm(show);
                    break;
                case Input.Phone:
                    phoneEditText.Alarm(show);
                    break;
            }
        }
    }

    /// <summary>
    /// The override returns the source text, or a copy with a space added, instead of the base
    /// class's masked form.
    /// </summary>
    public class NumericAutoLinkKeyboardTransformationMethod : PasswordTransformationMethod
    {
        public override ICharSequence GetTransformationFormatted(ICharSequence source, global::Android.Views.View view)
        {
            // The text gets one trailing space unless its first space is already its last
            // character. For example, "abc" becomes "abc ", "ab " is returned as is, and "a b"
            // becomes "a b " because its first space is at index 1, not 2.
            if(source.IndexOf(" ") != source.Length() - 1)
            {
                return new Java.Lang.String(source.ToString() + " ");
            }
            else
            {
                return source;
            }
        }
    }
}
