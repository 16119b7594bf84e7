/*
 * Variant of the news list whose row height in pixels is supplied by the caller instead of being
 * fixed. It reuses NewsHolder and the same title, date and unread binding as the news list, but
 * with its own row layout. Height is reapplied on every bind, so a changed ItemHeight reaches
 * recycled rows too.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Widget;
using global::Android.Views;
using Java.Lang;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android.Adapters
{
    public class NewsWidgetAdapter : MonoAdapter<News>
    {
        int _itemHeight;
        /// <summary>
        /// Changing ItemHeight triggers no redraw here; rows pick up the new value only when they
        /// are next bound.
        /// </summary>
        public int ItemHeight
        {
            get { return _itemHeight; }
            set { _itemHeight = value; }
        }

        public NewsWidgetAdapter(Context context, IList<News> source, int itemHeight) : base(context, source)
        {
            _itemHeight = itemHeight;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            NewsHolder holder = null;

            News item = objects[position];
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.listitem_newswidget_overview, null);

                holder = new NewsHolder();
                holder.title = convertView.FindViewById<MidaToArticleTextView>(Resource.Id.news_listitem_title_textview);
                holder.date = convertView.FindViewById<MidaToArticleTextView>(Resource.Id.news_listitem_date_textview);

                convertView.Tag = holder;
            }
            else
            {
                holder = (NewsHolder)convertView.Tag;
            }

            // This is applied on every bind, not only at inflation, so recycled rows also take the
            // current ItemHeight.
            convertView.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, _itemHeight);

            holder.position = position;

            holder.title.IsNotRead = item.IsNotRead;
            holder.date.IsNotRead = item.IsNotRead;

            holder.title.Text = item.Title;
            holder.date.Text = TimeHelper.DisplayFormatNews(item.DatePosted);
            return convertView;
        }
    }
}
