/*
 * Supplies address suggestions from a list of GoogleApiAddressInfo to an autocomplete view, one
 * text row per entry. The list is not narrowed by typed text: the filter only reports the current
 * item count. New suggestions arrive when SetSource replaces the list and notifies the view.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using MidaTo.Android.Managers.Google;
using Debug = System.Diagnostics.Debug;

namespace MidaTo.Android
{
    public class LocationAutoCompleteAdapter : BaseAdapter<GoogleApiAddressInfo>, IFilterable
    {
        private LayoutInflater inflater;
        private IList<GoogleApiAddressInfo> source;

        public override int Count => source.Count;

        public override GoogleApiAddressInfo this[int position] => source[position];

        public Filter Filter { get; }

        public LocationAutoCompleteAdapter(Context context, IList<GoogleApiAddressInfo> source)
        {
            this.source = source;

            inflater = LayoutInflater.FromContext(context);
            Filter = new LocationAutoCompleteAdapterFilter(this);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // When the dropdown container has no background of its own, it gets 1 dp of padding on
            // each side; this check runs for every row that is requested.
            if (parent != null && parent.Background == null)
            {
                int paddingPx = ValueConverterManager.DpToPx(1);

                parent.SetPadding(paddingPx, paddingPx, paddingPx, paddingPx);
            }

            if (convertView == null)
            {
                // New rows are inflated with a fixed 44dp height and reused through convertView
                // afterwards. The layout root must be a MidaToTextView for the cast below.
                convertView = inflater.Inflate(Resource.Layout.item_location_autocomplete, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(
                    AbsListView.LayoutParams.MatchParent,
                    ValueConverterManager.DpToPx(44));
            }

            ((MidaToTextView)convertView).Text = source[position].Address;

            return convertView;
        }

        public void SetSource(IList<GoogleApiAddressInfo> source)
        {
            if (source == null)
            {
                // A null source becomes an empty list, so Count and the indexer keep working and
                // the dropdown shows no rows.
                this.source = new List<GoogleApiAddressInfo>();
            }
            else
            {
                this.source = source;
            }

            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public class LocationAutoCompleteAdapterFilter : Filter
        {
            public LocationAutoCompleteAdapter Adapter { get; }

            public LocationAutoCompleteAdapterFilter(LocationAutoCompleteAdapter adapter)
            {
                Adapter = adapter;
            }

            /// <summary>
            /// Does no matching. A non-null constraint yields results whose Count equals the
            /// adapter's current item count, with no values attached. A null constraint yields an
            /// empty result with Count 0.
            /// </summary>
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults results = new FilterResults();

                // If the constraint (search string/pattern) is null
                // return a results with count = 0
                if (constraint == null)
                {
                    return results;
                }

                results.Count = Adapter.Count;

                constraint.Dispose();

                return results;
            }

            /// <summary>
            /// Only releases the Java peers of constraint and results. It neither changes the
            /// source nor notifies the view; that is left to SetSource.
            /// </summary>
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                if (constraint != null)
                {
                    constraint.Dispose();
                }
                if (results != null)
                {
                    results.Dispose();
                }
            }
        }
    }
}
