/*
 * One expandable row of a weekday schedule: a title toggles a panel of from, to, break start and
 * break length fields for one Source item of type T. Tapping a time field parses its current text
 * and opens a 24-hour time picker. The picked time comes back through OnTimeSet and is passed,
 * together with the field kind and Source, to the IWeekdayTimeListener. Break length is delegated
 * to the listener instead. Expanding and collapsing also fade the background between white and
 * light grey.
 */
using global::Android.Animation;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Java.Util;
using MidaTo.Shared.Models;
using System;

namespace MidaTo.Android
{
    /// <summary>
    /// The row is itself the picker's time-set listener, so a single dialog serves the three time
    /// fields, and currentFieldType tells which one answered.
    /// </summary>
    public class MidaToWeekdayWorkhourItem<T> : LinearLayout, TimePickerDialog.IOnTimeSetListener
    {
        private MidaToTimePickerDialog timePicker;
        private LinearLayout contentLinearLayout;

        private MidaToTextView titleTextView;
        private MidaToTextView fromTextView;
        private MidaToTextView toTextView;
        private MidaToTextView breakTextView;
        private MidaToTextView breakStartTextView;

        private LinearLayout fromSection;
        private LinearLayout toSection;
        private LinearLayout breakTimeSection;
        private LinearLayout breakLengthSection;
        private LinearLayout breakSection;
        private FrameLayout resetSection;

        /// <summary>
        /// This is set on each section tap and read in OnTimeSet, so only the most recent tap
        /// counts.
        /// </summary>
        private FieldType currentFieldType;
        private View breakSeparator;

        private ValueAnimator animator;
        /// <summary>
        /// Only the constructor taking a listener and a source supplies this; section taps and
        /// OnTimeSet call it.
        /// </summary>
        private IWeekdayTimeListener<T> timeBuilder;
        /// <summary>
        /// This is the item the row edits; it is passed back unchanged with every listener call.
        /// </summary>
        public T Source { get; set; }


        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return titleTextView.Text; }
            set { titleTextView.Text = value; }
        }

        public string From
        {
            get { return fromTextView.Text; }
            set { fromTextView.Text = value; }
        }

        public string To
        {
            get { return toTextView.Text; }
            set { toTextView.Text = value; }
        }

        public string BreakLength
        {
            get { return breakTextView.Text; }
            set { breakTextView.Text = value; }
        }

        public string BreakTime
        {
            get { return breakStartTextView.Text; }
            set { breakStartTextView.Text = value; }
        }

        /// <summary>
        /// This property is write-only and hides or shows the break fields together with their
        /// separator.
        /// </summary>
        public bool IsNoBreak
        {
            set
            {
                if (value)
                {
                    breakSection.Visibility = ViewStates.Gone;
                    breakSeparator.Visibility = ViewStates.Gone;
                }
                else
                {
                    breakSection.Visibility = ViewStates.Visible;
                    breakSeparator.Visibility = ViewStates.Visible;
                }
            }
        }


        /// <summary>
        /// Expansion is tied to the view's Selected state. A change shows or hides the content
        /// panel and runs the background fade forward or back, and the base flag is written in
        /// either case.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                if (base.Selected != value)
                {
                    if (value)
                    {
                        contentLinearLayout.Visibility = ViewStates.Visible;
                        animator.Start();
                    }
                    else
                    {
                        contentLinearLayout.Visibility = ViewStates.Gone;
                        animator.Reverse();
                    }
                }

                base.Selected = value;
            }
        }

        public MidaToWeekdayWorkhourItem(Context context, IWeekdayTimeListener<T> timeBuilder, T source) : base(context)
        {
            Source = source;
            this.timeBuilder = timeBuilder;
            Initialize();
        }

        public MidaToWeekdayWorkhourItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToWeekdayWorkhourItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToWeekdayWorkhourItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        protected void Initialize()
        {
            Orientation = Orientation.Vertical;

            SetClipToPadding(false);

            (Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.MidatoWeekdayWorkhourItem, this);

            titleTextView = FindViewById<MidaToTextView>(Resource.Id.simpleTextView);
            fromTextView = FindViewById<MidaToTextView>(Resource.Id.fromTextView);
            toTextView = FindViewById<MidaToTextView>(Resource.Id.toTextView);
            breakTextView = FindViewById<MidaToTextView>(Resource.Id.breakTextView);
            breakStartTextView = FindViewById<MidaToTextView>(Resource.Id.breakStartTimeTextView);
            contentLinearLayout = FindViewById<LinearLayout>(Resource.Id.content);

            titleTextView.Click += MidaToWeekdayWorkhourItem_Click;
            resetSection = FindViewById<FrameLayout>(Resource.Id.resetSection);
            resetSection.Click += ResetSection_Click;

            fromSection = FindViewById<LinearLayout>(Resource.Id.fromSection);
            toSection = FindViewById<LinearLayout>(Resource.Id.toSection);
            breakTimeSection = FindViewById<LinearLayout>(Resource.Id.breakTimeSection);
            breakLengthSection = FindViewById<LinearLayout>(Resource.Id.breakLengthSection);
            breakSection = FindViewById<LinearLayout>(Resource.Id.breakSection);
            breakSeparator = FindViewById<View>(Resource.Id.breakSeparator);

            fromSection.Click += Section_Click;
            toSection.Click += Section_Click;
            breakTimeSection.Click += Section_Click;
            breakLengthSection.Click += Section_Click;


            // The picker is created once, with hour and minute 0 and the 24-hour flag; each
            // section tap updates its time before showing it.
            timePicker = new MidaToTimePickerDialog(Context, TimePickerDialog.ThemeHoloLight, this, 0, 0, true);


            // The transition is installed on this layout, so showing or hiding the content
            // animates; the background fade borrows its Changing duration.
            LayoutTransition = new LayoutTransition();
            LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Appearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.ChangeAppearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.ChangeDisappearing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Changing, 0);
            LayoutTransition.SetStartDelay(LayoutTransitionType.Disappearing, 0);

            animator = new ValueAnimator();
            animator.SetIntValues(Color.ParseColor("#ffffff"), Color.ParseColor("#f4f4f4"));
            animator.SetDuration(LayoutTransition.GetDuration(LayoutTransitionType.Changing));
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += (sender, e) =>
            {
                SetBackgroundColor(new Color((int)e.Animation.AnimatedValue));
            };

        }

        public void Section_Click(object sender, EventArgs e)
        {
            // The time stays zero when TryParse fails, so empty or unreadable text opens the
            // picker at 00:00. For example, "17:45" gives Hours 17 and Minutes 45, while a bare
            // "8" parses as eight days, leaving Hours and Minutes at 0.
            TimeSpan time = new TimeSpan();
            if (sender == fromSection)
            {
                currentFieldType = FieldType.From;
                TimeSpan.TryParse(fromTextView.Text, out time);
            }

            if (sender == toSection)
            {
                currentFieldType = FieldType.To;
                TimeSpan.TryParse(toTextView.Text, out time);
            }

            if (sender == breakTimeSection)
            {
                currentFieldType = FieldType.BreakTime;
                TimeSpan.TryParse(breakStartTextView.Text, out time);
            }

            // Break length has no clock picker: the listener receives the request, and the method
            // returns before the dialog is touched.
            if (sender == breakLengthSection)
            {
                currentFieldType = FieldType.BreakLength;
                timeBuilder.RequestBreakLength(this, Source);
                return;
            }

            timePicker.UpdateTime(time.Hours, time.Minutes);
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // The time is forwarded only while the picker view is on screen. For example, picking
            // 7:05 for the to field sends FieldType.To, a TimeSpan of 07:05:00 and Source.
            if (view.IsShown)
            {
                timeBuilder.Changed(this, currentFieldType, new TimeSpan(hourOfDay, minute, 0), Source);
            }
        }

        protected void MidaToWeekdayWorkhourItem_Click(object sender, EventArgs e)
        {
            // The toggle goes through the Selected override, which expands or collapses the panel.
            Selected = !Selected;
        }

        protected void ResetSection_Click(object sender, EventArgs e)
        {

        }
    }
}
