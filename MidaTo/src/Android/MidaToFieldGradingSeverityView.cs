/*
 * Works as a severity picker built from five toggle buttons, with a value from 0 to 5. Initialize
 * inflates the layout, tags each button with 1 to 5 in array order and subscribes its click. A
 * click sets Value from the tag, which checks every button up to that position, then raises
 * ValueChanged with the new value. Setting Value in code updates the buttons but raises nothing.
 * ParseAttributes only obtains and recycles the attribute array, so calling it before Initialize
 * reads nothing into the view.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared;
using global::Android.Views;

namespace MidaTo.Android
{
    public class MidaToFieldGradingSeverityView : LinearLayout
    {
        public event OnValueChanged ValueChanged;

        private MidaToTextView labelTextView;
        MidaToStackRowView stackRowView;
        private int max = 5;
        ToggleButton[] buttons;
        private int intValue;
        private int min;

        public MidaToFieldGradingSeverityView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldGradingSeverityView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToFieldGradingSeverityView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            ParseAttributes(attrs);
            Initialize();
        }

        public MidaToFieldGradingSeverityView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            ParseAttributes(attrs);
            Initialize();
        }

        protected MidaToFieldGradingSeverityView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public void Alarm (bool show = true) {
            stackRowView.Alarm(show);
        }

        private void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                a.Recycle();
            }
        }

        private void Initialize() {
            Orientation = global::Android.Widget.Orientation.Vertical;
            InflateLayout();

            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            labelTextView.Text = "Severity";

            // Each button's tag comes from its array position, not from its resource id: index 0
            // gets 1 and index 4 gets 5.
            buttons = new ToggleButton[5];
            buttons[0] = FindViewById<ToggleButton>(Resource.Id.severity5);
            buttons[1] = FindViewById<ToggleButton>(Resource.Id.severity2);
            buttons[2] = FindViewById<ToggleButton>(Resource.Id.severity4);
            buttons[3] = FindViewById<ToggleButton>(Resource.Id.severity1);
            buttons[4] = FindViewById<ToggleButton>(Resource.Id.severity0);

            var index = 1;
            for (int i = 0; i < buttons.Length; i++)
            {
                var value = index++;
                var stringVal = value.ToString();
                buttons[i].Tag = value;
                buttons[i].Click += GradingBtnClick;

                buttons[i].TextOff = buttons[i].TextOn = stringVal;
            }

            // The picker starts with no button checked.
            SetSelection(0);
        }

        void GradingBtnClick(object sender, EventArgs e)
        {
            var button = (ToggleButton)sender;
            if (button == null)
            {
                return;
            }

            // For example, the button at index 2 carries tag 3, so Value becomes 3 and buttons 0
            // through 2 end up checked.
            var index = (int) button.Tag;
            Value = index;

            RaiseEvent(intValue);
        }

        private void SetSelection(int index)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                // The first index buttons are checked, so 0 clears all five and 5 checks all five.
                buttons[i].Checked = i < index;
            }
        }

        protected virtual void InflateLayout() {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.field_grading_severity_view, this);
        }

        private void RaiseEvent(int value) {
            ValueChanged?.Invoke(value);
        }

        public int Value
        {
            get { return intValue; }
            set
            {
                // The value is clamped to 0 through 5 whatever Min and Max hold; for example, 7
                // becomes 5 and -1 becomes 0.
                intValue = (int) MathHelper.Clamp(value, 0, 5);
                SetSelection(intValue);
            }
        }

        public int Min
        {
            get { return min; }
            set { min = value; }
        }

        public int Max
        {
            get { return max; }
            set { max = value; }
        }

        public string LabelText
        {
            set { labelTextView.Text = value; }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                stackRowView.Enabled = value;

                for (int i = 0; i < buttons.Length; i++)
                {
                    // Only Clickable changes on the buttons, so they stop reacting to taps while
                    // disabled.
                    buttons[i].Clickable = value;
                }
            }
        }
    }
}
