/*
 * A clickable LinearLayout animates child layout changes with a LayoutTransition tuned to start at
 * once, and that animation can be switched off and back on. It also hides the soft keyboard when
 * focus lands on it.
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
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Object = Java.Lang.Object;


namespace MidaTo.Android
{
    public class MidaToLinearLayoutFullAnimated : LinearLayout
    {
        private bool enableLayoutAnimation;
        /// <summary>
        /// The transition is kept even while animation is off, so re-enabling reinstalls the same
        /// configured instance.
        /// </summary>
        private LayoutTransition layoutTransition;

        public bool EnableLayoutAnimation
        {
            get { return enableLayoutAnimation; }
            set
            {
                // Setting the current value is a no-op.
                if (enableLayoutAnimation != value)
                {
                    if (value)
                    {
                        LayoutTransition = layoutTransition;
                    }
                    else
                    {
                        LayoutTransition = null;
                    }

                    enableLayoutAnimation = value;
                }
            }
        }

        public MidaToLinearLayoutFullAnimated(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToLinearLayoutFullAnimated(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToLinearLayoutFullAnimated(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToLinearLayoutFullAnimated(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        protected void Initialize()
        {
            layoutTransition = new LayoutTransition();
            // A LayoutTransition has Changing off by default. Enabling it animates layout changes
            // that are not caused by children appearing or disappearing.
            layoutTransition.EnableTransitionType(LayoutTransitionType.Changing);
            // Zero start delays make every transition type begin immediately rather than waiting
            // on the others.
            layoutTransition.SetStartDelay(LayoutTransitionType.Appearing, 0);
            layoutTransition.SetStartDelay(LayoutTransitionType.ChangeAppearing, 0);
            layoutTransition.SetStartDelay(LayoutTransitionType.ChangeDisappearing, 0);
            layoutTransition.SetStartDelay(LayoutTransitionType.Changing, 0);
            layoutTransition.SetStartDelay(LayoutTransitionType.Disappearing, 0);

            // Animation is on after Initialize, and the backing flag matches that state.
            LayoutTransition = layoutTransition;
            enableLayoutAnimation = true;

            Clickable = true;
        }

        protected override void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);

            // This acts only when focus lies within this layout after the change; losing focus
            // leaves the keyboard as it is.
            if (HasFocus)
            {
                KeyboardManager.HideSoftKeyboard(this.WindowToken);
            }
        }
    }
}
