/*
 * A card-style vertical layout inflated from midatotextviewMultiItemNormal, with a header title
 * and subtitle, a content area holding every adapter row, an optional footer and an add frame.
 * Adapter changes rebuild the content through a private DataSetObserver, and the content is hidden
 * when there are no rows. Alarm fades the border from white to red with a ValueAnimator, and
 * OnDraw draws that border while isAlarm is set. When the fade ends, the view waits
 * ALARM_WAITING_TIME, fades back to white and then clears the alarm.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Database;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using System;

namespace MidaTo.Android
{
    public class MidaToMultiItemView : LinearLayout, IValidationField
    {
        private ViewGroup content;
        private MidaToTextView titleTextView;
        private MidaToTextView subTitleTextView;

        private LinearLayout headerSection;

        private IAdapter adapter;
        private View footerView;
        private FrameLayout footerFrameLayout;
        private FrameLayout addFrameLayout;

        AdapterObserver observer;

        #region Header

        public bool HeaderVisible
        {
            // Reports false when the layout has no headerSection.
            get { return headerSection != null ? headerSection.Visibility == ViewStates.Visible : false; }
            set { if (headerSection != null) { headerSection.Visibility = value ? ViewStates.Visible : ViewStates.Gone; } }
        }

        /// <summary>
        /// Left padding of the content area in dp: the getter converts the pixel padding back to
        /// dp, the setter converts the value and keeps the other three sides; both do nothing
        /// without content.
        /// </summary>
        public int ContentLeftPadding
        {
            get
            {
                if (content != null)
                {
                    return ValueConverterManager.PxToDp(content.PaddingLeft);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (content != null)
                {
                    int right = content.PaddingRight;
                    int top = content.PaddingTop;
                    int bottom = content.PaddingBottom;
                    int left = ValueConverterManager.DpToPx(value);
                    content.SetPadding(left, top, right, bottom);
                }
            }
        }

        /// <summary>
        /// Same as ContentLeftPadding, but for the right side.
        /// </summary>
        public int ContentRightPadding
        {
            get
            {
                if (content != null)
                {
                    return ValueConverterManager.PxToDp(content.PaddingRight);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (content != null)
                {
                    int right = ValueConverterManager.DpToPx(value);
                    int top = content.PaddingTop;
                    int bottom = content.PaddingBottom;
                    int left = content.PaddingLeft;
                    content.SetPadding(left, top, right, bottom);
                }
            }
        }

        /// <summary>
        /// Relies on Initialize having found titleTextView and subTitleTextView in the inflated
        /// layout; otherwise these throw.
        /// </summary>
        public string Title { get { return titleTextView.Text; } set { titleTextView.Text = value; } }
        public string SubTitle { get { return subTitleTextView.Text; } set { subTitleTextView.Text = value; } }

        #endregion

        #region Content

        /// <summary>
        /// The observer is moved from the old adapter to the new one, and the content is rebuilt
        /// even when the value is null.
        /// </summary>
        public IAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    adapter.UnregisterDataSetObserver(observer);
                }
                adapter = value;
                if (adapter != null)
                {
                    adapter.RegisterDataSetObserver(observer);
                }
                AdapterUpdate();
            }
        }

        #region Footer

        /// <summary>
        /// Customized footer view.
        /// </summary>
        public View FooterView
        {
            get { return footerView; }
            set
            {
                // With a footer, the content's bottom padding is zeroed so the footer sits
                // directly under it; with null, the footer is hidden and a 9 dp bottom padding is
                // restored.
                footerView = value;
                if (footerView != null)
                {
                    footerFrameLayout.Visibility = ViewStates.Visible;
                    // The old footer is removed first so the frame never holds more than one.
                    footerFrameLayout.RemoveAllViews();
                    footerFrameLayout.AddView(footerView);
                    content.SetPadding(content.PaddingLeft, content.PaddingTop, content.PaddingRight, 0);
                }
                else
                {
                    footerFrameLayout.Visibility = ViewStates.Gone;
                    content.SetPadding(content.PaddingLeft, content.PaddingTop, content.PaddingRight, ValueConverterManager.DpToPx(9));
                }
            }
        }

        #endregion
        #endregion
        #region Add btn
        /// <summary>
        /// Starts from the attribute read in ParseAttributes, hidden by default.
        /// </summary>
        public bool ShowAddBtn
        {
            get
            {
                return addFrameLayout != null ? addFrameLayout.Visibility == ViewStates.Visible : false;
            }
            set
            {
                if (addFrameLayout != null)
                {
                    addFrameLayout.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }
        #endregion

        public MidaToMultiItemView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToMultiItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToMultiItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToMultiItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        /// <summary>
        /// Runs before ParseAttributes in every constructor, because ParseAttributes writes to
        /// titleTextView and addFrameLayout, which are looked up here.
        /// </summary>
        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            Clickable = true;
            SetBackgroundResource(Resource.Drawable.midato_textview_multiitem_background);

            LayoutInflater inflater = LayoutInflater.From(Context);
            // Inflating with this as the root attaches the layout's children to this view, so the
            // FindViewById calls below search them.
            inflater.Inflate(Resource.Layout.midatotextviewMultiItemNormal, this);

            headerSection = FindViewById<LinearLayout>(Resource.Id.headerSection);
            titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            subTitleTextView = FindViewById<MidaToTextView>(Resource.Id.subTitleTextView);

            content = FindViewById<LinearLayout>(Resource.Id.content);
            footerFrameLayout = FindViewById<FrameLayout>(Resource.Id.footer);
            addFrameLayout = FindViewById<FrameLayout>(Resource.Id.addFrameLayout);

            observer = new AdapterObserver();
            // The observer fires for both change and invalidation, so either one rebuilds the
            // content.
            observer.OnChangedEvent += () => { AdapterUpdate(); };

            // fields
            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
            // Stroke draws only the outline, so the content stays visible under the border.
            validationBorderPaint.SetStyle(Paint.Style.Stroke); // to draw not fill just borders

            animator = new ValueAnimator();
            animator.SetDuration(ALARM_ANIMATION_TIME);
            // ArgbEvaluator blends each color channel separately; plain int interpolation of
            // packed ARGB values would pass through unrelated colors.
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

            // ViewGroups skip OnDraw by default; without this the alarm border would never be
            // drawn.
            SetWillNotDraw(false);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // The first attribute of the localization styleable is a key, and its translation
            // becomes the title.
            using (TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
            {
                titleTextView.SetText(LocalizationManager.Translate(a.GetString(0)), TextView.BufferType.Normal);
                a.Recycle();
            }
            using (TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToMultiItemViewAttributes))
            {
                // Index 0 of MidaToMultiItemViewAttributes shows the add frame; it defaults to
                // false, hidden.
                addFrameLayout.Visibility = a.GetBoolean(0, false) ? ViewStates.Visible : ViewStates.Gone;
                a.Recycle();
            }
        }

        protected void AdapterUpdate()
        {
            // Old rows are always cleared first; with no adapter or zero rows the content is set
            // to Gone, so no empty padded area shows.
            content.RemoveAllViews();

            // removing old item if exists && adding fresh one
            if (adapter != null && adapter.Count > 0)
            {
                int count = adapter.Count;

                for (int x = 0; x < count; x++)
                {
                    // A null convertView means each row is created fresh, and content is passed as
                    // the parent for layout parameters.
                    View view = adapter.GetView(x, null, content);
                    content.AddView(view);
                }
                content.Visibility = ViewStates.Visible;
            }
            else
            {
                content.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Turns both DataSetObserver callbacks into one OnChangedEvent.
        /// </summary>
        private class AdapterObserver : DataSetObserver
        {
            public event Action OnChangedEvent;

            public override void OnChanged()
            {
                base.OnChanged();

                if (OnChangedEvent != null)
                { OnChangedEvent(); }
            }

            public override void OnInvalidated()
            {
                base.OnInvalidated();

                if (OnChangedEvent != null)
                { OnChangedEvent(); }
            }
        }

        #region Fields
        /// <summary>
        /// Border stroke width in dp, converted to pixels in Initialize.
        /// </summary>
        private const int ALARM_BORDER_WIDTH = 2;
        /// <summary>
        /// Duration in ms of each color fade.
        /// </summary>
        private const int ALARM_ANIMATION_TIME = 500;
        /// <summary>
        /// Delay in ms that the red border is held before it fades back.
        /// </summary>
        private const int ALARM_WAITING_TIME = 5000;

        /// <summary>
        /// Marks that the next animation end belongs to the fade back to white.
        /// </summary>
        private bool isReverse = false;
        private bool isAlarm = false;

        Paint validationBorderPaint;

        private ValueAnimator animator;

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The border is drawn only while an alarm cycle is running.
            if (isAlarm)
            {
                Rect a = canvas.ClipBounds;
                canvas.DrawRect(a, validationBorderPaint);
            }
        }

        /// <summary>
        /// Trace: Alarm() fades white to red and ends with isReverse false, so after 5000 ms
        /// isReverse becomes true and Alarm(false) fades red to white; that second end finds
        /// isReverse true and clears isAlarm. The reset to false below runs right away, before the
        /// delayed callback sets isReverse again.
        /// </summary>
        private void Animator_AnimationEnd(object sender, EventArgs e)
        {
            if (!isReverse)
            {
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

            isReverse = false;
        }

        void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // AnimatedValue holds the boxed ARGB int from ArgbEvaluator, and Invalidate redraws
            // the border on every frame.
            validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
            Invalidate();
        }

        /// <summary>
        /// Passing false reverses the colors; the delayed fade back uses this.
        /// </summary>
        public void Alarm(bool show = true)
        {
            isAlarm = true;
            if (show)
            {
                animator.SetIntValues((int)Color.White, (int)Color.Red);
            }
            else
            {
                animator.SetIntValues((int)Color.Red, (int)Color.White);
            }

            animator.Start();
        }
        #endregion Fields
    }
}
