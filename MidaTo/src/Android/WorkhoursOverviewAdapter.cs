/*
 * Supplies the rows of a three-level expandable list: weeks as groups, their days as children, and
 * each day's work-hour items as a third level, all read straight from the week list by position.
 * Each row is created once, gets its click handlers when created, and is refilled with values and
 * positions on every bind, so a recycled row reports the entry it currently shows. Expansion is
 * kept as pairs of ticks and child position in a shared list that must be set through
 * RestoreExpandedState before any row is bound. Clicks are turned into events that carry group,
 * day and item positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Geopositioning.Models;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Util;
using global::Android.Graphics.Drawables;
using global::Android.Animation;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Android
{
    /// <summary>
    /// Weeks are indexed as source[group][child] to get a Day, and a Day is indexed by item
    /// position to get a WorkhourItem.
    /// </summary>
    public class WorkhoursOverviewAdapter : BaseExpandableListAdapter, IThreeLevelsExpandableListAdapter
    {
        private Context context;
        private LayoutInflater inflater;
        private IList<Week> source;

        /// <summary>
        /// Holds one entry per expanded week or day, keyed by ticks plus child position; weeks use
        /// -1 as the position. It stays null until RestoreExpandedState runs.
        /// </summary>
        private List<ChildExpandedState> childsExpanded;
        public event EventHandler<WeekSelectedEventArgs> WeekSelected;
        public event EventHandler<DaySelectedEventArgs> DayEmptySelected;
        public event EventHandler<RegistrationSelectedEventArgs> RegistrationSelected;
        public event EventHandler<RegistrationSelectedEventArgs> RegistrationNewSelected;
        public event EventHandler<RegistrationDeleteEventArgs> RegistrationDelete;

        public WorkhoursOverviewAdapter(Context context, IList<Week> source)
        {
            this.context = context;
            this.source = source;

            //The layout inflater allows us to inflate a layout file into its 
            //corresponding view objects
            inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);

            // Loads the arrow bitmaps that GetGroupView assigns, so it runs before any row is
            // built.
            OverviewAdapterIcons.Initialize();
        }

        /// <summary>
        /// Replaces the whole list and lets the list view rebind every visible row; the expansion
        /// list is left as it is.
        /// </summary>
        public void UpdateAll(IList<Week> updatedSource)
        {
            source = updatedSource;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Builds or refills one week row: the chart gets the week total as maximum, with work and
        /// absence hours as its segments.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            MidaToOverviewWeekView weekView = null;

            var week = source[groupPosition];

            if (convertView == null)
            {
                weekView = new MidaToOverviewWeekView(context);
                weekView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(71));
                // The handler is attached only when the view is created, so a recycled week view
                // is not subscribed twice.
                weekView.CircleChartClicked += WeekView_Click;
            }
            else weekView = (MidaToOverviewWeekView)convertView;

            weekView.Title = week.Name;
            weekView.CircleChart.MaxValue = (float)week.OveralTotal;
            weekView.CircleChart.WorkValue = (float)week.TimeTotalHours;
            weekView.CircleChart.AbsenceValue = (float)week.AbsenceTotalHours;
            weekView.CircleChart.UpdateSegments();

            // Each bind records the list view's own expanded flag: for a week starting at ticks T,
            // an expanded row adds (T, -1) and a collapsed row removes it.
            if (isExpanded)
            {
                ChildExpanded(week.FirstDay.Ticks, -1);
                weekView.ArrowBitmap = OverviewAdapterIcons.ArrowUp;
            }
            else
            {
                ChildCollapsed(week.FirstDay.Ticks, -1);
                weekView.ArrowBitmap = OverviewAdapterIcons.ArrowDown;
            }

            // WeekView_Click reads this position, so it has to be refreshed on every bind.
            weekView.Position = groupPosition;

            return weekView;
        }

        /// <summary>
        /// GetChildType gives 0 for filled days and 1 for empty ones, and ChildTypeCount is 2, so a
        /// recycled convertView is of the kind that matches the day and the casts below line up
        /// with it.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var day = (Day)source[groupPosition][childPosition];

            if (convertView == null)
            {
                if (day.IsEmpty)
                {
                    View dayView = new MidaToOverviewDayEmptyView(context);
                    dayView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
                    // Only empty days raise a click from the row itself; filled days are handled
                    // through the view that receives this adapter.
                    dayView.Click += DayEmptyView_Click;
                    convertView = dayView;
                }
                else
                {
                    convertView = new MidaToOverviewDayView(context);
                    convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                }
            }

            if (!day.IsEmpty)
            {
                var dayView = (MidaToOverviewDayView)convertView;

                // Gives the day view this adapter, through which it can reach the third-level
                // methods such as GetChildChildView and the expansion methods.
                dayView.Adapter = this;

                dayView.Title = day.Name;
                dayView.IsHasComments = day.IsCommented;
                dayView.IsHasNotes = day.HasChangeLog;
                dayView.IsHasLock = day.IsLocked;
                dayView.CircleChart.MaxValue = (float)day.OveralTotal;
                dayView.CircleChart.WorkValue = (float)day.TimeTotalHours;
                dayView.CircleChart.AbsenceValue = (float)day.AbsenceTotalHours;
                dayView.CircleChart.UpdateSegments();

                dayView.GroupPosition = groupPosition;
                dayView.LongId = day.Date.Ticks;
                dayView.Position = childPosition;
                // A day is shown expanded only when an entry has both its date ticks and this
                // child position; for example with ticks D at position 3, the entry (D, 3) must be
                // present.
                dayView.IsExpanded = childsExpanded.Any((ChildExpandedState p) => p.LongId == day.Date.Ticks && p.childPosition == childPosition);
            }

            else
            {
                var dayEmptyView = (MidaToOverviewDayEmptyView)convertView;

                dayEmptyView.Title = day.Name;
                dayEmptyView.GroupPosition = groupPosition;
                dayEmptyView.Position = childPosition;
            }
            return convertView;
        }

        /// <summary>
        /// Builds or refills a third-level row: a registration row for a filled item, or a row for
        /// adding one when the item is empty.
        /// </summary>
        public View GetChildChildView(int groupPosition, int childPosition, int childChildPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // The same position path as the other levels, one index deeper: week, then day, then
            // item.
            var workhourItem = (WorkhourItem)((Day)source[groupPosition][childPosition])[childChildPosition];

            if (convertView == null)
            {
                if (!workhourItem.IsEmpty)
                {
                    MidaToOverviewRegistrationView registrationView = new MidaToOverviewRegistrationView(context);
                    registrationView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
                    registrationView.ContentClick += RegistrationView_Click;
                    registrationView.DeleteClick += RegistrationView_DeleteClick;
                    convertView = registrationView;
                }
                else
                {
                    View registrationNewView = new MidaToOverviewRegistrationNewView(context);
                    registrationNewView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
                    registrationNewView.Click += RegistrationNewView_Click;
                    convertView = registrationNewView;
                }
            }

            if (!workhourItem.IsEmpty)
            {
                var registrationView = (MidaToOverviewRegistrationView)convertView;

                // The first item of a day gets no top separator; every later item gets one.
                if (childChildPosition == 0)
                    registrationView.IsTopSeparator = false;
                else registrationView.IsTopSeparator = true;

                registrationView.Time = $"{TimeHelper.DisplayTimeFormat(workhourItem.TimeFrom)} - {TimeHelper.DisplayTimeFormat24(workhourItem.TimeTo)}";
                // A missing project or work description shows as empty text.
                registrationView.Project = workhourItem.Project != null ? workhourItem.Project.Name : string.Empty;
                registrationView.Activity = workhourItem.WorkDescription != null ? workhourItem.WorkDescription.Name : string.Empty;
                registrationView.IsAbsence = workhourItem.IsAbsence;
                registrationView.IsHasComments = workhourItem.IsCommented;
                registrationView.IsHasNotes = workhourItem.HasChangeLog;
                registrationView.IsHasLock = workhourItem.IsLocked;
                // The total is formatted with the culture setting that CultureManager supplies.
                registrationView.Value = workhourItem.OveralTotal.ToString(CultureManager.CultureNumberDecimalSeparatorComma);
                // Resetting the slide state on every bind keeps a recycled row from showing the
                // slide state of the row it held before.
                registrationView.UpdateState(SlideStates.Right);
                registrationView.GroupPosition = groupPosition;
                registrationView.ChildPosition = childPosition;
                registrationView.Position = childChildPosition;
            }
            else
            {
                var registrationView = (MidaToOverviewRegistrationNewView)convertView;

                if (childChildPosition == 0)
                    registrationView.IsTopSeparator = false;
                else registrationView.IsTopSeparator = true;

                registrationView.Title = workhourItem.Name;
                registrationView.GroupPosition = groupPosition;
                registrationView.ChildPosition = childPosition;
                registrationView.Position = childChildPosition;
            }

            return convertView;
        }

        /// <summary>
        /// Adds an entry only when no entry with the same ticks and position exists, so the list
        /// holds no duplicates and repeated binds of the same expanded row change nothing.
        /// </summary>
        public void ChildExpanded(long longId, int childPosition)
        {
            var childExpandedState = new ChildExpandedState();
            childExpandedState.LongId = longId;
            childExpandedState.childPosition = childPosition;
            for (int i = 0; i < childsExpanded.Count; i++)
            {
                var item = childsExpanded[i];
                if (item.LongId == longId && item.childPosition == childPosition)
                    return;
            }
            childsExpanded.Add(childExpandedState);

        }

        /// <summary>
        /// Removes the first matching entry; since ChildExpanded avoids duplicates, at most one
        /// entry matches. Nothing happens when none matches.
        /// </summary>
        public void ChildCollapsed(long longId, int childPosition)
        {
            for (int i = 0; i < childsExpanded.Count; i++)
            {
                var item = childsExpanded[i];
                if (item.LongId == longId && item.childPosition == childPosition)
                {
                    childsExpanded.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Must be called before any row is bound, because the bind methods read childsExpanded. A
        /// null argument starts an empty list; otherwise the given list itself is used and later
        /// changes go into it.
        /// </summary>
        public void RestoreExpandedState(List<ChildExpandedState> savedExpandedStates)
        {
            if (savedExpandedStates == null)
                childsExpanded = new List<ChildExpandedState>();
            else childsExpanded = savedExpandedStates;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so it goes on changing as rows are bound.
        /// </summary>
        public List<ChildExpandedState> SaveExpandedState()
        {
            return childsExpanded;
        }

        /// <summary>
        /// Each click handler casts the sender and does nothing for any other sender type; the
        /// positions come from the row's bound values.
        /// </summary>
        protected void WeekView_Click(object sender, EventArgs e)
        {
            var senderWeekView = sender as MidaToOverviewWeekView;

            if (senderWeekView != null)
                WeekSelected?.Invoke(this, new WeekSelectedEventArgs(senderWeekView.Position));
        }

        /// <summary>
        /// Reports the week index and the day index of the empty day.
        /// </summary>
        protected void DayEmptyView_Click(object sender, EventArgs e)
        {
            var senderDayView = sender as MidaToOverviewDayEmptyView;

            if (senderDayView != null)
                DayEmptySelected?.Invoke(this, new DaySelectedEventArgs(senderDayView.GroupPosition, senderDayView.Position));
        }

        protected void RegistrationView_Click(object sender, EventArgs e)
        {
            var senderRegistrationView = sender as MidaToOverviewRegistrationView;

            if (senderRegistrationView != null)
                RegistrationSelected?.Invoke(this, new RegistrationSelectedEventArgs(senderRegistrationView.GroupPosition, senderRegistrationView.ChildPosition, senderRegistrationView.Position));
        }

        protected void RegistrationView_DeleteClick(object sender, EventArgs e)
        {
            var senderRegistrationView = sender as MidaToOverviewRegistrationView;

            if (senderRegistrationView != null)
                RegistrationDelete?.Invoke(this, new RegistrationDeleteEventArgs(senderRegistrationView.GroupPosition, senderRegistrationView.ChildPosition, senderRegistrationView.Position));
        }

        protected void RegistrationNewView_Click(object sender, EventArgs e)
        {
            var senderRegistrationView = sender as MidaToOverviewRegistrationNewView;

            if (senderRegistrationView != null)
                RegistrationNewSelected?.Invoke(this, new RegistrationSelectedEventArgs(senderRegistrationView.GroupPosition, senderRegistrationView.ChildPosition, senderRegistrationView.Position));
        }

        /// <summary>
        /// 1 marks an empty day and 0 a filled one; these values pick which recycled view comes
        /// back as convertView.
        /// </summary>
        public override int GetChildType(int groupPosition, int childPosition)
        {
            if (source[groupPosition][childPosition].IsEmpty)
                return 1;

            return 0;
        }

        /// <summary>
        /// Same scheme one level down: 1 for an empty item, which gets the add row, 0 for a
        /// registration.
        /// </summary>
        public int GetChildChildType(int groupPosition, int childPosition, int childChildPosition)
        {
            if (((Day)source[groupPosition][childPosition])[childChildPosition].IsEmpty)
                return 1;

            return 0;
        }

        public override int ChildTypeCount => 2;
        public int ChildChildTypeCount => 2;

        /// <summary>
        /// Data is never handed out as Java objects; the views read the week list directly.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        /// <summary>
        /// The child id is just the position, which fits with HasStableIds being false.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            var childGroup = source[groupPosition];

            // A null week at this position counts as having no days.
            return childGroup?.Count ?? 0;
        }

        public int GetChildrenChildCount(int groupPosition, int childPosition)
        {
            var childGroup = (Day)source[groupPosition][childPosition];

            // A null day at this position counts as having no items.
            return childGroup?.Count ?? 0;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }

        public override int GroupCount => source.Count;

        /// <summary>
        /// Uses the week object's hash code as id when a list is present, and the position
        /// otherwise.
        /// </summary>
        public override long GetGroupId(int groupPosition)
        {
            if (source != null)
                return source[groupPosition].GetHashCode();

            return groupPosition;
        }

        public override bool HasStableIds => false;

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }

    /// <summary>
    /// Carries the index of the week whose chart was clicked.
    /// </summary>
    public class WeekSelectedEventArgs: EventArgs
    {
        public int Position { get; private set; }

        public WeekSelectedEventArgs(int position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// Carries the week index in GroupPosition and the day index in Position.
    /// </summary>
    public class DaySelectedEventArgs : EventArgs
    {
        public int GroupPosition { get; private set; }
        public int Position { get; private set; }

        public DaySelectedEventArgs(int groupPosition, int position)
        {
            GroupPosition = groupPosition;
            Position = position;
        }
    }

    /// <summary>
    /// Carries the week, day and item indexes; it is used both for selecting a registration and for
    /// adding a new one.
    /// </summary>
    public class RegistrationSelectedEventArgs : EventArgs
    {
        public int GroupPosition { get; private set; }
        public int ChildPosition { get; private set; }

        public int Position { get; private set; }

        public RegistrationSelectedEventArgs(int groupPosition, int childPosition, int position)
        {
            GroupPosition = groupPosition;
            ChildPosition = childPosition;
            Position = position;
        }
    }
}
