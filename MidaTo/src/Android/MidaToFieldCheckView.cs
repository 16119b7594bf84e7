/*
 * Shows a labelled checkbox row, inflated from a light or dark layout, with optional value text
 * and a clickable row view. The attribute constructors parse attributes before Initialize so that
 * the dark-style choice reaches inflation, and they apply the label text afterwards. Checkbox
 * changes go through ValueCheckBox_CheckedChange into OnValueChanged. That method raises
 * ValueChanged and switches the label between bold and regular fonts. The isInterruptValueChange
 * flag lets the Value setter change the checkbox without raising the event, and a disabled view
 * takes every touch before its children see it.
 */
using System;
using global::Android.Content;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Text;

namespace MidaTo.Android
{
    public class MidaToFieldCheckView : LinearLayout
    {
        /// <summary>
        /// InflateLayout reads this flag, so it only has an effect when ParseAttributes runs before
        /// Initialize. The constructors without attributes leave it false and inflate the light
        /// layout.
        /// </summary>
        bool useDarkStyle;

        MidaToTextView labelTextView;
        MidaToCheckBox valueCheckBox;
        MidaToTextView valueTextView;
        /// <summary>
        /// May be missing from the inflated layout, so every use is null-checked. Without it,
        /// IsAutoCheckDisabled reads false and writes to it are dropped.
        /// </summary>
        MidaToStackRowView stackRowView;

        /// <summary>
        /// True only while the Value setter writes the checkbox. The CheckedChange that this write
        /// causes still reaches OnValueChanged and updates the font, but it does not raise
        /// ValueChanged.
        /// </summary>
        bool isInterruptValueChange;

        public bool IsAutoCheckDisabled
        {
            get => 
                stackRowView == null ? false : stackRowView.IsAutoCheckDisabled;
            set
            {
                if (stackRowView != null)
                    stackRowView.IsAutoCheckDisabled = value;
            }
        }
        public event EventHandler<CompoundButton.CheckedChangeEventArgs> ValueChanged;

        /// <summary>
        /// Holds the translated label from the attributes until ApplyAttributes, because
        /// labelTextView only exists once Initialize has inflated the layout.
        /// </summary>
        string labelText;

        public string LabelText
        {
            get => labelTextView.Text;
            set => labelTextView.Text = value;
        }

        public string ValueText
        {
            get => valueTextView.Text;
            set
            {
                valueTextView.Text = value;
            }
        }

        public bool Value
        {
            get => valueCheckBox.Checked;
            set
            {
                isInterruptValueChange = true;
                valueCheckBox.Checked = value;
                isInterruptValueChange = false;

                // The font is also set here because CheckedChange, and with it OnValueChanged,
                // does not run when the new value equals the current one.
                if (valueCheckBox.Checked)
                    labelTextView.SetFont("arial_bold");
                else
                    labelTextView.SetFont("arial");
            }
        }

        public override bool Enabled

        {

            get { return base.Enabled; }

            set

            {

                // The checkbox is only updated when the state really changes, but base.Enabled is
                // written either way.
                if (base.Enabled != value)
                    valueCheckBox.Enabled = value;

                base.Enabled = value;

            }

        }

        public MidaToFieldCheckView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldCheckView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// ParseAttributes must come first so that useDarkStyle selects the layout. ApplyAttributes
        /// must come last because it writes into the inflated label view.
        /// </summary>
        public MidaToFieldCheckView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ParseAttributes(attrs);

            Initialize();

            ApplyAttributes();
        }

        public MidaToFieldCheckView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            ParseAttributes(attrs);

            Initialize();

            ApplyAttributes();
        }

        void Initialize()
        {
            Orientation = Orientation.Vertical;

            InflateLayout();

            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.midatostackrowview);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.midatotextview_label);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.midatotextview_value);
            valueCheckBox = FindViewById<MidaToCheckBox>(Resource.Id.midatocheckbox_value);
            valueCheckBox.CheckedChange += ValueCheckBox_CheckedChange;
            if (stackRowView != null)
                stackRowView.Click += StackRowView_Click;
        }

        /// <summary>
        /// This virtual method is called from the constructors through Initialize, so an override
        /// runs before the subclass constructor body and cannot rely on anything that body sets.
        /// </summary>
        protected virtual void InflateLayout()
        {
            if(useDarkStyle)
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.widget_midato_stack_field_checkbox_dark, this);
            else
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.widget_midato_stack_field_checkbox, this);
        }
        

        void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                string labelText = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_label_text);

                if (!string.IsNullOrEmpty(labelText))
                {
                    this.labelText = LocalizationManager.Translate(labelText);
                }

                string useDarkSyleString = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_use_dark_style);

                if (!string.IsNullOrEmpty(useDarkSyleString))
                {
                    // TryParse accepts "true" or "false" in any letter case. Any other text leaves
                    // useDarkStyle false.
                    bool.TryParse(useDarkSyleString, out useDarkStyle);
                }

                a.Recycle();
            }
        }

        void ApplyAttributes()
        {
            if (!string.IsNullOrEmpty(labelText))
                LabelText = labelText;
        }

        protected void OnValueChanged(CompoundButton.CheckedChangeEventArgs e)
        {
            // Listeners receive the checkbox, not this view, as the sender.
            if (!isInterruptValueChange)
                ValueChanged?.Invoke(valueCheckBox, e);

            if (e.IsChecked)
                labelTextView.SetFont("arial_bold");
            else
                labelTextView.SetFont("arial");
        }

        protected void ValueCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnValueChanged(e);
        }

        private void StackRowView_Click(object sender, EventArgs e)
        {
            // A row click raises ValueChanged only when IsAutoCheckDisabled is true, which
            // requires stackRowView. The event carries the current Value unchanged, so an
            // unchecked box reports IsChecked false.
            if (IsAutoCheckDisabled)
                OnValueChanged(new CompoundButton.CheckedChangeEventArgs(Value));
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning true while disabled claims every touch for this view, so the checkbox and
            // the row view never receive it.
            if (!Enabled)
                return true;

            return base.OnInterceptTouchEvent(ev);
        }
    }
}
