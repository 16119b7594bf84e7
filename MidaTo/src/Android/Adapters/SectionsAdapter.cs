/*
 * Combines several child adapters into one list. Each section with a non-empty name is preceded by
 * a header row drawn by SimpleHeaderAdapter, and an unnamed section adds no header. Count, GetView
 * and GetItemViewType all walk the sections in the dictionary's enumeration order, subtracting
 * each section's row count from the position until it falls inside one, so the three walks must
 * stay alike.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android.Adapters
{
    public class SectionsAdapter : BaseAdapter
    {
        #region static fields

        #endregion

        #region static properties and methods

        /// <summary>
        /// Maps each section name to its adapter. The empty name can be used for one section only,
        /// and a null name throws in AddSection because dictionary keys cannot be null.
        /// </summary>
        private Dictionary<string, BaseAdapter> sections;
        /// <summary>
        /// Holds the header texts, one per named section, in the order AddSection received them.
        /// </summary>
        private SimpleHeaderAdapter headers;

        /// <summary>
        /// Header rows report view type 0, and child view types are shifted up past it.
        /// </summary>
        private const int TYPE_SECTION_HEADER = 0;

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        #endregion

        #region ctor

        public SectionsAdapter(Context context)
        {
            sections = new Dictionary<string, BaseAdapter>();
            headers = new SimpleHeaderAdapter(context);
        }

        #endregion

        #region methods

        public void AddSection(string section, BaseAdapter adapter)
        {
            if (!string.IsNullOrEmpty(section))
            {
                headers.Add(section);
            }
            // A repeated name throws ArgumentException here.
            sections.Add(section, adapter);
        }

        public bool Contains(BaseAdapter adapter)
        {
            if (sections.ContainsValue(adapter))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, a section A with 2 rows and an unnamed section with 3 rows give 6 rows.
        /// Position 0 is A's header, and 1 and 2 are A's rows 0 and 1. Position 3 becomes 0 after
        /// A's 3 rows are subtracted, which gives the unnamed section's row 0. A position past the
        /// end returns null.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            int sectionnum = 0;

            foreach (KeyValuePair<string, BaseAdapter> section in sections)
            {
                BaseAdapter adapter = section.Value;
                int size = adapter.Count;
                if (!string.IsNullOrEmpty(section.Key))
                {
                    if (adapter.Count > 0)
                    {
                        size++;
                        if (position == 0)
                        {
                            return headers.GetView(sectionnum, convertView, parent);
                        }
                        if (position < size)
                        {
                            return adapter.GetView(position - 1, convertView, parent);
                        }
                    }
                    // Counts every named section, empty or not, because AddSection added a header
                    // for each. Skipping empty ones would put later sections under the wrong
                    // header text.
                    sectionnum++;
                }
                else
                {
                    if (position < size)
                    {
                        return adapter.GetView(position, convertView, parent);
                    }
                }
                position -= size;
            }

            return null;
        }

        /// <summary>
        /// The sum keeps every value from GetItemViewType below this count, since headers use 0 and
        /// child types start at 1.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                int total = 2; // one for the header holder and one for the header 
                foreach (KeyValuePair<string, BaseAdapter> section in sections)
                {
                    total += section.Value.ViewTypeCount;
                }
                return total;
            }
        }

        /// <summary>
        /// Child types are offset by the view type counts of all earlier sections, so two adapters
        /// never share a type and the list recycles a view only into the adapter that made it. For
        /// example, if A has 1 type and B has 2, A's rows get 1 and B's rows get 2 or 3. A position
        /// past the end returns -1.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            int type = 1;

            foreach (KeyValuePair<string, BaseAdapter> section in sections)
            {
                BaseAdapter adapter = section.Value;
                int size = adapter.Count;
                if (!string.IsNullOrEmpty(section.Key))
                {
                    if (adapter.Count > 0)
                    {
                        size++;
                        if (position == 0)
                        {
                            return TYPE_SECTION_HEADER;
                        }
                        if (position < size)
                        {
                            return type + adapter.GetItemViewType(position - 1);
                        }
                    }
                }
                else
                {
                    if (position < size)
                    {
                        return type + adapter.GetItemViewType(position);
                    }
                }
                position -= size;
                type += adapter.ViewTypeCount;
            }
            return -1;
        }

        public override int Count
        {
            get
            {
                int total = 0;
                foreach (KeyValuePair<string, BaseAdapter> section in sections)
                {
                    total += section.Value.Count;
                    if (!string.IsNullOrEmpty(section.Key))
                    {
                        if (section.Value.Count > 0)
                        {
                            // A named section adds a header row only when it has rows, matching
                            // the header check in GetView.
                            total++;
                        }
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// Header rows count as enabled, so they can be tapped like items.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return true;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        #endregion

        #region private methods

        #endregion
    }

    #region simple section adapter
    /// <summary>
    /// Renders header rows from a plain list of names. The position it receives is the header index
    /// counted by SectionsAdapter, not a list position.
    /// </summary>
    public class SimpleHeaderAdapter : MonoAdapter<string>
    {
        public SimpleHeaderAdapter(Context context) : base(context)
        {
        }

        public SimpleHeaderAdapter(Context context, IList<string> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SimpleHeaderItemHolder holder = null;

            string name = objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.list_header_item, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));

                holder = new SimpleHeaderItemHolder();

                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);

                convertView.Tag = holder;
            }
            else
            {
                holder = (SimpleHeaderItemHolder)convertView.Tag;
            }

            holder.nameTextView.Text = name;
            holder.position = position;

            return convertView;
        }
    }

    public class SimpleHeaderItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;

        public int position;
    }

    #endregion
}
