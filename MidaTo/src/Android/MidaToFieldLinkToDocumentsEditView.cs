/*
 * Shows a labelled text field that switches between a plain edit text and a panel of go-to and
 * edit buttons. IsEditing decides which side is visible: true hides the edit text and shows the
 * panel, picking the go-to button's visibility from Value and GoToForceVisible and the edit
 * button's from CanEdit. The edit button switches back to the edit text without clearing
 * IsEditing, so the keyboard's Done action returns to the panel. Text changes are re-raised as
 * ValueChanged and go-to taps as GoToButtonClick. Initialize must run first in each constructor,
 * because the properties and handlers use the child views it looks up.
 */
namespace MidaTo.Android
{
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Runtime;
    using global::Android.Text;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using System;

    public class MidaToFieldLinkToDocumentsEditView : LinearLayout, IValidationField
    {
        public event EventHandler<TextChangedEventArgs> ValueChanged;

        public event EventHandler GoToButtonClick;

        /// <summary>
        /// Set only through GoToForceVisible, and read again each time IsEditing is switched on.
        /// </summary>
        private bool goToForceVisible;
        private bool isEditing;

        MidaToTextView labelTextView;
        MidaToEditText valueEditText;

        LinearLayout linkToDocumentsButtonsPanel;
        MidaToButton linkToDocumentsGoToButton;
        MidaToButton linkToDocumentsEditButton;

        MidaToStackRowView stackRowView;

        public string LabelText
        {
            get
            {
                return this.labelTextView.Text;
            }
            set
            {
                this.labelTextView.Text = value;
            }
        }

        public string Value
        {
            get
            {
                return this.valueEditText.Text;
            }
            set
            {
                this.valueEditText.Text = value;
            }
        }

        /// <summary>
        /// Read only when IsEditing is set to true; changing it later does not update the edit
        /// button until IsEditing is assigned again.
        /// </summary>
        public bool CanEdit { get; set; }

        public bool GoToForceVisible
        {
            get
            {
                return this.goToForceVisible;
            }
            set
            {
                // Setting true shows the panel and the go-to button at once, even when not
                // editing; setting false hides nothing and only affects later IsEditing
                // assignments.
                this.goToForceVisible = value;

                if (this.goToForceVisible && this.linkToDocumentsButtonsPanel != null)
                {
                    this.linkToDocumentsButtonsPanel.Visibility = ViewStates.Visible;

                    if (this.linkToDocumentsGoToButton != null)
                    {
                        this.linkToDocumentsGoToButton.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        private string goToButtonText;
        public string GoToButtonText
        {
            get
            {
                return this.goToButtonText;
            }

            set
            {
                // The getter returns this field, not the button's current text.
                this.goToButtonText = value;

                if (this.linkToDocumentsGoToButton != null)
                {
                    this.linkToDocumentsGoToButton.Text = this.goToButtonText;
                }
            }
        }

        public bool IsEditing
        {
            get
            {
                return this.isEditing;
            }
            set
            {
                this.isEditing = value;

                // Example: with Value "" and GoToForceVisible false, editing shows the panel but
                // hides the go-to button; with Value "A1" the button shows. The edit button
                // follows CanEdit as it stands at this moment.
                if (this.isEditing)
                {
                    this.valueEditText.Visibility = ViewStates.Gone;

                    this.linkToDocumentsButtonsPanel.Visibility = ViewStates.Visible;
                    this.linkToDocumentsGoToButton.Visibility = !string.IsNullOrEmpty(this.Value) || this.goToForceVisible ? ViewStates.Visible : ViewStates.Gone;
                    this.linkToDocumentsEditButton.Visibility = this.CanEdit ? ViewStates.Visible : ViewStates.Gone;
                }
                else
                {
                    // Leaving edit mode only swaps the panel for the edit text; the button
                    // visibilities set earlier stay as they were.
                    this.linkToDocumentsButtonsPanel.Visibility = ViewStates.Gone;
                    this.valueEditText.Visibility = ViewStates.Visible;
                }
            }
        }

        public InputTypes InputType
        {
            get
            {
                return this.valueEditText.InputType;
            }
            set
            {
                // This replaces the whole input type, including the cap-sentences and
                // no-suggestions flags cleared in Initialize.
                this.valueEditText.InputType = value;
            }
        }

        public MidaToFieldLinkToDocumentsEditView(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToFieldLinkToDocumentsEditView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public MidaToFieldLinkToDocumentsEditView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
            // Attributes are read after Initialize because the label exists only once the layout
            // is inflated.
            this.ParseAttributes(attrs);
        }

        public MidaToFieldLinkToDocumentsEditView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize();
            this.ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            this.Clickable = true;
            this.Orientation = global::Android.Widget.Orientation.Vertical;

            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.MidaToFieldLinkToDocumentsEditView, this);
            
            this.labelTextView = this.FindViewById<MidaToTextView>(Resource.Id.LabelTextView);
            this.valueEditText = this.FindViewById<MidaToEditText>(Resource.Id.ValueEditText);

            // Both flags are removed from whatever the layout set, so the keyboard does not
            // capitalise sentences automatically and suggestions are not suppressed by this flag.
            this.valueEditText.InputType &= ~InputTypes.TextFlagCapSentences;
            this.valueEditText.InputType &= ~InputTypes.TextFlagNoSuggestions;

            this.linkToDocumentsButtonsPanel = this.FindViewById<LinearLayout>(Resource.Id.LinkToDocumentsButtonsPanel);
            this.linkToDocumentsGoToButton = this.FindViewById<MidaToButton>(Resource.Id.LinkToDocumentsGoToButton);
            this.linkToDocumentsEditButton = this.FindViewById<MidaToButton>(Resource.Id.LinkToDocumentsEditButton);

            this.stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.StackRowView);

            this.valueEditText.TextChanged += ValueEditText_TextChanged;
            this.valueEditText.EditorAction += ValueEditText_EditorAction;

            this.linkToDocumentsGoToButton.Click += LinkToDocumentsGoToButton_Click;
            this.linkToDocumentsEditButton.Click += LinkToDocumentsEditButton_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // Only the shared labelKey is read; an empty or missing key leaves the label text from
            // the layout.
            using (var a = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var labelKey = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelKey);

                if (!string.IsNullOrEmpty(labelKey))
                {
                    this.LabelText = LocalizationManager.Translate(labelKey);
                }

                a.Recycle();
            }
        }

        protected void OnValueChanged(TextChangedEventArgs e)
        {
            var handler = this.ValueChanged;

            if (handler != null)
            {
                // The sender is the inner edit text, not this view.
                handler(this.valueEditText, e);
            }
        }

        protected void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.OnValueChanged(e);
        }

        protected void ValueEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only Done while IsEditing is true switches back to the panel; other actions, and
            // Done outside edit mode, leave the layout unchanged. The button visibilities are not
            // recomputed here.
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done
                && this.IsEditing)
            {
                this.valueEditText.Visibility = ViewStates.Gone;

                this.linkToDocumentsButtonsPanel.Visibility = ViewStates.Visible;
            }
        }

        protected void LinkToDocumentsEditButton_Click(object sender, EventArgs e)
        {
            // IsEditing stays true here, which is what lets the Done action in
            // ValueEditText_EditorAction return to the panel.
            this.linkToDocumentsButtonsPanel.Visibility = ViewStates.Gone;
            this.valueEditText.Visibility = ViewStates.Visible;

            // Posted so the call runs on the UI thread after this handler returns, once the edit
            // text has been made visible again.
            this.stackRowView.Post(() => this.stackRowView.FindSpecialInput(this.stackRowView));
        }

        protected void LinkToDocumentsGoToButton_Click(object sender, EventArgs e)
        {
            EventHandler handler = this.GoToButtonClick;

            if (handler != null)
            {
                // The go-to button is passed as the sender, and the click's own EventArgs are
                // forwarded.
                handler(this.linkToDocumentsGoToButton, e);
            }
        }

        #region Override

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While disabled, true is returned so touches never reach the edit text or the
            // buttons.
            return !this.Enabled
                   || base.OnInterceptTouchEvent(ev);
        }

        #endregion Override

        #region Validation

        public void Alarm(bool show = true)
        {
            // Only forwards the flag to the stack row view.
            stackRowView.Alarm(show);
        }

        #endregion Validation
    }
}
