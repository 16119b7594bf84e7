/*
 * Renders one calendar grid cell per CalendarDay as a centered TextView. Each cell is styled from
 * shared state: the selected range held statically on CalendarPagerAdapter, today's date, the
 * day's month type and the optional MaxDate limit. Callers swap in a new day list through Update,
 * which makes the grid redraw. Cells are recycled, so GetView sets height, background, font, text
 * color and text on every call.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using static MidaTo.Android.FontsManager;

namespace MidaTo.Android
{
    public class CalendarAdapter : BaseAdapter
    {
        #region Public Properties
        public int CellWidth;
        public int CellHeight;

        /// <summary>
        /// Days later than this get gray text and are disabled; null or DateTime.MinValue means no
        /// upper limit.
        /// </summary>
        public DateTime? MaxDate;

        /// <summary>
        /// When set, overrides both the absence color and the default yellow for highlighted days.
        /// </summary>
        public Color? CustomSelectionColor;

        /// <summary>
        /// Selected days use the pink absence color instead of the yellow default, unless
        /// CustomSelectionColor is set.
        /// </summary>
        public bool IsAbsenceRegistration;
        #endregion

        #region Static

        private static Color selectedColor = new Color(255, 220, 88);
        private static Color absenceColor = new Color(255, 200, 203);
        private static Color darkTextColor = new Color(54, 54, 54);
        private static Color grayTextColor = new Color(207, 207, 207);
        private static Color currentDayBackgroundColor = new Color(235, 235, 235);

        #endregion

        private List<CalendarDay> calendarSource;
        private readonly Context context;

        public CalendarAdapter(Context context, List<CalendarDay> calendarSource, Color? customSelectionColor = null)
        {
            this.context = context; ;
            this.calendarSource = calendarSource;

            CustomSelectionColor = customSelectionColor;
        }

        public override int Count
        {
            get
            {
                return this.calendarSource.Count;
            }
        }

        /// <summary>
        /// A null list is ignored, so the grid keeps its previous days; otherwise
        /// NotifyDataSetChanged makes the grid call GetView again for its cells.
        /// </summary>
        public void Update(List<CalendarDay> newList)
        {
            if (newList == null)
                return;

            this.calendarSource = newList;
            this.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TextView cell;

            if (convertView != null)
                cell = (TextView)convertView;
            else
            {
                cell = new MidaToTextView(context);
                {
                    cell.Gravity = GravityFlags.Center;
                };

                cell.SetHeight(this.CellHeight);
                cell.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 20);
            }

            // Applied again on recycled cells, so a CellHeight change made after cells were
            // created still takes effect.
            if (cell.Height != CellHeight)
            {
                cell.SetHeight(CellHeight);
            }

            var calendarDay = this.calendarSource[position];

            // Compares date parts only, so times of day are ignored; with a range from the 3rd to
            // the 5th, the 3rd, 4th and 5th all count as selected.
            var isSelectedDate = calendarDay.Date.Date >= CalendarPagerAdapter.SelectedStartDate.Date && calendarDay.Date.Date <= CalendarPagerAdapter.SelectedEndDate.Date
                || (calendarDay.Date.Date == CalendarPagerAdapter.SelectedStartDate.Date || calendarDay.Date.Date == CalendarPagerAdapter.SelectedEndDate.Date);

            // Selected days use the custom color, else the absence color, else the default yellow.
            // Unselected days are light gray when they are today and white otherwise.
            cell.SetBackgroundColor(isSelectedDate
                ? CustomSelectionColor != null
                ? CustomSelectionColor.Value :
                IsAbsenceRegistration
                ? absenceColor
                : selectedColor
                : (calendarDay.Date.Date == DateTime.Today ? currentDayBackgroundColor : Color.White));

            cell.SetTypeface(FontsManager.LoadByName(isSelectedDate ? "arial_bold" : "arial"), isSelectedDate ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            // Days whose DayType is not CurrentMonth, the filler days from neighbouring months,
            // get gray text.
            cell.SetTextColor(calendarDay.DayType == CalendarDayType.CurrentMonth ? darkTextColor : grayTextColor);
            cell.Text = calendarDay.DayName;

            // Runs after the normal text color is set, so it can override it with gray.
            if (MaxDate != null && MaxDate != DateTime.MinValue)
            {
                if (calendarDay.Date > MaxDate)
                {
                    cell.SetTextColor(grayTextColor);
                    cell.Enabled = false;
                }
            }


            return cell;
        }
    }
}
