/*
 * Two ways of listing report comments. RUHCommentsPageAdapter is a list adapter that inflates a
 * row only when no recycled view is offered and stores an RUHCommentItemHolder in the view's Tag.
 * On every call it writes the message, submitter name and formatted time into the held text views.
 * RUHCommentsPageRecyclerAdapter is a RecyclerView adapter over the same row layout: it hands the
 * comment list to its base as DataSource, and each RUHCommentsViewHolder it creates reports taps
 * through OnItemClicked with the tapped row's position.
 */
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Android.Adapters.RUH
{
    public class RUHCommentsPageAdapter : MonoAdapter<RUHReportComment>
    {
        public RUHCommentsPageAdapter(Context context, IList<RUHReportComment> source) : base(context, source)
        {
        }

        /// <summary>
        /// A row shows the comment, its author and its time; the row's holder keeps the views.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = objects[position];
            RUHCommentItemHolder holder;
            // A null convertView means there is nothing to recycle: inflate with attachToRoot
            // false so the parent list adds the row itself, and do the view lookups once.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.ruh_comment_list_item, parent, false);
                holder = new RUHCommentItemHolder
                {
                    TxtComment = convertView.FindViewById<MidaToTextView>(Resource.Id.ruh_comment_list_ruh_overview_txtComment),
                    TxtAuthor = convertView.FindViewById<MidaToTextView>(Resource.Id.ruh_comment_list_ruh_overview_txtAuthor),
                    TxtTimeStamp = convertView.FindViewById<MidaToTextView>(Resource.Id.ruh_comment_list_ruh_overview_txtTimeStamp),
                    ParentLayout = convertView.FindViewById<LinearLayout>(Resource.Id.ruh_messagebubble),
                    DetailLayout = convertView.FindViewById<LinearLayout>(Resource.Id.ruh_overview_detaillayout),
                    CallOut = convertView.FindViewById<View>(Resource.Id.ruh_messsagebubble_callout)
                };
                convertView.Tag = holder;
            }
            else
            {
                // A recycled view was built by the branch above, so its Tag holds the
                // RUHCommentItemHolder made there.
                holder = (RUHCommentItemHolder)convertView.Tag;
            }

            // All three texts are rewritten on every call, because a recycled row still shows the
            // previous comment's values.
            holder.TxtComment.Text = item.Message;
            holder.TxtAuthor.Text = item.SubmitterName;
            holder.TxtTimeStamp.Text = item.TimeStamp.DisplayDateFormatWithTime();
            return convertView;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in View.Tag, which takes a Java object.
    /// </summary>
    public class RUHCommentItemHolder : Java.Lang.Object
    {
        public MidaToTextView TxtComment;
        public MidaToTextView TxtAuthor;
        public MidaToTextView TxtTimeStamp;
        public LinearLayout DetailLayout;
        public LinearLayout ParentLayout;
        public View CallOut;
    }

    public class RUHCommentsPageRecyclerAdapter : ObservableRecyclerAdapter<RUHReportComment, RecyclerView.ViewHolder>
    {

        public RUHCommentsPageRecyclerAdapter(IList<RUHReportComment> comments)
        {
            DataSource = comments;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Item_Click_Internal is passed as the click callback, so taps on any row end up in
            // this adapter's OnItemClicked event.
            return new RUHCommentsViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ruh_comment_list_item, parent, false), Item_Click_Internal);
        }

        private void Item_Click_Internal(int position)
        {
            this.OnItemClicked?.Invoke(position);
        }
        public event Action<int> OnItemClicked;
    }

    public class RUHCommentsViewHolder : RecyclerView.ViewHolder
    {
        public readonly MidaToTextView TxtComment;
        public readonly MidaToTextView TxtAuthor;
        public readonly MidaToTextView TxtTimeStamp;
        public readonly LinearLayout DetailLayout;
        public readonly LinearLayout ParentLayout;
        public readonly View CallOut;

        /// <summary>
        /// Constructor used when the runtime wraps an existing Java object; the readonly view
        /// fields stay null on this path.
        /// </summary>
        public RUHCommentsViewHolder(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public RUHCommentsViewHolder(View itemView, Action<int> onClick)
            : base(itemView)
        {

            TxtComment = itemView.FindViewById<MidaToTextView>(Resource.Id.ruh_comment_list_ruh_overview_txtComment);
            TxtAuthor = itemView.FindViewById<MidaToTextView>(Resource.Id.ruh_comment_list_ruh_overview_txtAuthor);
            TxtTimeStamp = itemView.FindViewById<MidaToTextView>(Resource.Id.ruh_comment_list_ruh_overview_txtTimeStamp);
            ParentLayout = itemView.FindViewById<LinearLayout>(Resource.Id.ruh_messagebubble);

            DetailLayout = itemView.FindViewById<LinearLayout>(Resource.Id.ruh_overview_detaillayout);
            CallOut = itemView.FindViewById<View>(Resource.Id.ruh_messsagebubble_callout);

            // AdapterPosition is read when the tap happens, not when the row is bound, so the
            // reported index follows the row after inserts or moves. It can be
            // RecyclerView.NoPosition (-1) while the row has no position.
            itemView.Click += (sender, args) => onClick(AdapterPosition);
        }
    }
}
