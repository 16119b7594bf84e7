/*
 * Binds news items to tablet list rows. Each row caches a view-holder in its Tag, so recycled rows
 * skip inflation and view lookups. GetView builds or reuses a row and fills in the title, the
 * formatted post date and the unread font. UpdateView writes the same values into a row that
 * already exists, without going through the list.
 */
using System.Collections;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Widget;
using global::Android.Views;
using global::Android.Graphics;

using Shared_News = MidaTo.Shared.News;
using global::Android.Runtime;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android.Adapters
{
    public class TabletNewsAdapter : MonoAdapter<Shared_News>
    {
        #region "Constructors"

        public TabletNewsAdapter(Context context, IList<Shared_News> source) : base(context, source)
        {

        }

        #endregion

        #region "Public methods"

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            NewsHolder viewHolder = null;

            Shared_News news = objects[position];
            if (convertView == null)
            {
                // Inflating without a parent leaves the row without list layout parameters. The
                // next line sets them: full width and a fixed 71 dp height, converted to pixels.
                convertView = inflater.Inflate(Resource.Layout.cell_news_tablet, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(71));

                viewHolder = new NewsHolder();
                viewHolder.title = convertView.FindViewById<MidaToArticleTextView>(Resource.Id.titleTextView);
                viewHolder.date = convertView.FindViewById<MidaToArticleTextView>(Resource.Id.dateTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (NewsHolder)convertView.Tag;
            }

            // A recycled row keeps its old holder, so every field, the unread flag included, is
            // rewritten here. Otherwise the previous item's values would still show.
            viewHolder.position = position;
            viewHolder.title.IsNotRead = news.IsNotRead;
            viewHolder.date.IsNotRead = news.IsNotRead;

            viewHolder.title.Text = news.Title;
            viewHolder.date.Text = TimeHelper.DisplayFormatNews(news.DatePosted);
            return convertView;
        }

        public void UpdateView(global::Android.Views.View view, Shared_News item)
        {
            // Views whose Tag is not a NewsHolder are left unchanged, so only rows built by
            // GetView are updated.
            var viewHolder = view.Tag as NewsHolder;
            if (viewHolder != null)
            {
                viewHolder.title.IsNotRead = item.IsNotRead;
                viewHolder.date.IsNotRead = item.IsNotRead;
                viewHolder.title.Text = item.Title;
                viewHolder.date.Text = TimeHelper.DisplayFormatNews(item.DatePosted);
            }
        }

        #endregion
    }
}
