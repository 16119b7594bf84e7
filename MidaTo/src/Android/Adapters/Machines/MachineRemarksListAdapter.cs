/*
 * Feeds a RecyclerView of machine reports with paging: ItemCount adds one trailing load-more row
 * until IsBottomReached is set, GetItemViewType gives any position at or past items.Count the
 * load-more type, and that row is bound as an indeterminate progress bar. Setting IsLoadMore to
 * true raises LoadMore so the host can fetch more reports; UpdateAll swaps in the new list and
 * rebinds everything. Clicks on report rows are turned into adapter positions through the
 * RecyclerView and raised as ItemClick.
 */
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Controls;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.Machines;
using System;
using System.Collections.Generic;

namespace MidaTo.Android.Adapters.Machines
{
    public class MachineRemarksListAdapter : RecyclerView.Adapter, ILoadMoreAdapter
    {
        /// <summary>
        /// The two view-type ids only need to differ from each other within this adapter.
        /// </summary>
        private const int VIEW_TYPE_ITEM = 11;
        private const int VIEW_TYPE_LOAD_MORE = 21;
        private RecyclerView recyclerView;
        private IList<MachineReport> items;
        private bool isLoadMore;

        public event EventHandler LoadMore;

        #region Event handling

        public event EventHandler<MachinesOverviewAdapter.AdapterItemClickEventArgs> ItemClick;

        #endregion Event handling

        #region Properties

        /// <summary>
        /// Only real changes act: true raises LoadMore, false calls NotifyItemRemoved at
        /// items.Count when IsBottomReached is set, e.g. with 20 items it is position 20, the
        /// trailing row.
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

        /// <summary>
        /// When true the trailing load-more row is left out of ItemCount.
        /// </summary>
        public bool IsBottomReached { get; set; }

        /// <summary>
        /// For example 20 items give 21 rows while more can load, the last being the progress row,
        /// and 20 once the bottom is reached.
        /// </summary>
        public override int ItemCount => IsBottomReached ? items.Count : items.Count + 1;

        #endregion Properties

        public MachineRemarksListAdapter(IList<MachineReport> source, RecyclerView recyclerView)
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
            // The holder type, created from GetItemViewType, decides the binding: report rows read
            // Source at the position, the loader row only starts its spinner.
            if (holder is RemarkExtendedViewHolder)
            {
                var item = Source[position];
                var remarkViewholder = (RemarkExtendedViewHolder) holder;

                remarkViewholder.MachineNameTextView.Text = item.Machine.Name;
                // Labels are translated on each bind and combined with the report's values.
                remarkViewholder.IntNumTextView.Text = $"{LocalizationManager.Translate(StringResources.InternalNumberShort2)}: {item.Machine.InternalNumber}";
                remarkViewholder.DateTimeUserTextView.Text = $"{TimeHelper.DisplayDateFormat(item.SubmittedDate)} - {item.SubmitterName}";
                remarkViewholder.TopicTextView.Text = $"{LocalizationManager.Translate(StringResources.Topic)}: {item.Topic}";
                remarkViewholder.WorkDoneLabel.Text = $"{LocalizationManager.Translate(StringResources.WorkDone)}: ";
                remarkViewholder.WorkDoneValue.Text = item.WorkDoneCollectionDisplayMember;
                remarkViewholder.DescriptionTextView.Text = $"{LocalizationManager.Translate(StringResources.Description)}: {item.Comments}";

            } else if (holder is LoadMoreViewHolder)
            {
                var progressbarHolder = (LoadMoreViewHolder) holder;
                progressbarHolder.ProgressBar.Indeterminate = true;
            }
        }

        private void View_Click(object sender, EventArgs e)
        {
            // The position is looked up at click time, so a recycled view reports the row it
            // currently shows; the value is passed on unchecked.
            OnItemClick(recyclerView.GetChildAdapterPosition((View) sender));
        }
        
        #endregion Override void

        #region Override void

        public override int GetItemViewType(int position)
        {
            // Every position at or past the end of the list is the load-more row.
            if (position >= items.Count)
                return VIEW_TYPE_LOAD_MORE;

            return VIEW_TYPE_ITEM;
        }
        
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case VIEW_TYPE_ITEM:
                    var layoutResourceId = Resource.Layout.MachineRemarkExtendedView;
                    var itemView = LayoutInflater.From(parent.Context).Inflate(layoutResourceId, parent, false);

                    // The click handler is attached once per created view, not on each bind.
                    itemView.Click += View_Click;

                    return new RemarkExtendedViewHolder(itemView);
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
        /// Keeps the passed list reference and rebinds all rows.
        /// </summary>
        public void UpdateAll(IList<MachineReport> items)
        {
            this.items = items;
            NotifyDataSetChanged();
        }

        #endregion Data manipulation
    }

    /// <summary>
    /// Caches the seven text views of the extended remark row so binding needs no lookups.
    /// </summary>
    public class RemarkExtendedViewHolder : RecyclerView.ViewHolder
    {
        public RemarkExtendedViewHolder(View view) : base(view)
        {
            MachineNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.machineNameTextView);
            IntNumTextView = view.FindViewById<MidaToTextView>(Resource.Id.intNumTextView);
            DateTimeUserTextView = view.FindViewById<MidaToTextView>(Resource.Id.dateTimeUserTextView);
            TopicTextView = view.FindViewById<MidaToTextView>(Resource.Id.topicTextView);
            WorkDoneLabel = view.FindViewById<MidaToTextView>(Resource.Id.workDoneLabel);
            WorkDoneValue = view.FindViewById<MidaToTextView>(Resource.Id.workDoneValue);
            DescriptionTextView = view.FindViewById<MidaToTextView>(Resource.Id.descriptionTextView);
        }

        public MidaToTextView MachineNameTextView { get; private set; }

        public MidaToTextView IntNumTextView { get; private set; }

        public MidaToTextView DateTimeUserTextView { get; private set; }

        public MidaToTextView TopicTextView { get; private set; }

        public MidaToTextView WorkDoneLabel { get; private set; }

        public MidaToTextView WorkDoneValue { get; private set; }

        public MidaToTextView DescriptionTextView { get; private set; }
    }
}
