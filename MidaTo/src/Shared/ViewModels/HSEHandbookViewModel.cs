/*
 * Keeps one shared view model for a handbook: its table of contents, one chapter rendered as an
 * HTML string, and stepping between top-level chapters. GetInitializeAsync with force fetches the
 * document, replaces the stored HandbookArticle rows and rebuilds tocList. SetCurrentItemAsync
 * needs a non-empty tocList; it picks a chapter, finds its neighbours by Order and renders that
 * chapter's articles from DBService. Setting SearchTerm fills a separate list from full-text
 * search, and ToCList returns that list while the term is long enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Handbook;
using static MidaTo.Shared.Models.PushNotifications.PushNotification;

namespace MidaTo.Shared.ViewModels;

public class HSEHandbookViewModel : PushListenerViewModel
{
    public event OnSomethingChanged SomethingChanged;
    public Action HandbookUpdated;
    private static HSEHandbookViewModel instance;

    /// <summary>
    /// Lazily creates the single instance with a double-checked lock on syncRoot.
    /// </summary>
    public static HSEHandbookViewModel Instance
    {
        get
        {
            if (instance.IsNull())
            {
                lock (syncRoot)
                {
                    if (instance.IsNull())
                        instance = new HSEHandbookViewModel();
                }
            }

            // Runs on every read, not just the first, so each access to Instance sets it as the
            // top listener again.
            Settings.Instance.TopListener = instance;
            return instance;
        }
    }

    List<DocumentNodeCompact> tocList;
    List<DocumentNodeCompact> searchedToCList;
    string currentItem;
    static object syncRoot = new object();
    DocumentNodeCompact currentChapter;
    DocumentNodeCompact previousChapter;
    DocumentNodeCompact nextChapter;

    HSEHandbookViewModel()
    {
        Reset();
    }

    /// <summary>
    /// Runs from the constructor and again from each Clear. It empties the existing lists rather
    /// than replacing them, and subscribes to both handbook notification types each time.
    /// </summary>
    void Reset()
    {
        if (tocList.IsNull())
            tocList = new List<DocumentNodeCompact>();
        else
            tocList.Clear();

        if (searchedToCList.IsNull())
            searchedToCList = new List<DocumentNodeCompact>();
        else
            searchedToCList.Clear();
        Broker.Subscribe(this, NotificationType.HandbookVersionUpdate, NotificationType.HandbookVersionUpdatePulse);
    }

    public List<DocumentNodeCompact> ToCList
    {
        get
        {
            // Uses the same threshold as the SearchTerm setter. For example, "ab" shows the full
            // tocList and "abc" shows the search results; whitespace-only terms never switch
            // lists.
            if (!string.IsNullOrWhiteSpace(searchTerm) && searchTerm.Length >= 3)
                return searchedToCList;

            return tocList;
        }
        private set
        {
            SetProperty(ref tocList, value);
        }
    }

    public string CurrentItem
    {
        get
        {
            return currentItem;
        }
        private set
        {
            currentItem = value;
        }
    }

    /// <summary>
    /// Without force, it returns an empty HandBookResult and changes nothing. On a non-OK status,
    /// the existing state is also kept.
    /// </summary>
    public async Task<BaseResult> GetInitializeAsync(bool force = false)
    {
        HandBookResult result = new HandBookResult();

        if (force)
        {
            result = await dManager.GetHSEDocumentAsync(false);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Empties tocList and resets navigation and the search term before the new items
                // are added.
                Clear();
                List<HandbookArticle> items = new List<HandbookArticle>();
                Title = result.HandbookTitle;
                ChangeLog = result.ChangeLog;
                PublishedDate = result.PublishedDate;
                VersionNumber = result.VersionNumber;

                foreach (var item in result.Items)
                {
                    items.Add(new HandbookArticle(item));
                }

                // Clears the table before inserting, so only the latest fetch is stored and
                // searched.
                DBService.ClearTable<HandbookArticle>();
                DBService.SetItems(items);

                // tocList holds every article, children included, in the order the result returned
                // them.
                foreach (var item in items)
                    tocList.Add(new DocumentNodeCompact(item));
            }
        }

        return result;
    }

    public DocumentNodeCompact CurrentChapter
    {
        get
        {
            return currentChapter;
        }
    }

    string searchTerm;
    public string SearchTerm
    {
        get
        {
            return searchTerm;
        }
        set
        {
            searchTerm = value;
            // Cleared on every assignment, so a term of two characters or fewer leaves no search
            // results.
            searchedToCList.Clear();

            if (!string.IsNullOrWhiteSpace(searchTerm) && searchTerm.Length > 2)
            {
                var results = DBService.FullTextSearch<HandbookArticleFTS, HandbookArticle>(searchTerm, false);

                foreach (var item in results)
                {
                    searchedToCList.Add(new DocumentNodeCompact(item));
                }
            }
        }
    }

    public string Title { get; set; }
    public ChangeLog ChangeLog { get; set; }
    public DateTime? PublishedDate { get; set; }
    public string VersionNumber { get; set; }
    public bool NextAvailable { get; set; }
    public bool PreviousAvailable { get; set; }

    public async Task<BaseResult> SetCurrentItemAsync(DocumentNodeCompact node = null)
    {
        BaseResult result = new BaseResult();

        // Rejects calls until GetInitializeAsync has filled tocList.
        if (tocList.Count == 0)
        {
            result.StatusCode = System.Net.HttpStatusCode.ExpectationFailed;
            result.Title = StringService.Error;
            result.Error = "SetCurrentItemAsync was called prior to GetInitializeAsync call or GetInitializeAsync returned no results";

            return result;
        }

        string id = string.Empty;
        if (node.IsNotNull())
        {
            // A child node is replaced by its parent entry, so navigation always happens at
            // chapter level.
            currentChapter = node.ParentId.IsNull()
                    ? node
                    : tocList.FirstOrDefault(x => x.Id == node.ParentId);
        }
        else
        {
            // With no node given, reopens the last saved chapter id, or falls back to the first
            // entry when the id is blank or not found.
            id = Settings.Instance.LastDocumentNodeId;

            if (string.IsNullOrWhiteSpace(id))
                currentChapter = tocList[0];
            else
            {
                currentChapter = tocList.FirstOrDefault(x => x.Id == id) ?? tocList[0];
            }
        }

        // Neighbours are top-level entries with a smaller or larger Order. With tocList ordered 1,
        // 2, 3 and the current chapter at 2, previous is 1 and next is 3.
        previousChapter = tocList.LastOrDefault(x => x.ParentId == null && x.Order < currentChapter.Order);
        nextChapter = tocList.FirstOrDefault(x => x.ParentId == null && x.Order > currentChapter.Order);

        PreviousAvailable = previousChapter.IsNotNull();
        NextAvailable = nextChapter.IsNotNull();

        var items = DBService.GetHandbookArticles(currentChapter.Id);

        StringBuilder sb = new StringBuilder();
        // Counts down so the separator is skipped after the last article. With 3 items, count
        // becomes 2, 1, 0, so rules follow only the first two, and only when their content is not
        // blank.
        int count = items.Count();
        foreach (var item in items)
        {
            count--;
            // Each article gets an anchor named by its Id.
            sb.AppendLine("<a id=\"" + item.Id + "\" />");
            // Only the title is escaped; Content is appended as raw HTML.
            string title = item.Title?.Replace("<", "&lt;").Replace(">", "&gt;");
            if (item.ParentId.IsNull())
                sb.AppendLine("<H2>" + item.Cipher + " " + title + "</H2>");
            else
                sb.AppendLine("<H3>" + item.Cipher + " " + title + "</H3>");

            sb.AppendLine("<div/>");
            sb.AppendLine(item.Content);

            if (count > 0 && !string.IsNullOrWhiteSpace(item.Content))
                sb.AppendLine("<hr style=\"margin:32px 0px 32px 0px;border: 1px solid #CFCFCF; opacity: .2;\"/>");
        }

        // Backslashes are doubled before backticks are escaped, so the added backslashes are not
        // doubled again. For example, a`b becomes a\`b.
        currentItem = sb.Replace("\\", "\\\\").Replace("`", "\\`").ToString();
        // Saved so a later call without a node reopens this chapter.
        Settings.Instance.LastDocumentNodeId = currentChapter?.Id;
        // Subscribers receive the availability flags just computed.
        SomethingChanged?.Invoke(PreviousAvailable, NextAvailable);

        return result;
    }

    public async Task<BaseResult> ForwardAsync()
    {
        BaseResult result = new BaseResult();

        // At the last chapter, returns NotModified and leaves the state unchanged.
        if (nextChapter == null)
        {
            result.StatusCode = System.Net.HttpStatusCode.NotModified;
            return result;
        }

        result = await SetCurrentItemAsync(nextChapter);

        return result;
    }

    public async Task<BaseResult> BackwardAsync()
    {
        BaseResult result = new BaseResult();

        if (previousChapter == null)
        {
            result.StatusCode = System.Net.HttpStatusCode.NotModified;
            return result;
        }

        result = await SetCurrentItemAsync(previousChapter);

        return result;
    }

    /// <summary>
    /// Drops navigation and rendered content; Reset then empties both lists.
    /// </summary>
    public override void Clear()
    {
        currentChapter = null;
        previousChapter = null;
        nextChapter = null;
        currentItem = string.Empty;
        searchTerm = string.Empty;
        Reset();
    }

    /// <summary>
    /// Acts only on the pulse type; HandbookVersionUpdate is subscribed but ignored here. The
    /// delegate is copied before the null check and posted to run on the SynchronizationContext.
    /// </summary>
    protected override async void HandleRemotePush(PushNotification message)
    {
        if (message.Type == NotificationType.HandbookVersionUpdatePulse)
        {
            var handler = HandbookUpdated;
            if (handler != null)
            {
                SynchronizationContext.Post(o => handler(), null);
            }
        }
    }
}
