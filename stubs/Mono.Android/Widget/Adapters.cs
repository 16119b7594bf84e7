// Stand-in for the Android platform (Xamarin.Android binding): the adapters of android.widget
// (IAdapter, IListAdapter, ISpinnerAdapter, BaseAdapter, BaseAdapter<T>, ArrayAdapter,
// IExpandableListAdapter, BaseExpandableListAdapter). NotifyDataSetChanged tells the registered
// observers, so that the list views rebuild their rows through the adapter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Gives the items of a list and makes their views.
    /// </summary>
    public partial interface IAdapter : IJavaObject
    {
        /// <summary>The number of items.</summary>
        int Count { get; }

        /// <summary>Whether item ids stay the same when the data changes.</summary>
        bool HasStableIds { get; }

        /// <summary>Whether there are no items.</summary>
        bool IsEmpty { get; }

        /// <summary>The number of kinds of item views.</summary>
        int ViewTypeCount { get; }

        /// <summary>The item at a position.</summary>
        Java.Lang.Object GetItem(int position);

        /// <summary>The id of the item at a position.</summary>
        long GetItemId(int position);

        /// <summary>The kind of view of the item at a position.</summary>
        int GetItemViewType(int position);

        /// <summary>The view of the item at a position, reusing <paramref name="convertView"/> when it can.</summary>
        View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>Registers an observer of data changes.</summary>
        void RegisterDataSetObserver(DataSetObserver observer);

        /// <summary>Unregisters an observer of data changes.</summary>
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    /// <summary>
    /// An adapter of a list view.
    /// </summary>
    public partial interface IListAdapter : IAdapter
    {
        /// <summary>Whether every item can be clicked.</summary>
        bool AreAllItemsEnabled();

        /// <summary>Whether the item at a position can be clicked.</summary>
        bool IsEnabled(int position);
    }

    /// <summary>
    /// An adapter of a spinner.
    /// </summary>
    public partial interface ISpinnerAdapter : IAdapter
    {
    }

    /// <summary>
    /// The common base of adapters.
    /// </summary>
    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        /// <summary>Creates an adapter.</summary>
        public BaseAdapter()
        {
        }

        /// <summary>Creates an adapter for a Java reference.</summary>
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The number of items.</summary>
        public abstract int Count { get; }

        /// <summary>The item at a position.</summary>
        public abstract Java.Lang.Object GetItem(int position);

        /// <summary>The id of the item at a position.</summary>
        public abstract long GetItemId(int position);

        /// <summary>The view of the item at a position.</summary>
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>Whether item ids stay the same when the data changes.</summary>
        public virtual bool HasStableIds => false;

        /// <summary>Whether there are no items.</summary>
        public virtual bool IsEmpty => Count == 0;

        /// <summary>The number of kinds of item views.</summary>
        public virtual int ViewTypeCount => 1;

        /// <summary>The kind of view of the item at a position.</summary>
        public virtual int GetItemViewType(int position)
        {
            return 0;
        }

        /// <summary>Whether every item can be clicked.</summary>
        public virtual bool AreAllItemsEnabled()
        {
            return true;
        }

        /// <summary>Whether the item at a position can be clicked.</summary>
        public virtual bool IsEnabled(int position)
        {
            return true;
        }

        /// <summary>Registers an observer of data changes.</summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (observer != null && !observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        /// <summary>Unregisters an observer of data changes.</summary>
        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observers.Remove(observer);
        }

        /// <summary>Tells the observers that the data changed.</summary>
        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }
    }

    /// <summary>
    /// An adapter with typed items.
    /// </summary>
    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        /// <summary>Creates an adapter.</summary>
        public BaseAdapter()
        {
        }

        /// <summary>The item at a position.</summary>
        public abstract T this[int position] { get; }

        /// <summary>The item at a position, when it is a Java object.</summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return this[position] as Java.Lang.Object;
        }
    }

    /// <summary>
    /// An adapter over a list of objects, whose rows show the objects' text in a layout.
    /// </summary>
    public partial class ArrayAdapter : BaseAdapter, IFilterable
    {
        readonly Context context;
        readonly int resource;
        readonly int textViewResourceId;
        readonly IList objects;

        /// <summary>Creates an adapter over a list.</summary>
        public ArrayAdapter(Context context, int resource, IList objects)
            : this(context, resource, 0, objects)
        {
        }

        /// <summary>Creates an adapter over a list, the text going to a text view of the row.</summary>
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            this.objects = objects ?? new ArrayList();
        }

        /// <summary>The context of the adapter.</summary>
        public Context Context => context;

        /// <summary>Whether changes tell the observers at once.</summary>
        public bool NotifyOnChange { get; set; } = true;

        /// <summary>The number of items.</summary>
        public override int Count => objects.Count;

        /// <summary>The item at a position.</summary>
        public override Java.Lang.Object GetItem(int position)
        {
            object item = objects[position];
            return item as Java.Lang.Object ?? (item == null ? null : new Java.Lang.String(item.ToString()));
        }

        /// <summary>The id of an item: its position.</summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>Adds an item at the end.</summary>
        public virtual void Add(Java.Lang.Object @object)
        {
            objects.Add(@object);
            Changed();
        }

        /// <summary>Inserts an item at an index.</summary>
        public virtual void Insert(Java.Lang.Object @object, int index)
        {
            objects.Insert(index, @object);
            Changed();
        }

        /// <summary>Removes an item.</summary>
        public virtual void Remove(Java.Lang.Object @object)
        {
            objects.Remove(@object);
            Changed();
        }

        /// <summary>Removes every item.</summary>
        public virtual void Clear()
        {
            objects.Clear();
            Changed();
        }

        void Changed()
        {
            if (NotifyOnChange)
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>The view of a row: the layout, with the item's text in its text view.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return MakeView(position, convertView, parent, resource);
        }

        View MakeView(int position, View convertView, ViewGroup parent, int layout)
        {
            View view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
            TextView text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
            if (text != null)
            {
                object item = objects[position];
                text.Text = item?.ToString() ?? string.Empty;
            }
            return view;
        }

        /// <summary>The filter of the items (by their text).</summary>
        public virtual Filter Filter => null;
    }

    /// <summary>
    /// Gives groups and their children and makes their views.
    /// </summary>
    public partial interface IExpandableListAdapter : IJavaObject
    {
        /// <summary>The number of groups.</summary>
        int GroupCount { get; }

        /// <summary>Whether ids stay the same when the data changes.</summary>
        bool HasStableIds { get; }

        /// <summary>Whether there are no groups.</summary>
        bool IsEmpty { get; }

        /// <summary>Whether every item can be clicked.</summary>
        bool AreAllItemsEnabled();

        /// <summary>The number of children of a group.</summary>
        int GetChildrenCount(int groupPosition);

        /// <summary>A group.</summary>
        Java.Lang.Object GetGroup(int groupPosition);

        /// <summary>A child of a group.</summary>
        Java.Lang.Object GetChild(int groupPosition, int childPosition);

        /// <summary>The id of a group.</summary>
        long GetGroupId(int groupPosition);

        /// <summary>The id of a child.</summary>
        long GetChildId(int groupPosition, int childPosition);

        /// <summary>The view of a group.</summary>
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        /// <summary>The view of a child.</summary>
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        /// <summary>Whether a child can be selected.</summary>
        bool IsChildSelectable(int groupPosition, int childPosition);

        /// <summary>Called when a group was expanded.</summary>
        void OnGroupExpanded(int groupPosition);

        /// <summary>Called when a group was collapsed.</summary>
        void OnGroupCollapsed(int groupPosition);

        /// <summary>Registers an observer of data changes.</summary>
        void RegisterDataSetObserver(DataSetObserver observer);

        /// <summary>Unregisters an observer of data changes.</summary>
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    /// <summary>
    /// An expandable list adapter with several kinds of group and child views.
    /// </summary>
    public partial interface IHeterogeneousExpandableList : IJavaObject
    {
        /// <summary>The number of kinds of group views.</summary>
        int GroupTypeCount { get; }

        /// <summary>The number of kinds of child views.</summary>
        int ChildTypeCount { get; }

        /// <summary>The kind of view of a group.</summary>
        int GetGroupType(int groupPosition);

        /// <summary>The kind of view of a child.</summary>
        int GetChildType(int groupPosition, int childPosition);
    }

    /// <summary>
    /// The common base of expandable list adapters.
    /// </summary>
    public abstract partial class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter, IHeterogeneousExpandableList
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        /// <summary>Creates an adapter.</summary>
        public BaseExpandableListAdapter()
        {
        }

        /// <summary>The number of groups.</summary>
        public abstract int GroupCount { get; }

        /// <summary>Whether ids stay the same when the data changes.</summary>
        public abstract bool HasStableIds { get; }

        /// <summary>The number of children of a group.</summary>
        public abstract int GetChildrenCount(int groupPosition);

        /// <summary>A group.</summary>
        public abstract Java.Lang.Object GetGroup(int groupPosition);

        /// <summary>A child of a group.</summary>
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        /// <summary>The id of a group.</summary>
        public abstract long GetGroupId(int groupPosition);

        /// <summary>The id of a child.</summary>
        public abstract long GetChildId(int groupPosition, int childPosition);

        /// <summary>The view of a group.</summary>
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        /// <summary>The view of a child.</summary>
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        /// <summary>Whether a child can be selected.</summary>
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        /// <summary>Whether there are no groups.</summary>
        public virtual bool IsEmpty => GroupCount == 0;

        /// <summary>Whether every item can be clicked.</summary>
        public virtual bool AreAllItemsEnabled()
        {
            return true;
        }

        /// <summary>The number of kinds of group views.</summary>
        public virtual int GroupTypeCount => 1;

        /// <summary>The number of kinds of child views.</summary>
        public virtual int ChildTypeCount => 1;

        /// <summary>The kind of view of a group.</summary>
        public virtual int GetGroupType(int groupPosition)
        {
            return 0;
        }

        /// <summary>The kind of view of a child.</summary>
        public virtual int GetChildType(int groupPosition, int childPosition)
        {
            return 0;
        }

        /// <summary>Called when a group was expanded.</summary>
        public virtual void OnGroupExpanded(int groupPosition)
        {
        }

        /// <summary>Called when a group was collapsed.</summary>
        public virtual void OnGroupCollapsed(int groupPosition)
        {
        }

        /// <summary>Registers an observer of data changes.</summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (observer != null && !observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        /// <summary>Unregisters an observer of data changes.</summary>
        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observers.Remove(observer);
        }

        /// <summary>Tells the observers that the data changed.</summary>
        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }
    }
}
