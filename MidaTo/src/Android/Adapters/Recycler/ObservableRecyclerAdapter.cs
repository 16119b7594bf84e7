using System.Collections.Generic;
using System.Collections.Specialized;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android.Adapters.Recycler
{
    /// <summary>
    /// A recycler adapter over a list of items: the rows are the items of
    /// <see cref="DataSource"/>, and a list that reports its changes (an observable collection)
    /// refreshes the rows when it changes. Subclasses create and bind the rows' holders.
    /// </summary>
    /// <typeparam name="TItem">The type of the items.</typeparam>
    /// <typeparam name="THolder">The type of the rows' holders.</typeparam>
    public class ObservableRecyclerAdapter<TItem, THolder> : RecyclerView.Adapter
        where THolder : RecyclerView.ViewHolder
    {
        private IList<TItem> dataSource;

        /// <summary>
        /// The items shown; setting it refreshes the rows.
        /// </summary>
        public IList<TItem> DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is INotifyCollectionChanged oldCollection)
                {
                    oldCollection.CollectionChanged -= DataSource_CollectionChanged;
                }
                dataSource = value;
                if (dataSource is INotifyCollectionChanged newCollection)
                {
                    newCollection.CollectionChanged += DataSource_CollectionChanged;
                }
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// One row per item; none without a list.
        /// </summary>
        public override int ItemCount => DataSource?.Count ?? 0;

        /// <summary>
        /// The base binds nothing; subclasses fill the row from its item.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
        }

        /// <summary>
        /// The base makes no holder; subclasses create the holders of their view types.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return null;
        }

        private void DataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }
    }
}
