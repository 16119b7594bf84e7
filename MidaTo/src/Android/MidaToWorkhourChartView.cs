/*
 * Draws a horizontally scrolling hour timeline with coloured registration blocks and reports taps
 * on them. The usual sequence starts with SetDate, which fixes a one-day span and clears old data.
 * Each AddRegistration call then stores a block and widens the span, and UpdateRegistrations
 * builds one labelled section per hour and requests layout. OnMeasure turns times into pixel
 * bounds, grid and separator paths, and title and label positions, then scrolls the parent to the
 * relevant block. OnDraw paints that prepared state, and OnTouchEvent maps a tap to a registration
 * id raised through RegistrationClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToWorkhourChartView : View
    {
        #region Variables

        /// <summary>
        /// Start and end of the charted span; SetDate resets them to one day, and AddRegistration
        /// widens them to cover every added registration.
        /// </summary>
        public DateTime minDateTime;
        public DateTime maxDateTime;

        /// <summary>
        /// Number of hour sections that fit across the parent's width.
        /// </summary>
        int MAX_VISIBLE_SECTIONS = 16;

        /// <summary>
        /// Number of hour columns, set by UpdateRegistrations; sections must hold at least this
        /// many entries when OnMeasure runs.
        /// </summary>
        public int hoursCount;

        Path sectionGridPath;
        Path separatorPath;

        private Paint sectionGridPaint;
        private Paint sectionValuePaint;
        private TextPaint registrationTitlePaint;
        private Paint registrationSectionPaint;
        private Paint separatorPaint;

        private int sectionWidth;
        private int sectionHeight;

        /// <summary>
        /// Distance from the bottom of the sections down to the baseline of the hour labels.
        /// </summary>
        private int sectionValueYOffset;

        private List<WorkhourChartViewSection> sections;
        private List<WorkhourChartViewRegistration> registrations;

        /// <summary>
        /// Registration flagged as current. It is kept out of the list, drawn last, hit-tested
        /// first and preferred as the initial scroll target.
        /// </summary>
        private WorkhourChartViewRegistration currentRegistration;
        #endregion
        #region Constructors


        public MidaToWorkhourChartView(Context context) : base(context)
        {
            Initialize();

        }

        public MidaToWorkhourChartView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToWorkhourChartView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToWorkhourChartView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sizes are converted from dp and sp once here; colours are set later by ParseAttributes.
        /// </summary>
        protected void Initialize()
        {
            sections = new List<WorkhourChartViewSection>();
            registrations = new List<WorkhourChartViewRegistration>();

            sectionGridPath = new Path();
            separatorPath = new Path();

            sectionHeight = ValueConverterManager.DpToPx(45);
            sectionValueYOffset = ValueConverterManager.DpToPx(20);

			sectionGridPaint = new Paint();
			sectionGridPaint.AntiAlias = true;
			sectionGridPaint.SetStyle(Paint.Style.Stroke);
			sectionGridPaint.StrokeWidth = ValueConverterManager.DpToPx(1);

			separatorPaint= new Paint();
            separatorPaint.AntiAlias = true;
            separatorPaint.SetStyle(Paint.Style.Stroke);
            separatorPaint.StrokeWidth = ValueConverterManager.DpToPx(1);

            sectionValuePaint = new Paint();
            sectionValuePaint.AntiAlias = true;
            sectionValuePaint.SetTypeface(FontsManager.arial);
            sectionValuePaint.TextSize = ValueConverterManager.SpToPx(8);

            registrationSectionPaint = new Paint();
            registrationSectionPaint.AntiAlias = true;

            registrationTitlePaint = new TextPaint();
            registrationTitlePaint.AntiAlias = true;
            registrationTitlePaint.SetTypeface(FontsManager.arial);
            registrationTitlePaint.TextAlign = Paint.Align.Left;
            registrationTitlePaint.LinearText = true;
            registrationTitlePaint.TextSize = ValueConverterManager.SpToPx(12);

       
        }

        /// <summary>
        /// Requires the parent to be a HorizontalScrollView. Once the parent has a width, each
        /// section is that width over 16: 1080 px gives 68, since 67.5 rounds to even. The view's
        /// width is then forced to sectionWidth × hoursCount, e.g. 68 × 25 = 1700 px, so the scroll
        /// view pans across the hours. Before the parent is measured, default measuring is used.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var parentWidth = (Parent as HorizontalScrollView).MeasuredWidth;

            if (parentWidth > 0)
            {
                sectionWidth = (int) Math.Round((float) parentWidth / MAX_VISIBLE_SECTIONS);

                var sectionHoursTextWidth = (int)Math.Ceiling(sectionValuePaint.MeasureText("00"));
                // lineWidth plus the label width gives back sectionWidth × hoursCount, so the
                // measured width and both separator lines span every section.
                var lineWidth = sectionWidth * hoursCount - sectionHoursTextWidth;
                var cWidth = lineWidth + sectionHoursTextWidth;

                

                // Paths are reset and rebuilt on every measure pass.
                sectionGridPath.Reset();
                separatorPath.Reset();

                // Vertical grid lines sit only on inner section borders, so no line is drawn at
                // either edge.
                for (var i = 1; i < hoursCount; i++)
                {
                    var x = sectionWidth * i;

                    sectionGridPath.MoveTo(x, 0);
                    sectionGridPath.LineTo(x, sectionHeight);
                }

                // Half the stroke width keeps the top separator fully inside the view instead of
                // half-clipped at y = 0.
                var separatorPathInset = (int) Math.Round(separatorPaint.StrokeWidth / 2);

                separatorPath.MoveTo(0, separatorPathInset);
                separatorPath.LineTo(lineWidth + sectionHoursTextWidth, separatorPathInset);

                separatorPath.MoveTo(0, sectionHeight);
                separatorPath.LineTo(lineWidth + sectionHoursTextWidth, sectionHeight);

                // Runs one step past the list so the current registration is laid out by the same
                // code; the loop stops there when there is none.
                for (var i = 0; i <= registrations.Count; i++)
                {
                    WorkhourChartViewRegistration registration = null;

                    if (i == registrations.Count)
                    {
                        registration = currentRegistration;
                    }
                    else
                    {
                        registration = registrations[i];
                    }

                    if (registration == null)
                    {
                        break;
                    }

                    // Positions are offset by one section from minDateTime. With sectionWidth 68
                    // and a 08:30–10:00 block on a midnight start, startX = ceil(9.5 × 68) = 646,
                    // the width is ceil(1.5 × 68) = 102 and endX = 748.
                    var startX = (int)Math.Ceiling((registration.DateTimeStart.Subtract(minDateTime).TotalHours + 1) * sectionWidth);
                    var endX = startX + (int)Math.Ceiling((registration.DateTimeEnd - registration.DateTimeStart).TotalHours * sectionWidth);
                    registration.Bounds.Set(startX, 0, endX, sectionHeight);

                    // The title is shortened to the block width, so a narrow block can end up with
                    // an empty title.
                    registration.EllipsizedValue = SmartEllipsize(registration.TextValue, registration.Bounds);

                    var valueWidth = registrationTitlePaint.MeasureText(registration.EllipsizedValue);
                    var titleHeight = registrationTitlePaint.Ascent();

                    // Centres the title horizontally in the block; adding half the magnitude of
                    // the negative ascent lowers the baseline so the glyphs sit around the
                    // vertical middle.
                    registration.TextValueX = (int)Math.Round(registration.Bounds.Left + registration.Bounds.Width() / 2f - valueWidth / 2);
					registration.TextValueY = (int)Math.Round(registration.Bounds.Top + registration.Bounds.Height() / 2f + Math.Abs(titleHeight/2f));

                }

                for (var i = 0; i < hoursCount; i++)
                {
                    var x = sectionWidth * i;

                    // Indexes sections directly, which relies on UpdateRegistrations having built
                    // hoursCount entries.
                    var section = sections[i];

                    section.Bounds.Set(x, 0, x + sectionWidth, sectionHeight);
					// Each hour label is centred on its section's right border and placed below
					// the band by sectionValueYOffset.
					section.TextValueX = section.Bounds.Right - (int)Math.Round(sectionValuePaint.MeasureText(section.TextValue) / 2f);
                    section.TextValueY = section.Bounds.Bottom + sectionValueYOffset;
                }

                base.OnMeasure(MeasureSpec.MakeMeasureSpec(cWidth, MeasureSpecMode.Exactly), heightMeasureSpec);
				
			}
			else
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			}

            // The scroll is posted so it runs after the current layout pass. It brings the current
            // registration, or else the earliest-starting one, into view with one section of
            // margin on the left.
            var scroll = Parent as HorizontalScrollView;
         

            if (scroll != null && currentRegistration != null)
            {
                scroll.Post(() => scroll.ScrollTo(currentRegistration.Bounds.Left - sectionWidth, 0));
            }
            else if (scroll != null && currentRegistration == null && registrations.Count >0)
            {
                var scrollreg = registrations.ToList().OrderBy(registration => registration.DateTimeStart).First();

                scroll.Post(() => scroll.ScrollTo(scrollreg.Bounds.Left - sectionWidth, 0));
            }
        }

        /// <summary>
        /// Returns the text unchanged when it fits or is null or empty. Otherwise it appends "..."
        /// and, while too wide, removes the character just before the dots. Once six or fewer
        /// characters remain it trims from the end, eating the dots, and it can return an empty
        /// string. Example: "Meeting" becomes "Meeting...", then "Meetin...", "Meeti..." and so on
        /// until it fits.
        /// </summary>
        protected string SmartEllipsize(string text, Rect bounds)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var textWidth = registrationTitlePaint.MeasureText(text);
            var maxWidth = bounds.Width();

            if (textWidth > maxWidth)
            {
                text += "...";
                textWidth = registrationTitlePaint.MeasureText(text);
            }

            while (textWidth > maxWidth)
            {
                if (text.Length <= 6)
                {
                    // Stops on an empty string, where Remove would throw.
                    if (text.Length - 1 < 0)
                    {
                        break;
                    }

                    text = text.Remove(text.Length - 1);
                }
                else
                {
                    var removeIndex = text.Length - 4;

                    if (removeIndex <= 0)
                    {
                        break;
                    }

                    text = text.Remove(removeIndex, 1);
                }

                textWidth = registrationTitlePaint.MeasureText(text);
            }

            return text;
        }

        /// <summary>
        /// Reads the background and colours, each colour defaulting to white; titles share the
        /// section-values colour attribute with the hour labels.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToWorkhourChartViewAttributes))
            {
                Background = a.GetDrawable(Resource.Styleable.MidaToWorkhourChartViewAttributes_android_background);
                sectionGridPaint.Color = a.GetColor(Resource.Styleable.MidaToWorkhourChartViewAttributes_sectionGridColor, Color.White.ToArgb());
                separatorPaint.Color = a.GetColor(Resource.Styleable.MidaToWorkhourChartViewAttributes_separatorColor, Color.White.ToArgb());
                sectionValuePaint.Color = a.GetColor(Resource.Styleable.MidaToWorkhourChartViewAttributes_sectionValuesColor, Color.White.ToArgb());
                registrationTitlePaint.Color = a.GetColor(Resource.Styleable.MidaToWorkhourChartViewAttributes_sectionValuesColor, Color.White.ToArgb());

                a.Recycle();
            }
        }

        private bool isPressed;
        private int pressedX;
        private int pressedY;

        /// <summary>
        /// Consumes every event so that the Up arrives. On Up the hit test uses the Down
        /// coordinates, and a Cancel in between suppresses the click; no movement threshold is
        /// applied.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    {
                        isPressed = true;
                        pressedX = (int)e.GetX();
                        pressedY = (int)e.GetY();
                        break;
                    }
                case MotionEventActions.Cancel:
                    {
                        isPressed = false;
                        break;
                    }
                case MotionEventActions.Up:
                    {
                        if (isPressed)
                        {
                            var id = GetRegistrationIdByPoint(pressedX, pressedY);

                            // Raised even when nothing was hit, with id −1.
                            OnRegistrationClick(id);

                            isPressed = false;
                        }
                        break;
                    }
            }

            return true;
        }

        public event EventHandler<RegistrationClickEventArgs> RegistrationClick;

        /// <summary>
        /// Skips entries whose start and end are both exactly midnight on the same day-of-month
        /// number. Otherwise it widens minDateTime and maxDateTime as needed, and a current
        /// registration replaces any earlier current one instead of joining the list. Nothing is
        /// laid out until UpdateRegistrations runs.
        /// </summary>
        public void AddRegistration(int id, string title, DateTime dateTimeStart, DateTime dateTimeEnd, Color color, bool isCurrent)
        {
            if (
                dateTimeStart.TimeOfDay == TimeSpan.Zero && dateTimeEnd.TimeOfDay == TimeSpan.Zero &&
                dateTimeStart.Day == dateTimeEnd.Day)
                return;

            var registration = new WorkhourChartViewRegistration();
            registration.Id = id;
            registration.Bounds = new Rect();
            registration.Color = color;
            registration.TextValue = title;
            registration.DateTimeStart = dateTimeStart;
            registration.DateTimeEnd = dateTimeEnd;

            if (dateTimeStart < minDateTime)
            {
                minDateTime = dateTimeStart;
            }

            if (dateTimeEnd > maxDateTime)
            {
                maxDateTime = dateTimeEnd;
            }

            if (isCurrent)
            {
                currentRegistration = registration;
            }
            else
            {
                registrations.Add(registration);
            }
        }

        /// <summary>
        /// Clears what a new day must not inherit; hoursCount is left as is until
        /// UpdateRegistrations recomputes it.
        /// </summary>
        private void BeginUpdateRegistrations()
        {
            currentRegistration = null;

            sections.Clear();
            registrations.Clear();
        }

        /// <summary>
        /// SetDate must come before each call, since this method adds an hour to maxDateTime and
        /// appends to sections without clearing them. Example: a day with no added registrations
        /// spans 00:00 to 25:00, giving 25 sections labelled 00 through 23 and then 00 again.
        /// </summary>
        public void UpdateRegistrations()
        {
            maxDateTime = maxDateTime.AddHours(1);
            hoursCount = (int) Math.Ceiling((maxDateTime - minDateTime).TotalHours);

            // h tracks the hour of day starting from minDateTime and wraps back to 0 after 23.
            for (int i = 0, h = minDateTime.Hour; i < hoursCount; i++, h++)
            {
                if (h > 23)
                {
                    h = 0;
                }

                var section = new WorkhourChartViewSection();
                section.TextValue = string.Format("{0:D2}", h);
                section.Bounds = new Rect();
                sections.Add(section);
            }

            RequestLayout();
			Invalidate();


		}

		/// <summary>
		/// Starts the span at midnight of the given date with a 24-hour default end, then clears
		/// all registrations and sections; registrations added afterwards may widen the span.
		/// </summary>
		public void SetDate(DateTime dateTime, TimeSpan timeFrom, TimeSpan timeTo)
		{
			minDateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 00, 00, 00);

			if (timeFrom.TotalMinutes == 0 && timeTo.TotalMinutes == 0)
			{
				if (timeFrom != TimeSpan.Zero || timeTo != TimeSpan.Zero)
				{
					minDateTime = minDateTime.AddHours(24);
				}
			}

			maxDateTime = minDateTime.AddHours(24);

			BeginUpdateRegistrations();
		}

        /// <summary>
        /// Paint order is grid, list registrations, the current registration on top, separators,
        /// then hour labels.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            canvas.DrawPath(sectionGridPath, sectionGridPaint);

            var registrationsCount = registrations.Count;

            for (var i = 0; i < registrationsCount; i++)
            {
                var registration = registrations[i];

                registrationSectionPaint.Color = registration.Color;
                canvas.DrawRect(registration.Bounds, registrationSectionPaint);

                if (!string.IsNullOrEmpty(registration.EllipsizedValue))
                {
                    canvas.DrawText(registration.EllipsizedValue, registration.TextValueX, registration.TextValueY, registrationTitlePaint);
                }
            }

            if (currentRegistration != null)
            {

                registrationSectionPaint.Color = currentRegistration.Color;
                canvas.DrawRect(currentRegistration.Bounds, registrationSectionPaint);

                if (!string.IsNullOrEmpty(currentRegistration.EllipsizedValue))
                {
                    canvas.DrawText(currentRegistration.EllipsizedValue, currentRegistration.TextValueX, currentRegistration.TextValueY, registrationTitlePaint);
                }
            }

            canvas.DrawPath(separatorPath, separatorPaint);

            registrationsCount = sections.Count;

            for (var i = 0; i < registrationsCount; i++)
            {
                 // The final section's label is not drawn, so no label is placed at the chart's
                 // right edge.
                 if(i == registrationsCount -1) return;

                var section = sections[i];

                if (!string.IsNullOrEmpty(section.TextValue))
                {
                    canvas.DrawText(section.TextValue, section.TextValueX, section.TextValueY, sectionValuePaint);
                }
            }

         
        }

        /// <summary>
        /// Checks the current registration first because it is drawn on top; otherwise the first
        /// list entry containing the point wins, and −1 means no hit.
        /// </summary>
        protected int GetRegistrationIdByPoint(int x, int y)
        {
            if (currentRegistration != null && currentRegistration.Bounds.Contains(x, y))
            {
                return currentRegistration.Id;
            }

            for (var i = 0; i < registrations.Count; i++)
            {
                var registration = registrations[i];

                if (registration.Bounds.Contains(x, y))
                {
                    return registration.Id;
                }
            }

            return -1;
        }

        protected void OnRegistrationClick(int id)
        {
            var handler = RegistrationClick;
            if (handler != null)
            {
                handler(this, new RegistrationClickEventArgs(id));
            }
        }

        #endregion
    }

    /// <summary>
    /// Layout data for one hour column: the label comes from UpdateRegistrations, and the bounds
    /// and label position come from OnMeasure.
    /// </summary>
    public class WorkhourChartViewSection
    {
        public Rect Bounds { get; set; }
        public string TextValue { get; set; }
        public int TextValueX { get; set; }
        public int TextValueY { get; set; }
    }

    /// <summary>
    /// One chart block; Bounds, EllipsizedValue and the text position are rewritten on every
    /// measure pass.
    /// </summary>
    public class WorkhourChartViewRegistration
    {
        public Rect Bounds { get; set; }
        public string TextValue { get; set; }
        public string EllipsizedValue { get; set; }
        public int TextValueX { get; set; }
        public int TextValueY { get; set; }
        public Color Color { get; set; }
        public DateTime DateTimeStart { get; set; }
        public DateTime DateTimeEnd { get; set; }
        public int Id { get; set; }
    }

    /// <summary>
    /// Carries the tapped registration's Id, or −1 when the tap hit none.
    /// </summary>
    public class RegistrationClickEventArgs : EventArgs
    {
        public int Id { get; private set; }

        public RegistrationClickEventArgs(int id)
        {
            this.Id = id;
        }
    }
}
