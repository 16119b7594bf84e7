/*
 * Shows news items in a list with a fixed row height of 71 dp, each row giving a title and a
 * formatted posting date. A NewsHolder is stored in the row's Tag on first inflation and reused
 * for recycled rows. Both text views receive the item's IsNotRead flag on every bind.
 */
using System;
using System.Collections.Generic;

using global::Android.Content;
using global::Android.Widget;
using global::Android.Graphics;
using global::Android.Views;

using Java.Lang;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android.Adapters
{
	public class NewsAdapter : MonoAdapter<News>
	{
        public NewsAdapter(Context context, IList<News> source) : base(context, source)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            NewsHolder holder = null;

            News item = objects[position];
			if (convertView == null)
			{
                convertView = inflater.Inflate(Resource.Layout.listitem_news_overview, null);
                // The 71 dp height is set only when a row is first created; recycled rows keep it.
                convertView.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, ValueConverterManager.DpToPx(71));

                holder = new NewsHolder();
                holder.title = convertView.FindViewById<MidaToArticleTextView>(Resource.Id.news_listitem_title_textview);
                holder.date = convertView.FindViewById<MidaToArticleTextView>(Resource.Id.news_listitem_date_textview);

                convertView.Tag = holder;
			}
			else
			{
                holder = (NewsHolder)convertView.Tag;
			}

			// Records which position this holder currently shows; it changes on every rebind.
			holder.position = position;

            holder.title.IsNotRead = item.IsNotRead;
            holder.date.IsNotRead = item.IsNotRead;

            holder.title.Text = item.Title;
            holder.date.Text = TimeHelper.DisplayFormatNews(item.DatePosted);
            return convertView;
		}
	}

    /// <summary>
    /// Per-row cache shared with NewsWidgetAdapter; it derives from Java.Lang.Object so it can be
    /// stored in a View's Tag.
    /// </summary>
    public class NewsHolder : Java.Lang.Object
    {
		public int position;
        public MidaToArticleTextView title;
        public MidaToArticleTextView date;
        public View view;
	}
}
