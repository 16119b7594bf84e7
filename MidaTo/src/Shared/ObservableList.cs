/*
 * A List<T> that raises PropertyChanged for Count and the indexer, and CollectionChanged, for each
 * change made through its own members. These members hide List<T>'s rather than override them, so
 * calls made through a List<T> or IList<T> reference change items without any event. Each
 * notifying member updates the base list first, then raises Count, then Item[], then the
 * collection event, so handlers always see the new contents. Handlers run inside BlockReentrancy,
 * which marks the shared monitor busy while they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;

namespace MidaTo.Shared
{
    public class ObservableList<T> : List<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {

        #region Constants

        private const string CountString = "Count";
        /// <summary>
        /// Binding clients treat a change to "Item[]" as a change to every indexed value.
        /// </summary>
        private const string IndexerName = "Item[]";

        #endregion



        #region public methods

        /// <summary>
        /// Reads go straight to the base list. Writes are range-checked here, so an invalid index
        /// throws before any event, and then go through SetItem.
        /// </summary>
        public new T this[int index]
        {
            get { return base[index]; }
            set
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                SetItem(index, value);
            }
        }

        protected virtual void SetItem(int index, T item)
        {
            // The old item is read before it is overwritten so the Replace event can carry both
            // items. Count is not raised because it does not change.
            var oldItem = this[index];
            base[index] = item;
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(NotifyCollectionChangedAction.Replace, oldItem, item, index);
        }

        #endregion

        #region List overrides

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Forwards the interface event to the public one, so subscribers through
        /// INotifyPropertyChanged and through the class share one delegate.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove {PropertyChanged -= value; }
        }

        public new void Add(T item)
        {
            var index = base.Count;
            base.Add(item);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item, index);
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item, index);
        }

        public new bool Remove(T item)
        {
            // The index must be found before removal, because afterwards the item is gone. IndexOf
            // returns the first match, which is the one Remove deletes. Nothing is raised when the
            // item is absent.
            var removedIdx = base.IndexOf(item);
            var result = base.Remove(item);
            if (result)
            {
                OnPropertyChanged(CountString);
                OnPropertyChanged(IndexerName);
                OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, removedIdx);
            }
            return result;
        }

        public new void RemoveAt(int index)
        {
            // Reading through the indexer first makes an invalid index throw before the list or
            // any event changes.
            var item = this[index];
            base.RemoveAt(index);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, index);
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            var oldCount = base.Count;
            base.InsertRange(index, collection);
            var added = base.Count - oldCount;
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            // The event carries all inserted items, starting at the insert index.
            if (added > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, base.GetRange(index, added), index));
        }

        public new void AddRange(IEnumerable<T> collection)
        {

            // For a list of 3 receiving 2 items, index is 3 and the event carries GetRange(3, 2).
            // Count and Item[] are raised even when nothing was added, but the collection event
            // only when something was.
            var index = base.Count;
            base.AddRange(collection);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            if (base.Count > index)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, base.GetRange(index, base.Count - index), index));

        }

        public new void Clear()
        {
            // Raises Reset rather than one removal per item, even when the list was already empty.
            base.Clear();
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionReset();
        }

        #endregion


        #region Monitor

        /// <summary>
        /// The using block keeps the monitor busy while handlers run and releases it even when a
        /// handler throws.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {

                using (BlockReentrancy())
                {
                    CollectionChanged(this, e);
                }

            }
        }

        /// <summary>
        /// Each call increments the shared counter, and disposing the returned monitor decrements
        /// it, so nested calls stay busy until the outermost one ends.
        /// </summary>
        protected IDisposable BlockReentrancy()
        {
            _monitor.Enter();
            return _monitor;
        }

        /// <summary>
        /// Throws only while an event is being dispatched and more than one handler is subscribed.
        /// A single handler may change the list during its own notification.
        /// </summary>
        protected void CheckReentrancy()
        {
            if (_monitor.Busy)
            {
                if (CollectionChanged != null && CollectionChanged.GetInvocationList().Length > 1)
                    throw new InvalidOperationException("Observable Collection Reentrancy Not Allowed");
            }
        }

        private class SimpleMonitor : IDisposable
        {
            private int _busyCount;

            public void Enter()
            {
                _busyCount++;
            }

            public void Dispose()
            {
                _busyCount--;
            }

            public bool Busy { get { return _busyCount > 0; } }
        }

        private SimpleMonitor _monitor = new SimpleMonitor();

        #endregion

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index, int oldIndex)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index, oldIndex));
        }

        /// <summary>
        /// The event-args constructor takes the new item before the old one, hence the swapped
        /// argument order.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, object oldItem, object newItem, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, newItem, oldItem, index));
        }

        private void OnCollectionReset()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        public ObservableList()
        {
        }

        /// <summary>
        /// Sets the initial capacity to the source count (0 for null), then copies through the
        /// IList&lt;T&gt; interface. That reaches List&lt;T&gt;.Add directly, so construction
        /// raises no events. A null source yields an empty list.
        /// </summary>
        public ObservableList(List<T> list)
            : base((list != null) ? list.Count : 0)
        {
           

            IList<T> collection = this;
            if (list != null && collection != null)
            {
                foreach (var t in list)
                    collection.Add(t);            }
        }
    }
}
