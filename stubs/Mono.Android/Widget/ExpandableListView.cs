// Stand-in for the Android platform (Xamarin.Android binding): android.widget.ExpandableListView.
// Its rows are the groups of its expandable adapter, each expanded group followed by its children,
// made through GetGroupView and GetChildView; clicking a group row expands or collapses it unless a
// GroupClick handler handles the click.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A list of groups that expand to show their children.
    /// </summary>
    public partial class ExpandableListView : ListView
    {
        IExpandableListAdapter expandableAdapter;
        readonly HashSet<int> expanded = new HashSet<int>();
        readonly List<KeyValuePair<int, int>> flat = new List<KeyValuePair<int, int>>();
        GroupObserver groupObserver;
        IOnGroupClickListener groupClickListener;
        IOnChildClickListener childClickListener;
        IOnGroupExpandListener groupExpandListener;
        IOnGroupCollapseListener groupCollapseListener;
        EventHandler<GroupClickEventArgs> groupClickHandlers;
        EventHandler<ChildClickEventArgs> childClickHandlers;
        EventHandler<GroupExpandEventArgs> groupExpandHandlers;
        EventHandler<GroupCollapseEventArgs> groupCollapseHandlers;

        /// <summary>Creates an expandable list in the given context.</summary>
        public ExpandableListView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates an expandable list from the attributes of a layout XML element.</summary>
        public ExpandableListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates an expandable list from the attributes of a layout XML element with a default style.</summary>
        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates an expandable list for a Java reference.</summary>
        protected ExpandableListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Sets the expandable adapter whose groups and children the list shows.
        /// </summary>
        public virtual void SetAdapter(IExpandableListAdapter adapter)
        {
            if (expandableAdapter != null && groupObserver != null)
            {
                expandableAdapter.UnregisterDataSetObserver(groupObserver);
            }
            expandableAdapter = adapter;
            expanded.Clear();
            if (adapter != null)
            {
                groupObserver = groupObserver ?? new GroupObserver(this);
                adapter.RegisterDataSetObserver(groupObserver);
            }
            Invalidated();
        }

        /// <summary>
        /// The number of rows, with headers and footers.
        /// </summary>
        public override int Count
        {
            get
            {
                if (expandableAdapter == null)
                {
                    return base.Count;
                }
                BuildFlat();
                return Headers.Count + flat.Count + Footers.Count;
            }
        }

        void BuildFlat()
        {
            flat.Clear();
            if (expandableAdapter == null)
            {
                return;
            }
            int groups = expandableAdapter.GroupCount;
            for (int group = 0; group < groups; group++)
            {
                flat.Add(new KeyValuePair<int, int>(group, -1));
                if (expanded.Contains(group))
                {
                    int children = expandableAdapter.GetChildrenCount(group);
                    for (int child = 0; child < children; child++)
                    {
                        flat.Add(new KeyValuePair<int, int>(group, child));
                    }
                }
            }
        }

        internal override List<View> MakeRows(List<View> oldRows)
        {
            if (expandableAdapter == null)
            {
                return base.MakeRows(oldRows);
            }
            var heterogeneous = expandableAdapter as IHeterogeneousExpandableList;
            var scrap = new Dictionary<int, Queue<View>>();
            foreach (var row in oldRows)
            {
                int key = row.GetTag(RowTypeKey) is Java.Lang.Integer boxed ? boxed.IntValue() : 0;
                if (!scrap.TryGetValue(key, out var queue))
                {
                    scrap[key] = queue = new Queue<View>();
                }
                queue.Enqueue(row);
            }
            BuildFlat();
            var rows = new List<View>();
            foreach (var entry in flat)
            {
                int group = entry.Key;
                int child = entry.Value;
                int key = child < 0 ? (heterogeneous?.GetGroupType(group) ?? 0) : 0x10000 + (heterogeneous?.GetChildType(group, child) ?? 0);
                View convertView = scrap.TryGetValue(key, out var queue) && queue.Count > 0 ? queue.Dequeue() : null;
                View row = child < 0
                    ? expandableAdapter.GetGroupView(group, expanded.Contains(group), convertView, this)
                    : expandableAdapter.GetChildView(group, child, child == expandableAdapter.GetChildrenCount(group) - 1, convertView, this);
                if (row == null)
                {
                    continue;
                }
                if (row.Parent is ViewGroup other && other != this)
                {
                    other.RemoveView(row);
                }
                row.SetTag(RowTypeKey, new Java.Lang.Integer(key));
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Whether a group is expanded.
        /// </summary>
        public bool IsGroupExpanded(int groupPosition)
        {
            return expanded.Contains(groupPosition);
        }

        /// <summary>
        /// Expands a group.
        /// </summary>
        public bool ExpandGroup(int groupPosition)
        {
            return ExpandGroup(groupPosition, false);
        }

        /// <summary>
        /// Expands a group.
        /// </summary>
        public bool ExpandGroup(int groupPosition, bool animate)
        {
            if (!expanded.Add(groupPosition))
            {
                return false;
            }
            expandableAdapter?.OnGroupExpanded(groupPosition);
            groupExpandListener?.OnGroupExpand(groupPosition);
            groupExpandHandlers?.Invoke(this, new GroupExpandEventArgs(groupPosition));
            Invalidated();
            return true;
        }

        /// <summary>
        /// Collapses a group.
        /// </summary>
        public bool CollapseGroup(int groupPosition)
        {
            if (!expanded.Remove(groupPosition))
            {
                return false;
            }
            expandableAdapter?.OnGroupCollapsed(groupPosition);
            groupCollapseListener?.OnGroupCollapse(groupPosition);
            groupCollapseHandlers?.Invoke(this, new GroupCollapseEventArgs(groupPosition));
            Invalidated();
            return true;
        }

        /// <summary>
        /// Clicks the row at a position: a group row raises GroupClick (and expands or collapses), a child row ChildClick.
        /// </summary>
        public override bool PerformItemClick(View v, int position, long id)
        {
            int index = position - Headers.Count;
            BuildFlat();
            if (expandableAdapter == null || index < 0 || index >= flat.Count)
            {
                return base.PerformItemClick(v, position, id);
            }
            int group = flat[index].Key;
            int child = flat[index].Value;
            if (child < 0)
            {
                long groupId = expandableAdapter.GetGroupId(group);
                bool handled = groupClickListener != null && groupClickListener.OnGroupClick(this, v, group, groupId);
                if (!handled && groupClickHandlers != null)
                {
                    var args = new GroupClickEventArgs(true, this, v, group, groupId);
                    groupClickHandlers(this, args);
                    handled = args.Handled;
                }
                if (!handled)
                {
                    if (IsGroupExpanded(group))
                    {
                        CollapseGroup(group);
                    }
                    else
                    {
                        ExpandGroup(group);
                    }
                }
                return true;
            }
            long childId = expandableAdapter.GetChildId(group, child);
            if (childClickListener != null)
            {
                return childClickListener.OnChildClick(this, v, group, child, childId);
            }
            if (childClickHandlers != null)
            {
                var args = new ChildClickEventArgs(true, this, v, group, child, childId);
                childClickHandlers(this, args);
                return args.Handled;
            }
            return base.PerformItemClick(v, position, id);
        }

        /// <summary>
        /// Selects a group.
        /// </summary>
        public void SetSelectedGroup(int groupPosition)
        {
            SetSelection(FlatPosition(groupPosition, -1));
        }

        /// <summary>
        /// Selects a child, expanding its group if asked.
        /// </summary>
        public bool SetSelectedChild(int groupPosition, int childPosition, bool shouldExpandGroup)
        {
            if (!IsGroupExpanded(groupPosition))
            {
                if (!shouldExpandGroup)
                {
                    return false;
                }
                ExpandGroup(groupPosition);
            }
            SetSelection(FlatPosition(groupPosition, childPosition));
            return true;
        }

        /// <summary>
        /// The packed position of a child: the child flag in the top bit, the group above bit 32, the child below it.
        /// </summary>
        public static long GetPackedPositionForChild(int groupPosition, int childPosition)
        {
            return long.MinValue | ((long)(groupPosition & 0x7FFFFFFF) << 32) | (childPosition & 0xFFFFFFFFL);
        }

        /// <summary>
        /// The packed position of a group row.
        /// </summary>
        public static long GetPackedPositionForGroup(int groupPosition)
        {
            return (long)(groupPosition & 0x7FFFFFFF) << 32;
        }

        /// <summary>
        /// The row of a packed position, or InvalidPosition when it is not shown.
        /// </summary>
        public int GetFlatListPosition(long packedPosition)
        {
            int group = (int)((packedPosition >> 32) & 0x7FFFFFFF);
            return FlatPosition(group, packedPosition < 0 ? (int)(packedPosition & 0xFFFFFFFFL) : -1);
        }

        int FlatPosition(int group, int child)
        {
            BuildFlat();
            int index = flat.FindIndex(e => e.Key == group && e.Value == child);
            return index < 0 ? InvalidPosition : index + Headers.Count;
        }

        /// <summary>Sets the listener of group expansions.</summary>
        public void SetOnGroupExpandListener(IOnGroupExpandListener onGroupExpandListener)
        {
            groupExpandListener = onGroupExpandListener;
        }

        /// <summary>Sets the listener of group collapses.</summary>
        public void SetOnGroupCollapseListener(IOnGroupCollapseListener onGroupCollapseListener)
        {
            groupCollapseListener = onGroupCollapseListener;
        }

        /// <summary>Raised when a group row is clicked.</summary>
        public event EventHandler<GroupClickEventArgs> GroupClick
        {
            add
            {
                groupClickHandlers += value;
                groupClickListener = null;
            }
            remove
            {
                groupClickHandlers -= value;
            }
        }

        /// <summary>Raised when a child row is clicked.</summary>
        public event EventHandler<ChildClickEventArgs> ChildClick
        {
            add
            {
                childClickHandlers += value;
                childClickListener = null;
            }
            remove
            {
                childClickHandlers -= value;
            }
        }

        /// <summary>
        /// Rebuilds the rows when the adapter tells a data change.
        /// </summary>
        sealed class GroupObserver : DataSetObserver
        {
            readonly ExpandableListView owner;

            public GroupObserver(ExpandableListView owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.Invalidated();
            }

            public override void OnInvalidated()
            {
                owner.Invalidated();
            }
        }

        /// <summary>Listener of group clicks.</summary>
        public partial interface IOnGroupClickListener : IJavaObject
        {
            /// <summary>Called when a group row is clicked; true when handled.</summary>
            bool OnGroupClick(ExpandableListView parent, View v, int groupPosition, long id);
        }

        /// <summary>Listener of child clicks.</summary>
        public partial interface IOnChildClickListener : IJavaObject
        {
            /// <summary>Called when a child row is clicked; true when handled.</summary>
            bool OnChildClick(ExpandableListView parent, View v, int groupPosition, int childPosition, long id);
        }

        /// <summary>Listener of group expansions.</summary>
        public partial interface IOnGroupExpandListener : IJavaObject
        {
            /// <summary>Called when a group is expanded.</summary>
            void OnGroupExpand(int groupPosition);
        }

        /// <summary>Listener of group collapses.</summary>
        public partial interface IOnGroupCollapseListener : IJavaObject
        {
            /// <summary>Called when a group is collapsed.</summary>
            void OnGroupCollapse(int groupPosition);
        }

        /// <summary>Arguments of the GroupClick event.</summary>
        public partial class GroupClickEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id)
            {
                Handled = handled;
                Parent = parent;
                ClickedView = clickedView;
                GroupPosition = groupPosition;
                Id = id;
            }

            /// <summary>Whether a handler handled the click.</summary>
            public bool Handled { get; set; }

            /// <summary>The list.</summary>
            public ExpandableListView Parent { get; }

            /// <summary>The group row.</summary>
            public View ClickedView { get; }

            /// <summary>The group.</summary>
            public int GroupPosition { get; }

            /// <summary>The id of the group.</summary>
            public long Id { get; }
        }

        /// <summary>Arguments of the ChildClick event.</summary>
        public partial class ChildClickEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
            {
                Handled = handled;
                Parent = parent;
                ClickedView = clickedView;
                GroupPosition = groupPosition;
                ChildPosition = childPosition;
                Id = id;
            }

            /// <summary>Whether a handler handled the click.</summary>
            public bool Handled { get; set; }

            /// <summary>The list.</summary>
            public ExpandableListView Parent { get; }

            /// <summary>The child row.</summary>
            public View ClickedView { get; }

            /// <summary>The group.</summary>
            public int GroupPosition { get; }

            /// <summary>The child within its group.</summary>
            public int ChildPosition { get; }

            /// <summary>The id of the child.</summary>
            public long Id { get; }
        }

        /// <summary>Arguments of the GroupExpand event.</summary>
        public partial class GroupExpandEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public GroupExpandEventArgs(int groupPosition)
            {
                GroupPosition = groupPosition;
            }

            /// <summary>The group.</summary>
            public int GroupPosition { get; }
        }

        /// <summary>Arguments of the GroupCollapse event.</summary>
        public partial class GroupCollapseEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public GroupCollapseEventArgs(int groupPosition)
            {
                GroupPosition = groupPosition;
            }

            /// <summary>The group.</summary>
            public int GroupPosition { get; }
        }
    }
}
