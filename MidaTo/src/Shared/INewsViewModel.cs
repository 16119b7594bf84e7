/*
 * Keeps two news feeds in one shared view model: the company feed and the MidaTo feed. NewsSource
 * exposes whichever one NewsType selects. The fetch methods skip the network while a list already
 * has items, unless forced. On success they replace the whole collection, so bindings to News,
 * MidaToNews and NewsSource are notified. Opening an article loads its content, marks it read and
 * lowers both the overall and the per-menu notification counts. A company news push forces a
 * reload of the company feed and then opens the article named by the push.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace MidaTo.Shared
{
    /// <summary>
    /// Singleton holding the company feed and the MidaTo feed. NewsType decides which feed the
    /// page shows.
    /// </summary>
    public class NewsViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Lock object used only by the double-checked creation in Instance.
        /// </summary>
        private static object syncRoot = new object();

        private bool fbIconVisible;

        private News currentArticle;
        private string currentArticleContent;

        private ObservableCollection<News> news;
        private ObservableCollection<News> midatoNews;

        /// <summary>
        /// Created lazily by Instance; the constructor is private, so Instance is the only way to
        /// obtain the view model.
        /// </summary>
        private static NewsViewModel instance;

        private NewsCompanyType newsType;
        public NewsCompanyType NewsType
        {
            get { return newsType; }
            set
            {
                SetProperty(ref newsType, value);

                // The social icon is shown only for the MidaTo feed.
                FBIconVisible =
                        newsType != NewsCompanyType.MidaTo ? false : true;

                // PageTitle and NewsSource have no setters and are computed from newsType, so
                // their change has to be raised here for bindings to read them again.
                OnPropertyChanged("PageTitle");
                OnPropertyChanged("NewsSource");
            }
        }

        public bool FBIconVisible
        {
            get { return this.fbIconVisible; }
            set { SetProperty(ref this.fbIconVisible, value); }
        }

        public string PageTitle
        {
            get
            {
                // For any type other than MidaTo, this expects
                // Settings.Instance.UserObject.Company to be set, since its Name is read directly.
                var compName = newsType == NewsCompanyType.MidaTo
                    ? "MidaTo"
                    : Settings.Instance.UserObject.Company.Name;

                // isTablet chooses between two format strings; each receives the company name as
                // argument 0.
                if (!isTablet)
                    return string.Format(ViewModelBase.StringService.News, compName);
                else
                    return string.Format(ViewModelBase.StringService.NewsFrom, compName);
            }
        }
        public string FollowUs
        {
            get
            {
                if (!isTablet)
                    return ViewModelBase.StringService.FollowUs;
                else
                    return ViewModelBase.StringService.FollowUsOnFaceBook;
            }
        }
        public ObservableCollection<News> NewsSource
        {
            // Any NewsType other than MidaTo selects the company feed.
            get { return (newsType != NewsCompanyType.MidaTo) ? News : MidaToNews; }
        }

        public ObservableCollection<News> News
        {
            get { return news; }
            // Assigning a new collection raises both News and NewsSource, so a page bound to
            // NewsSource picks up the new list as well.
            private set
            {
                news = value;
                OnPropertyChanged("News");
                OnPropertyChanged("NewsSource");
            }
        }

        public ObservableCollection<News> MidaToNews
        {
            get { return midatoNews; }
            private set
            {
                midatoNews = value;
                OnPropertyChanged("MidaToNews");
                OnPropertyChanged("NewsSource");
            }
        }

        public News CurrentArticle
        {
            get
            {
                return currentArticle;
            }
            set
            {
                SetProperty(ref currentArticle, value);
            }
        }

        /// <summary>
        /// Write-only switch: setting true replaces dManager with a DummyDataManager, and all later
        /// fetches and article loads go to it; setting false changes nothing.
        /// </summary>
        public bool TestMode
        {
            set
            {
                if (value == true)
                {
                    dManager = new Internals.DummyDataManager();
                }
            }
        }

        public static NewsViewModel Instance
        {
            get
            {
                // The outer check avoids taking the lock once the instance exists; the inner check
                // stops two threads that both saw null from each creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new NewsViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        private NewsViewModel()
        {
            news = new ObservableCollection<News>();
            midatoNews = new ObservableCollection<News>();

            // Subscribing here makes HandleRemotePush receive company news pulses from the start;
            // Clear subscribes again.
            Broker.Subscribe(this, Models.PushNotifications.NotificationType.CompanyNewsPostPulse);
        }

        /// <summary>
        /// Without force, a non-empty list short-circuits to a bare OK result whose News is null.
        /// Callers therefore cannot rely on result.News and should read the collections instead. A
        /// non-OK fetch leaves the old list in place and hands the result back.
        /// </summary>
        public async Task<NewsResult> GetNewsAsync(bool force = false)
        {
            if (!force && news.Count > 0)
            {
                return new NewsResult
                {
                    StatusCode = HttpStatusCode.OK
                };
            }

            Loading = true;
            // The selected article is cleared before fetching, so a detail view does not keep
            // showing an article from the previous list.
            CurrentArticle = null;
            NewsResult result = await dManager.GetNewsAsync();

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // A new collection is built instead of refilling the old one; the private setter
                // then raises the change notifications.
                this.News = new ObservableCollection<News>(result.News);
            }

            Loading = false;

            return result;
        }

        /// <summary>
        /// Same cache-or-fetch flow as GetNewsAsync, but for the MidaTo list.
        /// </summary>
        public async Task<NewsResult> GetMidaToNewsAsync(bool force = false)
        {
            if (!force && midatoNews.Count > 0)
            {
                return new NewsResult
                {
                    StatusCode = HttpStatusCode.OK
                };
            }

            Loading = true;
            CurrentArticle = null;
            NewsResult result = await dManager.GetMidaToNewsAsync();

            if (result.StatusCode == HttpStatusCode.OK)
            {
                MidaToNews = new ObservableCollection<News>(result.News);
            }

            Loading = false;

            return result;
        }

        /// <summary>
        /// Loads whichever feed NewsType selects, passing force through unchanged; used for the
        /// first load, where the cached list may be reused.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            BaseResult result = null;

            if (newsType == NewsCompanyType.MidaTo)
            {
                result = await GetMidaToNewsAsync(force);
            }
            else
            {
                result = await GetNewsAsync(force);
            }

            return result;
        }

        /// <summary>
        /// Content is requested for the current newsType. On OK, CurrentArticle becomes the
        /// returned article object rather than the list item passed in. Loading is reset whether or
        /// not the call succeeded.
        /// </summary>
        public async Task<ArticleResult> GetArticleContentAsync(News article)
        {
            Loading = true;
            ArticleResult result = await dManager.GetArticleContentAsync(article, newsType);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                CurrentArticle = result.Article;

                // Only an unread article lowers the counters. Marking the list item read stops a
                // second open from lowering them again.
                if (article.IsNotRead)
                {
                    MainViewModel.Instance.NotificationCount--;
                    article.IsNotRead = false;

                    // The menu entry to adjust depends on the feed; for example, a MidaTo article
                    // lowers the NewsFromMidaTo entry.
                    var itemTypee = (newsType == NewsCompanyType.MidaTo ? ItemType.NewsFromMidaTo : ItemType.NewsFromCompany);


                    // Only the first menu entry with the matching item type is decremented,
                    // because the loop breaks after it.
                    for (int i = 0; i < MainViewModel.Instance.UserMenu.Count; i++)
                    {
                        Models.Menu.Instance menuItem = MainViewModel.Instance.UserMenu[i];

                        if (menuItem.ItemType == itemTypee)
                        {
                            // The static SuppressEvent flag is false only around the decrement and
                            // is set to true afterwards, whatever its value was before.
                            Models.Menu.Instance.SuppressEvent = false;
                            menuItem.NotificationCount--;
                            Models.Menu.Instance.SuppressEvent = true;

                            break;
                        }
                    }
                }
            }

            Loading = false;
            return result;
        }

        /// <summary>
        /// Unlike GetInitializeAsync, this always bypasses the cached list for the selected feed.
        /// </summary>
        public async Task<NewsResult> RefreshAsync()
        {
            if (NewsType == NewsCompanyType.MidaTo)
            {
                return await GetMidaToNewsAsync(true);
            }
            else
            {
                return await GetNewsAsync(true);
            }
        }

        /// <summary>
        /// Both lists are emptied in place, keeping the same collection objects, so existing
        /// bindings see the items removed. The broker subscription is then renewed.
        /// </summary>
        public override void Clear()
        {
            if (news != null)
            {
                news.Clear();
            }

            if (midatoNews != null)
            {
                midatoNews.Clear();
            }

            CurrentArticle = null;

            Broker.Subscribe(this, Models.PushNotifications.NotificationType.CompanyNewsPostPulse);
        }
        /// <summary>
        /// Refresh and ResetIntermidiateViewState have empty bodies here.
        /// </summary>
        public override void Refresh()
        {
        }
        public override void ResetIntermidiateViewState()
        {
        }

        /// <summary>
        /// The type is copied into a local before Post, so the queued lambda and RaisePulseUpdate
        /// work on that copy. Post queues the async lambda on SynchronizationContext and returns at
        /// once, without waiting for it.
        /// </summary>
        protected override void HandleRemotePush(Models.PushNotifications.PushNotification message)
        {
            Models.PushNotifications.NotificationType t = message.Type;
            SynchronizationContext.Post(async o =>
            {
                switch (t)
                {
                    case Models.PushNotifications.NotificationType.CompanyNewsPostPulse:
                        // Every early return in this case also skips RaisePulseUpdate. It runs
                        // only after the article has been opened, or for a type the switch does
                        // not handle.
                        if (message.Ids == null || message.Ids.Count == 0)
                            return;
                        // The company feed is reloaded with force, whatever NewsType is selected.
                        var resultNews = await GetNewsAsync(true);
                        if (resultNews.StatusCode != HttpStatusCode.OK)
                            return;
                        // Only the first id in the push is used; any further ids are ignored.
                        int updatedId = message.Ids[0];

                        // Looks in NewsSource, which is the MidaTo feed when NewsType is
                        // MidaTo, so the updated article may not be found there.
                        var updatedNews = NewsSource.FirstOrDefault(p => p.Id == updatedId);

                        if (updatedNews == null)
                            return;

                        // Opening the article sets CurrentArticle, and if the article was unread,
                        // it lowers the notification counts.
                        await GetArticleContentAsync(updatedNews);

                        break;
                }
                RaisePulseUpdate(ref t);

            }, null);
        }
    }

    /// <summary>
    /// Fetch result for a feed. News is filled only by a real fetch, not by the cached shortcut in
    /// the view model.
    /// </summary>
    public class NewsResult : BaseResult
    {
        public List<News> News { get; set; }
    }
}
