/*
 * Lists date periods as clickable rows. A tap reports the period's From, To and Type through
 * OnDatePeriodCallback. A custom period instead opens a calendar page and reports the chosen
 * range, with the end moved to 23:59:59. The items are copied into a static list shared by all
 * instances. Count and GetView read that list, not the base source, so any ResetCollection call
 * changes what every instance shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Android.Adapters.WorkhoursSummary
{
    public class DatePeriodsAdapter : MonoAdapter<Period>
    {
        private static List<Period> s_items;
        public event DatePeriodCallback OnDatePeriodCallback;

        private const string FROM = "From";
        private const string TO = "To";

        public DatePeriodsAdapter(Context context, IList<Period> items) : base(context, items)
        {
            this.context = context as global::Android.App.Activity;
            ResetCollection(items);
        }

        /// <summary>
        /// The shared list is always emptied first; null items leave it empty, and each entry is
        /// stored as its Clone() result rather than the caller's object.
        /// </summary>
        public static void ResetCollection(IList<Period> items = null, bool force = false)
        {
            if (s_items == null)
                s_items = new List<Period>();
            else
                s_items.Clear();

            if (items == null)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                var period = (Period)items[i].Clone();
                s_items.Add(period);
            }
        }


        public override int Count
        {
            get
            {
                return s_items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The row id is simply the position.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v = convertView;
            var element = s_items.ElementAt(position);
            if (v == null)
                v = inflater.Inflate(Resource.Layout.listitem_gravityspinner, null);


            View layout = v.FindViewById<LinearLayout>(Resource.Id.nameLayout);

            // Removing before adding keeps exactly one handler on a reused row.
            layout.Click -= NameLayout_Click;
            layout.Click += NameLayout_Click;

            // The position is boxed into the layout's Tag for NameLayout_Click to read back.
            layout.Tag = position;

            MidaToTextView name = v.FindViewById<MidaToTextView>(Resource.Id.name);
            name.Text = element.Name;

            return v;
        }

        void NameLayout_Click(object sender, EventArgs e)
        {
            int position = (int)((sender as LinearLayout).Tag);
            var element = s_items[position];

            bool standartAction = true;

            if (element.Type == PeriodType.CustomPeriod)
            {
                // The subscribers present at tap time are captured for the calendar result.
                var callback = OnDatePeriodCallback;

                ResultPeriodCallback customPeriodCallback = new ResultPeriodCallback((from, to) =>
                {
                    // The end date's time is dropped and set to 23:59:59, e.g. 5 March 00:00
                    // becomes 5 March 23:59:59, so the whole last day is included; the start is
                    // passed unchanged.
                    to = new DateTime(to.Year, to.Month, to.Day, 23, 59, 59);

                    callback?.Invoke(from, to, element.Type);
                });

                standartAction = false;
                // The calendar opens with both start and end preset to today.
                NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(DateTime.Today, DateTime.Today, customPeriodCallback, null, LocalizationManager.Translate("CustomPeriod"));
            }

            // Only non-custom periods report their stored range immediately.
            if (standartAction)
            {
                if (OnDatePeriodCallback != null)
                {
                    OnDatePeriodCallback(element.From, element.To, element.Type);
                }
            }
        }
    }
}
