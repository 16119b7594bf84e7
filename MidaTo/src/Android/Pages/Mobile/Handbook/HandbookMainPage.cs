/*
 * An Android activity that displays a handbook. A WebView loads a local HTML template, and
 * JavaScript calls render the current chapter from the shared HSEHandbookViewModel singleton. A
 * right-hand drawer holds a table-of-contents list with its own search box, and footer arrows step
 * backward and forward through chapters. Event handlers are attached in OnResume and detached in
 * OnPause, so they react only while the page is in the foreground. Initialize sets up the drawer,
 * header, web view, list and footer, and it runs again when a handbook-sync notification reaches
 * the activity through OnNewIntent.
 */
using System;
using System.Web;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Webkit;
using global::Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Constants;
using MidaTo.Android.Controls.WebView;
using MidaTo.Android.Helpers;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared.ViewModels;
using XamSvg;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Handbook
{
    /// <summary>
    /// SingleTop means that a new intent for this activity, while it is already on top, goes to
    /// OnNewIntent on the existing instance instead of creating a second page.
    /// </summary>
    [Activity(Label = nameof(HandbookMainPage), LaunchMode = LaunchMode.SingleTop)]
    public class HandbookMainPage : MidaToActivityBase
    {
        /// <summary>
        /// Current item, search term, table of contents and navigation flags are read from the
        /// shared instance on each access, so the activity keeps no copy of that state.
        /// </summary>
        private HSEHandbookViewModel ViewModel => HSEHandbookViewModel.Instance;

        private FrameLayout closeSector;
        private FrameLayout menuSector;
        private SvgImageView menuImage;

        private MidaToDrawerLayout drawerLayout;
        private MidaToTextView headerLabel;
        private MidaToEditText searchEditText;
        private SvgImageView clearSearchButton;

        private FrameLayout versionNumberContainer;
        private MidaToTextView versionNumberLabel;

        private WebView webView;

        private FrameLayout footerChangeLog;
        private FrameLayout footerLeftArrow;
        private SvgImageView footerLeftArrowImage;
        private FrameLayout footerRightArrow;
        private SvgImageView footerRightArrowImage;

        private MidaToFrameLayoutWithPercent rightDrawer;
        private FrameLayout arrowSector;
        private SvgImageView arrowImage;
        private MidaToEditText searchEditTextDrawer;
        private SvgImageView clearSearchButtonDrawer;
        private RecyclerView tableOfContentRV;
        private HandbookRecyclerAdapter tableOfContentAdapter;

        private ChangeLogPopup changeLogPopup;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HandbookMainPage);

            closeSector = FindViewById<FrameLayout>(Resource.Id.closeSector);
            menuSector = FindViewById<FrameLayout>(Resource.Id.menuSector);
            menuImage = FindViewById<SvgImageView>(Resource.Id.menuImage);

            drawerLayout = FindViewById<MidaToDrawerLayout>(Resource.Id.drawerLayout);
            headerLabel = FindViewById<MidaToTextView>(Resource.Id.headerLabel);
            searchEditText = FindViewById<MidaToEditText>(Resource.Id.searchEditText);
            clearSearchButton = FindViewById<SvgImageView>(Resource.Id.clearSearchButton);

            versionNumberContainer = FindViewById<FrameLayout>(Resource.Id.versionNumberContainer);
            versionNumberLabel = FindViewById<MidaToTextView>(Resource.Id.versionNumberLabel);

            webView = FindViewById<WebView>(Resource.Id.webView);

            footerChangeLog = FindViewById<FrameLayout>(Resource.Id.footerChangeLog);
            footerLeftArrow = FindViewById<FrameLayout>(Resource.Id.footerLeftArrow);
            footerLeftArrowImage = FindViewById<SvgImageView>(Resource.Id.footerLeftArrowImage);
            footerRightArrow = FindViewById<FrameLayout>(Resource.Id.footerRightArrow);
            footerRightArrowImage = FindViewById<SvgImageView>(Resource.Id.footerRightArrowImage);

            rightDrawer = FindViewById<MidaToFrameLayoutWithPercent>(Resource.Id.rightDrawer);
            arrowSector = FindViewById<FrameLayout>(Resource.Id.arrowSector);
            arrowImage = FindViewById<SvgImageView>(Resource.Id.arrowImage);
            searchEditTextDrawer = FindViewById<MidaToEditText>(Resource.Id.searchEditTextDrawer);
            clearSearchButtonDrawer = FindViewById<SvgImageView>(Resource.Id.clearSearchButtonDrawer);
            tableOfContentRV = FindViewById<RecyclerView>(Resource.Id.tableOfContentRV);

            // Phones are held in portrait, while tablets may rotate.
            if (!DeviceManager.IsTablet)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            // This must run after every FindViewById above, because the Init methods use those
            // fields.
            Initialize();
        }

        /// <summary>
        /// Only the handbook-sync notification type acts here; a missing bundle or key (defaulting
        /// to -1) is ignored. A forced reload that returns OK resets the current item to null and
        /// rebuilds the page. Any other status leaves the displayed content as it was, and the
        /// progress indicator is ended in both cases.
        /// </summary>
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var extraData = intent.GetBundleExtra(ValueConstants.Bundle);
            if (extraData != null && extraData.GetInt(ValueConstants.NOTIFICATION_TYPE, -1) == (int)RemoteNotificationsTypes.RemoteNotificationSyncHandbookAndOpen)
            {
                ProgressManager.Message(string.Empty);
                var response = await ViewModel.GetInitializeAsync(force: true);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await ViewModel.SetCurrentItemAsync(node: null);
                    // On this second run the existing table-of-contents adapter is reused, because
                    // InitDrawerMenu creates one only when the field is null.
                    Initialize();
                }
                ProgressManager.End();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and removed in OnPause, so each resume/pause pair adds
            // and removes exactly one subscription per event.
            AssignEvents();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnassignEvents();
        }

        private void AssignEvents()
        {
            closeSector.Click += CloseSectorOnClick;
            menuSector.Click += MenuSectorOnClick;
            drawerLayout.DrawerStateChanged += DrawerLayout_DrawerStateChanged;
            searchEditText.TextChanged += SearchEditTextOnTextChanged;
            clearSearchButton.Click += ClearSearchButtonOnClick;
            footerChangeLog.Click += FooterChangeLogOnClick;
            footerLeftArrow.Click += FooterLeftArrowOnClick;
            footerRightArrow.Click += FooterRightArrowOnClick;
            arrowSector.Click += ArrowSectorOnClick;
            searchEditTextDrawer.TextChanged += SearchEditText_TextChanged;
            clearSearchButtonDrawer.Click += ClearSearchButtonDrawerOnClick;
            // The adapter exists by this point because OnCreate calls Initialize before the first
            // OnResume.
            tableOfContentAdapter.ItemSelected += RvAdapterOnItemSelected;
            // SomethingChanged reports previous/next availability to ViewModel_SomethingChanged,
            // which updates the footer arrows.
            ViewModel.SomethingChanged += ViewModel_SomethingChanged;
        }

        private void UnassignEvents()
        {
            closeSector.Click -= CloseSectorOnClick;
            menuSector.Click -= MenuSectorOnClick;
            drawerLayout.DrawerStateChanged -= DrawerLayout_DrawerStateChanged;
            searchEditText.TextChanged -= SearchEditTextOnTextChanged;
            clearSearchButton.Click -= ClearSearchButtonOnClick;
            footerChangeLog.Click -= FooterChangeLogOnClick;
            footerLeftArrow.Click -= FooterLeftArrowOnClick;
            footerRightArrow.Click -= FooterRightArrowOnClick;
            arrowSector.Click -= ArrowSectorOnClick;
            searchEditTextDrawer.TextChanged -= SearchEditText_TextChanged;
            clearSearchButtonDrawer.Click -= ClearSearchButtonDrawerOnClick;
            tableOfContentAdapter.ItemSelected -= RvAdapterOnItemSelected;
            ViewModel.SomethingChanged -= ViewModel_SomethingChanged;
        }

        private void Initialize()
        {
            InitDrawer();
            InitHeader();
            InitWebView();
            InitDrawerTitle();
            InitDrawerSearch();
            InitDrawerMenu();
            InitFooter();
        }

        private void InitDrawer()
        {
            // Locked closed blocks swipe gestures, so the drawer opens only through the
            // programmatic OpenDrawer in MenuSectorOnClick; the transparent scrim leaves the page
            // behind it undimmed.
            drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            drawerLayout.FocusableInTouchMode = false;
            drawerLayout.SetScrimColor((int)Color.Transparent);
            // The drawer takes 65 percent of the width on tablets and 85 percent on phones.
            rightDrawer.WidthPercent = DeviceManager.IsTablet ? 65 : 85;
        }

        private void InitHeader()
        {
            menuImage.SetSvg(this, Resource.Raw.svg_icon_menu_two, "FFFFDC59=FF4C4C4C", "FFFFDC59=804C4C4C");
            if (!string.IsNullOrEmpty(ViewModel.Title))
                headerLabel.Text = ViewModel.Title;

            // A blank version hides the whole container. Otherwise the label reads, for example,
            // "Version: 3.2", with " / " and the formatted published date appended when a date
            // exists.
            if (string.IsNullOrWhiteSpace(ViewModel.VersionNumber))
                versionNumberContainer.Visibility = ViewStates.Gone;
            else
            {
                versionNumberContainer.Visibility = ViewStates.Visible;
                var versionText = $"{LocalizationManager.Translate("Version")}: {ViewModel.VersionNumber}";
                if (ViewModel.PublishedDate.HasValue)
                    versionText += $" / {ViewModel.PublishedDate.Value.DisplayDateFormat()}";
                versionNumberLabel.Text = versionText;
            }
        }

        private void InitWebView()
        {
            webView.Settings.UseWideViewPort = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.AllowContentAccess = true;
            webView.Settings.SetSupportZoom(true);
            // The callback handed to WebViewClientClass renders the current item into the template
            // through loadChapterContent, so the template must define that function.
            webView.SetWebViewClient(new WebViewClientClass((url) => 
            {
                webView.EvaluateJavascript($"loadChapterContent({ToJsString(ViewModel.CurrentItem)});", null);
            }));
            // The template comes from the app's assets folder under Handbook.
            webView.LoadUrl("file:///android_asset/Handbook/handbookTemplate.html");
        }

        private void InitDrawerTitle()
        {

        }

        private void InitDrawerSearch()
        {
            searchEditTextDrawer.Text = string.Empty;
        }

        private void InitDrawerMenu()
        {
            // The adapter is built once from ToCList; later calls attach the same instance again
            // with a fresh LinearLayoutManager.
            if (tableOfContentAdapter == null)
                tableOfContentAdapter = new HandbookRecyclerAdapter(ViewModel.ToCList, tableOfContentRV);

            tableOfContentRV.SetAdapter(tableOfContentAdapter);
            tableOfContentRV.SetLayoutManager(new LinearLayoutManager(this));
        }

        private void InitFooter()
        {
            footerLeftArrowImage.SetSvg(this, Resource.Raw.svg_icon_arrow_large_left, "FF4b4c4c=FF4B4B4B", "FF4b4c4c=80525353");
            footerRightArrowImage.SetSvg(this, Resource.Raw.svg_icon_arrow_large_right, "FF525353=FF4B4B4B", "FF525353=80525353");

            // The handler is called directly so the arrow states match the view model before any
            // change event fires.
            ViewModel_SomethingChanged(ViewModel.PreviousAvailable, ViewModel.NextAvailable);
        }

        /// <summary>
        /// async void: the current item is set first, then rendered. The search flag is true
        /// whenever a search term is active, so the main search box is filled with that term.
        /// </summary>
        private async void LoadToHtmlChapter(DocumentNodeCompact node)
        {
            await ViewModel.SetCurrentItemAsync(node);
            DisplayAndScroll(node.Id, !string.IsNullOrEmpty(ViewModel.SearchTerm));
        }

        /// <summary>
        /// The chapter is rendered first, and the scroll runs in the evaluation's result callback,
        /// so scrollToElement is only requested after loadChapterContent has returned. Filling
        /// searchEditText with the term raises its TextChanged handler while events are assigned,
        /// and that highlights matches in the page; otherwise the box is cleared.
        /// </summary>
        private void DisplayAndScroll(string id, bool isSearched = false)
        {
            var script = $"loadChapterContent({ToJsString(ViewModel.CurrentItem)});";
            var javascriptResult = new JavascriptResult(result =>
            {
                ScrollToArticle(id);
            });
            webView.EvaluateJavascript(script, javascriptResult);
            searchEditText.Text = isSearched ? ViewModel.SearchTerm : null;
        }

        private void ScrollToArticle(string articleId)
        {
            var script = $"scrollToElement({ToJsString(articleId)});";
            var javascriptResult = new JavascriptResult(result =>
            {
            });
            webView.EvaluateJavascript(script, javascriptResult);
        }

        /// <summary>
        /// JavaScriptStringEncode with quotes added yields a quoted, escaped JS literal, e.g. ab"c
        /// becomes "ab\"c". Null becomes "", so the script call always stays syntactically
        /// complete.
        /// </summary>
        private static string ToJsString(object value)
        {
            return HttpUtility.JavaScriptStringEncode(value?.ToString() ?? string.Empty, true);
        }

        /// <summary>
        /// Any non-empty text shows the clear button, but in-page highlighting starts only at three
        /// characters. For "ab" the button appears while earlier highlights stay; empty text hides
        /// the button and clears all matches.
        /// </summary>
        private void SearchInsideWebView(string searchTerm)
        {
            if (!string.IsNullOrEmpty(searchTerm))
            {
                clearSearchButton.Visibility = ViewStates.Visible;
                if (searchTerm.Length > 2)
                    webView.FindAllAsync(searchTerm);
            }
            else
            {
                clearSearchButton.Visibility = ViewStates.Invisible;
                webView.ClearMatches();
            }
            
        }

        private void CloseSectorOnClick(object sender, EventArgs e)
        {
            ClosePage();
        }

        /// <summary>
        /// Back first closes an open drawer; only a press with the drawer closed leaves the page.
        /// </summary>
        public override void OnBackPressed ()
        {
            if (drawerLayout.IsDrawerOpen(rightDrawer))
            {
                drawerLayout.CloseDrawer(rightDrawer);
                return;
            }
            ClosePage();
        }

        /// <summary>
        /// Navigation to the main page is requested before this activity finishes itself.
        /// </summary>
        private void ClosePage()
        {
            NavigationManager.BackwardToMainPage(false);
            Finish();
        }

        /// <summary>
        /// Focus is removed and the keyboard hidden so the main search box does not keep the
        /// keyboard up behind the drawer.
        /// </summary>
        private void MenuSectorOnClick(object sender, EventArgs e)
        {
            drawerLayout.OpenDrawer(rightDrawer);
            searchEditText.ClearFocus();
            KeyboardManager.HideSoftKeyboard(searchEditText.WindowToken);
        }

        private void DrawerLayout_DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs e)
        {

        }

        private void SearchEditTextOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A null event argument is treated as empty text, which clears the in-page search.
            var text = e?.Text.ToString() ?? string.Empty;

            SearchInsideWebView(text);
        }

        private void ClearSearchButtonOnClick(object sender, EventArgs e)
        {
            // Setting empty text triggers SearchEditTextOnTextChanged, which hides this button and
            // clears matches.
            searchEditText.Text = string.Empty;
        }

        /// <summary>
        /// The popup is created on first use and reused afterwards. A missing changelog or a blank
        /// description shows a translated "no changelog" message without a date.
        /// </summary>
        private void FooterChangeLogOnClick(object sender, EventArgs e)
        {
            if (changeLogPopup == null)
                changeLogPopup = new ChangeLogPopup(this);

            var changeLog = ViewModel.ChangeLog;
            if (changeLog == null || string.IsNullOrWhiteSpace(changeLog.Description))
            {
                changeLogPopup.Show(
                    title: LocalizationManager.Translate("Changelog"),
                    description: LocalizationManager.Translate("NoChangelogHasBeenAdded"));
                return;
            }

            var date = ViewModel.ChangeLog.Date.DisplayDateFormatWithTime();
            changeLogPopup.Show(
                title: LocalizationManager.Translate("Changelog"),
                description: ViewModel.ChangeLog.Description,
                date: date);
        }

        /// <summary>
        /// The loading message covers the await; the page then renders CurrentChapter, which
        /// BackwardAsync is expected to have moved.
        /// </summary>
        private async void FooterLeftArrowOnClick(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            await ViewModel.BackwardAsync();
            DisplayAndScroll(ViewModel.CurrentChapter.Id);
            ProgressManager.End();
        }

        /// <summary>
        /// Mirrors the left-arrow handler, with ForwardAsync moving the chapter.
        /// </summary>
        private async void FooterRightArrowOnClick(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            await ViewModel.ForwardAsync();
            DisplayAndScroll(ViewModel.CurrentChapter.Id);
            ProgressManager.End();
        }

        private void ArrowSectorOnClick(object sender, EventArgs e)
        {
            // This closes the drawer and hides the drawer search's keyboard, the reverse of
            // MenuSectorOnClick.
            drawerLayout.CloseDrawer(rightDrawer);
            searchEditTextDrawer.ClearFocus();
            KeyboardManager.HideSoftKeyboard(searchEditTextDrawer.WindowToken);
        }

        /// <summary>
        /// Empty text clears the search term, and three or more characters set it. One or two
        /// characters leave the previous term in place: typing "fir" then deleting to "fi" keeps
        /// "fir". The list is refreshed from ToCList after every change either way.
        /// </summary>
        private void SearchEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e?.Text.ToString() ?? string.Empty;
            clearSearchButtonDrawer.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Invisible : ViewStates.Visible;

            if (string.IsNullOrEmpty(text))
                ViewModel.SearchTerm = null;
            else if (text.Length > 2)
                ViewModel.SearchTerm = text;

            tableOfContentAdapter.UpdateAll(ViewModel.ToCList);
        }

        private void ClearSearchButtonDrawerOnClick(object sender, EventArgs e)
        {
            // Clearing the text raises SearchEditText_TextChanged, which resets the search term
            // and refreshes the list.
            searchEditTextDrawer.Text = string.Empty;
        }

        /// <summary>
        /// LoadToHtmlChapter is not awaited, so the drawer closes while the chapter is still
        /// loading.
        /// </summary>
        private void RvAdapterOnItemSelected(DocumentNodeCompact node)
        {
            KeyboardManager.HideSoftKeyboard(searchEditTextDrawer.WindowToken);
            LoadToHtmlChapter(node);
            if (drawerLayout.IsDrawerOpen(rightDrawer))
            {
                drawerLayout.CloseDrawer(rightDrawer);
            }
        }

        /// <summary>
        /// Each arrow is enabled when movement that way is available, and its image's Selected
        /// state is set to the opposite of that flag.
        /// </summary>
        private void ViewModel_SomethingChanged(bool prev, bool next)
        {
            footerLeftArrow.Enabled = prev;
            footerLeftArrowImage.Selected = !prev;
            footerRightArrow.Enabled = next;
            footerRightArrowImage.Selected = !next;
        }
    }
}
