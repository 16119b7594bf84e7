/*
 * Builds a two-value row by inflating its layout into this vertical LinearLayout and keeping
 * references to the label, both value texts, the inner row and the separator. Initialize runs in
 * each constructor before anything else; it stores the first value's starting colour and hooks the
 * inner row's Click, which reaches subscribers as RowClicked through StackRowView_Click and
 * OnRowClicked. Enabled drives three things together: the value colours, the inner row's own
 * Enabled flag and, through OnInterceptTouchEvent, whether touches reach the children at all.
 * Layout XML attributes are read by ParseAttributes only after Initialize has found the views it
 * changes.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// Read-only row with a label and two values; a click anywhere on the row raises RowClicked.
    /// </summary>
    public class MidaToFieldDualLabelView: LinearLayout, IValidationField
    {
        /// <summary>
        /// Subscribers get this view as sender and EventArgs.Empty; the inner row that took the
        /// click is not passed on.
        /// </summary>
        public event EventHandler RowClicked;

        private MidaToTextView labelTextView;

        private MidaToTextView value1TextView;

        private MidaToTextView value2TextView;

        private MidaToStackRowView stackRowView;

        private View separatoView;

        /// <summary>
        /// Holds the colour taken from the first value at start-up; re-enabling paints both values
        /// with it.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        public string LabelText
        {
            get
            {
                return labelTextView.Text;
            }
            set
            {
                labelTextView.Text = value;
            }
        }

        public string Value1
        {
            get
            {
                return value1TextView.Text;
            }
            set
            {
                value1TextView.Text = value;
            }
        }

        public string Value2
        {
            get
            {
                return value2TextView.Text;
            }
            set
            {
                value2TextView.Text = value;
            }
        }

        public string Value1Hint
        {
            get
            {
                return value1TextView.Hint;
            }
            set
            {
                value1TextView.Hint = value;
            }
        }

        public string Value2Hint
        {
            get
            {
                return value2TextView.Hint;
            }
            set
            {
                value2TextView.Hint = value;
            }
        }

        public ViewGroup.MarginLayoutParams ValueMarginLayoutParams
        {
            get
            {
                // Margins apply to the first value only; the getter casts, so params set here must
                // be MarginLayoutParams.
                return (ViewGroup.MarginLayoutParams)value1TextView.LayoutParameters;
            }
            set
            {
                value1TextView.LayoutParameters = value;
            }
        }


        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Colours change only when the state flips; repeated sets with the same value skip
                // this block but still assign base.Enabled.
                if (base.Enabled != value)
                {
                    if (!value)
                    {
                        // Disabled values take the label's colour; the start-up colour of the
                        // first value restores both.
                        value1TextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
                        value2TextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
                    }
                    else
                    {
                        value1TextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        value2TextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                    }

                    // The inner row is toggled as well so its own click and look follow this view.
                    stackRowView.Enabled = value;
                }

                // Comes last so the check above compares against the state before this call.
                base.Enabled = value;
            }
        }

        #region Construct

        public MidaToFieldDualLabelView(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Used by the runtime for an existing Java object; Initialize still runs, so the layout is
        /// inflated here as well.
        /// </summary>
        public MidaToFieldDualLabelView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// The XML constructors add ParseAttributes after Initialize; a view created in code shows
        /// the layout's own label and keeps its separator.
        /// </summary>
        public MidaToFieldDualLabelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();

            ParseAttributes(attrs);
        }

        public MidaToFieldDualLabelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();

            ParseAttributes(attrs);
        }

        #endregion

        /// <summary>
        /// Inflating with this as root adds the layout's children to this view, which is why the
        /// lookups below can find them by id.
        /// </summary>
        protected void Initialize()
        {
            this.Orientation = global::Android.Widget.Orientation.Vertical;

            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.midato_field_dual_label, this);

            this.labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);

            this.value1TextView = FindViewById<MidaToTextView>(Resource.Id.value1TextView);

            this.value2TextView = FindViewById<MidaToTextView>(Resource.Id.value2TextView);

            this.enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // Captured before Enabled is ever changed, so it is the layout's default colour rather
            // than the label colour used when disabled.
            this.enabledFieldValueStyleInfo.TextColor = new Color(this.value1TextView.CurrentTextColor);

            this.stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.midaToStackRowView);

            this.separatoView = this.FindViewById<View>(Resource.Id.separatoView);

            // Clicks reach RowClicked only through this handler on the inner row.
            this.stackRowView.Click += StackRowView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // The TypedArray is recycled inside the using block before the wrapper is disposed.
            using (TypedArray typedArray = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                // The label attribute is translated before display; empty or missing labels leave
                // the layout text.
                var label = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_label);
                if (!string.IsNullOrEmpty(label))
                {
                    this.LabelText = LocalizationManager.Translate(label);
                }

                // False is the default, so the separator is hidden only when the attribute is
                // explicitly true.
                if (typedArray.GetBoolean(Resource.Styleable.MidaToStackFieldAttributes_dontShowSeparator, false))
                {
                    this.separatoView.Visibility = ViewStates.Gone;
                }

                typedArray.Recycle();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Disabled rows swallow touches, so RowClicked cannot fire.
            return (!this.Enabled || base.OnInterceptTouchEvent(ev));
        }

        #region Touch

        /// <summary>
        /// Protected so derived views can raise RowClicked too; with no subscribers the
        /// null-conditional call does nothing.
        /// </summary>
        protected void OnRowClicked()
        {
            this.RowClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            this.OnRowClicked();
        }

        #endregion
        /// <summary>
        /// Forwards to the inner row; show defaults to true, so Alarm() sets it and Alarm(false) is
        /// needed to clear it.
        /// </summary>
        public void Alarm(bool show = true)
        {
            this.stackRowView.Alarm(show);
        }
    }
}
