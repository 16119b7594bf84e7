/*
 * Shows up to four MidaTo news items with a title, a view-all link and a tappable facebookSection
 * that opens an external page. Initialize wires the views and SetSource fills a NewsWidgetAdapter,
 * after which OnMeasure resizes its rows. The list and view-all click paths load the shared
 * NewsViewModel with the MidaTo news type. They then navigate to the tablet news page under the
 * NewsFromMidaTo navigation item, but only if every load returns OK.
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
    public class NewsFromMidaToWidget : MidaToWidgetBase, INewsWidget
    {
        private MidaToTextView newsTitleTextView;
        private ListView newsListView;
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout newsSwipeRefreshLayout;
        private List<News> newsItems;
        private MidaToTextView viewAllTextView;
        private FrameLayout facebookSection;
        private GestureDetector longPressDetector;

        public NewsFromMidaToWidget(Context context) : base(context)
        {
        }

        public NewsFromMidaToWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NewsFromMidaToWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public NewsFromMidaToWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Inflate must precede the lookups. The list, the link and facebookSection are each
        /// registered with WidgetHelper.AddSelectListener against this widget.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(Resource.Layout.NewsFromMidaToWidget, this);

            newsTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.TitleTextView);
            newsListView = view.FindViewById<ListView>(Resource.Id.NewsListView);
            viewAllTextView = view.FindViewById<MidaToTextView>(Resource.Id.ViewAllTextView);

            newsListView = view.FindViewById<ListView>(Resource.Id.NewsListView);
            facebookSection = view.FindViewById<FrameLayout>(Resource.Id.FacebookSection);
            viewAllTextView.Click += ViewAllTextViewOnClick;
            facebookSection.Click += FacebookSection_Click;

            WidgetHelper.AddSelectListener(newsListView, this);
            WidgetHelper.AddSelectListener(facebookSection, this);
            WidgetHelper.AddSelectListener(viewAllTextView, this);
        }

        /// <summary>
        /// Splits the measured list height, less 2 dp, into four rows using integer division. For
        /// example, if DpToPx(2) is 6 px, a 406 px list gives (406 - 6) / 4 = 100 px. Nothing
        /// happens before SetSource sets an adapter, and the cast holds because SetSource is the
        /// only place here that assigns one.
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
        /// Starts an ACTION_VIEW intent for a fixed web address, so the system chooses an app to
        /// show it. No result comes back to this widget.
        /// </summary>
        protected void FacebookSection_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("https://www.facebook.com/examplecompany"));
            Context.StartActivity(intent);
        }

        /// <summary>
        /// All three views are assigned in the same Initialize, so the list check covers them all.
        /// The check also means a call made before Initialize has no effect.
        /// </summary>
        protected override void SetInteractiveElementsEnabled(bool enabled)
        {
            if (newsListView != null)
            {
                newsListView.Clickable = enabled;
                newsListView.Enabled = enabled;
                viewAllTextView.Clickable = enabled;
                viewAllTextView.Enabled = enabled;
                facebookSection.Clickable = enabled;
                facebookSection.Enabled = enabled;
            }
        }

        /// <summary>
        /// NewsType is set on the shared singleton before loading, so the load uses the MidaTo
        /// type. The progress message is ended on both the failure and the success path.
        /// CurrentArticle is cleared so no article is preselected.
        /// </summary>
        private async void ViewAllTextViewOnClick(object sender, EventArgs eventArgs)
        {
            ProgressManager.Message(LocalizationManager.Translate("RetrievingCompanyNews"), false);

            var viewModel = NewsViewModel.Instance;
            viewModel.NewsType = NewsCompanyType.MidaTo;

            var result = await viewModel.GetInitializeAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result);
                return;
            }

            viewModel.CurrentArticle = null;
            ProgressManager.End();
            var navItem = MainPage.Instance.NavigationItems.Find(item => item.ItemType == ItemType.NewsFromMidaTo);
            NavigationManager.ForwardAndSaveStartPage(typeof(TabletNewsPage), navItem);
        }

        public string Title
        {
            get => newsTitleTextView.Text;
            set => newsTitleTextView.Text = value;
        }

        /// <summary>
        /// Row height starts from MeasuredHeight, which is 0 before the first layout pass; that
        /// gives a non-positive value, which OnMeasure replaces once the list is measured. At most
        /// four items are kept, and the adapter gets the same list object used for click lookups.
        /// ItemClick is unsubscribed and then subscribed, so repeated calls keep a single handler.
        /// </summary>
        public void SetSource(INewsCollectionData source)
        {
            Title = source.Name;
            int decorHeight = 2;
            int itemHeight = (newsListView.MeasuredHeight - ValueConverterManager.DpToPx(decorHeight)) / 4;
            newsItems = source.Items.Take(4).ToList();
            newsListView.Adapter = new NewsWidgetAdapter(Context, newsItems, itemHeight);
            newsListView.ItemClick -= Item_Click;
            newsListView.ItemClick += Item_Click;
        }

        /// <summary>
        /// Looks up the tapped row in newsItems by position. The two stay aligned because the
        /// adapter was built from that list.
        /// </summary>
        private void Item_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            Item_Click(newsItems[e.Position]);
        }

        /// <summary>
        /// Loads the feed first and then the chosen article's content. If either result is not OK,
        /// the progress message ends and the result is shown as an alert. Navigation happens only
        /// after both calls succeed.
        /// </summary>
        private async void Item_Click(News news)
        {
            ProgressManager.Message(LocalizationManager.Translate("RetrievingCompanyNews"), false);

            var viewModel = NewsViewModel.Instance;
            viewModel.NewsType = NewsCompanyType.MidaTo;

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
            var navItem = MainPage.Instance.NavigationItems.Find(item => item.ItemType == ItemType.NewsFromMidaTo);
            NavigationManager.ForwardAndSaveStartPage(typeof(TabletNewsPage), navItem);
        }
    }
}
