// Stand-in for the Android platform (Xamarin.Android binding): android.widget.Button,
// CompoundButton, CheckBox, RadioButton, Switch and ToggleButton.
// Compound buttons keep their checked state, toggle it when clicked and raise CheckedChange.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A push button.
    /// </summary>
    public partial class Button : TextView
    {
        /// <summary>
        /// Creates a button in the given context.
        /// </summary>
        public Button(Context context)
            : base(context)
        {
            Clickable = true;
            Focusable = true;
        }

        /// <summary>
        /// Creates a button from the attributes of a layout XML element.
        /// </summary>
        public Button(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Creates a button from the attributes of a layout XML element with a default style.
        /// </summary>
        public Button(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>
        /// Creates a button from the attributes of a layout XML element with default styles.
        /// </summary>
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            // A button's style makes it clickable and focusable unless its layout element says otherwise.
            var set = attrs as global::Android.Views.LayoutAttributeSet;
            Clickable = set?.GetValue("android:clickable") == null ? true : Clickable;
            Focusable = set?.GetValue("android:focusable") == null ? true : Focusable;
        }

        /// <summary>
        /// Creates a button for a Java reference.
        /// </summary>
        protected Button(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// Something that can be checked.
    /// </summary>
    public partial interface ICheckable : IJavaObject
    {
        /// <summary>Whether it is checked.</summary>
        bool Checked { get; set; }
    }

    /// <summary>
    /// A button with two states, checked and not checked.
    /// </summary>
    public abstract partial class CompoundButton : Button, ICheckable
    {
        bool isChecked;
        bool broadcasting;
        IOnCheckedChangeListener checkedChangeListener;
        EventHandler<CheckedChangeEventArgs> checkedChangeHandlers;

        /// <summary>
        /// Creates a compound button in the given context.
        /// </summary>
        public CompoundButton(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a compound button from the attributes of a layout XML element.
        /// </summary>
        public CompoundButton(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Creates a compound button from the attributes of a layout XML element with a default style.
        /// </summary>
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>
        /// Creates a compound button from the attributes of a layout XML element with default styles.
        /// </summary>
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var set = attrs as LayoutAttributeSet;
            if (set != null)
            {
                isChecked = set.GetBoolean("android:checked", false);
            }
        }

        /// <summary>
        /// Creates a compound button for a Java reference.
        /// </summary>
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Whether the button is checked; a change raises CheckedChange.
        /// </summary>
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                RefreshDrawableState();
                if (broadcasting)
                {
                    return;
                }
                broadcasting = true;
                try
                {
                    checkedChangeListener?.OnCheckedChanged(this, value);
                    checkedChangeHandlers?.Invoke(this, new CheckedChangeEventArgs(value));
                    OnCheckedChangedInternal(value);
                }
                finally
                {
                    broadcasting = false;
                }
            }
        }

        /// <summary>
        /// Lets a radio button tell its group.
        /// </summary>
        internal virtual void OnCheckedChangedInternal(bool isChecked)
        {
        }

        /// <summary>
        /// Changes the checked state.
        /// </summary>
        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>
        /// Clicks the button: changes the checked state, then calls the click listeners.
        /// </summary>
        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        /// <summary>
        /// Raised when the checked state changes.
        /// </summary>
        public event EventHandler<CheckedChangeEventArgs> CheckedChange
        {
            add
            {
                checkedChangeHandlers += value;
                checkedChangeListener = null;
            }
            remove
            {
                checkedChangeHandlers -= value;
            }
        }

        /// <summary>
        /// Sets the drawable of the button; nothing is drawn here.
        /// </summary>
        public virtual void SetButtonDrawable(int resId)
        {
        }

        /// <summary>
        /// Listener of checked changes.
        /// </summary>
        public partial interface IOnCheckedChangeListener : IJavaObject
        {
            /// <summary>
            /// Called when the checked state changes.
            /// </summary>
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        /// <summary>
        /// Arguments of the CheckedChange event.
        /// </summary>
        public partial class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            /// <summary>Whether the button is checked now.</summary>
            public bool IsChecked { get; }
        }
    }

    /// <summary>
    /// A check box.
    /// </summary>
    public partial class CheckBox : CompoundButton
    {
        /// <summary>Creates a check box in the given context.</summary>
        public CheckBox(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a check box from the attributes of a layout XML element.</summary>
        public CheckBox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a check box from the attributes of a layout XML element with a default style.</summary>
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a check box from the attributes of a layout XML element with default styles.</summary>
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates a check box for a Java reference.</summary>
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// A radio button; in a RadioGroup, checking one unchecks the others.
    /// </summary>
    public partial class RadioButton : CompoundButton
    {
        /// <summary>Creates a radio button in the given context.</summary>
        public RadioButton(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a radio button from the attributes of a layout XML element.</summary>
        public RadioButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a radio button from the attributes of a layout XML element with a default style.</summary>
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a radio button for a Java reference.</summary>
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Checks the button; a checked radio button stays checked when clicked.
        /// </summary>
        public override void Toggle()
        {
            if (!Checked)
            {
                base.Toggle();
            }
        }

        internal override void OnCheckedChangedInternal(bool isChecked)
        {
            (Parent as RadioGroup)?.ChildCheckedChanged(this, isChecked);
        }
    }

    /// <summary>
    /// A two-state switch.
    /// </summary>
    public partial class Switch : CompoundButton
    {

        /// <summary>Creates a switch from the attributes of a layout XML element.</summary>
        public Switch(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Text shown when on.</summary>
        public string TextOn { get; set; }

        /// <summary>Text shown when off.</summary>
        public string TextOff { get; set; }
    }

    /// <summary>
    /// A button that shows an on or off text.
    /// </summary>
    public partial class ToggleButton : CompoundButton
    {
        /// <summary>Creates a toggle button in the given context.</summary>
        public ToggleButton(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a toggle button from the attributes of a layout XML element.</summary>
        public ToggleButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            var set = attrs as LayoutAttributeSet;
            TextOn = set?.GetText("android:textOn");
            TextOff = set?.GetText("android:textOff");
        }

        /// <summary>Creates a toggle button from the attributes of a layout XML element with a default style.</summary>
        public ToggleButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a toggle button for a Java reference.</summary>
        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Text shown when on.</summary>
        public string TextOn { get; set; }

        /// <summary>Text shown when off.</summary>
        public string TextOff { get; set; }
    }
}
