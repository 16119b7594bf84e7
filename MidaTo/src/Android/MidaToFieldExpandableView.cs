/*
 * A vertical layout whose header toggles a content area between visible and gone, and turns an
 * arrow to 180 degrees when open and 0 when closed. Initialize inflates the layout into this view
 * and finds the child views that the properties and the layout-params AddView rely on. After that,
 * children added with layout params go into the content area. A header tap changes IsExpanded at
 * once, but ExpandedChanged is raised only in the next OnLayout, through a stored delegate that
 * runs once and is then cleared.
 */
using System;

using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using XamSvg;

namespace MidaTo.Android
{
    public class MidaToFieldExpandableView : LinearLayout
    {
        /// <summary>
        /// Set by a header tap and run and cleared by the next OnLayout. A second tap before that
        /// layout only replaces it, so one event reports the latest state.
        /// </summary>
        System.Action isExpandedDelegate;

        MidaToTextView labelTextView;

        ViewGroup content;

        SvgImageView arrowImageView;

        FrameLayout fieldSection;

        bool isExpanded;
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                // Visibility and arrow rotation change only when the value differs, so assigning
                // the current value changes nothing on screen.
                if (isExpanded != value)
                {
                    if (value)
                    {
                        content.Visibility = ViewStates.Visible;
                        arrowImageView.Rotation = 180;
                    }
                    else
                    {
                        content.Visibility = ViewStates.Gone;
                        arrowImageView.Rotation = 0;
                    }
                }
                isExpanded = value;
            }
        }

        /// <summary>
        /// This is the header's measured height, so it reads 0 until the view has been measured.
        /// </summary>
        public int HeaderHeight
        {
            get
            {
                return fieldSection.MeasuredHeight;
            }
        }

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

        public event EventHandler<bool> ExpandedChanged;

        public MidaToFieldExpandableView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldExpandableView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldExpandableView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldExpandableView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            SetClipToPadding(false);

            var layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            layoutInflater.Inflate(Resource.Layout.component_exandable_topic, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            content = FindViewById<LinearLayout>(Resource.Id.content);
            arrowImageView = FindViewById<SvgImageView>(Resource.Id.component_dropDownArrowSvgImageView);
            fieldSection = FindViewById<FrameLayout>(Resource.Id.fieldSection);

            fieldSection.Click += FieldSection_Click;
        }

        /// <summary>
        /// Reads the label from the localization styleable and shows its translation; a missing or
        /// empty attribute leaves the inflated label text.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                var labelText = typedArray.GetString(Resource.Styleable.localization_labelText);

                if (!string.IsNullOrEmpty(labelText))
                {
                    LabelText = LocalizationManager.Translate(labelText);
                }

                typedArray.Recycle();
            }
        }

        public override void AddView(View child)
        {
            base.AddView(child);
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
        }

        /// <summary>
        /// During the inflate in Initialize, content is still null, so the inflated children are
        /// added to this layout itself. Later children, such as those declared inside this view in
        /// XML, go into the content area. The two overloads above pass straight to the base layout.
        /// </summary>
        public override void AddView(View child, ViewGroup.LayoutParams @params)
        {
            if (content != null)
            {
                content.AddView(child, @params);
                return;
            }
            base.AddView(child, @params);
        }

        protected void FieldSection_Click(object sender, EventArgs e)
        {
            // The new state applies immediately, while the change event is deferred to the next
            // layout pass by the delegate below.
            IsExpanded = !IsExpanded;

            KeyboardManager.HideSoftKeyboard(WindowToken);

            isExpandedDelegate = () => { OnExpandedChanged(); };
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // The content area is measured again with this view's own specs, after the base
            // measure pass.
            content.Measure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            if (isExpandedDelegate != null)
            {
                isExpandedDelegate();
                isExpandedDelegate = null;
            }
        }

        protected virtual void OnExpandedChanged()
        {
            ExpandedChanged?.Invoke(this, isExpanded);
        }
    }

}
