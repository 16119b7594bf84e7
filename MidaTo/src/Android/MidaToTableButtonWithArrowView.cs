/*
 * A vertical field with a label over a tappable stack row. A tap on the row raises RowClicked, and
 * Alarm calls are passed on to that row. Initialize inflates the layout and wires the row's click,
 * then ParseAttributes, when attributes are given, applies a translated label from the
 * MidaToStackFieldAttributes styleable. While the view is disabled it intercepts every touch, so
 * the row gets no taps.
 */
using System;

using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToTableButtonWithArrowView : LinearLayout, IValidationField
    {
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

        public event EventHandler RowClicked;

        MidaToTextView labelTextView;
        MidaToStackRowView stackRowView;

        FieldValueStyleInfo enabledFieldValueStyleInfo;

        public MidaToTableButtonWithArrowView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToTableButtonWithArrowView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToTableButtonWithArrowView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToTableButtonWithArrowView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;

            var layoutInflater = LayoutInflater.FromContext(Context);
            layoutInflater.Inflate(Resource.Layout.component_table_row_with_arrow, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            stackRowView.Click += StackRowView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var labelText = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelText);

                // A missing or empty labelText attribute leaves whatever label the layout
                // inflated.
                if (!string.IsNullOrEmpty(labelText))
                {
                    LabelText = LocalizationManager.Translate(labelText);
                }

                typedArray.Recycle();
            }
        }

        /// <summary>
        /// Returning true while disabled takes the touch stream away from the children, so the
        /// stack row's Click never fires and RowClicked is not raised.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (!Enabled)
            {
                return true;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        /// <summary>
        /// Passes the flag straight to the stack row; a call with no argument passes true.
        /// </summary>
        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }
    }

}
