// Stand-in for the Android platform (Xamarin.Android binding): android.widget.Filter and
// Filterable. Filtering and publishing run on the UI thread, queued after the call.
using System;
using Android.OS;
using Android.Runtime;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// Filters the data of an adapter by a constraint.
    /// </summary>
    public abstract partial class Filter : Java.Lang.Object
    {
        /// <summary>Creates a filter.</summary>
        public Filter()
        {
        }

        /// <summary>Filters the data by a constraint.</summary>
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);

        /// <summary>Publishes the results of filtering.</summary>
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Filters by a constraint: PerformFiltering and PublishResults run on the UI thread after this call.
        /// </summary>
        public void InvokeFilter(ICharSequence constraint)
        {
            Action run = () =>
            {
                var results = PerformFiltering(constraint);
                PublishResults(constraint, results);
            };
            if (Looper.MainLooper != null)
            {
                new Handler(Looper.MainLooper).Post(run);
            }
            else
            {
                run();
            }
        }

        /// <summary>
        /// The text of a result value.
        /// </summary>
        public virtual ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue)
        {
            return resultValue == null ? new Java.Lang.String(string.Empty) : new Java.Lang.String(resultValue.ToString());
        }

        /// <summary>
        /// The results of filtering.
        /// </summary>
        public partial class FilterResults : Java.Lang.Object
        {
            /// <summary>Creates empty results.</summary>
            public FilterResults()
            {
            }

            /// <summary>The number of results.</summary>
            public int Count { get; set; }

            /// <summary>The results.</summary>
            public Java.Lang.Object Values { get; set; }
        }
    }

    /// <summary>
    /// Something that has a filter.
    /// </summary>
    public partial interface IFilterable : IJavaObject
    {
        /// <summary>The filter.</summary>
        Filter Filter { get; }
    }
}
