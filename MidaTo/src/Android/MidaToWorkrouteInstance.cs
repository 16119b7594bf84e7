/*
 * Dashboard row for a work route, built on a horizontally sliding scroll view that inflates its
 * layout and exposes text setters. Tapping the content, info or complete area raises the matching
 * event after a 200 ms delay. The tapped area's handler is detached until then so repeated taps
 * are ignored. When a row slides left it becomes the dashboard's SelectedElement, and the
 * previously selected row slides back right. When both action areas are hidden, a placeholder is
 * shown and sliding is locked.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Style;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Vector.Xamarin.Droid;
using XamSvg;
using MidaTo.Shared;

namespace MidaTo.Android
{
    public class MidaToWorkrouteInstance : MidaToHorizontalScrollView
    {
        MidaToRelativeLayoutWidthOnScreen content;
        MidaToLinearLayoutForScroll scrollLayout;

        MidaToTextView titleTextView;
        MidaToTextView instructionsTextView;
        MidaToTextView distanceTextView;
        MidaToTextView lastCompletedTextView;
        MidaToTextView lastActivityTextView;
        FrameLayout infoFrameLayout;
        FrameLayout completeFrameLayout;
        FrameLayout placeholderFrameLayout;
        SvgImageView iconImageView;

        DateTime? lastCompletedDate;
        string lastCompletedBy;
        string lastActivity;

        public event EventHandler InfoClick;
        public event EventHandler CompleteClick;
        public event EventHandler ContentClick;

        /// <summary>
        /// Must be assigned before a content tap reaches Content_Click, which calls into it without
        /// a null check.
        /// </summary>
        public MidaToWorkroutesDashboard Dashboard { get; set; }

        public string Title { set { if (titleTextView != null) titleTextView.Text = value; } }
        public int Position { get; set; }

        bool showCompleteView;

        string instructions;

        public string Instructions
        {
            set
            {
                instructions = value;
                if (instructionsTextView != null)
                    instructionsTextView.Text = value;
            }
        }

        bool showInstructionsView;

        public bool ShowInstructionsView
        {
            get { return showInstructionsView; }
            set
            {
                showInstructionsView = value;
                if (infoFrameLayout != null)
                {
                    infoFrameLayout.Visibility = showInstructionsView ? ViewStates.Visible : ViewStates.Gone;
                    SetupPlaceholderVisibility();
                }
            }
        }

        WorkrouteInstanceIconState state;

        /// <summary>
        /// Chooses an icon by state; Uncompleted depends on ShowCompleteView, so set
        /// ShowCompleteView first, since changing it later does not refresh the icon. Unknown
        /// states or a missing drawable leave the current image unchanged.
        /// </summary>
        public WorkrouteInstanceIconState State
        {
            get => state;
            set
            {
                state = value;
                SvgBitmapDrawable icon = null;
                string name = null;
                if (iconImageView != null)
                {
                    switch (state)
                    {
                        case WorkrouteInstanceIconState.Uncompleted:
                            if (showCompleteView)
                            {
                                name = "yellow_check_with_circle";
                            }
                            else
                            {
                                name = "arrow_with_yellow_circle";
                            }
                            break;
                        case WorkrouteInstanceIconState.CompletedNotDone:
                            name = "yellow_check_with_circle";
                            break;
                        case WorkrouteInstanceIconState.CompletedDone:
                            name = "green_check_with_circle";
                            break;
                    }
                    if (!string.IsNullOrWhiteSpace(name))
                        icon = SvgFactory.GetDrawable(Context, name);

                    if (icon != null)
                        iconImageView.ImageDrawable = icon;
                }
            }
        }

        /// <summary>
        /// Setting either the date or the author rebuilds the text, so the author is read from
        /// whichever value was stored last.
        /// </summary>
        public DateTime? LastCompletedDate
        {
            set
            {
                lastCompletedDate = value;
                SetLastCompleted();
            }
        }

        public string LastCompletedBy
        {
            set
            {
                lastCompletedBy = value;
                SetLastCompleted();
            }
        }

        public string LastActivity
        {
            set
            {
                if (lastActivityTextView != null)
                    lastActivityTextView.Text = value;
            }
        }

        /// <summary>
        /// Builds "date time - author". Today's date is replaced by the translated short word,
        /// padded with spaces and drawn white on green. Other dates are drawn black on transparent.
        /// Both spans run from 0 to today.Length + 1, sized from the translated word. Example: if
        /// the word translates to "Td", today is "Td " (length 3), so the span covers characters 0
        /// to 4, the padded " Td ".
        /// </summary>
        void SetLastCompleted()
        {
            if (lastCompletedDate != null)
            {
                var date = lastCompletedDate.Value.Date;
                var time = Shared.Helpers.TimeHelper.DisplayTimeFormat24(lastCompletedDate.Value);
                var today = $"{LocalizationManager.Translate("TodayShort")} ";
                var completedDateString = $"{(date.Equals(DateTime.Today) ? today : Shared.Helpers.TimeHelper.DisplayDateFormat(date))} {time}";

                var color = Color.Black;
                var background = Color.Transparent;
                if (date.Equals(DateTime.Today))
                {
                    completedDateString = " " + completedDateString + " ";
                    color = Color.White;
                    background = Color.ParseColor("#82ce62");
                }

                SpannableString str = new SpannableString($"{completedDateString} - {lastCompletedBy}");
                var index = 0;
                str.SetSpan(new BackgroundColorSpan(background), index, today.Length + 1, SpanTypes.ExclusiveInclusive);
                str.SetSpan(new ForegroundColorSpan(color), index, today.Length + 1, SpanTypes.ExclusiveInclusive);

                // Uses lastCompletedTextView without a null check, so this must run after
                // Initialize.
                lastCompletedTextView.TextFormatted = str;
            }
            else
            {
                lastCompletedTextView.Text = string.Empty;
            }
        }

        public string Distance { set { if (distanceTextView != null) distanceTextView.Text = value; } }

        public bool ShowCompleteView
        {
            get { return showCompleteView; }
            set
            {
                showCompleteView = value;
                if (completeFrameLayout != null)
                {
                    completeFrameLayout.Visibility = showCompleteView ? ViewStates.Visible : ViewStates.Gone;
                    SetupPlaceholderVisibility();
                }
            }
        }


        /// <summary>
        /// Needs both action frames; the placeholder appears only when both are Gone, and IsLock
        /// follows it so a row with no actions cannot slide.
        /// </summary>
        void SetupPlaceholderVisibility()
        {
            if (completeFrameLayout == null || infoFrameLayout == null)
                return;

            var showPlaceholder = completeFrameLayout.Visibility == ViewStates.Gone && infoFrameLayout.Visibility == ViewStates.Gone;
            placeholderFrameLayout.Visibility = showPlaceholder ? ViewStates.Visible : ViewStates.Gone;
            IsLock = showPlaceholder;
        }

        public MidaToWorkrouteInstance(Context context) : base(context)
        {
        }

        public MidaToWorkrouteInstance(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MidaToWorkrouteInstance(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MidaToWorkrouteInstance(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Inflates the row layout into this view and caches its children. completeFrameLayout gets
        /// its visibility from showCompleteView here because the setter may have run before the
        /// view existed.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            OverScrollMode = OverScrollMode.Never;
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;

            var rootView = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.workroute_instance_dashboard_item, this);
            scrollLayout = rootView.FindViewById<MidaToLinearLayoutForScroll>(Resource.Id.scroll_layout);
            titleTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.title_tv);
            instructionsTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.instructions_tv);
            distanceTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.distance_tv);
            lastCompletedTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.last_completed_tv);
            lastActivityTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.last_activity_tv);
            content = rootView.FindViewById<MidaToRelativeLayoutWidthOnScreen>(Resource.Id.content_layout);
            infoFrameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.info_layout);
            completeFrameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.complete_layout);
            completeFrameLayout.Visibility = showCompleteView ? ViewStates.Visible : ViewStates.Gone;
            placeholderFrameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.empty_view_layout);
            iconImageView = rootView.FindViewById<SvgImageView>(Resource.Id.icon_view);

            content.Click += Content_Click;
            infoFrameLayout.Click += Info_Click;
            completeFrameLayout.Click += Complete_Click;
        }

        /// <summary>
        /// Detaching before the delayed invoke and reattaching after it makes a second tap within
        /// 200 ms do nothing.
        /// </summary>
        void Complete_Click(object sender, EventArgs e)
        {
            completeFrameLayout.Click -= Complete_Click;
            KeyboardManager.HideSoftKeyboard(WindowToken);
            PostDelayed(() =>
            {
                CompleteClick?.Invoke(this, EventArgs.Empty);
                completeFrameLayout.Click += Complete_Click;
            }, 200);
        }

        void Info_Click(object sender, EventArgs e)
        {
            infoFrameLayout.Click -= Info_Click;
            KeyboardManager.HideSoftKeyboard(WindowToken);
            PostDelayed(() =>
            {
                InfoClick?.Invoke(this, EventArgs.Empty);
                infoFrameLayout.Click += Info_Click;
            }, 200);
            ClearSlideState();
        }

        /// <summary>
        /// Unlike the delayed event, the dashboard call runs at once, and an open slide is closed.
        /// </summary>
        void Content_Click(object sender, EventArgs e)
        {
            content.Click -= Content_Click;
            KeyboardManager.HideSoftKeyboard(WindowToken);
            PostDelayed(() =>
            {
                ContentClick?.Invoke(this, EventArgs.Empty);
                content.Click += Content_Click;
            }, 200);
            Dashboard.PerfomContentClick(Position);
            ClearSlideState();
        }

        /// <summary>
        /// Only a row slid left is reset; a row in any other state is left as it is.
        /// </summary>
        void ClearSlideState()
        {
            if (SlideState == SlideStates.Left)
                SlideState = SlideStates.Right;
        }

        public void AddViewFactoryCallback(Action<View> viewFactoryCallback)
        {
        }

        /// <summary>
        /// Keeps at most one row slid left on the dashboard by sliding the previous selection back
        /// right.
        /// </summary>
        protected override void OnSlideStateChanged()
        {
            base.OnSlideStateChanged();
            if (Dashboard != null && SlideState == SlideStates.Left)
            {
                if (Dashboard.SelectedElement != null && Dashboard.SelectedElement != this)
                    Dashboard.SelectedElement.SlideState = SlideStates.Right;
                Dashboard.SelectedElement = this;
            }
        }
    }
}
