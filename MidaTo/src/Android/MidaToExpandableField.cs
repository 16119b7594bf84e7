/*
 * A vertical section whose title row toggles a collapsible content panel. Each toggle shows or
 * hides the panel and fades the background between white and light grey with a ValueAnimator. When
 * the arrow is enabled, the toggle also rotates it half a turn. Children added with layout
 * parameters, as XML children are, get routed into the content panel by the AddView override, so
 * the inflated template stays around them. Attributes supply a localization key for the title and
 * the arrow switch.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using System;
using Object = Java.Lang.Object;
using Debug = System.Diagnostics.Debug;


namespace MidaTo.Android
{
    public class MidaToExpandableField : LinearLayout
    {
        /// <summary>
        /// Show arrow
        /// </summary>
        private bool showArrow;

        /// <summary>
        /// Title textview.
        /// </summary>
        private MidaToTextView titleTextView;

        private XamSvg.SvgImageView arrowImage;
        private LinearLayout titleHost;

        /// <summary>
        /// The animator runs from white to light grey on expand; Reverse plays it back on collapse,
        /// ending on white.
        /// </summary>
        private ValueAnimator animator;

        private RotateAnimation arrowDownAnimation;
        private RotateAnimation arrowUpAnimation;

        private ViewGroup content;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return titleTextView.Text; }
            set { titleTextView.Text = value; }
        }

        private bool isExpanded;

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Animations start only on a real change, but the backing field is written either
                // way.
                if (isExpanded != value)
                {
                    if (value)
                    {
                        content.Visibility = ViewStates.Visible;
                        animator.Start();
                        if (showArrow)
                        {
                            arrowImage.StartAnimation(arrowUpAnimation);
                        }
                    }
                    else
                    {
                        content.Visibility = ViewStates.Gone;
                        animator.Reverse();
                        if (showArrow)
                        {
                            arrowImage.StartAnimation(arrowDownAnimation);
                        }

                    }
                }

                isExpanded = value;
            }
        }


        public int TitleMaxlines
        {
            set
            {
                // Zero or a negative value makes the title single-line, while a positive value
                // caps its line count. This property is write-only.
                if (value <= 0)
                {
                    titleTextView.SetSingleLine(true);
                }
                else
                {
                    titleTextView.SetMaxLines(value);
                }
            }
        }

        public MidaToExpandableField(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToExpandableField(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // Unlike the attribute constructors, this one reads no attributes, so showArrow stays
            // false and the title is not localized.
            Initialize();
        }

        public MidaToExpandableField(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToExpandableField(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }


        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;

            SetClipToPadding(false);

            (Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.MidatoExpandableField, this);

            // The inflated template must carry these ids, or the fields stay null and later member
            // access on them fails.
            titleTextView = FindViewById<MidaToTextView>(Resource.Id.simpleTextView);
            arrowImage = FindViewById<XamSvg.SvgImageView>(Resource.Id.arrowDownImageView);
            titleHost = FindViewById<LinearLayout>(Resource.Id.titleLayout);
            content = FindViewById<LinearLayout>(Resource.Id.content);

            titleHost.Click += TitleHost_Click;

            // This transition is created only to borrow its default Changing duration for the
            // background fade; it is never installed on this layout.
            LayoutTransition layoutTransition = new LayoutTransition();

            animator = new ValueAnimator();
            animator.SetIntValues(Color.ParseColor("#ffffff"), Color.ParseColor("#f4f4f4"));
            animator.SetDuration(layoutTransition.GetDuration(LayoutTransitionType.Changing));
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += (sender, e) =>
            {
                SetBackgroundColor(new Color((int)e.Animation.AnimatedValue));
            };

            // isExpanded is still false during construction, so the panel starts collapsed.
            if (IsExpanded)
            {
                content.Visibility = ViewStates.Visible;
            }
            else
            {
                content.Visibility = ViewStates.Gone;
            }

            // The arrow rotates about its own center. FillAfter keeps the final angle, so the
            // arrow stays flipped until the opposite animation runs: up goes from 0 to -180
            // degrees, and down goes back.
            arrowUpAnimation = new RotateAnimation(0, -180, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
            arrowUpAnimation.Duration = 150;
            arrowUpAnimation.FillAfter = true;

            arrowDownAnimation = new RotateAnimation(-180, 0, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
            arrowDownAnimation.Duration = 150;
            arrowDownAnimation.FillAfter = true;
        }

        private void TitleHost_Click(object sender, EventArgs e)
        {
            // The keyboard is hidden on every toggle, whether the section opens or closes.
            IsExpanded = !IsExpanded;
            KeyboardManager.HideSoftKeyboard(WindowToken);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var ta = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                // Index 0 is the only attribute read from each styleable here. The key goes
                // through LocalizationManager, and an empty or absent key keeps the template's
                // title.
                var key = ta.GetString(0);
                if (!string.IsNullOrEmpty(key))
                {
                    Title = LocalizationManager.Translate(key);
                }

                ta.Recycle();
            }

            using (var ta = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToExpandableWithArrow))
            {
                showArrow = ta.GetBoolean(0, false);
                // Visibility follows the attribute, which defaults to hidden, and the same flag
                // gates the arrow rotation in IsExpanded.
                arrowImage.Visibility = showArrow ? ViewStates.Visible : ViewStates.Gone;
                ta.Recycle();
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
        /// content is still null while Initialize inflates the template, so the template lands in
        /// this layout directly; afterwards, children added through this overload go into the
        /// content panel. The single-argument and indexed overloads above pass straight to the
        /// base.
        /// </summary>
        public override void AddView(View child, ViewGroup.LayoutParams @params)
        {
            if (content != null)
            {
                content.AddView(child, @params);

            }
            else
            {
                base.AddView(child, @params);
            }
        }

    }
}
