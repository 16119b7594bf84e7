/*
 * Shows up to four company news items in a list, with a title and a view-all link, and opens the
 * tablet news page from either. Initialize inflates the layout and wires the link and the
 * selection listeners. SetSource stores the items, builds a NewsWidgetAdapter and hooks item
 * clicks, and OnMeasure keeps the adapter's row height in step with the list's measured height.
 * Both click paths set the shared NewsViewModel to the Other news type and load it while a
 * progress message shows. They navigate only when every call returns OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using INewsWidget = MidaTo.Android.Widgets.Interfaces.INewsWidget;

namespace MidaTo.Android.Widgets
{
    public class NewsFromCompanyWidget : MidaToWidgetBase, INewsWidget
    {
        private MidaToTextView newsTitleTextView;
        private ListView newsListView;
        private List<News> newsItems;
        private MidaToTextView viewAllTextView;

        public NewsFromCompanyWidget(Context context) : base(context)
        {
        }

        public NewsFromCompanyWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NewsFromCompanyWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public NewsFromCompanyWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(Resource.Layout.NewsFromCompanyWidget, this);

            newsTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.TitleTextView);
            viewAllTextView = view.FindViewById<MidaToTextView>(Resource.Id.ViewAllTextView);

            newsListView = view.FindViewById<ListView>(Resource.Id.NewsListView);
            
            viewAllTextView.Click += ViewAllTextViewOnClick;

            WidgetHelper.AddSelectListener(newsListView, this);
            WidgetHelper.AddSelectListener(viewAllTextView, this);
        }

        /// <summary>
        /// Splits the list's measured height, less 2 dp of decoration, into four equal rows using
        /// integer division. For example, if DpToPx(2) gives 4 px, a 404 px list yields (404 - 4) /
        /// 4 = 100 px per row. Nothing happens until SetSource has set an adapter.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            if (newsListView.Adapter != null)
            {
                int decorHeight = 2;
                int itemHeight = (newsListView.MeasuredHeight - ValueConverterManager.DpToPx(decorHeight)) / 4;
                ((NewsWidgetAdapter)newsListView.Adapter).ItemHeight = itemHeight;
            }
        }

        /// <summary>
        /// Initialize assigns the list and the link together, so the list check stands for both.
        /// Before Initialize, this method does nothing.
        /// </summary>
        protected override void SetInteractiveElementsEnabled(bool enabled)
        {
            if (newsListView != null)
            {
                newsListView.Clickable = enabled;
                newsListView.Enabled = enabled;
                viewAllTextView.Clickable = enabled;
                viewAllTextView.Enabled = enabled;
            }
        }

        /// <summary>
        /// Each exit path ends the progress message, and on failure that happens before the alert
        /// is shown. CurrentArticle is cleared so the page opens without a chosen article.
        /// Navigation then uses the navigation item of type NewsFromCompany.
        /// </summary>
        private async void ViewAllTextViewOnClick(object sender, EventArgs eventArgs)
        {
            ProgressManager.Message(LocalizationManager.Translate("RetrievingCompanyNews"), false);

            var viewModel = NewsViewModel.Instance;
            viewModel.NewsType = NewsCompanyType.Other;
            var result = await viewModel.GetInitializeAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result);
                return;
            }

            viewModel.CurrentArticle = null;
            ProgressManager.End();
            var navItem = MainPage.Instance.NavigationItems.Find(item => item.ItemType == ItemType.NewsFromCompany);
            NavigationManager.ForwardAndSaveStartPage(typeof(TabletNewsPage), navItem);
        }

        public string Title
        {
            get => newsTitleTextView.Text;
            set => newsTitleTextView.Text = value;
        }

        /// <summary>
        /// Before the list is measured, MeasuredHeight is 0, so the starting row height is zero or
        /// negative; OnMeasure replaces it on later measure passes. Take(4) keeps at most four
        /// items, or fewer if the source has fewer. newsItems is the same list the adapter shows,
        /// so click positions index into it. ItemClick is removed before being added so repeated
        /// calls keep one handler.
        /// </summary>
        public void SetSource(INewsCollectionData source)
        {
            Title = source.Name;
            int decorHeight = 3;
            int itemHeight = (newsListView.MeasuredHeight - ValueConverterManager.DpToPx(decorHeight)) / 4;
            newsItems = source.Items.Take(4).ToList();
            newsListView.Adapter = new NewsWidgetAdapter(Context, newsItems, itemHeight);
            newsListView.ItemClick -= Item_Click;
            newsListView.ItemClick += Item_Click;
        }

        /// <summary>
        /// Maps the clicked row position to its News entry and hands that entry to the async
        /// overload.
        /// </summary>
        private void Item_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            Item_Click(newsItems[e.Position]);
        }

        /// <summary>
        /// Unlike view-all, this path makes a second call, GetArticleContentAsync, for the chosen
        /// item once the feed has loaded. It stops with an alert if either call does not return OK.
        /// </summary>
        private async void Item_Click(News news)
        {
            ProgressManager.Message(LocalizationManager.Translate("RetrievingCompanyNews"), false);

            var viewModel = NewsViewModel.Instance;
            viewModel.NewsType = NewsCompanyType.Other;

            var result = await viewModel.GetInitializeAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result);
                return;
            }

            result = await viewModel.GetArticleContentAsync(news);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result);
                return;
            }

            ProgressManager.End();
            var navItem = MainPage.Instance.NavigationItems.Find(item => item.ItemType == ItemType.NewsFromCompany);
            NavigationManager.ForwardAndSaveStartPage(typeof(TabletNewsPage), navItem);
        }
    }
}
