/*
 * Builds a vertical, collapsible section whose header row holds a title and an SVG icon. Tapping
 * the header flips Selected, which shows or hides the inner content group and fades the background
 * color. Initialize inflates the layout and finds the header, title, icon and content views. The
 * constructors call it before ParseAttributes, which writes into the icon and title views. Once
 * content exists, children added with layout parameters are redirected into it, and the color fade
 * takes its duration from this container's LayoutTransition so both animations run for the same
 * time.
 */
using System;
using System.Linq;
using System.Text;
using XamSvg;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Animation;
using global::Android.Graphics;

namespace MidaTo.Android
{
    public class MidaToExpandableWithIconField : LinearLayout
    {
        #region Fields and Properties

        private MidaToTextView titleTextView;
        /// <summary>
        /// Reads and writes the inflated title view directly, so it works only after Initialize has
        /// found that view.
        /// </summary>
        public string Title
        {
            get
            {
                return titleTextView.Text;
            }
            set
            {
                titleTextView.Text = value;
            }
        }

        /// <summary>
        /// Interpolates between two ARGB colors; Start runs from the first to the second on
        /// expansion and Reverse runs back on collapse.
        /// </summary>
        private ValueAnimator animator;

        private RelativeLayout headerRelativeLayout;

        private SvgImageView iconSvgImageView;

        /// <summary>
        /// Null until Initialize finds it, and AddView uses that null to decide whether a child
        /// belongs to this layout itself or to the body.
        /// </summary>
        private ViewGroup content;

        /// <summary>
        /// Reads the Changing duration from LayoutTransition, so it is valid only after Initialize
        /// has assigned a transition.
        /// </summary>
        public long SelectionAnimationDuration
        {
            get
            {
                return this.LayoutTransition.GetDuration(LayoutTransitionType.Changing);
            }
        }

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                // Only a real change toggles visibility and animation; assigning the current value
                // again leaves content and background untouched.
                if (base.Selected != value)
                {
                    if (value)
                    {
                        // Showing or hiding the content triggers the Changing layout transition,
                        // while the animator fades the background over the same duration.
                        content.Visibility = ViewStates.Visible;
                        animator.Start();
                    }
                    else
                    {
                        content.Visibility = ViewStates.Gone;
                        animator.Reverse();
                    }

                }
                // Written after the comparison above, so the guard always compares against the
                // previous state.
                base.Selected = value;

            }
        }

        #endregion

        #region Lifecycle

        public MidaToExpandableWithIconField(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToExpandableWithIconField(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToExpandableWithIconField(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToExpandableWithIconField(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The order matters: views must be inflated before they are looked up, and the transition
        /// must exist before the animator reads SelectionAnimationDuration.
        /// </summary>
        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
            this.SetClipToPadding(false);
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Inflating with this as root adds the layout's views through AddView while content is
            // still null, so they attach to this layout rather than being redirected.
            inflater.Inflate(Resource.Layout.MidaToExpandableWithIconField, this);

            headerRelativeLayout = FindViewById<RelativeLayout>(Resource.Id.headerRelativeLayout);
            titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            iconSvgImageView = FindViewById<SvgImageView>(Resource.Id.iconSvgImageView);
            content = FindViewById<LinearLayout>(Resource.Id.content);
            headerRelativeLayout.Click += MidaToWeekdayWorkhourItem_Click;

            // Enabling Changing animates this container's size when content appears or disappears;
            // zeroing every start delay makes each transition begin at once.
            LayoutTransition = new LayoutTransition();
            LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Appearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.ChangeAppearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.ChangeDisappearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Changing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Disappearing, 0);

            animator = new ValueAnimator();
            animator.SetIntValues(new int[] { Color.ParseColor("#ffffff"), Color.ParseColor("#f4f4f4") });
            // Must follow the transition setup above, because SelectionAnimationDuration reads its
            // Changing duration.
            animator.SetDuration(SelectionAnimationDuration);
            // ArgbEvaluator blends each color channel separately; plain integer interpolation of
            // the packed value would produce wrong intermediate colors.
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += (sender, e) =>
            {
                // Each animation frame paints the background with the blended color.
                SetBackgroundColor(new Color((int)e.Animation.AnimatedValue));
            };

        }

        /// <summary>
        /// Reads the icon from the control's styleable: index 0 is a resource id, defaulting to 0,
        /// and index 1 is an optional string. It then reads a translation key at index 0 of the
        /// localization styleable.
        /// </summary>
        protected void ParseAttributes(global::Android.Util.IAttributeSet attrs)
        {

            using (global::Android.Content.Res.TypedArray a_mainImage = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToExpandableWithIconField))
            {
                string iconString = a_mainImage.GetString(1);
                // With no string at index 1, only the resource id goes to SetSvg; otherwise the
                // string is passed as a third argument.
                if (string.IsNullOrEmpty(iconString))
                {
                    iconSvgImageView.SetSvg(this.Context, a_mainImage.GetResourceId(0, 0));
                }
                else
                {
                    iconSvgImageView.SetSvg(this.Context, a_mainImage.GetResourceId(0, 0), iconString);
                }

                a_mainImage.Recycle();
            }

            using (global::Android.Content.Res.TypedArray a_mainImage = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                string translationString = a_mainImage.GetString(0);
                // The title is replaced only when a key is present; otherwise the text from the
                // inflated layout stays.
                if (!string.IsNullOrEmpty(translationString))
                    Title = LocalizationManager.Translate(translationString);

                a_mainImage.Recycle();
            }

        }

        #endregion

        #region AddView

        /// <summary>
        /// Overloads without layout parameters go straight to this layout and are never redirected
        /// into content.
        /// </summary>
        public override void AddView(View child)
        {
            base.AddView(child);
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
        }

        public override void AddView(View child, ViewGroup.LayoutParams @params)
        {
            // After Initialize, children given with layout parameters, such as those declared
            // inside this control in XML, go into the body instead of beside the header.
            if (content != null)

                content.AddView(child, @params);
            else
                base.AddView(child, @params);
        }

        #endregion

        /// <summary>
        /// Eventhandler to detect when this control is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void MidaToWeekdayWorkhourItem_Click(object sender, EventArgs e)
        {
            // Each header tap flips the state through the Selected setter, which drives visibility
            // and animation, and closes any open soft keyboard.
            this.Selected = !this.Selected;
            KeyboardManager.HideSoftKeyboard(this.WindowToken);
        }
    }
}
