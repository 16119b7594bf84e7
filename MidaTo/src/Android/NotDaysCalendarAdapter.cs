/*
 * Supplies centred TextView cells for a grid from a list of CalendarDay, showing only each DayName
 * in one text colour on white. An option colours the cell at position 6 red. Update swaps in a new
 * list and calls NotifyDataSetChanged so the grid redraws. Count and GetView both read the current
 * list. GetItem returns null, and each item id is its position.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// Draws label cells with no date logic, such as the week-day header row.
    /// </summary>
    public class NotDaysCalendarAdapter : BaseAdapter
    {
        #region Public Properties
        /// <summary>
        /// Read in GetView for both new and recycled cells, so it should be set before the grid
        /// first draws. A later change reaches existing cells the next time GetView runs for them.
        /// </summary>
        public int CellHeight;

        /// <summary>
        /// When false, GetView leaves recycled cells with the colour they were given when created.
        /// </summary>
        private bool sevenPositionRed;

        Color textColor;
        #endregion

        #region Static

        private static Color redTextColor = Color.Rgb(233, 78, 27);

        #endregion

        private List<CalendarDay> calendarSource;
        private readonly Context context;



        public NotDaysCalendarAdapter(Context context, List<CalendarDay> calendarSource, Color textColor, bool sevenPositionRed = false)
        {
            this.context = context;
            this.calendarSource = calendarSource;
            this.textColor = textColor;
            this.sevenPositionRed = sevenPositionRed;
        }

        public override int Count
        {
            get
            {
                return this.calendarSource.Count;
            }
        }

        public void Update(List<CalendarDay> newList)
        {
            // A null list is ignored: the old list stays and no redraw is requested.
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
                cell.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 16);
                // Colours are set only when the cell is created. Recycled cells keep them, except
                // for the seventh-position override below.
                cell.SetTextColor(textColor);
                cell.SetBackgroundColor(Color.White);
            }

            // This check runs for new and recycled cells alike, so a cell made before CellHeight
            // changed gets the new height.
            if (cell.Height != CellHeight)
            {
                cell.SetHeight(CellHeight);
            }

            // Position 6 is the seventh cell. In a seven-column grid, only the first row's seventh
            // cell has that position.
            if (sevenPositionRed)
                cell.SetTextColor(position == 6 ? redTextColor : textColor);

            // The list is indexed directly, so a position at or past the list's count throws.
            var calendarDay = this.calendarSource[position];
            cell.Text = calendarDay.DayName;

            return cell;
        }
    }
}
