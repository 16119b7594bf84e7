/*
 * Feeds a RecyclerView of machine reports in a compact row showing machine name, submitted date
 * with time and submitter, and topic. Paging works through one trailing load-more row: ItemCount
 * adds it until IsBottomReached is set, GetItemViewType maps positions at or past items.Count to
 * it, and setting IsLoadMore to true raises LoadMore for the host. Row clicks become adapter
 * positions raised as ItemClick, and UpdateAll swaps the list and rebinds.
 */
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Controls;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Machines;
using System;
using System.Collections.Generic;

namespace MidaTo.Android.Adapters.Machines
{
    public class MachineRemarksOverviewAdapter : RecyclerView.Adapter, ILoadMoreAdapter
    {
        private const int VIEW_TYPE_ITEM = 10;
        private const int VIEW_TYPE_LOAD_MORE = 20;
        private RecyclerView recyclerView;
        private IList<MachineReport> items;
        private bool isLoadMore;

        public event EventHandler LoadMore;

        #region Event handling

        public event EventHandler<MachinesOverviewAdapter.AdapterItemClickEventArgs> ItemClick;

        #endregion Event handling

        #region Properties

        /// <summary>
        /// Only changes act: true raises LoadMore, false removes the row at items.Count when
        /// IsBottomReached is set.
        /// </summary>
        public bool IsLoadMore
        {
            get => isLoadMore;
            set
            {
                if (isLoadMore == value)
                    return;

                isLoadMore = value;
                if (isLoadMore)
                {
                    OnLoadMore();
                }
                else
                {
                    if (IsBottomReached) NotifyItemRemoved(items.Count);
                }
            }
        }

        public IList<MachineReport> Source => items;

        public bool IsBottomReached { get; set; }

        /// <summary>
        /// One extra row for the progress indicator until the bottom is reached, e.g. 10 items give
        /// 11 rows.
        /// </summary>
        public override int ItemCount => IsBottomReached ? items.Count : items.Count + 1;

        #endregion Properties

        public MachineRemarksOverviewAdapter(IList<MachineReport> source, RecyclerView recyclerView)
        {
            items = source;
            this.recyclerView = recyclerView;
        }

        #region Override void

        private void OnItemClick(int position)
        {
            ItemClick?.Invoke(this, new MachinesOverviewAdapter.AdapterItemClickEventArgs(position));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The holder type decides the binding; the loader row only gets its progress bar set
            // indeterminate.
            if (holder is RemarkViewHolder)
            {
                var item = Source[position];
                var remarkViewholder = (RemarkViewHolder) holder;

                remarkViewholder.MachineNameTextView.Text = item.Machine.Name;
                remarkViewholder.DateTimeUserTextView.Text = $"{TimeHelper.DisplayDateFormatWithTime(item.SubmittedDate)} - {item.SubmitterName}";
                remarkViewholder.TopicTextView.Text = item.Topic;

            } else if (holder is LoadMoreViewHolder)
            {
                var progressbarHolder = (LoadMoreViewHolder) holder;
                progressbarHolder.ProgressBar.Indeterminate = true;
            }
        }

        private void View_Click(object sender, EventArgs e)
        {
            // Position comes from the RecyclerView at click time, so recycled views report their
            // current row.
            OnItemClick(recyclerView.GetChildAdapterPosition((View) sender));
        }
        
        #endregion Override void

        #region Override void

        public override int GetItemViewType(int position)
        {
            // Positions at or past the list end are the load-more row.
            if (position >= items.Count)
                return VIEW_TYPE_LOAD_MORE;

            return VIEW_TYPE_ITEM;
        }
        
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case VIEW_TYPE_ITEM:
                    var layoutResourceId = Resource.Layout.MachineRemarkView;
                    var itemView = LayoutInflater.From(parent.Context).Inflate(layoutResourceId, parent, false);

                    // Attached once when the view is created; rebinding does not add handlers.
                    itemView.Click += View_Click;

                    return new RemarkViewHolder(itemView);
                case VIEW_TYPE_LOAD_MORE:
                    return new LoadMoreViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LoadMoreView, parent, false));
            }

            // An unknown view type returns no holder.
            return null;
        }
        
        #endregion Override void
        
        #region Raise event

        protected virtual void OnLoadMore()
        {
            LoadMore?.Invoke(this, EventArgs.Empty);
        }
        
        #endregion Raise event

        #region Data manipulation

        /// <summary>
        /// Stores the given list reference and rebinds every row.
        /// </summary>
        public void UpdateAll(IList<MachineReport> items)
        {
            this.items = items;
            NotifyDataSetChanged();
        }

        #endregion Data manipulation
    }

    /// <summary>
    /// Caches the three text views of the compact remark row.
    /// </summary>
    public class RemarkViewHolder : RecyclerView.ViewHolder
    {
        public RemarkViewHolder(View view) : base(view)
        {
            MachineNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.machineNameTextView);
            DateTimeUserTextView = view.FindViewById<MidaToTextView>(Resource.Id.dateTimeUserTextView);
            TopicTextView = view.FindViewById<MidaToTextView>(Resource.Id.topicTextView);
        }

        public MidaToTextView MachineNameTextView { get; private set; }

        public MidaToTextView DateTimeUserTextView { get; private set; }

        public MidaToTextView TopicTextView { get; private set; }
    }
}
