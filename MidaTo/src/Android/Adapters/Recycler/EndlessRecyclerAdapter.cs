/*
 * Adds a loading footer to an observable recycler adapter for lists that fetch more items while
 * scrolling. The footer sits one past the last data item and exists only while the data source is
 * non-empty. It is visible only while both CanLoadMore and IsLoading are true. Setting either flag
 * raises the private OnLoading event, which each footer holder subscribes to when created, so
 * visibility changes at once without a rebind. OnBindViewHolder applies the same rule when a
 * footer is bound.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using System.Linq;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android.Adapters.Recycler
{
    /// <summary>
    /// Endless recycler adapter.
    /// </summary>
    /// <typeparam name="TItem">The 1st type parameter.</typeparam>
    /// <typeparam name="THolder">The 2nd type parameter.</typeparam>
    public class EndlessRecyclerAdapter<TItem, THolder> : ObservableRecyclerAdapter<TItem, THolder>
         where THolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Both flags drive the footer visibility rule; change them through the properties so
        /// OnLoading fires.
        /// </summary>
        private bool _isLoading = false;
        private bool _canLoad = true;

        /// <summary>
        /// Occurs when on loading.
        /// </summary>
        private event Action OnLoading;

        /// <summary>
        /// View type codes; the footer is whatever position equals DataSource.Count.
        /// </summary>
        public static int DefaultViewType = 0;
        public static int FooterViewType = 1;

        /// <param name="holder">Holder.</param>
        /// <param name="position">Position.</param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Visibility is also set at bind time, so a recycled footer reflects the current
            // flags; the holder is still handed to the base binding afterwards.
            if (GetItemViewType(position) == FooterViewType)
            {
                if (CanLoadMore && IsLoading)
                {
                    holder.ItemView.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.ItemView.Visibility = ViewStates.Gone;
                }
            }
            base.OnBindViewHolder(holder, position);
        }

        /// <summary>
        /// Determines whether this instance can load more.
        /// </summary>
        /// <value><c>true</c> if this instance can load more; otherwise, <c>false</c>.</value>
        public bool CanLoadMore
        {
            get => _canLoad;
            set
            {
                _canLoad = value;
                OnLoading?.Invoke();
            }
        }

        /// <summary>
        /// Determines whether this instance is loading.
        /// </summary>
        /// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnLoading?.Invoke();
            }
        }

        /// <param name="parent">Parent.</param>
        /// <param name="viewType">View type.</param>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == FooterViewType)
            {
				var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.progressbar, parent, false);
				// The progressbar layout's root is a FrameLayout whose first child is the
				// SDProgressView; its color filter is applied once, when the footer is created.
				var progressView = (SDProgressView)((FrameLayout)view).GetChildAt(0);
				progressView.ApplyColorFilter();
                var vh = new EndlessRecyclerAdapterFooterHolder(view);
                // Each new footer holder adds its own handler, so every footer created so far is
                // updated when CanLoadMore or IsLoading changes.
                OnLoading += () =>
                {
                    if (CanLoadMore && IsLoading)
                    {
                        vh.ItemView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        vh.ItemView.Visibility = ViewStates.Gone;
                    }
                };
                return vh;
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        public override int GetItemViewType(int position)
        {
            // With 10 items, positions 0–9 are data rows and position 10 is the footer.
            if (position == DataSource.Count)
            {
                return FooterViewType;
            }

            return DefaultViewType;
        }

        public override int ItemCount
        {
            get
            {
                // A null or empty source gives 0 rows, so no footer appears before the first page
                // of data arrives.
                if (DataSource != null && DataSource.Count > 0)
                {
                    return DataSource.Count + 1;
                }

                return 0;
            }
        }

        internal class EndlessRecyclerAdapterFooterHolder : RecyclerView.ViewHolder
        {
            /// <summary>
            /// Looked up by id in the inflated view; the JNI constructor leaves it null.
            /// </summary>
            public readonly SDProgressView Bar;

            public EndlessRecyclerAdapterFooterHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public EndlessRecyclerAdapterFooterHolder(View itemView) : base(itemView)
            {
                Bar = itemView.FindViewById<SDProgressView>(Resource.Id.progBar);
            }
        }
    }
}
