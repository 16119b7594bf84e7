/*
 * Provides a form field where the user picks one of three severities with radio buttons: 1 is low,
 * 2 is medium and 3 is high. The buttons and label are inflated from a layout and sit inside a
 * stack row that can show an alarm. Constructors that receive an attribute set first read label
 * texts and low-button styling into fields. Initialize then inflates and wires the views, and
 * ApplyAttributes pushes the stored values, or translated defaults, onto them. Checking any button
 * clears the other two, bolds its text, stores the value and raises ValueChanged.
 */
using System;
using global::Android.App;
using global::Android.Appwidget;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Icu.Text;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Telephony;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using String = Java.Lang.String;

namespace MidaTo.Android
{
    /// <summary>
    /// Receives the newly selected severity, which is 1, 2 or 3; clearing the selection never
    /// raises it.
    /// </summary>
    public delegate void OnSeverityValueChanged(int newValue);

    public class MidaToFieldSeverityView : LinearLayout, IValidationField
    {
        private MidaToTextView labelTextView;

        private MidaToStackRowView stackRowView;
        
        private RadioButton lowBtn;
        private RadioButton mediumBtn;
        private RadioButton highBtn;

        /// <summary>
        /// Holds 0 when nothing is selected, otherwise the severity of the checked button.
        /// </summary>
        private int intValue;

        private string _labelText;
        private string _lowLabelText;
        private string _mediumLabelText;
        private string _highLabelText;

        /// <summary>
        /// Resource id of the low button's drawable; 0 means the attribute was absent, and
        /// ApplyAttributes then leaves the button unchanged.
        /// </summary>
        private int _lowDrawable;
        private int _medDrawable;
        private int _highDrawable;

        private int _lowTextColorSelector;

        /// <summary>
        /// Raised from RaiseEvent, both for user taps and for Value assignments that change a
        /// button's checked state.
        /// </summary>
        public event OnSeverityValueChanged ValueChanged;

        /// <summary>
        /// With no attribute set, ParseAttributes is skipped, so every text falls back to the
        /// defaults in ApplyAttributes.
        /// </summary>
        public MidaToFieldSeverityView(Context context) : base(context)
        {
            Initialize();
            ApplyAttributes();
        }

        public MidaToFieldSeverityView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // ParseAttributes only fills fields, so it can run before the views exist;
            // ApplyAttributes must come after Initialize because it writes to the views Initialize
            // finds.
            ParseAttributes(attrs);
            Initialize();
            ApplyAttributes();
        }

        public MidaToFieldSeverityView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            ParseAttributes(attrs);
            Initialize();
            ApplyAttributes();
        }

        public MidaToFieldSeverityView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            ParseAttributes(attrs);
            Initialize();
            ApplyAttributes();
        }

        /// <summary>
        /// Passes the alarm state straight to the surrounding stack row.
        /// </summary>
        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object, so only the views are wired and
        /// ApplyAttributes does not run.
        /// </summary>
        protected MidaToFieldSeverityView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        private void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldSeverityViewAttributes))
            {
                var text = a.GetString(Resource.Styleable.MidaToStackFieldSeverityViewAttributes_labelText);
                // An absent or empty attribute leaves the field null, which makes ApplyAttributes
                // use its default text.
                if (!string.IsNullOrEmpty(text))
                {
                    _labelText = LocalizationManager.Translate(text);
                }

                text = a.GetString(Resource.Styleable.MidaToStackFieldSeverityViewAttributes_lowRadioText);
                if (!string.IsNullOrEmpty(text))
                {
                    _lowLabelText = LocalizationManager.Translate(text);
                }
                
                text = a.GetString(Resource.Styleable.MidaToStackFieldSeverityViewAttributes_mediumRadioText);
                if (!string.IsNullOrEmpty(text))
                {
                    _mediumLabelText = LocalizationManager.Translate(text);
                }
                
                text = a.GetString(Resource.Styleable.MidaToStackFieldSeverityViewAttributes_highRadioText);
                if (!string.IsNullOrEmpty(text))
                {
                    _highLabelText = LocalizationManager.Translate(text);
                }

                var resId = a.GetResourceId(Resource.Styleable.MidaToStackFieldSeverityViewAttributes_lowDrawable, 0);
                // GetResourceId returns the default 0 when the attribute is missing, so only
                // positive ids are stored.
                if (resId > 0)
                {
                    _lowDrawable = resId;
                }
                
                resId = a.GetResourceId(Resource.Styleable.MidaToStackFieldSeverityViewAttributes_lowTextColorSelector, 0);
                if (resId > 0)
                {
                    _lowTextColorSelector = resId;
                }
                
                a.Recycle();
            }
        }

        private void ApplyAttributes()
        {
            labelTextView.Text = string.IsNullOrEmpty(_labelText) ? "Severity" : _labelText;
            // Button defaults are passed through LocalizationManager; attribute texts were already
            // translated in ParseAttributes.
            lowBtn.Text = string.IsNullOrEmpty(_lowLabelText) ? LocalizationManager.Translate("Low") : _lowLabelText;
            mediumBtn.Text = string.IsNullOrEmpty(_mediumLabelText) ? LocalizationManager.Translate("Medium1") : _mediumLabelText;
            highBtn.Text = string.IsNullOrEmpty(_highLabelText) ? LocalizationManager.Translate("High") : _highLabelText;

            if (_lowDrawable > 0)
            {
                lowBtn.SetBackgroundResource(_lowDrawable);
                // The same resource is used for both the background and the radio indicator.
                lowBtn.SetButtonDrawable(AndroidX.Core.Content.Resources.ResourcesCompat.GetDrawable(Resources, _lowDrawable, null));
            }
            
            if (_lowTextColorSelector > 0)
            {
                lowBtn.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(Context, _lowTextColorSelector));
            }
        }
        
        private void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            // Inflating into this view adds the layout's children here, so the FindViewById calls
            // below can resolve them.
            InflateLayout();

            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stack_row_view);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            
            lowBtn = FindViewById<RadioButton>(Resource.Id.lowBtn);
            // Each handler runs on both check and uncheck, which is why it returns early when its
            // own button is not checked.
            lowBtn.CheckedChange += LowBtn_CheckedChange;

            mediumBtn = FindViewById<RadioButton>(Resource.Id.mediumBtn);
            mediumBtn.CheckedChange += MediumBtn_CheckedChange;

            highBtn = FindViewById<RadioButton>(Resource.Id.highBtn);
            highBtn.CheckedChange += HighBtn_CheckedChange;
        }

        private void LowBtn_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Clearing the sibling buttons below fires their handlers as well, and this guard
            // stops them there. For example, tapping medium while low is checked makes the low
            // handler return, so only ValueChanged(2) is raised.
            if (!lowBtn.Checked)
            {
                return;
            }

            mediumBtn.Checked = false;
            highBtn.Checked = false;

            lowBtn.Typeface = Typeface.DefaultBold;
            mediumBtn.Typeface = Typeface.Default;
            highBtn.Typeface = Typeface.Default;

            this.RaiseEvent(1);
        }

        private void MediumBtn_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!mediumBtn.Checked)
            {
                return;
            }

            lowBtn.Checked = false;
            highBtn.Checked = false;

            lowBtn.Typeface = Typeface.Default;
            mediumBtn.Typeface = Typeface.DefaultBold;
            highBtn.Typeface = Typeface.Default;

            this.RaiseEvent(2);
        }

        private void HighBtn_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!highBtn.Checked)
            {
                return;
            }

            mediumBtn.Checked = false;
            lowBtn.Checked = false;

            lowBtn.Typeface = Typeface.Default;
            mediumBtn.Typeface = Typeface.Default;
            highBtn.Typeface = Typeface.DefaultBold;

            this.RaiseEvent(3);
        }

        /// <summary>
        /// Stores the value before notifying, so subscribers that read Value see the new selection.
        /// </summary>
        private void RaiseEvent(int value)
        {
            intValue = value;
            ValueChanged?.Invoke(value);
        }

        public int Value
        {
            get => intValue;
            set
            {
                // Out-of-range input is clamped: 7 becomes 3, and -2 becomes 0.
                intValue = (int)MathHelper.Clamp(value, 0, 3);

                // Setting Checked fires the button handlers whenever the state changes. Assigning
                // 2 while low is checked raises ValueChanged(2). Assigning the value already
                // selected changes nothing and raises nothing, and 0 only clears the buttons.
                switch (intValue)
                {
                    case 1:
                        lowBtn.Checked = true;
                        mediumBtn.Checked = false;
                        highBtn.Checked = false;
                        break;
                    case 2:
                        lowBtn.Checked = false;
                        mediumBtn.Checked = true;
                        highBtn.Checked = false;
                        break;
                    case 3:
                        lowBtn.Checked = false;
                        mediumBtn.Checked = false;
                        highBtn.Checked = true;
                        break;
                    default:
                        lowBtn.Checked = false;
                        mediumBtn.Checked = false;
                        highBtn.Checked = false;
                        break;
                }
            }
        }

        public string LabelText
        {
            // Write-only; it replaces whatever text ApplyAttributes set.
            set => labelTextView.Text = value;
        }
        
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // The buttons become non-clickable rather than disabled, so taps are ignored but
                // the Value setter can still change the selection.
                base.Enabled = value;
                stackRowView.Enabled = value;
                lowBtn.Clickable = value;
                mediumBtn.Clickable = value;
                highBtn.Clickable = value;
            }
        }
        
        /// <summary>
        /// Runs from Initialize during construction. An override must inflate a layout with the
        /// same view ids, or the lookups in Initialize return null.
        /// </summary>
        protected virtual void InflateLayout()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.field_severity, this);
        }
    }
}
