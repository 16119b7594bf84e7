/*
 * Provides a row container for stacked form fields that registers with the nearest
 * MidaToStackTableView ancestor while attached, records the child tagged as its label column, and
 * can show an animated alert border. A ValueAnimator drives the border color, and its end handler
 * schedules the fade back to white, while isAlarm decides whether OnDraw paints the border at all.
 * A click searches depth-first for a visible MidaToEditText to focus, and check boxes and radio
 * buttons met on the way are switched unless auto-check is disabled.
 */
using System;

using global::Android.Content;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Graphics.Drawables;
using global::Android.Animation;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Runtime;

namespace MidaTo.Android
{
    public class MidaToStackRowView : LinearLayout, IValidationField
    {
        /// <summary>
        /// Raised with the new pressed state before the base state changes, and only when the state
        /// actually changes.
        /// </summary>
        public event EventHandler<bool> PressedChanged;

        /// <summary>
        /// Background set aside while IsSelectBehavior is false, so it can be restored when the row
        /// becomes selectable again.
        /// </summary>
        private Drawable backgroudDrawable;
        private bool isSelectBehavior;

        // animation
        private Paint validationBorderPaint;
        private ValueAnimator animator;
        /// <summary>
        /// isReverse marks the fade back to white; isAlarm keeps the border drawn for the whole
        /// cycle.
        /// </summary>
        private bool isReverse;
        private bool isAlarm;

        private const int ALARM_BORDER_WIDTH = 2;
        private const int ALARM_ANIMATION_TIME = 500;       // in milliseconds
        private const int ALARM_WAITING_TIME = 1000 * 5;       // in milliseconds
                                                               // use this to find label view place
        private const string LABEL_COLUMN_VIEW_TAG = "LabelColumnView";

        /// <summary>
        /// Assigned by AddView to the last child added with the label tag; MidaToStackTableView
        /// reads it to align label widths.
        /// </summary>
        public View LabelColumnView { get; set; }
        public bool IsAutoCheckDisabled { get; set; }
        public bool DisableAutoFindInput { get; set; }

        public override bool Pressed
        {
            get
            {
                return base.Pressed;
            }
            set
            {
                if (value != base.Pressed)
                {
                    OnPressedChanged(value);
                    base.Pressed = value;
                }
            }
        }

        /// <summary>
        /// Turning it off stores and then removes the background; turning it on restores the stored
        /// one only when no background is set.
        /// </summary>
        public bool IsSelectBehavior
        {
            get
            {
                return isSelectBehavior;
            }
            set
            {
                isSelectBehavior = value;
                if (isSelectBehavior)
                {
                    if (Background == null && backgroudDrawable != null)
                    {
                        Background = backgroudDrawable;
                    }
                }
                else
                {
                    if (Background != null)
                    {
                        backgroudDrawable = Background;
                    }
                    Background = null;
                }
            }
        }

        public MidaToStackRowView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToStackRowView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToStackRowView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToStackRowView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            // init paint
            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            // The border width is given in dp and converted to pixels.
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
            validationBorderPaint.SetStyle(Paint.Style.Stroke);

            animator = new ValueAnimator();
            animator.SetDuration(ALARM_ANIMATION_TIME);
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

            // mandatory. otherwise onDraw() won't be called.
            SetWillNotDraw(false);

            Click += MidaToStackRowView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
        }

        /// <summary>
        /// Registration follows attachment, so the table only aligns rows currently in its
        /// hierarchy; OnDetachedFromWindow removes the row again.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            var stackTableView = FindStackTableView(Parent);
            if (stackTableView != null)
            {
                stackTableView.AddStackRowView(this);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            var stackTableView = FindStackTableView(Parent);
            if (stackTableView != null)
            {
                stackTableView.RemoveStackRowView(this);
            }
        }

        /// <summary>
        /// Walks up the parent chain recursively, returning null when it reaches the root without
        /// finding a table.
        /// </summary>
        private MidaToStackTableView FindStackTableView(IViewParent parent)
        {
            if (parent == null)
            {
                return null;
            }

            MidaToStackTableView stackTableView = parent as MidaToStackTableView;
            if (stackTableView != null)
            {
                return stackTableView;
            }

            return FindStackTableView(parent.Parent);
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            if ((string) child.Tag == LABEL_COLUMN_VIEW_TAG)
            {
                LabelColumnView = child;
            }

            base.AddView(child, index, @params);
        }

        #region animation 
        /// <summary>
        /// After the white-to-red run isReverse is false, so the red border is held for
        /// ALARM_WAITING_TIME before Alarm(false) runs with isReverse set; when that red-to-white
        /// run ends, isAlarm is cleared and drawing stops. A full alarm takes 500 ms to red, holds
        /// 5000 ms, then 500 ms back.
        /// </summary>
        protected void Animator_AnimationEnd(object sender, EventArgs e)
        {
            if (!isReverse)
            {
                // delay 5 seconds and back to white
                PostDelayed(() =>
                {
                    isReverse = true;
                    Alarm(false);
                }, ALARM_WAITING_TIME);
            }
            else
            {
                isAlarm = false;
            }
            // Reset after either branch; the delayed callback sets it again just before its fade
            // back.
            isReverse = false;
        }

        protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // The evaluator yields a packed ARGB int that becomes the paint color, and Invalidate
            // makes OnDraw repaint the border with it.
            validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
            Invalidate();
        }

        public void Alarm(bool show = true)
        {
            isAlarm = true;
            if (show)
            {
                // Colors are passed as ints so the ArgbEvaluator set in Initialize blends them
                // channel by channel.
                animator.SetIntValues((int)Color.White, (int)Color.Red);
            }
            else
            {
                animator.SetIntValues((int)Color.Red, (int)Color.White);
            }
            animator.Start();
        }
        #endregion

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The border is drawn as a stroke around the canvas clip bounds, and only while
            // isAlarm is set.
            if (isAlarm) {
                var field = canvas.ClipBounds;
                canvas.DrawRect(field, validationBorderPaint);
            }
        }

        /// <summary>
        /// DisableAutoFindInput turns off the search for clicks only; FindSpecialInput stays public
        /// and can still be called directly.
        /// </summary>
        protected void MidaToStackRowView_Click(object sender, EventArgs e)
        {
            if (!DisableAutoFindInput)
            {
                FindSpecialInput(this);
            }
        }

        /// <summary>
        /// Depth-first search: the first visible MidaToEditText takes focus and ends the search,
        /// with the caret at the end of its text.
        /// </summary>
        public void FindSpecialInput(ViewGroup view)
        {
            int count = view.ChildCount;
            // As they are met, visible check boxes are flipped and visible unchecked radio buttons
            // are checked, unless IsAutoCheckDisabled; a checked radio button is left alone, so
            // repeated clicks don't clear it.
            for (int i = 0; i < count; i++)
            {
                View v = view.GetChildAt(i);

                // recursively to find all child view inside.
                if (v is ViewGroup)
                {
                    FindSpecialInput((ViewGroup)v);
                }
                else if (v != null && (v is MidaToEditText && v.Visibility == ViewStates.Visible))
                {
                    // The caret is moved to the end of the text, and the soft keyboard is
                    // requested with the Implicit flag.
                    v.RequestFocus();
                    ((MidaToEditText)v).SetSelection(((MidaToEditText)v).Text.Length);
                    KeyboardManager.ShowSoftKeyboard(v, global::Android.Views.InputMethods.ShowFlags.Implicit);
                    return;
                }
                else if(!IsAutoCheckDisabled && v != null && (v is MidaToCheckBox && v.Visibility == ViewStates.Visible))
                {
                    ((MidaToCheckBox)v).Checked = !((MidaToCheckBox)v).Checked;
                }
                else if (!IsAutoCheckDisabled && v != null && (v is MidaToRadioButton && v.Visibility == ViewStates.Visible) && !((MidaToRadioButton)v).Checked)
                {
                    ((MidaToRadioButton)v).Checked = true;
                }
            }
        }

        protected virtual void OnPressedChanged(bool e)
        {
            var handler = PressedChanged;
            handler?.Invoke(this, e);
        }
    }
}
