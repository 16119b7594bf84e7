// Stand-in for the Android platform (Xamarin.Android binding): android.widget.RadioGroup.
// Keeps one of its radio buttons checked and raises CheckedChange with the checked id.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A group of radio buttons of which one is checked.
    /// </summary>
    public partial class RadioGroup : LinearLayout
    {
        IOnCheckedChangeListener checkedChangeListener;
        EventHandler<CheckedChangeEventArgs> checkedChangeHandlers;
        bool updating;

        /// <summary>Creates a radio group from the attributes of a layout XML element.</summary>
        public RadioGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            var set = attrs as LayoutAttributeSet;
            if (set?.GetValue("android:orientation") == null)
            {
                Orientation = Orientation.Vertical;
            }
            string checkedButton = set?.GetValue("android:checkedButton");
            if (checkedButton != null)
            {
                CheckedRadioButtonId = Android.Content.Res.ResourceTable.GetReferenceId(checkedButton);
            }
        }

        /// <summary>
        /// The id of the checked radio button, or -1.
        /// </summary>
        public int CheckedRadioButtonId { get; private set; } = -1;

        /// <summary>
        /// Checks the radio button with the given id (-1 clears the group).
        /// </summary>
        public void Check(int id)
        {
            if (id != -1 && id == CheckedRadioButtonId)
            {
                return;
            }
            updating = true;
            try
            {
                if (CheckedRadioButtonId != -1)
                {
                    if (FindViewById(CheckedRadioButtonId) is RadioButton previous)
                    {
                        previous.Checked = false;
                    }
                }
                if (id != -1 && FindViewById(id) is RadioButton button)
                {
                    button.Checked = true;
                }
            }
            finally
            {
                updating = false;
            }
            SetCheckedId(id);
        }

        /// <summary>
        /// Called by a radio button of the group when it is checked or unchecked.
        /// </summary>
        internal void ChildCheckedChanged(RadioButton button, bool isChecked)
        {
            if (updating)
            {
                return;
            }
            if (isChecked)
            {
                updating = true;
                try
                {
                    if (CheckedRadioButtonId != -1 && CheckedRadioButtonId != button.Id && FindViewById(CheckedRadioButtonId) is RadioButton previous)
                    {
                        previous.Checked = false;
                    }
                }
                finally
                {
                    updating = false;
                }
                SetCheckedId(button.Id);
            }
            else if (button.Id == CheckedRadioButtonId)
            {
                SetCheckedId(-1);
            }
        }

        /// <summary>
        /// Adds a child; a checked radio button becomes the group's checked one.
        /// </summary>
        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            if (child is RadioButton button && button.Checked)
            {
                if (CheckedRadioButtonId != -1 && FindViewById(CheckedRadioButtonId) is RadioButton previous)
                {
                    updating = true;
                    previous.Checked = false;
                    updating = false;
                }
                CheckedRadioButtonId = button.Id;
            }
            base.AddView(child, index, @params);
            if (child is RadioButton added && CheckedRadioButtonId != -1 && added.Id == CheckedRadioButtonId && !added.Checked)
            {
                updating = true;
                added.Checked = true;
                updating = false;
            }
        }

        void SetCheckedId(int id)
        {
            CheckedRadioButtonId = id;
            checkedChangeListener?.OnCheckedChanged(this, id);
            checkedChangeHandlers?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        /// <summary>
        /// Raised when the checked radio button changes.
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
        /// Listener of checked changes of a radio group.
        /// </summary>
        public partial interface IOnCheckedChangeListener : IJavaObject
        {
            /// <summary>
            /// Called when the checked radio button changes.
            /// </summary>
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        /// <summary>
        /// Arguments of the CheckedChange event of a radio group.
        /// </summary>
        public partial class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            /// <summary>The id of the checked radio button, or -1.</summary>
            public int CheckedId { get; }
        }
    }
}
