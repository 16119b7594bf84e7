/*
 * Shows workroutes in two row layouts. One is for routes with neither a last completed date nor a
 * last completer; the other is for the rest, and its date line highlights completions from today.
 * GetItemViewType repeats the layout test from GetView, which makes the list hand back only
 * recycled rows built from the same layout, so the two tests must stay identical.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Text.Style;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.WorkRoutes;

namespace MidaTo.Android.Adapters
{
    public class WorkRoutesAdapter : MonoAdapter<Workroute>
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        #endregion

        #region ctor

        public WorkRoutesAdapter(
            Context context,
            IList<Workroute> source)
            : base(context, source)
        {
        }

        #endregion

        #region methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            WorkRoutesItemHolder holder = null;

            Workroute item = this.objects[position];

            if (convertView == null)
            {
                // Uses the same test as GetItemViewType. A layout is chosen only when a view is
                // inflated, so a recycled row fits this item only because the types match.
                if (!item.LastCompleted.HasValue && item.LastCompletedBy == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.list_item_workroutes_comming, null);
                }
                else
                {
                    convertView = inflater.Inflate(Resource.Layout.list_item_workroutes, null);
                }
                convertView.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, ValueConverterManager.DpToPx(87));

                holder = new WorkRoutesItemHolder();

                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);
                holder.lastCompletedByTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.lastCompletedByTextView);
                holder.lastCompletedDateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.lastCompletedDateTextView);

                convertView.Tag = holder;
            }
            else
            {
                holder = (WorkRoutesItemHolder)convertView.Tag;
            }

            holder.nameTextView.Text = item.Name;

            // This test differs from the layout test: with only one of date and person set, the
            // completed layout is used and its texts are cleared below.
            if (item.LastCompleted.HasValue && item.LastCompletedBy != null)
            {
                string mainStringFormat = LocalizationManager.Translate("LastCompletedDate");
                DateTime date = item.LastCompleted.Value.Date;
                string time = TimeHelper.DisplayTimeFormat24(item.LastCompleted.Value);
                // Ends in a space, and the "{0} {1}" format adds another. For example, a
                // completion today gives the short today word, two spaces and the time, padded
                // below with one space on each side, while any other day gives the display date,
                // one space and the time.
                string todayShortString = string.Format("{0} ", LocalizationManager.Translate("TodayShort"));
                string dateString = string.Format("{0} {1}", date.Equals(DateTime.Today) ? 
                                                  todayShortString : TimeHelper.DisplayDateFormat(date), time);
                Color textColor = Color.Black;
                Color backgroundColor = Color.Transparent;
                if (date.Equals(DateTime.Today))
                {
                    dateString = " " + dateString + " "; // add some space around date when its today.
                    textColor = Color.White;
                    backgroundColor = Color.ParseColor("#82ce62");
                }
                SpannableString spannableText = new SpannableString(string.Format(mainStringFormat, dateString));
                // Assumes the translated LastCompletedDate text ends with its "{0}" placeholder,
                // so its length minus 3 is where the inserted date begins. The span then covers
                // the leading padding space and the today word with its trailing space.
                int span_start = (mainStringFormat.Length - 3); // span length parameter - 3 = to ensure right start position
                // On days other than today, the same range gets a transparent background and black
                // text, so the highlight is visible only for today.
                spannableText.SetSpan(new BackgroundColorSpan(backgroundColor), span_start, (span_start + todayShortString.Length + 1), SpanTypes.ExclusiveExclusive);
                spannableText.SetSpan(new ForegroundColorSpan(textColor), span_start, (span_start + todayShortString.Length + 1), SpanTypes.ExclusiveExclusive);
                holder.lastCompletedDateTextView.TextFormatted = spannableText;
                // The person's name fills the {0} placeholder of the translated LastCompletedBy
                // text.
                holder.lastCompletedByTextView.Text = string.Format(LocalizationManager.Translate("LastCompletedBy"), item.LastCompletedBy.Name);
            }
            else if (item.LastCompleted.HasValue || item.LastCompletedBy != null)
            {
                holder.lastCompletedDateTextView.Text = string.Empty;
                holder.lastCompletedByTextView.Text = string.Empty;
            }

            // When neither value is set, the date and person texts are never written. Such rows
            // only reuse views of their own layout type, so no text from another row can show
            // there.
            return convertView;
        }

        /// <summary>
        /// Must equal the number of distinct values GetItemViewType returns, which are 0 and 1.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Returns 1 for a route with neither a last completed date nor a last completer, and 0
        /// otherwise, even when only one of the two is set.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            Workroute item = this.objects[position];
            if (!item.LastCompleted.HasValue && item.LastCompletedBy == null)
            {
                return 1;
            }
            return 0;
        }

        #endregion

        #region private methods

        #endregion
    }

    /// <summary>
    /// Caches the three text views of a row in its Tag for rebinding.
    /// </summary>
    public class WorkRoutesItemHolder : Java.Lang.Object
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        public MidaToTextView nameTextView;
        public MidaToTextView lastCompletedByTextView;
        public MidaToTextView lastCompletedDateTextView;

        #endregion

        #region ctor

        #endregion

        #region methods

        #endregion

        #region private methods

        #endregion
    }
}
