/*
 * Feeds a RecyclerView with machine cards and, while more data may follow, one extra footer row
 * holding a spinning progress bar. ItemCount adds that footer unless IsBottomReached is set, and
 * GetItemViewType gives the footer type to any position at or past the end of items. Setting
 * IsLoadMore to true raises LoadMore so the owner can fetch the next page. Setting it back to
 * false, with the bottom reached, notifies removal of the footer slot. Row taps are turned into
 * adapter positions through the RecyclerView given to the constructor and raised as ItemClick.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using global::Android.Views;
using global::Android.Widget;
using XamSvg;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Android.Adapters
{
    public class MachinesOverviewAdapter : RecyclerView.Adapter, ILoadMoreAdapter
    {
        private IList<FullMachine> items;
        /// <summary>
        /// Used only to map a tapped view back to its adapter position.
        /// </summary>
        private RecyclerView recyclerView;
        private bool isLoadMore;

        private const int VIEW_TYPE_ITEM = 0;
        private const int VIEW_TYPE_LOAD_MORE = 1;

        public event EventHandler LoadMore;
        public event EventHandler<AdapterItemClickEventArgs> ItemClick;

        /// <summary>
        /// When true, ItemCount counts no footer, so the list ends exactly at the last machine.
        /// </summary>
        public bool IsBottomReached { get; set; }

        public bool IsLoadMore
        {
            get
            {
                return isLoadMore;
            }
            set
            {
                // Acts only on a real change, so setting true twice raises LoadMore once.
                if (isLoadMore != value)
                {
                    isLoadMore = value;
                    if (isLoadMore)
                    {
                        OnLoadMore();
                    }
                    else
                    {
                        if (IsBottomReached)
                        {
                            // items.Count is the index the footer occupied: with 20 machines the
                            // footer sat at position 20.
                            NotifyItemRemoved(items.Count);
                        }
                    }
                }
            }
        }
        public IList<FullMachine> Source
        {
            get
            {
                return items;
            }
        }

        public override int ItemCount
        {
            get
            {
                // Example: 20 machines give 21 rows while more may load, and 20 rows once the
                // bottom is reached.
                return IsBottomReached ? items.Count : items.Count + 1;
            }
        }

        public MachinesOverviewAdapter(IList<FullMachine> source, RecyclerView recyclerView)
        {
            items = source;
            this.recyclerView = recyclerView;
        }
  
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The holder type decides the binding: machine rows read Source[position], while the
            // footer only sets its progress bar to indeterminate.
            if (holder is ItemViewHolder)
            {
                var item = Source[position];
                var viewHolder = (ItemViewHolder)holder;

                viewHolder.MachineNameTextView.Text = item.Name;

				viewHolder.MachineInternalNumberTextView.Text = string.Format("{0} {1}", LocalizationManager.Translate("InternalNumberShort2"), item.InternalNumber);

                // With no registration number the line is cleared and set to Gone, so a recycled
                // holder shows nothing from its previous machine and takes no space.
                if (!string.IsNullOrEmpty(item.RegistrationNo))
                {
                    viewHolder.MachineRegistrationNumberTextView.Text = string.Format("{0} {1}", LocalizationManager.Translate("RegistrationNumberShort"), item.RegistrationNo);
					viewHolder.MachineRegistrationNumberTextView.Visibility = ViewStates.Visible;
				}
                else
                {
                    viewHolder.MachineRegistrationNumberTextView.Text = null;
					viewHolder.MachineRegistrationNumberTextView.Visibility = ViewStates.Gone;
				}

                viewHolder.MachineProjectNameTextView.Text = item.Location;

                // The overdue icon collapses when hidden, while the status icon uses Invisible,
                // which still reserves its space in the layout.
                viewHolder.OverdueServiceImageView.Visibility = item.OverdueService > 0 ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.StatusImageView.Visibility = item.IsUnusable ? ViewStates.Visible : ViewStates.Invisible;
            }
            else if(holder is LoadMoreViewHolder)
            {
                ((LoadMoreViewHolder)holder).ProgressBar.Indeterminate = true;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case VIEW_TYPE_ITEM:
                    var itemView = LayoutInflater.From(parent.Context)
                                                .Inflate(Resource.Layout.listitem_machine_extended, parent, false);

                    // The click handler is attached once per created view, not on each bind, so
                    // recycled views never collect extra handlers.
                    itemView.Click += View_Click;

                    return new ItemViewHolder(itemView);
                case VIEW_TYPE_LOAD_MORE:
                    return new LoadMoreViewHolder(LayoutInflater.From(parent.Context)
                                                .Inflate(Resource.Layout.item_view_type_load_more, parent, false));
            }

            return null;
        }

        void View_Click(object sender, EventArgs e)
        {
            // The position is looked up at click time, so it reflects the row's current place
            // rather than the place it was first bound to.
            OnItemClick(recyclerView.GetChildAdapterPosition((View)sender));
        }

        public override int GetItemViewType(int position)
        {
            // Positions at or past items.Count are the footer: with 20 machines, position 20 is
            // the load-more row.
            if (position >= items.Count)
            {
                return VIEW_TYPE_LOAD_MORE;
            }

            return VIEW_TYPE_ITEM;
        }

        protected virtual void OnLoadMore()
        {
            if (LoadMore != null)
                LoadMore(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the list wholesale and redraws; the footer rule in ItemCount then applies to
        /// the new list.
        /// </summary>
        public void UpdateAll(IList<FullMachine> items)
        {
            this.items = items;
            NotifyDataSetChanged();
        }

        void OnItemClick(int position)
        {
            // The delegate is copied before the null check, so a handler removed between the check
            // and the call cannot lead to invoking null.
            var copy = ItemClick;
            if (copy != null)
                copy(this, new AdapterItemClickEventArgs(position));
        }

        /// <summary>
        /// Caches the six child views of a machine row, looked up once when the holder is created.
        /// </summary>
        public class ItemViewHolder : RecyclerView.ViewHolder
        {
            public MidaToTextView MachineNameTextView { get; private set; }
            public MidaToTextView MachineInternalNumberTextView { get; private set; }
            public MidaToTextView MachineRegistrationNumberTextView { get; private set; }
            public MidaToTextView MachineProjectNameTextView { get; private set; }
            public SvgImageView OverdueServiceImageView { get; private set; }
            public SvgImageView StatusImageView { get; private set; }

            public ItemViewHolder(View view) : base(view)
            {
                MachineNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_name_textview);
                MachineInternalNumberTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_number_textview);
                MachineRegistrationNumberTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_registration_number_textview);
                MachineProjectNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_project_textview);
                OverdueServiceImageView = view.FindViewById<SvgImageView>(Resource.Id.overdue_service_machine_listitem_imageview);
                StatusImageView = view.FindViewById<SvgImageView>(Resource.Id.latest_registration_running_imageview);
            }
        }

        /// <summary>
        /// Carries the adapter position of the tapped row; RecyclerView reports -1 (NoPosition) if
        /// the view no longer has a position.
        /// </summary>
        public class AdapterItemClickEventArgs : EventArgs
        {
            public int Position { get; }

            public AdapterItemClickEventArgs(int position)
            {
                Position = position;
            }
        }
    }
}
