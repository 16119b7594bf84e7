/*
 * A collapsible section with a header row and a body below it. The header holds an SVG icon, a
 * title and an arrow; the body holds the child views declared inside this control. Initialize
 * inflates the fixed layout and builds a background colour animator, and ParseAttributes then sets
 * the icon and the translated title from XML. Tapping the header flips Selected, whose setter
 * shows or hides the body, turns the arrow and runs the colour animation. Once the body exists,
 * AddView sends children into it, so XML children end up under the header.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Animation;
using global::Android.Graphics;

using XamSvg;

namespace MidaTo.Android
{
    /// <summary>
    /// This control have SVG icon, Header, Arrow and Body
    /// </summary>
    public class MidaToExpandableWithIconAndArrowField : LinearLayout
    {
        private MidaToTextView titleTextView;
        public string Title
        {
            get {
                return titleTextView.Text;
            }

            set {
                titleTextView.Text = value;
            }
        }

        /// <summary>
        /// Fades the background from #ffffff to #f4f4f4 on expand, and back again on collapse.
        /// </summary>
        private ValueAnimator animator;
        private RelativeLayout headerRelativeLayout;
        private SvgImageView iconSvgImageView;
        private ViewGroup content;
        private SvgImageView arrowImageView;

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }

            set
            {
                // The setter acts only on an actual change, so setting the same value twice never
                // restarts or reverses the animator.
                if(base.Selected != value)
                {
                    if (value)
                    {
                        content.Visibility = ViewStates.Visible;
                        arrowImageView.Rotation = 180f;
                        animator.Start();
                    }
                    else
                    {
                        content.Visibility = ViewStates.Gone;
                        arrowImageView.Rotation = 0;
                        animator.Reverse();
                    }
                }

                // base.Selected is stored even when nothing changed, so the getter returns the
                // last value set.
                base.Selected = value;
            }
        }

        public MidaToExpandableWithIconAndArrowField(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToExpandableWithIconAndArrowField(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToExpandableWithIconAndArrowField(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToExpandableWithIconAndArrowField(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            SetClipToPadding(false);
            ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.view_field_expandable_with_icon_and_arrow, this);

            // The layout was inflated into this view while content was still null, so AddView
            // attached it here directly. The lookups below search that inflated tree.
            headerRelativeLayout = FindViewById<RelativeLayout>(Resource.Id.header);
            titleTextView = FindViewById<MidaToTextView>(Resource.Id.title_text_view);
            iconSvgImageView = FindViewById<SvgImageView>(Resource.Id.icon_imageview);
            arrowImageView = FindViewById<SvgImageView>(Resource.Id.arrow_imageview);
            // Once content is assigned, every later AddView(child, params) call is redirected into
            // the body.
            content = FindViewById<LinearLayout>(Resource.Id.content);

            headerRelativeLayout.Click += MidaToWeekdayWorkhourItem_Click;

            // Size changes of this view animate when the body appears or disappears. Every start
            // delay is zeroed, so the resize begins immediately.
            LayoutTransition = new LayoutTransition();
            LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing); 
            LayoutTransition.SetStartDelay(LayoutTransitionType.Appearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.ChangeAppearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.ChangeDisappearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Changing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Disappearing, 0);
            animator = new ValueAnimator();
            animator.SetIntValues((int)Color.ParseColor("#ffffff"), (int)Color.ParseColor("#f4f4f4"));
            // The colour fade reuses the Changing transition's duration so it runs in step with
            // the resize.
            animator.SetDuration(LayoutTransition.GetDuration(LayoutTransitionType.Changing)); 
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) => {
                SetBackgroundColor(new Color((int) e.Animation.AnimatedValue));
            };
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToExpandableWithIconField))
            {
                // GetResourceId returns 0 when svg_file is absent, and that 0 is passed to SetSvg
                // unchanged.
                iconSvgImageView.SetSvg(Context, a.GetResourceId(Resource.Styleable.MidaToExpandableWithIconField_svg_file, 0), null, null, true);
                a.Recycle();
            }

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
				// The attribute holds a localization key, not display text. An empty or missing
				// key keeps the title from the layout.
				string textResourceKey = a.GetString(Resource.Styleable.localization_TextResource);
                if (!string.IsNullOrEmpty(textResourceKey))
                {
					Title = LocalizationManager.Translate(textResourceKey);
				}

				a.Recycle();
			}
		}

        /// <summary>
        /// This overload and the index overload go straight to the base. Only the overload that
        /// takes layout params redirects into the body.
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
            // Before Initialize assigns content, the child joins this layout itself; afterwards it
            // goes into the body. Children declared inside this control in XML are added after
            // construction, so they land in the body.
            if(content != null)
            {
                content.AddView(child, @params);
            }
            else
            {
                base.AddView(child, @params);
            }
        }

        protected void MidaToWeekdayWorkhourItem_Click(object sender, EventArgs e)
        {
            // Going through the property runs the expand or collapse logic before the soft
            // keyboard is hidden.
            Selected = !Selected;
            KeyboardManager.HideSoftKeyboard(WindowToken);
        }
    }
}
