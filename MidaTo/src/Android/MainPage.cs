/*
 * Runs the main dashboard activity: a header with a menu button, a home/logo button and a profile
 * button, two side drawers (an expandable main menu and a user menu), and a fixed table of
 * navigation entries that maps menu ids or item types to loader methods. A tap in a drawer
 * resolves its row by position, asks the current page to allow cancelling, clears saved scroll
 * positions and runs the entry's callback. Most callbacks wait for the drawer to go idle, load a
 * view model and, on success, clear the back stack and open the target as the new start page. Push
 * notification intents are routed to per-type handlers that either push the notification into a
 * page already in front or load data and navigate. OnResume and OnPause attach and detach the
 * state, sync, connectivity and menu listeners, while permission and activity results are sent
 * back to a pending menu action or to the current page.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Plugin.Connectivity;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Mobile;
using MidaTo.Android.Pages.Mobile.Contacts;
using MidaTo.Android.Pages.Mobile.ExternalHours;
using MidaTo.Android.Pages.Mobile.Extras;
using MidaTo.Android.Pages.Mobile.Forms;
using MidaTo.Android.Pages.Mobile.Handbook;
using MidaTo.Android.Pages.Mobile.IAS;
using MidaTo.Android.Pages.Mobile.Machines;
using MidaTo.Android.Pages.Mobile.Projects;
using MidaTo.Android.Pages.Mobile.RUH;
using MidaTo.Android.Pages.Mobile.SafeJobAnalysis;
using MidaTo.Android.Pages.Mobile.Workhours;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using XamSvg;
using XamSvg.Shared.Cross;
using ConsoleLogger = MidaTo.Shared.ConsoleLogger;
using ReportType = MidaTo.Shared.Models.RUH.ReportType;
using Signature = global::Android.Content.PM.Signature;

namespace MidaTo.Android
{
    [Activity(
        Label = "Dashboard",
        ParentActivity = typeof(LoginPage),
        Icon = "@drawable/icon",
        LaunchMode = LaunchMode.SingleTop,
        WindowSoftInputMode = SoftInput.AdjustResize,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize,
        Theme = "@style/SplashTheme")]
    public partial class MainPage : MidaToActivityBase, ExpandableListView.IOnGroupExpandListener, ExpandableListView.IOnGroupCollapseListener, IUserIconSupport
    {
        #region Fields and Properties

        private bool isInBackwardState = false;
        /// <summary>
        /// Main menu drawer. Its group and child positions are read straight into ViewModel.Menu by
        /// the click handlers, so it must always be bound to an adapter built over that same list.
        /// </summary>
        private MidaToExpandableListView leftDrawer;
        /// <summary>
        /// User menu list inside the right drawer, bound to ViewModel.UserMenu. It is hidden while
        /// offline, and userOfflineMenu is shown in its place.
        /// </summary>
        private MidaToExpandableListView userMenu;
        /// <summary>
        /// Right drawer container. On tablets its WidthPercent is always set together with the left
        /// drawer's, so both drawers keep the same width.
        /// </summary>
        private MidaToFrameLayoutWithPercent rightDrawer;
        /// <summary>
        /// Offline replacement for the user menu. It holds the offline explanation text, its title
        /// and the go-online button, and only SwitchOnlineMode changes its visibility.
        /// </summary>
        private LinearLayout userOfflineMenu;
        /// <summary>
        /// Hosts both drawers. Besides opening and closing, it queues work through RunWhenIdle and
        /// RunAction, which nearly every menu loader in this class relies on to delay page changes.
        /// </summary>
        private MidaToDrawerLayout drawerLayout;
        /// <summary>
        /// Header menu icon. It is swapped with menuArrowImage while the left drawer is open, and
        /// switches from the logo to the hamburger once the menu tap count reaches five.
        /// </summary>
        private SvgImageView menuImage;
        private SvgImageView menuArrowImage;
        private SvgImageView homeImage;
        private SvgImageView profileImage;
        private SvgImageView profileArrowImage;
        /// <summary>
        /// Profile header content. ShowProfileArrow swaps it with profileArrowImage, so exactly one
        /// of the two is visible at any time.
        /// </summary>
        private FrameLayout profilePanel;
        /// <summary>
        /// Notification badge on the profile button. NotificationsUpdate sets its text and
        /// visibility, and going offline hides it.
        /// </summary>
        private MidaToTextView userMenuNotificationTextView;
        private MidaToTextView companyTextView;
        private LinearLayout homeSection;
        /// <summary>
        /// Circular avatar. UpdateUserIcon shows it instead of profileImage only when the stored
        /// avatar bytes decode into a bitmap.
        /// </summary>
        private MidaToCircleImageView profileIconImage;
        /// <summary>
        /// Adapter over ViewModel.Menu for the left drawer. It is replaced whenever ChangeUser
        /// runs, and NotifyDataSetChanged on it redraws renamed or reloaded entries.
        /// </summary>
        private LeftMenuAdapter leftMenuAdapter;
        /// <summary>
        /// Adapter over ViewModel.UserMenu for the user menu. It shares its class with the main
        /// menu adapter and is also rebuilt by ChangeUser.
        /// </summary>
        private LeftMenuAdapter rightMenuAdapter;
        private GestureDetector detector;
        /// <summary>
        /// Static one-shot flag. OnActivityResult sets it, and the next OnResume clears it and
        /// skips its pending-move refresh, so returning from a child activity never triggers that
        /// reload.
        /// </summary>
        private static bool isFromOtherSource;

        private MidaToTextView offlineMenuTextView;
        private MidaToTextView offlineUserMenuTitle;
        private MidaToButton goOnlineButton;
        private FrameLayout profileSector;

        /// <summary>
        /// Static header menu sector. OnSyncStatusChanged hides it during a sync, and
        /// TabletChangeCompany anchors its popup to it.
        /// </summary>
        public static View MenuView { get; set; }
        /// <summary>
        /// Static header layout set in OnCreate and cleared in OnDestroy, so code elsewhere sees
        /// null once this activity is gone.
        /// </summary>
        public static MidaToInterceptLinearLayout View { get; set; }
        /// <summary>
        /// Entry whose page is currently shown. The drawer handlers compare each tap against it and
        /// only close the drawer when it matches; NavigateToDashboard clears it on phones.
        /// </summary>
        public static NavPageItem ShowedNavigationItem { get; set; }
        /// <summary>
        /// Assigned in the constructor, so it always refers to the most recently constructed
        /// MainPage, even while an earlier one has not yet been destroyed.
        /// </summary>
        public static MainPage Instance { get; private set; }
        /// <summary>
        /// Logout entry taken from NavigationItems in the constructor. Every user menu handler
        /// checks for it before the general lookup, because it needs no page cancellation of its
        /// own.
        /// </summary>
        public NavPageItem LogoutNavItem;
        /// <summary>
        /// Deferred start hook. OnCreate sets it when the launch intent carries a notification
        /// bundle, and ProcessIntent clears it on entry so it can fire at most once.
        /// </summary>
        public OnProcessIntent OnProcessIntentStart = null;
        /// <summary>
        /// Navigation table built in the constructor. NavigateTo looks entries up by Id and then
        /// IdSecond, the user menu handlers by ItemType, and OpenSmardCardPage and
        /// ProcessSettingsToast look up their own entries.
        /// </summary>
        public List<NavPageItem> NavigationItems;
        /// <summary>
        /// Entry passed to ForwardAndSaveStartPage by the loaders. It is set before a callback
        /// runs, so the start page that a queued loader opens is recorded against the tapped entry.
        /// </summary>
        public NavPageItem NavigationItemToShow;


        /// <summary>
        /// Header layout found again on each resume.
        /// </summary>
        private MidaToInterceptLinearLayout layout;
        /// <summary>
        /// Console overlay views. OnResume finds them only when the current layout contains
        /// conHost; otherwise they stay null.
        /// </summary>
        private FrameLayout deleteFrameLayout;
        private FrameLayout conHostCPYWRNFrameLayout;
        private MidaToTouchMovableView conHost;
        private ListView listView;
        /// <summary>
        /// Adapter over ConsoleLogger.Instance.Log. Instance_NewLogItem refreshes it on the UI
        /// thread whenever the logger reports a new item.
        /// </summary>
        private Adapters.LogConAdapter logAdapter;

        
        /// <summary>
        /// Package name recorded in OnCreate, also used there to look up the signing certificate.
        /// </summary>
        public static string APP_PackageName;


        /// <summary>
        /// Lowercase hex SHA1 of the first signing certificate, written in OnCreate. It is null
        /// whenever GetSignature cannot read the package or its signatures.
        /// </summary>
        public static string APP_SHA1;

        /// <summary>
        /// Formats a day count as days or whole weeks. Under 7 days the count stays in days: 1
        /// gives "1 day", 3 gives "3 days", 0 gives "0 days". From 7 on, weeks are used only for
        /// exact multiples of 7: 7 gives "1 week", 14 gives "2 weeks", but 8 gives "8 days" and 15
        /// gives "15 days".
        /// </summary>
        private void GetDaysWeeksCountTexts(int daysCount, out int resultCount, out string spanName)
        {
            // Starting values for the out parameters. Every branch below overwrites both, so these
            // are never returned.
            resultCount = -1;
            spanName = "";

            // Integer division: 0 to 6 days give 0 weeks, 7 to 13 give 1, and 14 to 20 give 2.
            // Because C# division truncates toward zero, a count from -6 to -1 also gives 0.
            int weeksFromDays = daysCount / 7;
            // Singular is decided by the remainder. It matters only in the under-a-week branch,
            // where the remainder equals the count, so only a count of 1 is singular.
            bool isSingular = daysCount % 7 == 1;

            // Under a week, the day count is shown as it is. For example 5 gives 5 and the
            // lowercased "Days" text, and 1 gives the singular "Day".
            if (weeksFromDays == 0)
            {
                resultCount = daysCount;
                if (isSingular)
                {
                    spanName = LocalizationManager.Translate("Day").ToLower();
                }
                else
                {
                    spanName = LocalizationManager.Translate("Days").ToLower();
                }
                return;
            }

            // Provisional result of whole weeks. The branches below restore the plain day count
            // whenever the count is not an exact multiple of 7.
            resultCount = daysCount / 7;
            // True only for exact multiples, such as 7, 14 or 21. Any remainder makes the text
            // fall back to days.
            bool divideOnSeven = daysCount % 7 == 0;

            // Two weeks or more take the plural form: 21 gives 3 and "Weeks", while 20 gives 20
            // and "Days".
            if (weeksFromDays > 1)
            {
                if (divideOnSeven)
                {
                    spanName = LocalizationManager.Translate("Weeks").ToLower();
                }
                else
                {
                    resultCount = daysCount;
                    spanName = LocalizationManager.Translate("Days").ToLower();
                }
            }
            else
            {
                // Between 7 and 13 days: only 7 becomes 1 and the singular "Week", and 8 to 13 are
                // shown as days.
                if (divideOnSeven)
                {
                    spanName = LocalizationManager.Translate("Week").ToLower();
                }
                else
                {
                    resultCount = daysCount;
                    spanName = LocalizationManager.Translate("Days").ToLower();
                }
            }
        }

        /// <summary>
        /// Fills the three texts of the offline menu from the current offline limit. For a limit of
        /// 14 days the phrase becomes 2 followed by the lowercased "Weeks" translation; for 10 it
        /// becomes 10 and "Days".
        /// </summary>
        public void UpdateOfflineUserMenu()
        {
            string weeksDaysCount = "";
            // The allowed offline period in days, read from the shared view model each time this
            // runs.
            int daysInOffline = ViewModelBase.MaxDaysInOfline;

            int daysWeeksCount = 0;
            string weeksDayName = "";

            GetDaysWeeksCountTexts(daysInOffline, out daysWeeksCount, out weeksDayName);

            // Count and unit are joined with one space, for example "2" and "weeks" become "2
            // weeks" when the translation reads that way.
            weeksDaysCount = string.Format("{0} {1}", daysWeeksCount, weeksDayName);

            // The translated text uses a "{br}" token for line breaks. It is replaced before
            // formatting, and the day or week phrase fills {0}.
            offlineMenuTextView.Text = string.Format(LocalizationManager.Translate("OfflineMenuText").Replace("{br}", "\n"), weeksDaysCount);
            // The title and button texts are translated again on each call, so a change of
            // language takes effect when the menu is next refreshed.
            offlineUserMenuTitle.Text = LocalizationManager.Translate("OfflineMode");
            goOnlineButton.Text = LocalizationManager.Translate("GoOnlineNow");
        }

        /// <summary>
        /// Refreshes the profile button badge from the main view model's count and its display
        /// text.
        /// </summary>
        public void NotificationsUpdate()
        {
            // The badge shows only while online and when at least one notification is waiting. In
            // every other case it is hidden.
            if (ViewModel.NotificationCount > 0 && ViewModelBase.AppState == ApplicationState.Online)
            {
                userMenuNotificationTextView.Text = ViewModel.NotificationCountDisplay;
                userMenuNotificationTextView.Visibility = ViewStates.Visible;
            }
            else
                userMenuNotificationTextView.Visibility = ViewStates.Gone;
        }


        /// <summary>
        /// Only the adapter that shows the renamed item is refreshed: the user menu for User, the
        /// main menu for Dashboard and GPS.
        /// </summary>
        protected async void MidaTo_Shared_Models_Menu_Instance_InstanceNameChanged(Instance item)
        {
            // Other item types do not appear in either adapter's rows in a way this handler
            // refreshes, so they are ignored.
            switch (item.ItemType)
            {
                case ItemType.User:
                    rightMenuAdapter?.NotifyDataSetChanged();
                    break;
                case ItemType.Dashboard:
                case ItemType.GPS:
                    leftMenuAdapter?.NotifyDataSetChanged();
                    break;
            }
        }

        /// <summary>
        /// Redraws both drawers over the lists their adapters were built with. It does not build
        /// new adapters; ChangeUser does that.
        /// </summary>
        public void UpdateMenu()
        {
            rightMenuAdapter?.NotifyDataSetChanged();
            leftMenuAdapter?.NotifyDataSetChanged();
        }

        /// <summary>
        /// The adapters are rebuilt from the current view model menus. Any change of user or menu
        /// must call this again, because the click handlers index into these same lists.
        /// </summary>
        public void ChangeUser()
        {
            // When the company name is shown, it is taken from the stored user object. A null user
            // or a null company leaves whatever text the view already had.
            if (ViewModel.CompanyNameVisible)
            {
                companyTextView.Visibility = ViewStates.Visible;
                var userObject = Settings.Instance.UserObject;
                if (userObject != null && userObject.Company != null)
                    companyTextView.Text = userObject.Company.Name;
            }
            else
            {
                // Without the company line, the logo is centred and its top margin removed, so it
                // no longer sits above the hidden text.
                companyTextView.Visibility = ViewStates.Gone;
                ((LinearLayout.LayoutParams)homeImage.LayoutParameters).Gravity = GravityFlags.Center;
                ((LinearLayout.LayoutParams)homeImage.LayoutParameters).TopMargin = 0;
            }

            // The user menu adapter reads ViewModel.UserMenu, the same list that
            // RightDrawer_ItemClick, UserMenu_GroupClick and UserMenu_ChildClick index into by
            // position.
            rightMenuAdapter = new LeftMenuAdapter(this, ViewModel.UserMenu, true);
            userMenu.SetAdapter(rightMenuAdapter);

            // The main menu adapter reads ViewModel.Menu, indexed by LeftDrawer_GroupClick and
            // LeftDrawer_ChildClick. Building it from a different list would make taps resolve to
            // the wrong entries.
            leftMenuAdapter = new LeftMenuAdapter(this, ViewModel.Menu, true);
            leftDrawer.SetAdapter(leftMenuAdapter);
        }

        /// <summary>
        /// Opens the page for a tapped child row of the main menu. The steps run in a fixed order:
        /// stop if that page is already shown, show progress, ask the current page to cancel, clear
        /// saved scroll positions, then NavigateTo, which handles statistics and runs the entry's
        /// callback.
        /// </summary>
        protected async void LeftDrawer_ChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
        {

            // Child rows are resolved by group and child position into ViewModel.Menu, so the
            // adapter must be built from this same list, as it is in ChangeUser.
            var item = ViewModel.Menu[e.GroupPosition].SubInstances[e.ChildPosition];

            // Both Id and IdSecond are compared because some menu entries share one page under two
            // ids, as set up in the constructor.
            if      (ShowedNavigationItem?.Id == item.Id || ShowedNavigationItem?.IdSecond == item.Id)
            {
                // The id match alone is not enough: the navigation manager's current page must
                // also have the entry's page type. If the user has since moved to another page,
                // the entry is loaded again.
                if (NavigationManager.CurrentPageType == ShowedNavigationItem.PageType)
                {
                    drawerLayout.CloseDrawers();
                    return;
                }
            }

            // The report entry opens a choice popup rather than loading, so no progress message is
            // shown for it.
            if (item.Id != NavId.RUHReport)
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // An edited page may refuse to be cancelled, for example when the user keeps unsaved
            // changes. Navigation is then abandoned and the drawer closes.
            bool success = await NavigationManager.TryCancelCurrentPage();
            // The progress message ends whatever the cancel outcome. Most loaders started by
            // NavigateTo show their own loading message afterwards.
            ProgressManager.End();

            if (!success)
            {
                ProgressManager.End();
                drawerLayout.CloseDrawers();
                return;
            }
            // Saved scroll positions belong to the page being left. They are cleared before a new
            // top-level page is opened.
            BasePage.ResetAllSavedScrollPositions();

            // A statistics item is built from the tapped id and passed on. NavigateTo decides from
            // its Type whether a usage report is sent.
            NavigateTo(item.Id, statistics: new StatisticItem(item.Id));
        }

        /// <summary>
        /// Looks up the entry by Id and then by IdSecond. An unknown id shows an error alert, but
        /// the drawer is still closed or run below.
        /// </summary>
        public void NavigateTo(int id, bool withoutMenu = false, StatisticItem statistics = null)
        {
            // List.Find returns the first match in constructor order. Ids 701 and 705, for
            // example, are separate entries that both open the tools search.
            NavPageItem navigationItem = NavigationItems.Find(nav => nav.Id == id);
            if (navigationItem == null)
            {
                // Secondary ids, such as NavId.FormForProject2 on the project forms entry, are
                // only tried when no primary id matched.
                navigationItem = NavigationItems.Find(nav => nav.IdSecond == id);
            }

            if (navigationItem == null)
            {
                // The alert text is built in code from the id and is not translated.
                AlertManager.Show("Error", "Navigation item with Id: " + id + " not found!", "Ok", null, false);
            }
            else
            {
                // Set before the callback so that the loader it starts, possibly later through
                // RunWhenIdle, records this entry as the start page.
                NavigationItemToShow = navigationItem;

                var useStatistics = false;
                // Statistics are sent only for a non-null item whose type is neither Form nor
                // WorkRoute. A null statistics argument sends nothing, and useStatistics being
                // true means "skip sending".
                if (statistics == null || statistics.Type == ButtonType.Form || statistics.Type == ButtonType.WorkRoute)
                {
                    useStatistics = true;
                }

                if (!useStatistics)
                {
                    // The send is started and discarded without awaiting, so navigation never
                    // waits for it, and any failure is not observed here.
                    _ = ViewModelBase.SendUsageStatisticsAsync(statistics.ItemId, statistics.Type);
                }
                // Runs the entry's phone callback. Most callbacks only queue their work through
                // drawerLayout.RunWhenIdle instead of navigating straight away.
                navigationItem.ActivateCallback();
            }

            // withoutMenu runs the drawer's queued action straight away instead of waiting for a
            // close animation to finish.
            if (withoutMenu)
            {
                drawerLayout.RunAction();
            }
            else
            {
                drawerLayout.CloseDrawers();
            }
        }

        /// <summary>
        /// Collapses every main menu group by index, from 0 up to the adapter's group count. Both
        /// dashboard returns call it, so the menu is folded the next time it opens. Nothing happens
        /// before an adapter exists.
        /// </summary>
        protected void CollapseAllGroup()
        {
            if (leftMenuAdapter != null)
            {
                int count = leftMenuAdapter.GroupCount;
                for (int i = 0; i < count; i++)
                {
                    leftDrawer.CollapseGroup(i);
                }
            }
        }

        /// <summary>
        /// Group click first runs the action for the group type, then toggles expansion for every
        /// group. Groups without children also close the drawer. Handled is set to true for groups
        /// with children, because the expansion has already been toggled by hand.
        /// </summary>
        protected async void LeftDrawer_GroupClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {
            // Groups are read straight from ViewModel.Menu by position, the same list the left
            // adapter was built from.
            var item = ViewModel.Menu[e.GroupPosition];

            switch (item.ItemType)
            {
                case ItemType.Dashboard:

                    // Read once before any await, so the check uses the page that was current when
                    // the group was tapped.
                    Type currentType = NavigationManager.CurrentPageType;
                    // Already on either dashboard means nothing is reloaded. Otherwise the current
                    // page must agree to be cancelled before returning.
                    if (currentType != typeof(MobileDashboardPage) &&  currentType != typeof(TabletDashboardPage))
                    {
                        // Shown only while the current page decides whether it may be cancelled;
                        // it is ended on both outcomes.
                        ProgressManager.Message(LocalizationManager.Translate("Loading"));
                        bool success = await NavigationManager.TryCancelCurrentPage();
                        ProgressManager.End();

                        if (!success)
                        {
                            drawerLayout.CloseDrawers();
                            return;
                        }
                        else
                        {
                            // The back-to-main navigation is queued until the drawer is idle, so
                            // the page swap does not run during the drawer animation.
                            drawerLayout.RunWhenIdle(() =>
                            {
                                CollapseAllGroup();
                                // Cleared so the tablet dashboard runs its first-time setup again
                                // when reached from the menu.
                                TabletDashboardPage.IsNotFirstTime = false;
                                NavigationManager.BackwardToMainPage(false);
                            });
                        }
                    }
                    break;

                case ItemType.GPS:
                    // Permissions are requested only on Marshmallow or later, where they are
                    // granted at runtime. The background location permission is added from Q on.
                    // The action resumes in OnRequestPermissionsResult through pendingAction, so
                    // the order of this list must match the indexes read there.
                    if (PermissionManager.Instance.MMOrHigher && (!PermissionManager.Instance.LocationAllowed || !PermissionManager.Instance.BackgroundLocationAllowed))
                    {
                        // Fine location is always added first, so grantResults[0] in
                        // OnRequestPermissionsResult refers to it, and background location, when
                        // added, is at index 1.
                        List<string> permissions = new List<string>();
                        permissions.Add(global::Android.Manifest.Permission.AccessFineLocation);
                        if (PermissionManager.Instance.QOrHigher)
                        {
                            permissions.Add(global::Android.Manifest.Permission.AccessBackgroundLocation);
                        }
                        PermissionManager.Instance.RequestPermissions(this, permissions.ToArray(), PermissionManager.LocationRequest);
                        // Set after the request call. This relies on the result callback arriving
                        // asynchronously, after this line has run.
                        pendingAction = PendingAction.ToggleLocationSettings;
                    }
                    else
                    {
                        // Permission is already granted, or the platform is older than
                        // Marshmallow: tracking is toggled now without any prompt.
                        ToggleLocationSettingsAsync();
                    }
                    break;

                // The offline switch is left to AppStateManager, which receives this activity. No
                // page cancellation is asked for here.
                case ItemType.GoOffline:
                    TryToGoOffline();
                    break;

                // The same path as the offline menu's go-online button, apart from closing the
                // drawer.
                case ItemType.GoOnline:
                    TryToGoOnline();
                    break;
            }

            // The expansion toggle runs for every group type, including Dashboard and GPS, after
            // the type's own action has started.
            if (leftDrawer.IsGroupExpanded(e.GroupPosition))
            {
                leftDrawer.CollapseGroup(e.GroupPosition);
            }
            else
            {
                // Expanded without animation. OnGroupExpand then collapses the previously open
                // group, so at most one group is open.
                leftDrawer.ExpandGroup(e.GroupPosition, false);
            }

            if (item.HasChildren)
            {
                // Setting Handled stops the list from toggling the group itself, which would undo
                // the toggle just made above.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
                drawerLayout.CloseDrawers();
            }
        }

        /// <summary>
        /// Same pattern as road reference: tracking is toggled directly when location services are
        /// on. Otherwise it is toggled only after the user turns them on in the system dialog.
        /// </summary>
        private async void ToggleLocationSettingsAsync()
        {

            // Location services are switched off. The system dialog is shown, and tracking is
            // toggled only from its callback.
            if (!LocationManager.Instance.IsEnabled)
            {
                // A refusal in the dialog leaves tracking exactly as it was. Only a turned-on
                // result reaches the toggle.
                Action<bool> callback = async (turnedOn) =>
                {
                    if (turnedOn)
                    {
                        await this.ViewModel.ToggleLocationTrackingAsync();
                    }
                };
                await LocationManager.Instance.RequestLocationDialog(602, callback);
            }
            else
            {
                // Services are already on, so tracking toggles at once.
                await this.ViewModel.ToggleLocationTrackingAsync();
            }
        }

        /// <summary>
        /// Goes online from the menu or the offline button. The current page must accept cancelling
        /// first. On refusal the progress and drawers are closed; on success the progress is not
        /// ended here, and the result of AppStateManager.TryToGoOnline is not inspected.
        /// </summary>
        private async void TryToGoOnline()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            bool success = await NavigationManager.TryCancelCurrentPage();

            if (!success)
            {
                ProgressManager.End();
                drawerLayout.CloseDrawers();
                return;
            }
            // Saved scroll positions are cleared, as on every drawer navigation, before the state
            // change starts.
            BasePage.ResetAllSavedScrollPositions();

            await AppStateManager.TryToGoOnline();
        }

        /// <summary>
        /// Only delegates. Unlike going online, no page cancellation or scroll reset happens here.
        /// </summary>
        private void TryToGoOffline()
        {
            AppStateManager.TryToGoOffline(this);
        }

        /// <summary>
        /// Main menu group that was expanded last, or -1 while none has been. Collapsing does not
        /// reset it, so OnGroupExpand checks IsGroupExpanded before collapsing it.
        /// </summary>
        private int lastExpandedPosition = -1;

        /// <summary>
        /// Keeps a single group open. The earlier group is collapsed only if it is still expanded
        /// and differs from the new one, and the list scrolls to put the new group at the top.
        /// </summary>
        public void OnGroupExpand(int groupPosition)
        {
            if (lastExpandedPosition != -1
                && leftDrawer.IsGroupExpanded(lastExpandedPosition)
                && groupPosition != lastExpandedPosition)
            {
                leftDrawer.CollapseGroup(lastExpandedPosition);
            }
            lastExpandedPosition = groupPosition;
            // Scrolls smoothly until the new group's header sits at the top with zero offset, so
            // its children appear below it.
            leftDrawer.SmoothScrollToPositionFromTop(lastExpandedPosition, 0);
        }

        /// <summary>
        /// Required by IOnGroupCollapseListener. Collapsing needs no extra handling, because
        /// lastExpandedPosition is checked against the real expansion state.
        /// </summary>
        public void OnGroupCollapse(int groupPosition)
        {
        }

        /// <summary>
        /// Handles a plain item click in the user menu. It unsubscribes itself on entry so a second
        /// tap cannot start while the first is still awaiting, and DrawerLayout_DrawerStateChanged
        /// subscribes it again when the right drawer settles while visible.
        /// </summary>
        protected async void RightDrawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Resolved by flat position in ViewModel.UserMenu.
            var item = ViewModel.UserMenu[e.Position];

            // Tapping the item that is already shown only closes the drawer, so its page is not
            // reloaded.
            if (ShowedNavigationItem?.ItemType == item.ItemType)
            {
                drawerLayout.CloseDrawers();
                return;
            }

            //it is here to deprecate multiple clicking to this ItemClick while it has not finished executing
            // (e. g. logout wait when saving opened and edited page into a database)
            userMenu.ItemClick -= RightDrawer_ItemClick;

            // Logout bypasses page cancellation here because SignOut asks for confirmation and
            // cancels the current page itself.
            if      (item.ItemType == LogoutNavItem.ItemType)
            {
                // SignOut queues its own confirmation dialog and handles cancellation itself, so
                // nothing more is done here than close the drawer.
                LogoutNavItem.ActivateCallback();
                drawerLayout.CloseDrawers();
                return;
            }

            // The first entry with the tapped item type is taken. If none matches, an alert is
            // shown further down.
            var navigationItem = NavigationItems.Find(nav => nav.ItemType == item.ItemType);
            // Only in-activity pages need the current page cancelled first. Targets that are
            // separate activities leave the current page in place beneath them.
            if (navigationItem != null && !typeof(Activity).IsAssignableFrom(navigationItem.PageType) && !typeof(FragmentActivity).IsAssignableFrom(navigationItem.PageType))
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                bool success = await NavigationManager.TryCancelCurrentPage();
                ProgressManager.End();

                if (!success)
                {
                    drawerLayout.CloseDrawers();
                    return;
                }
            }
            // Reached for in-activity and activity targets alike, and also when no entry matched.
            BasePage.ResetAllSavedScrollPositions();

            if (navigationItem == null)
            {
                AlertManager.Show("Error", "Navigation item with ItemType: " + item.ItemType + " not found!", "Ok", null, false);
            }
            else
            {
                // Set before the callback runs so that the loader records this entry as the start
                // page.
                NavigationItemToShow = navigationItem;

                // On tablets the tablet callback is preferred when one is set. Items without one
                // fall back to the phone callback.
                if (DeviceManager.IsTablet)
                {
                    if (navigationItem.ActivateCallbackTablet != null)
                    {
                        navigationItem.ActivateCallbackTablet();
                    }
                    else
                    {
                        navigationItem.ActivateCallback();
                    }
                }
                else
                {
                    navigationItem.ActivateCallback();
                }

            }

            // The drawer closes after the callback has run or queued its work.
            drawerLayout.CloseDrawers();
        }

        /// <summary>
        /// Opening one drawer locks the other closed, so the two drawers can never be open
        /// together.
        /// </summary>
        private void DrawerLayout_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            // Compared against both drawers by reference; any other view leaves the lock modes
            // unchanged.
            View drawerView = e.DrawerView;

            if (drawerView == rightDrawer)
            {
                drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, leftDrawer);
                // Unlocked so the open right drawer can also be swiped closed, not only closed
                // through the header buttons.
                drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked, rightDrawer);
            }
            else if (drawerView == leftDrawer)
            {
                drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, rightDrawer);
                // The same arrangement in the other direction: the right drawer is locked shut
                // while the left one is open.
                drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked, leftDrawer);
            }
        }

        /// <summary>
        /// Every drawer is locked closed again once it closes. With the lock set in OnCreate,
        /// swipes cannot open a drawer; only the header buttons can.
        /// </summary>
        private void DrawerLayout_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, e.DrawerView);
        }

        /// <summary>
        /// Group click in the user menu. Container groups only toggle their expansion. Any other
        /// group follows the same order as RightDrawer_ItemClick: skip if already shown, take the
        /// logout shortcut, cancel an in-activity page, clear scroll positions, then run the tablet
        /// or phone callback. It does not unsubscribe itself.
        /// </summary>
        private async void UserMenu_GroupClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {
            var item = ViewModel.UserMenu[e.GroupPosition];
            // A group with no item type and id 0 is a container. It only toggles expansion and is
            // not looked up as a navigation target.
            if (item.ItemType == ItemType.None && item.Id == 0)
            {
                if (userMenu.IsGroupExpanded(e.GroupPosition))
                {
                    userMenu.CollapseGroup(e.GroupPosition);
                }
                else
                {
                    userMenu.ExpandGroup(e.GroupPosition, false);
                }

            }
            else
            {
                // Same item type as the shown entry: the drawer only closes, and nothing reloads.
                if (ShowedNavigationItem?.ItemType == item.ItemType)
                {
                    drawerLayout.CloseDrawers();
                    return;
                }

                // Logout bypasses cancellation here too, because SignOut asks for confirmation and
                // cancels the current page itself.
                if (item.ItemType == LogoutNavItem.ItemType)
                {
                    LogoutNavItem.ActivateCallback();
                    drawerLayout.CloseDrawers();
                    return;
                }

                var navigationItem = NavigationItems.Find(nav => nav.ItemType == item.ItemType);
                // Entries with a null PageType, such as HelpVideos, also pass this check, because
                // Type.IsAssignableFrom(null) returns false, so the current page is asked to
                // cancel for them as well.
                if (navigationItem != null && !typeof(Activity).IsAssignableFrom(navigationItem.PageType) && !typeof(FragmentActivity).IsAssignableFrom(navigationItem.PageType))
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));
                    bool success = await NavigationManager.TryCancelCurrentPage();
                    ProgressManager.End();
                    if (!success)
                    {
                        drawerLayout.CloseDrawers();
                        return;
                    }
                }
                BasePage.ResetAllSavedScrollPositions();

                if (navigationItem == null)
                {
                    AlertManager.Show("Error", "Navigation item with ItemType: " + item.ItemType + " not found!", "Ok", null, false);
                }
                else
                {
                    NavigationItemToShow = navigationItem;

                    if (DeviceManager.IsTablet)
                    {
                        if (navigationItem.ActivateCallbackTablet != null)
                        {
                            navigationItem.ActivateCallbackTablet();
                        }
                        else
                        {
                            navigationItem.ActivateCallback();
                        }
                    }
                    else
                    {
                        navigationItem.ActivateCallback();
                    }

                }
            }

            // For groups with children the list is kept from toggling them a second time;
            // childless groups fall through and close the drawer.
            if (item.HasChildren)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
                drawerLayout.CloseDrawers();
            }
        }

        /// <summary>
        /// Child rows of user menu groups take the same path as group clicks. The row is resolved
        /// through SubInstances of the tapped group, so both positions must fit the lists the
        /// adapter shows.
        /// </summary>
        private async void UserMenu_ChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
        {
            var item = ViewModel.UserMenu[e.GroupPosition].SubInstances[e.ChildPosition];

            if (ShowedNavigationItem?.ItemType == item.ItemType)
            {
                drawerLayout.CloseDrawers();
                return;
            }

            if (item.ItemType == LogoutNavItem.ItemType)
            {
                LogoutNavItem.ActivateCallback();
                drawerLayout.CloseDrawers();
                return;
            }

            var navigationItem = NavigationItems.Find(nav => nav.ItemType == item.ItemType);
            if (navigationItem != null && !typeof(Activity).IsAssignableFrom(navigationItem.PageType) && !typeof(FragmentActivity).IsAssignableFrom(navigationItem.PageType))
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                bool success = await NavigationManager.TryCancelCurrentPage();
                ProgressManager.End();

                if (!success)
                {
                    drawerLayout.CloseDrawers();
                    return;
                }
            }
            BasePage.ResetAllSavedScrollPositions();

            if (navigationItem == null)
            {
                AlertManager.Show("Error", $"Navigation item with ItemType: {item.ItemType} not found!", "Ok", null, false);
            }
            else
            {
                NavigationItemToShow = navigationItem;

                if (DeviceManager.IsTablet)
                {
                    if (navigationItem.ActivateCallbackTablet != null)
                    {
                        navigationItem.ActivateCallbackTablet();
                    }
                    else
                    {
                        navigationItem.ActivateCallback();
                    }
                }
                else
                {
                    navigationItem.ActivateCallback();
                }

            }

            drawerLayout.CloseDrawers();
        }

        /// <summary>
        /// Each notification type is bound to one handler. Both responsible-commented report types
        /// share ProcessReport. Registering again on every intent replaces earlier delegates only
        /// if RegisterDelegateForKey keys by type.
        /// </summary>
        private void RegisterNotificationHandlers()
        {
            // setup callbacks for notifications
            Func<object[], Task> processSmartCardToast = new Func<object[], Task>(ProcessSmartCardToast);
            // Each delegate wraps a method with a params object[] signature. Every method checks
            // for itself the argument count and types it expects.
            Func<object[], Task> processSettingsToast = new Func<object[], Task>(ProcessSettingsToast);
            Func<object[], Task> processWorkhoursReminderToast = new Func<object[], Task>(ProcessWorkhoursReminderToast);
            Func<object[], Task> processReport = new Func<object[], Task>(ProcessReport);
            Func<object[], Task> processWorkhourAdminEditToast = new Func<object[], Task>(ProcessWorkhourAdminEditToast);
            Func<object[], Task> processCompanyNewsPostToast = new Func<object[], Task>(ProcessCompanyNewsPostToast);
            Func<object[], Task> processFaultReportToast = new Func<object[], Task>(ProcessFaultReportToast);
            Func<object[], Task> processSJARequestSignToast = new Func<object[], Task>(ProcessSJARequestSignToast);
            Func<object[], Task> processSJAUpdatedToast = new Func<object[], Task>(ProcessSJAUpdatedToast);
            Func<object[], Task> processSJACompletedToast = new Func<object[], Task>(ProcessSJACompletedToast);
            Func<object[], Task> processHandbookUpdatedToast = new Func<object[], Task>(ProcessHandbookUpdatedToast);

            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.WorkDayDashboard, processSmartCardToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.CompanySettings, processSettingsToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.WorkHourReminder, processWorkhoursReminderToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.RUHNewComment, processReport);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.QDNewComment, processReport);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.WorkHourAdminEdit, processWorkhourAdminEditToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.CompanyNewsPost, processCompanyNewsPostToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.FaultReport, processFaultReportToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.SJASignatureRequest, processSJARequestSignToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.SJAUpdated, processSJAUpdatedToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.SJASignatureCompleted, processSJACompletedToast);
            NotificationHandler.Instance.RegisterDelegateForKey(MidaTo.Shared.Models.PushNotifications.NotificationType.HandbookVersionUpdate, processHandbookUpdatedToast);
        }

        /// <summary>
        /// Phones clear the whole back stack and show the phone dashboard.
        /// </summary>
        private void NavigateToDashboard()
        {
            if (DeviceManager.IsTablet)
            {
                // The container background is removed on tablets before any page is placed into
                // it.
                FindViewById<FrameLayout>(Resource.Id.container).Background = null;

                // On tablets, a change of orientation since the last recorded one reloads the
                // current page instead of the dashboard, so the user stays where they were.
                if (previousOrientation != Resources.Configuration.Orientation)
                {
                    // On a rotation, the page currently open decides what is reloaded.
                    Type pageType = NavigationManager.CurrentPageType;
                    if (pageType != null)
                    {
                        if (pageType == typeof(TabletUserProfilePage) || pageType == typeof(TabletEditWorkhoursSuggestionsPage) || pageType == typeof(TabletSettingsPage))
                        {

                            // hack, because changing orientation on 2 different pages destroys scrolls
                            NavigationManager.Replace(typeof(TabletProfilePage), true, true);
                        }
                        else
                        {
                            // Any other page is reloaded with its own type, so the user stays on
                            // it after the rotation.
                            NavigationManager.Replace(pageType, true, true);
                        }

                    }
                    else
                    {
                        // With no current page, the tablet dashboard is loaded.
                        NavigationManager.Replace(typeof(TabletDashboardPage), true, true);
                    }
                }
                else
                {
                    // Same orientation as recorded: the tablet dashboard is placed, with false as
                    // the last argument instead of the true used by the rotation branches.
                    NavigationManager.Replace(typeof(TabletDashboardPage), true, false);
                }
            }
            else
            {
                // Phones start from an empty stack with the phone dashboard. Both navigation
                // markers are cleared, so the drawer handlers treat no entry as already shown.
                NavigationManager.FullEraseBackStack();
                NavigationManager.Replace(typeof(MobileDashboardPage), true, false);
                ShowedNavigationItem = null;
                NavigationItemToShow = null;
            }
        }

        /// <summary>
        /// State changes may come from a background thread. The UI switch is posted to the UI
        /// thread and the drawers are closed first.
        /// </summary>
        private void OnApplicationStatteChanged(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                drawerLayout.CloseDrawers();
                SwitchOnlineMode(!ViewModelBase.IsOffline);
            });
        }

        /// <summary>
        /// The offline menu's button closes the drawers first and then takes the same path as the
        /// GoOnline menu group.
        /// </summary>
        private void GoOnlineButton_Click(object sender, EventArgs e)
        {
            drawerLayout.CloseDrawers();
            TryToGoOnline();
        }

        /// <summary>
        /// Online shows the user menu, restores the avatar and clears every system notification
        /// from this app. Offline hides the user menu and the notification badge and shows the
        /// offline icon and menu.
        /// </summary>
        public void SwitchOnlineMode(bool isOnline)
        {
            if (isOnline)
            {
                userOfflineMenu.Visibility = ViewStates.Gone;
                userMenu.Visibility = ViewStates.Visible;
                // The generic account icon is set first. UpdateUserIcon then swaps in the avatar
                // only when one decodes.
                profileImage.ImageDrawable = SvgFactory.GetDrawable(Resources, Resource.Raw.Account, 0, 0, null, true, SvgFillMode.SourceInvolved);

                // Also copies the avatar bytes onto the user menu entry, so the drawer shows the
                // same picture.
                UpdateUserIcon();

                NotificationsUpdate();
                NotificationManager notificationManager = (NotificationManager)ApplicationContext.GetSystemService(NotificationService);
                notificationManager.CancelAll();
            }
            else
            {
                userMenuNotificationTextView.Visibility = ViewStates.Gone;
                userMenu.Visibility = ViewStates.Gone;
                userOfflineMenu.Visibility = ViewStates.Visible;
                // The avatar is hidden so that the offline icon set below shows in its place.
                profileIconImage.Visibility = ViewStates.Gone;
                profileImage.ImageDrawable = SvgFactory.GetDrawable(Resources, Resource.Raw.OfflineFilled, 0, 0, null, true, SvgFillMode.SourceInvolved);
                profileImage.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The header controls are hidden during a sync so that no navigation can start while it
        /// runs.
        /// </summary>
        private void OnSyncStatusChanged(SyncStatusEvent statusEvent)
        {
            menuImage.GoneIfTrue(statusEvent.InProgress);
            profileSector.GoneIfTrue(statusEvent.InProgress);
            MenuView.GoneIfTrue(statusEvent.InProgress);
        }

        // Tablets only: set maximum drawers width percent depending on landscape/portrait orientation
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The attribute's ConfigurationChanges include Orientation and ScreenSize, so rotation
            // does not recreate the activity; the drawer widths are recalculated here instead.
            SetDrawersWidth(newConfig.Orientation);
        }

        /// <summary>
        /// Tablets only. Both drawers take 55 percent of the width in portrait and 36 percent in
        /// landscape. Phones keep the layout default, because their orientation is locked to
        /// portrait in OnCreate.
        /// </summary>
        private void SetDrawersWidth(global::Android.Content.Res.Orientation orientation)
        {
            if (DeviceManager.IsTablet)
            {
                if (orientation == global::Android.Content.Res.Orientation.Portrait)
                {
                    // Portrait gets wider drawers, because the screen is narrower in that
                    // orientation.
                    leftDrawer.WidthPercent = rightDrawer.WidthPercent = 55;
                }
                else
                {
                    leftDrawer.WidthPercent = rightDrawer.WidthPercent = 36;
                }
            }
        }

        /// <summary>
        /// Expects exactly an id and a report type. Other argument counts and ReportType.None are
        /// ignored.
        /// </summary>
        private async Task ProcessReport(params object[] parameters)
        {
            if (parameters.Count() == 2)
            {
                // Direct casts: a value of another type, such as a long instead of an int, throws
                // InvalidCastException here rather than being skipped.
                int id = (int)parameters[0];
                ReportType reportType = (ReportType)parameters[1];
                if (reportType != ReportType.None)
                {
                    await RUHReport(id, reportType);
                }
            }
        }

        /// <summary>
        /// Any open drawer is closed first. No new registration is opened when the hour
        /// registration page is already showing, so work in progress is not replaced.
        /// </summary>
        private async Task ProcessWorkhoursReminderToast(params object[] parameters)
        {
            // drawerLayout is null when OnCreate left early for the login screen and after
            // OnDestroy, so the drawer checks are guarded.
            if (drawerLayout != null)
            {
                if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                {
                    drawerLayout.CloseDrawers();
                }
            }
            if (NavigationManager.CurrentPage is HourRegistrationPage)
            {
                return;
            }

            // Otherwise a new hour registration is created and opened as the start page. This is
            // the same work as the menu entry, but it does not wait for the drawer.
            await NewHourRegistrationAsync();
        }

        /// <summary>
        /// Handles an administrator's edit of work hours. It either sends a pulse to the open
        /// overview or registration page through the broker, or reloads the weeks around the edited
        /// range and opens the single item or the affected week.
        /// </summary>
        private async Task ProcessWorkhourAdminEditToast(params object[] parameters)
        {
            if (drawerLayout != null)
            {
                if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                {
                    drawerLayout.CloseDrawers();
                }
            }
            // Expects one PushNotification. Any other argument count, or a non-notification
            // argument, leaves the notification unhandled.
            if (parameters?.Count() == 1)
            {
                PushNotification notification = parameters[0] as PushNotification;
                if (notification == null) return;
                // The shared work hours view model. Its CurrentItem is compared with the edited
                // id, and later replaced when one item is opened.
                var viewModel = WorkHoursViewModel.Instance;

                // Duplicate ids are removed first, so the single-id and multi-id checks below
                // count distinct items.
                notification.Ids = notification.Ids?.Distinct().ToList();

                // If the overview is already in front and several items changed, the open page is
                // told to refresh in place and no reload takes place.
                if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                    && NavigationManager.CurrentPageType != null
                    && NavigationManager.CurrentPageType
                    == typeof(WorkhoursOverviewPage))
                {
                    if (notification?.Ids?.Count > 1)
                    {
                        // Retyped as the pulse type before it goes to the broker, so subscribers
                        // see a refresh signal for the open page.
                        notification.Type = Shared.Models.PushNotifications.NotificationType.WorkhoursAdminEditPulse;
                        ViewModelBase.Broker.Push(notification);
                        return;
                    }
                }

                // If the changed item is the one being edited in front, the open registration page
                // refreshes itself instead of being replaced.
                if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                    && NavigationManager.CurrentPageType != null
                    && NavigationManager.CurrentPageType
                    == typeof(HourRegistrationPage))
                {
                    if (notification?.Ids?.Count == 1 && notification.Ids[0] == viewModel.CurrentItem.Id)
                    {
                        notification.Type = Shared.Models.PushNotifications.NotificationType.WorkhoursAdminEditPulse;
                        ViewModelBase.Broker.Push(notification);
                        return;
                    }
                }

                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                // The range is read against the loaded weeks, so they are loaded first (the overview
                // may never have been opened). A null week range ends here with only the progress
                // indicator closed.
                await viewModel.GetInitializeAsync();
                Week rangeWeek = await viewModel.CalculateWeekRange(notification);

                if (rangeWeek != null)
                {
                    DateTime? startDate = null;
                    DateTime? endDate = null;

                    // A week starting after today makes the reload extend to the last day of the
                    // week one year ahead, so the future item is inside the loaded range.
                    bool future = rangeWeek.FirstDay.CompareTo(DateTime.Today) > 0;

                    // For future dates, workhours are loaded up to the end of the week one year ahead.
                    int countWeeks = viewModel.Weeks != null ? viewModel.Weeks.Count : 0;
                    // Loading starts from the first day of the last week already loaded. With no
                    // weeks loaded, startDate stays null.
                    if (viewModel.Weeks != null && countWeeks > 0)
                    {
                        startDate = viewModel.Weeks[countWeeks - 1].FirstDay;
                    }

                    if (future)
                    {
                        DateTime currentDateTime = DateTime.Today;
                        // One year after today, whatever the variable name says. Only the last day
                        // of its week is kept as the end of the range.
                        DateTime firstDateOfNextYear = currentDateTime.AddYears(1);

                        DateTimeHelper.GetFirstAndLastDayOfWeek(firstDateOfNextYear, out _, out DateTime lastDateOfWeek);

                        endDate = lastDateOfWeek;
                    }

                    // Forced reload with the computed range. A null start or end is passed as it
                    // is.
                    BaseResult result = await viewModel.GetInitializeAsync(true, startDate, endDate);
                    // Records whether future weeks are to be shown, for the page that opens next.
                    viewModel.ShowFutureWorkHours = future;

                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        // The back stack and the overview's static state are cleared before
                        // opening, so the target starts fresh.
                        NavigationManager.EraseBackStack();
                        WorkhoursOverviewPage.Erase();

                        // One id opens that item on its hour or absence page. Several ids open the
                        // overview limited to the affected week.
                        if (notification?.Ids?.Count == 1)
                        {
                            // A placeholder parent is supplied with only the id. The view model
                            // fills in the real item.
                            WorkhourItemResult itemResult = await viewModel.SetCurrentItemAsync(new WorkhourItem { Id = notification.Ids[0], Parent = new WorkhourItem() });
                            WorkhourItem workhourItem = WorkHoursViewModel.Instance.CurrentItem;

                            if (itemResult.StatusCode == HttpStatusCode.OK && workhourItem != null)
                            {
                                // Set before either registration page is opened. The absence or
                                // hour page is then chosen from the loaded item.
                                viewModel.NeedToScrollDown = true;
                                if (workhourItem.IsAbsence)
                                {
                                    this.NavigationItems.Find(t => t.Id == AbsenceRegistrationPage.PageNavigationId);
                                    NavigationManager.Forward(typeof(AbsenceRegistrationPage));
                                }
                                else
                                {
                                    this.NavigationItems.Find(t => t.Id == HourRegistrationPage.PageNavigationId);
                                    NavigationManager.Forward(typeof(HourRegistrationPage));
                                }
                            }
                        }
                        else
                        {
                            WorkhoursOverviewPage.SelectedDateTime = rangeWeek.FirstDay;
                            WorkhoursOverviewPage.IsOnlyWeek = true;
                            NavPageItem navInfo = NavigationItems.Find(item => item.Id == WorkhoursOverviewPage.PageNavigationId);
                            NavigationManager.ForwardAndSaveStartPage(typeof(WorkhoursOverviewPage), navInfo);
                        }
                    }
                }
                // Reached on every path after the loading message: a null week range, a failed
                // reload, or a completed navigation.
                ProgressManager.End();
            }
        }

        /// <summary>
        /// Opens the company news article named by the first id of the notification, or sends a
        /// pulse to a news page already in front.
        /// </summary>
        private async Task ProcessCompanyNewsPostToast(params object[] parameters)
        {
            // The progress indicator starts before validation. A notification with no ids returns
            // without calling ProgressManager.End.
            ProgressManager.Message(string.Empty);
            // Assumes at least one parameter. The cast uses as, so a parameter of another type
            // gives null and returns below.
            PushNotification notification = parameters[0] as PushNotification;
            if (notification?.Ids == null || notification.Ids.Count == 0)
            {
                return;
            }

            if (drawerLayout != null)
            {
                if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                {
                    drawerLayout.CloseDrawers();
                }
            }
            var viewModel = NewsViewModel.Instance;
            // Switched to company news before any loading, because the same view model also serves
            // the other news type.
            viewModel.NewsType = NewsCompanyType.Other;

            // Only the first id is used as the post to open.
            int postId = notification.Ids[0];

            if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                    && NavigationManager.CurrentPageType != null)
            {
                // When company news is already showing, the open page refreshes from the
                // notification instead of being reloaded.
                if (NavigationManager.CurrentPageType == typeof(NewsArticlePage)
                    || NavigationManager.CurrentPageType == typeof(TabletNewsPage))
                {
                    if (notification.Ids.Count > 0)
                    {
                        notification.Type = Shared.Models.PushNotifications.NotificationType.CompanyNewsPostPulse;
                        ViewModelBase.Broker.Push(notification);
                        ProgressManager.End();
                        return;
                    }
                }
            }

            // The news list is reloaded with true as the argument before the post is looked up in
            // it, so a newly published post can be found.
            BaseResult result = await viewModel.GetInitializeAsync(true);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }

            // If the post is not in the freshly loaded list, nothing is opened and only the
            // progress indicator closes.
            News news = viewModel.NewsSource.FirstOrDefault(t => t.Id == postId);

            if (news != null)
            {
                // The article body is fetched before any navigation, so the page opens with its
                // content.
                result = await viewModel.GetArticleContentAsync(news);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // The back stack is cleared only once the article is ready. Every failure above
                // leaves the current page in place.
                NavigationManager.EraseBackStack();

                if (DeviceManager.IsTablet)
                {
                    NavigationManager.Forward(typeof(TabletNewsPage));
                }
                else
                {
                    // On phones the news list is placed under the article, so Back from the
                    // article leads to the list.
                    NavigationManager.AddToBackStack(typeof(NewsPage));
                    NavigationManager.Forward(typeof(NewsArticlePage));
                }
            }
            ProgressManager.End();
        }

        /// <summary>
        /// Expects the card mode and the notification, in that order. When the smart card page is
        /// in front it only receives the notification.
        /// </summary>
        private async Task ProcessSmartCardToast(params object[] parameters)
        {
            if (parameters.Count() == 2)
            {
                // Direct cast of the mode. The notification uses as, so a parameter of another
                // type reaches the broker as null.
                SmartCardMode mode = (SmartCardMode)parameters[0];
                PushNotification notification = parameters[1] as PushNotification;

                if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                    && NavigationManager.CurrentPageType != null
                    && NavigationManager.CurrentPageType
                    == typeof(SmartCardPage))
                {
                    ViewModelBase.Broker.Push(notification);
                }
                else
                {
                    // With a drawer open, opening is deferred until the drawer is idle through
                    // SmartCard, which pushes the notification after the page loads.
                    if (drawerLayout != null)
                    {
                        if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                        {
                            drawerLayout.CloseDrawers();
                            // SmartCard waits until the drawer is idle, opens the page and pushes
                            // the notification afterwards.
                            SmartCard(mode, notification);
                            return;
                        }
                    }

                    // The notification is pushed after the page opens, so the new page is
                    // subscribed to the broker when it arrives.
                    await OpenSmardCardPage(mode);
                    ViewModelBase.Broker.Push(notification);
                }
            }
        }

        /// <summary>
        /// With a drawer open, the settings page opens after the drawer settles. Otherwise it opens
        /// straight away as a new start page.
        /// </summary>
        private Task ProcessSettingsToast(params object[] parameters)
        {
            if (drawerLayout != null)
            {
                if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                {
                    // UserSettings queues the work until the drawer is idle. The drawers
                    // themselves are not closed on this path.
                    UserSettings();
                    return Task.CompletedTask;
                }
            }

            // Looked up by item type so the settings entry is recorded as the page to show.
            NavPageItem settingsNavInfo = NavigationItems.Find(nav => nav.ItemType == ItemType.Settings);
            NavigationItemToShow = settingsNavInfo;
            NavigationManager.EraseBackStack();
            // Opened directly, without the workhours reminder load that UserSettings performs
            // first.
            NavigationManager.ForwardAndSaveStartPage(typeof(SettingsPage), NavigationItemToShow);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the fault report details for the first id, with the fault report list placed
        /// beneath, so Back returns to the list.
        /// </summary>
        private async Task ProcessFaultReportToast(params object[] parameters)
        {
            if (parameters?.Count() == 1)
            {
                if (drawerLayout != null)
                {
                    if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                    {
                        drawerLayout.CloseDrawers();
                    }
                }
                PushNotification notification = parameters[0] as PushNotification;
                if (notification == null)
                {
                    return;
                }

                ProgressManager.Message(string.Empty);

                // When the details page for a single report is in front, it is told to refresh.
                // The code below still reloads the lists and reopens the details page afterwards.
                if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                    && NavigationManager.CurrentPageType != null
                    && NavigationManager.CurrentPageType
                    == typeof(MachineFaultReportDetailsPage) && notification.Ids.Count == 1)
                {
                    notification.Type = Shared.Models.PushNotifications.NotificationType.FaultReportPulse;
                    ViewModelBase.Broker.Push(notification);
                    ProgressManager.End();
                }

                // The shared machines view model is switched to fault report mode before anything
                // is loaded.
                MachinesViewModel.Instance.ViewModelMode = MachinesViewModelMode.FaultReports;

                BaseResult result;

                result = await MachinesViewModel.Instance.GetInitializeAsync(true);
                // Each step overwrites result without checking it, so the details page opens even
                // when a load fails.
                result = await MachinesViewModel.Instance.GetFaultReports(true, 0, 0);

                PushNotification notificationDetailsPage = parameters[0] as PushNotification;

                // Only the first id is used. The argument is cast again into a separate variable
                // but refers to the same notification.
                result = await MachinesViewModel.Instance.SetCurrentFaultReportAsync(new Shared.Models.Machines.FaultReports.FaultReport
                {
                    Id = notificationDetailsPage.Ids[0]
                });

                // Order matters: erase, add the list page, then forward to the details, so the
                // list is the only page beneath.
                NavigationManager.EraseBackStack();
                NavigationManager.AddToBackStack(typeof(MachineFaultReportsPage));
                NavigationManager.Forward(typeof(MachineFaultReportDetailsPage));
                ProgressManager.End();
            }
        }

        /// <summary>
        /// Handles a signature request for a safe job analysis; the first id names the analysis.
        /// The system notification for that id is cancelled before the analysis is opened.
        /// </summary>
        private async Task ProcessSJARequestSignToast(params object[] parameters)
        {
            if (parameters.Count() == 1)
            {
                var notificationObject = parameters[0];
                var notification = notificationObject as PushNotification;

                if (notification != null)
                {
                    // When the same analysis is already open for editing, it only receives the
                    // notification. Any other state opens that analysis.
                    if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                        && NavigationManager.CurrentPageType != null
                        && NavigationManager.CurrentPageType == typeof(SJAEditPage)
                        && notification.Ids[0] == SJAViewModel.Instance.CurrentItem?.Id)
                    {
                        ViewModelBase.Broker.Push(notification);
                    }
                    else
                    {
                        // Cancel notification
                        PushNotificationService.Instance.CancelNotification("SJA_REQUEST_SIGN_NOTIFICATION", notification.Ids[0]);

                        if (drawerLayout != null)
                        {
                            if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                            {
                                drawerLayout.CloseDrawers();
                                // SJAAnalysis waits for the idle drawer and opens the analysis.
                                // The notification is not pushed on this path.
                                SJAAnalysis(notification.Ids[0]);
                                return;
                            }
                        }

                        // Opened directly, then the notification is pushed so the new page can
                        // receive it.
                        await OpenSJAEditPage(notification.Ids[0]);
                        ViewModelBase.Broker.Push(notification);
                    }
                }
            }
        }

        /// <summary>
        /// Handles an update to a safe job analysis. Once its condition passes, it takes the same
        /// steps as a signature request, including cancelling the system notification.
        /// </summary>
        private async Task ProcessSJAUpdatedToast(params object[] parameters)
        {
            if (parameters.Count() == 1)
            {
                var notificationObject = parameters[0];
                var notification = notificationObject as PushNotification;

                if (notification != null)
                {
                    // Acts only when no analysis is current or when the current one's Equals()
                    // returns true. Otherwise the update is left to the open page.
                    if (SJAViewModel.Instance.CurrentItem == null || SJAViewModel.Instance.CurrentItem.Equals())
                    {
                        // Cancel notification
                        PushNotificationService.Instance.CancelNotification("SJA_REQUEST_SIGN_NOTIFICATION", notification.Ids[0]);

                        if (drawerLayout != null)
                        {
                            if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                            {
                                drawerLayout.CloseDrawers();
                                SJAAnalysis(notification.Ids[0]);
                                return;
                            }
                        }

                        await OpenSJAEditPage(notification.Ids[0]);
                        ViewModelBase.Broker.Push(notification);
                    }
                }
            }
        }

        /// <summary>
        /// Completed signatures follow the same steps as signature requests, but no system
        /// notification is cancelled first.
        /// </summary>
        private async Task ProcessSJACompletedToast(params object[] parameters)
        {
            if (parameters.Count() == 1)
            {
                var notificationObject = parameters[0];
                var notification = notificationObject as PushNotification;

                if (notification != null)
                {
                    if (AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground
                        && NavigationManager.CurrentPageType != null
                        && NavigationManager.CurrentPageType == typeof(SJAEditPage)
                        && notification.Ids[0] == SJAViewModel.Instance.CurrentItem?.Id)
                    {
                        ViewModelBase.Broker.Push(notification);
                    }
                    else
                    {
                        if (drawerLayout != null)
                        {
                            if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                            {
                                drawerLayout.CloseDrawers();
                                SJAAnalysis(notification.Ids[0]);
                                return;
                            }
                        }
                        await OpenSJAEditPage(notification.Ids[0]);
                        ViewModelBase.Broker.Push(notification);
                    }
                }
            }
        }

        /// <summary>
        /// A handbook update always opens the handbook, after any open drawer has settled. The
        /// notification is pushed once the page has started.
        /// </summary>
        private async Task ProcessHandbookUpdatedToast(params object[] parameters)
        {
            if (parameters.Count() == 1)
            {
                var notificationObject = parameters[0];
                var notification = notificationObject as PushNotification;

                if (notification != null)
                {

                    {
                        if (drawerLayout != null)
                        {
                            if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                            {
                                drawerLayout.CloseDrawers();
                                // HSEHandbook waits until the drawer is idle before OpenHandbook
                                // runs, and the notification is not pushed on this path.
                                HSEHandbook();
                                return;
                            }
                        }
                        await OpenHandbook();
                        ViewModelBase.Broker.Push(notification);
                    }
                }
            }
        }

        /// <summary>
        /// A menu navigation entry. Main menu entries match by Id or IdSecond; user menu entries
        /// match by ItemType. PageType is null for entries that only run an action.
        /// ActivateCallbackTablet, where set, replaces ActivateCallback on tablets.
        /// </summary>
        public class NavPageItem
        {
            /// <summary>
            /// Main menu id. User menu entries leave it at 0 and are matched by ItemType instead.
            /// </summary>
            public int Id;
            /// <summary>
            /// Optional second id for an entry that serves two menu ids; it stays 0 when unused.
            /// </summary>
            public int IdSecond;
            /// <summary>
            /// Also decides in the user menu handlers whether the current page is cancelled first:
            /// activity types skip that step.
            /// </summary>
            public Type PageType;
            /// <summary>
            /// Phone behaviour of the entry. Most callbacks queue their work through
            /// drawerLayout.RunWhenIdle.
            /// </summary>
            public Action ActivateCallback;
            public Action ActivateCallbackTablet;
            /// <summary>
            /// Left at its default value by the main menu entries, which set only Id.
            /// </summary>
            public ItemType ItemType;
        }


        /// <summary>
        /// Signature of the deferred intent start stored in OnProcessIntentStart.
        /// </summary>
        public delegate void OnProcessIntent();

        #endregion


        /// <summary>
        /// Sets the static Instance before the list is built, so other code can reach this activity
        /// through Instance. Entries that share a page under two ids use IdSecond. The two edit
        /// entries have empty callbacks, so they can be looked up and marked as shown without
        /// loading anything.
        /// </summary>
        public MainPage()
        {
            Instance = this;
            // Ids written as numbers must equal the Id values of the ViewModel.Menu rows, because
            // LeftDrawer_ChildClick passes those ids unchanged to NavigateTo.
            NavigationItems = new List<NavPageItem>(){
                new NavPageItem { Id = HourRegistrationPage.PageNavigationId, ActivateCallback = new Action(() => NewHourRegistration()), PageType = typeof(HourRegistrationPage) },
                new NavPageItem { Id = AbsenceRegistrationPage.PageNavigationId, ActivateCallback = new Action(() => NewAbsenceRegistration()), PageType = typeof(AbsenceRegistrationPage) },
                new NavPageItem { Id = WorkhoursOverviewPage.PageNavigationId, ActivateCallback = new Action(() => WorkhoursOverview()), PageType = typeof(WorkhoursOverviewPage) },
                new NavPageItem { Id = NavId.UserChangeStatus, ActivateCallback = new Action(() => ChangeUserStatus()), PageType = typeof(UserChangeStatusPage) },
                new NavPageItem { Id = 106, ActivateCallback = new Action(() => HourBank()), PageType = typeof(MobileHourbankPage) },
                new NavPageItem { Id = 107, ActivateCallback = new Action(() => WorkPlan()), PageType = typeof(WorkPlanPage) },
                new NavPageItem { Id = ExternalHoursOverviewPage.PageNavigationId, ActivateCallback = new Action(() => ExternalHoursSigning()), PageType = typeof(WorkPlanPage) },

                new NavPageItem { Id = NavId.ConsumptionOverview, ActivateCallback = new Action(() => ConsumptionOverview()), PageType = typeof(ConsumptionOverviewPage) },
                new NavPageItem { Id = NavId.ConsumptionRegistration, ActivateCallback = new Action(() => ConsumptionRegistration()), PageType = typeof(ConsumptionRegistrationPage) },
                new NavPageItem { Id = NavId.ProductionOverview, ActivateCallback = new Action(() => ProductionOverview()), PageType = typeof(ProductsOverviewPage) },
                new NavPageItem { Id = NavId.TransportationOverview, ActivateCallback = new Action(() => TransportationOverview()), PageType = typeof(TransportationOverviewPage) },
                new NavPageItem { Id = NavId.TransportationRegistration, ActivateCallback = new Action(() => TransportationRegistration()), PageType = typeof(TransportationRegistrationPage) },
                new NavPageItem { Id = NavId.ProductionRegistration, ActivateCallback = new Action(() => ProductionRegistration()), PageType = typeof(ProductionRegistrationPage) },
                new NavPageItem { Id = NavId.GoodsOverview, ActivateCallback = new Action(() => GoodsOverview()), PageType = typeof(GoodsOverviewPage) },

                new NavPageItem { Id = NavId.ProjectRegistration, ActivateCallback = new Action(() => ProjectRegistration()), PageType = typeof(ProjectRegistrationPage) },
                new NavPageItem { Id = NavId.SubprojectRegistration, ActivateCallback = new Action(() => SubProjectRegistration()), PageType = typeof(SubProjectRegistrationPage) },
                new NavPageItem { Id = 809, ActivateCallback = new Action(() => SubProjectOverview()), PageType = typeof(ProjectChoosingPage) },
                new NavPageItem { Id = 806, ActivateCallback = new Action(() => ProjectOverview()), PageType = typeof(ProjectOverviewPage) },
                new NavPageItem { Id = 899, ActivateCallback = new Action(() => EmergencyPersonnelList()), PageType = typeof(EmergencyProjectSelectPage) },

                new NavPageItem { Id = 203, ActivateCallback = new Action(() => OrderRegistration()), PageType = typeof(OrderRegistrationPage) },
                new NavPageItem { Id = 201, ActivateCallback = new Action(() => OrderAvailableOverview()), PageType = typeof(OrderAvailableOverviewPage) },
                new NavPageItem { Id = 202, ActivateCallback = new Action(() => OrderMyOverview()), PageType = typeof(OrderMyOverviewPage) },

                new NavPageItem { Id = 803, ActivateCallback = new Action(() => DayReport()), PageType = typeof(WeatherLogPage) },
                new NavPageItem { Id = 804, ActivateCallback = new Action(() => SmartCard(SmartCardMode.Byggekort)), PageType = typeof(SmartCardPage) },
                new NavPageItem { Id = 805, ActivateCallback = new Action(() => SmartCard(SmartCardMode.ID06)), PageType = typeof(SmartCardPage) },

                new NavPageItem { Id = 602, ActivateCallback = new Action(() => MachineHourCount()), PageType = typeof(MachineHourCountPage) },
                new NavPageItem { Id = 603, ActivateCallback = new Action(() => MachineRefuelRegistration()), PageType = typeof(MachineRefuelRegistrationPage) },
                new NavPageItem {  Id = 604, ActivateCallback = new Action(() => MachineNewLogEntry()), PageType = typeof(MachineNewLogEntryPage) },
                new NavPageItem { Id = 605, ActivateCallback = new Action(() => MachineFaultReports()), PageType = typeof(MachineFaultReportsPage) },
                new NavPageItem { Id = 606, ActivateCallback = new Action(() => MachineMyFaultReports()), PageType = typeof(MachineMyFaultReportsPage) },
                new NavPageItem { Id = 607, ActivateCallback = new Action(() => MachineNewFaultReport()), PageType = typeof(MachineNewFaultReportPage) },
                new NavPageItem { Id = NavId.FormOverviewTemporaryMachine, ActivateCallback = new Action(() => TemporaryForms(FormsMode.Machine)), PageType = typeof(FormsOverviewTemporaryPage) },
                new NavPageItem { Id = NavId.FormsSubmittedMachine, ActivateCallback = new Action(() => SubmittedForms(FormsMode.Machine)), PageType = typeof(FormsSubmittedPage) },
                new NavPageItem { Id = NavId.MachineRemarksOverview, ActivateCallback = new Action(() => RemarksOverview()), PageType = typeof(MachineRemarksOverviewPage) },

                new NavPageItem { Id = 705, ActivateCallback = new Action(() => ToolsSearch()), PageType = typeof(ToolsSearchPage) },
                new NavPageItem { Id = 701, ActivateCallback = new Action(() => ToolsSearch()), PageType = typeof(ToolsSearchPage) },

                new NavPageItem { Id = 901, ActivateCallback = new Action(() => WorkRoutes()), PageType = typeof(WorkRoutesPage) },
                new NavPageItem { Id = NavId.FormForMachine, ActivateCallback = new Action(() => FormsCategories(FormsMode.Machine)), PageType = typeof(FormsOverviewPage) },
                new NavPageItem { Id = NavId.FormForProject, IdSecond = NavId.FormForProject2, ActivateCallback = new Action(() => FormsCategories(FormsMode.ProjectMode)), PageType = typeof(FormsOverviewPage) },

                new NavPageItem { Id = NavId.DeviationReport, IdSecond = NavId.DeviationReport2, ActivateCallback = new Action(() => DeviationReport()), PageType = typeof(DeviationReportPage) },
                new NavPageItem { Id = NavId.RUHOVerview, ActivateCallback = new Action(() => RUHOverview()), PageType = typeof(RUHOverviewPage) },
                new NavPageItem { Id = NavId.RUHReport, ActivateCallback = new Action(() =>  ReportSwitch()) },
                new NavPageItem { Id = NavId.SJAOverview, ActivateCallback = new Action(SJAOverview), PageType = typeof(Pages.Mobile.SafeJobAnalysis.SJAOverviewPage)},
                new NavPageItem { Id = NavId.SJAAnalysis, ActivateCallback = new Action(() => SJAAnalysis()), PageType = typeof(Pages.Mobile.SafeJobAnalysis.SJAEditPage)},
                new NavPageItem { Id = NavId.HSEHandbook, ActivateCallback = new Action(() => HSEHandbook()), PageType = typeof(Pages.Mobile.SafeJobAnalysis.SJAOverviewPage)},
                new NavPageItem { Id = NavId.ImprovementObservation, ActivateCallback = new Action(() => ImprovementObservation()), PageType = typeof(Pages.Mobile.IAS.IASOverviewPage)},

                new NavPageItem { Id = NavId.ProjectSubmitPhotos, IdSecond = NavId.ProjectSubmitPhotos2, ActivateCallback = new Action(() => SubmitProjectPhotos()), PageType = typeof(ProjectSubmitPhotosPage) },
                new NavPageItem { Id = NavId.SubmittedPhotosOverview, ActivateCallback = new Action(() => SubmittedPhotosOverview()), PageType = typeof(SubmittedPhotosOverviewPage) },
                new NavPageItem { Id = NavId.FormsOverviewTemporaryProject, IdSecond=NavId.FormsOverviewTemporaryProject2, ActivateCallback = new Action(() => TemporaryForms(FormsMode.ProjectMode)), PageType = typeof(FormsOverviewTemporaryPage) },
                new NavPageItem { Id = NavId.FormsSubmittedProject, IdSecond=NavId.FormsSubmittedProject2, ActivateCallback = new Action(() => SubmittedForms(FormsMode.ProjectMode)), PageType = typeof(FormsSubmittedPage) },

                new NavPageItem { Id = 104, ActivateCallback = new Action(() => RulesForRegistrationPage()), PageType = typeof(RulesForRegistrationPage) },
                new NavPageItem { Id = 1001, ActivateCallback = new Action(() => RegistrationNewTripLog()), PageType = typeof(RegistrationNewTripLogPage) },
                new NavPageItem { Id = 1002, ActivateCallback = new Action(() => TripLogOverview()), PageType = typeof(TripLogOverviewPage) },

                new NavPageItem { ItemType = ItemType.User, ActivateCallback = new Action(() => Profile()), ActivateCallbackTablet = new Action(() => TabletProfile()), PageType = typeof(UserProfilePage) },
                new NavPageItem { ItemType = ItemType.Competences, ActivateCallback = new Action(() => Competences()), ActivateCallbackTablet = new Action(() => Competences())},
                new NavPageItem { ItemType = ItemType.Suggestions, ActivateCallback = new Action(() => Suggestions()), ActivateCallbackTablet = new Action(() => TabletProfile(ProfileSection.EditWorkhoursSuggestion)), PageType = typeof(EditWorkhoursSuggestionsPage) },
                new NavPageItem { ItemType = ItemType.Notifications, ActivateCallback = new Action(() => { }), ActivateCallbackTablet = new Action(() => { }), PageType = null },
                new NavPageItem { ItemType = ItemType.Settings, ActivateCallback = new Action(() => UserSettings()), ActivateCallbackTablet = new Action(() => TabletUserSettings()), PageType = typeof(SettingsPage) },
                new NavPageItem { ItemType = ItemType.NewsFromCompany, ActivateCallback = new Action(() => News()), ActivateCallbackTablet = new Action(() => TabletNews()), PageType = typeof(NewsPage) },
                new NavPageItem { ItemType = ItemType.NewsFromMidaTo, ActivateCallback = new Action(() => MidaToNews()), ActivateCallbackTablet = new Action(() => TabletMidaToNews()), PageType = typeof(MidaToNewsPage) },
                new NavPageItem { ItemType = ItemType.ChangeCompany, ActivateCallback = new Action(() => ChangeCompany()), ActivateCallbackTablet = new Action(() => TabletChangeCompany()), PageType = typeof(ChangeCompanyPage) },
                new NavPageItem { ItemType = ItemType.SuperUser, ActivateCallback = new Action(() => SuperUser()), PageType = typeof(SwitchUserPage) },
                new NavPageItem { ItemType = ItemType.Help, ActivateCallback = new Action(() => Help()), PageType = typeof(UserGuidePage) },
                new NavPageItem { ItemType = ItemType.Logout, ActivateCallback = new Action(() => SignOut()), PageType = null },
                new NavPageItem { ItemType = ItemType.HelpVideos, ActivateCallback = new Action(() => HelpVideos()), PageType = null },
                new NavPageItem { ItemType = ItemType.Feedback, ActivateCallback = new Action(() => Feedback()), PageType = typeof(FeedbackPage) },
                new NavPageItem { ItemType = ItemType.PrivacyPolicy, ActivateCallback = new Action(() => PrivacyPolicy()), PageType = typeof(PrivacyPolicyPage) },
                new NavPageItem { ItemType = ItemType.ContactsList, ActivateCallback = new Action(() => ContactsList()), PageType = typeof(ContactsOverviewPage) },
                /* Edit Pages */
                new NavPageItem { Id = HourRegistrationPage.EditPageNavigationId, ActivateCallback = new Action(() => {}), PageType = typeof(HourRegistrationPage) },
                new NavPageItem { Id = AbsenceRegistrationPage.EditPageNavigationId, ActivateCallback = new Action(() => {}), PageType = typeof(AbsenceRegistrationPage) },
                new NavPageItem { Id = 610, ActivateCallback = new Action(() => MachinesOverview()), PageType = typeof(MachinesOverviewPage) },
                new NavPageItem { Id = 2010, ActivateCallback = new Action(() => RoadReference()), PageType = typeof(RoadReferencePage) },
            };

            // Kept separately because every drawer handler compares tapped items against the
            // logout type before the general lookup.
            LogoutNavItem = NavigationItems.Find(item => item.ItemType == ItemType.Logout);
        }

        /// <summary>
        /// Both are read through the singletons on every access rather than held in fields.
        /// </summary>
        MainViewModel ViewModel => MainViewModel.Instance;
        SyncViewModel SyncViewModel => SyncViewModel.Instance;

        /// <summary>
        /// LaunchMode is SingleTop, so a notification tap while this activity is on top arrives
        /// here instead of creating a new instance, and the intent is processed at once.
        /// </summary>
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            await this.ProcessIntent(intent);
        }

        /// <summary>
        /// Returns the first signing certificate's digest as lowercase hex, or null when the
        /// package is missing or has no signatures.
        /// </summary>
        public string GetSignature(PackageManager pm, string packageName)
        {
            try
            {
                // The Signatures flag is required for packageInfo.Signatures to be filled in.
                PackageInfo packageInfo = pm.GetPackageInfo(packageName, PackageInfoFlags.Signatures);

                if (packageInfo == null ||
                        packageInfo.Signatures == null ||
                        packageInfo.Signatures.Count() == 0 ||
                        packageInfo.Signatures[0] == null)
                {
                    return null;
                }

                // Only the first certificate is hashed, even when the package has several.
                return SignatureDigest(packageInfo.Signatures[0]);
            }
            catch (PackageManager.NameNotFoundException)
            {
                // An unknown package name gives null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// SHA1 over the raw certificate bytes. Any failure returns null instead of throwing.
        /// </summary>
        private string SignatureDigest(Signature sig)
        {
            byte[] signature = sig.ToByteArray();
            try
            {
                Java.Security.MessageDigest md = Java.Security.MessageDigest.GetInstance("SHA1");
                byte[] digest = md.Digest(signature);
                return ByteArrayToString(digest);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so a 20-byte SHA1 digest becomes a 40-character
        /// string.
        /// </summary>
        public string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (var currentByte in ba)
            {
                // x2 always gives two lowercase digits: 0x0A becomes "0a" and 0xFF becomes "ff",
                // so the output length is twice the byte count.
                hex.AppendFormat("{0:x2}", currentByte);
            }

            return hex.ToString();
        }


        /// <summary>
        /// The saved bundle is ignored and null is passed to the base, so Android never restores
        /// fragments itself. It is still checked below to decide whether the starting orientation
        /// should be recorded.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(null);
            // The barcode scanner is initialized with the application before any page can open it.
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Application);

            APP_PackageName = PackageName;
            // Computed on every creation. GetSignature returns null on any lookup failure, so
            // later readers must accept a null value.
            APP_SHA1 = GetSignature(PackageManager, APP_PackageName);

            var intent = Intent;

            // The orientation is recorded only on a fresh start. NavigateToDashboard compares
            // against it to tell a rotation from a first launch.
            if (bundle == null)
            {
                previousOrientation = Resources.Configuration.Orientation;
            }

            // Initialize PushNotificationHub if needed; the token reaches the server (log-off clears the subscriber).
            ViewModelBase.Broker.HandleReceived -= RegisterPushHandleAsync;
            // Removing before adding means that creating the activity again still leaves a single
            // subscription on the shared broker.
            ViewModelBase.Broker.HandleReceived += RegisterPushHandleAsync;
            // The handle is requested only after the subscription above is in place.
            PushNotificationService.Instance.RegisterHandle();

            // If the login screen has not been loaded in this process, this activity cannot run.
            // It forwards any notification "bundle" extra to the login screen and finishes before
            // any layout is inflated, so none of the view fields are set on this path.
            if (!LoginPage.LoginPageLoaded)
            {
                var loader = new Intent(this, typeof(LoginPage));
                var loaderBundle = intent.GetBundleExtra("bundle");
                if (loaderBundle != null)
                {
                    loader.PutExtra("bundle", loaderBundle);
                }
                // ClearTop reuses an existing login activity instead of stacking a new one over
                // this finishing dashboard.
                loader.AddFlags(ActivityFlags.ClearTop);
                StartActivity(loader);
                Finish();
                return;
            }

            // Navigation is bound to this activity before any page is placed into its container.
            NavigationManager.Initialize(this);

            // Phones are locked to portrait. Drawer widths and rotation handling apply only to
            // tablets.
            if (!DeviceManager.IsTablet)
            {
                RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
            }

            SetContentView(Resource.Layout.Main);
            // The header layout is exposed as MainPage.View for other code.
            View = FindViewById<MidaToInterceptLinearLayout>(Resource.Id.headerLayout);

            ToasterManager.Initialize(FindViewById<FrameLayout>(Resource.Id.menu_sector));
            Window.SetBackgroundDrawable(null);

            drawerLayout = FindViewById<MidaToDrawerLayout>(Resource.Id.drawerLayout);
            // Drawer lock handling; both handlers are detached again in OnDestroy.
            drawerLayout.DrawerOpened += DrawerLayout_DrawerOpened;
            drawerLayout.DrawerClosed += DrawerLayout_DrawerClosed;
            leftDrawer = FindViewById<MidaToExpandableListView>(Resource.Id.leftDrawer);
            // Hardware layers keep the drawer content cached while it slides.
            leftDrawer.SetLayerType(LayerType.Hardware, null);
            rightDrawer = FindViewById<MidaToFrameLayoutWithPercent>(Resource.Id.rightDrawer);
            rightDrawer.SetLayerType(LayerType.Hardware, null);
            userMenu = FindViewById<MidaToExpandableListView>(Resource.Id.userMenu);
            profileImage = FindViewById<SvgImageView>(Resource.Id.profile_image);
            userOfflineMenu = FindViewById<LinearLayout>(Resource.Id.user_menu_offline_layout);
            offlineMenuTextView = FindViewById<MidaToTextView>(Resource.Id.offline_menu_text);
            offlineUserMenuTitle = FindViewById<MidaToTextView>(Resource.Id.offline_menu_title);
            goOnlineButton = FindViewById<MidaToButton>(Resource.Id.go_online_button);
            goOnlineButton.Click += GoOnlineButton_Click;

            menuImage = FindViewById<SvgImageView>(Resource.Id.menu_button_image);
            menuArrowImage = FindViewById<SvgImageView>(Resource.Id.menu_arrow_image);
            MenuView = FindViewById<FrameLayout>(Resource.Id.menu_sector);
            MenuView.Click += MenuSector_Click;
            homeImage = FindViewById<SvgImageView>(Resource.Id.logo_image);
            companyTextView = FindViewById<MidaToTextView>(Resource.Id.logo_text);
            userMenuNotificationTextView = FindViewById<MidaToTextView>(Resource.Id.user_menu_notification_text);
            profileArrowImage = FindViewById<SvgImageView>(Resource.Id.profile_arrow_image);
            profileSector = FindViewById<FrameLayout>(Resource.Id.profile_sector);
            profileSector.Click += ProfileSector_Click;
            profilePanel = FindViewById<FrameLayout>(Resource.Id.profile_panel);
            profileIconImage = FindViewById<MidaToCircleImageView>(Resource.Id.profile_icon_image);
            homeSection = FindViewById<LinearLayout>(Resource.Id.home_layout);
            homeSection.Click += HomeSection_Click;

            // Both drawers start locked closed and can be opened only through the header buttons.
            // DrawerOpened unlocks the one that opened.
            drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            drawerLayout.DrawerStateChanged += DrawerLayout_DrawerStateChanged;
            drawerLayout.FocusableInTouchMode = false;
            // A transparent scrim leaves the page under an open drawer undimmed.
            drawerLayout.SetScrimColor((int)Color.Transparent);

            // This activity implements both group listeners, so it receives expand and collapse
            // events for the main menu.
            leftDrawer.SetOnGroupExpandListener(this);
            leftDrawer.SetOnGroupCollapseListener(this);
            // With transcript mode off, the lists do not jump to the bottom when their data
            // changes.
            leftDrawer.TranscriptMode = TranscriptMode.Disabled;
            leftDrawer.OverScrollMode = OverScrollMode.Never;
            userMenu.TranscriptMode = TranscriptMode.Disabled;
            userMenu.OverScrollMode = OverScrollMode.Never;

            // After five menu taps the logo button becomes the hamburger icon. MenuSector_Click
            // stops counting at five.
            if (ViewModel.MenuTapCount >= 5)
            {
                menuImage.LayoutParameters.Height = ValueConverterManager.DpToPx(18);
                menuImage.SetSvg(this, Resource.Raw.Hamburger, null, null, true);
            }

            // Must run before the click handlers are attached, because the handlers index into the
            // adapters' lists.
            ChangeUser();

            // The user menu gets item, child and group handlers; the main menu gets only child and
            // group handlers.
            userMenu.ItemClick += RightDrawer_ItemClick;
            userMenu.ChildClick += UserMenu_ChildClick;
            userMenu.GroupClick += UserMenu_GroupClick;
            leftDrawer.ChildClick += LeftDrawer_ChildClick;
            leftDrawer.GroupClick += LeftDrawer_GroupClick;

            // Applies the tablet drawer widths for the starting orientation.
            // OnConfigurationChanged handles later changes.
            SetDrawersWidth(Resources.Configuration.Orientation);

            // Recorded again after layout, so NavigateToDashboard compares against the current
            // orientation.
            previousOrientation = Resources.Configuration.Orientation;

            // Puts the header and drawers in online or offline state as the activity starts.
            SwitchOnlineMode(!ViewModelBase.IsOffline);
            

            // A "bundle" extra means the launch came from a notification. Handling it is deferred
            // through OnProcessIntentStart, which other code invokes once the dashboard is ready,
            // so processing does not run during creation.
            if (intent.GetBundleExtra("bundle") != null)
            {
                OnProcessIntentStart = new OnProcessIntent(StartProcessIntent);
            }

            // A non-empty sync start extra means the user asked to go online from the sync screen.
            // The dashboard is shown only when that attempt does not return OK; on success,
            // navigation is left to the online transition.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra(SyncPage.SYNC_START_INTENT_KEY)))
            {
                // try go online
                var response = await AppStateManager.TryToGoOnline();
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // go to dashboard normally
                    NavigateToDashboard();
                }
            }
            else
            {
                // got to dashboard normally
                NavigateToDashboard();
            }

            // The survey service is allowed to show with this activity after the dashboard
            // navigation has been started.
            ViewModelBase.SurveyService.AllowShowing(this);
        }

        /// <summary>
        /// Sends the device's push token to the server (/Authorize/PushNotifications) and keeps it once accepted.
        /// </summary>
        private static async Task RegisterPushHandleAsync(MidaTo.Shared.Models.PushNotifications.DeviceHandle handle)
        {
            // A failed registration stores nothing, so the saved handle keeps its previous value.
            if ((await ViewModelBase.DataManager.RegisterPushHandleAsync(handle)).StatusCode == System.Net.HttpStatusCode.OK)
            {
                Settings.Instance.PushHandle = handle.Handle;
            }
        }

        /// <summary>
        /// Processes the intent this activity was started with. OnCreate stores this method in
        /// OnProcessIntentStart.
        /// </summary>
        private async void StartProcessIntent()
        {
            Intent intent = Intent;
            await this.ProcessIntent(intent);
        }

        /// <summary>
        /// Notification handlers are registered on every call before the intent is examined, so a
        /// notification arriving through OnNewIntent finds its delegates even if creation took
        /// another path.
        /// </summary>
        private async Task ProcessIntent(Intent intent)
        {
            RegisterNotificationHandlers();

            // Cleared first so a deferred start can fire at most once, even when the method
            // returns early below.
            OnProcessIntentStart = null;

            // An intent replayed from the recents list carries the old notification extras. Acting
            // on it again would reopen a stale target, so it is dropped.
            if ((intent.Flags & ActivityFlags.LaunchedFromHistory) == ActivityFlags.LaunchedFromHistory)
            {
                return;
            }

            var bundleIntent = intent.GetBundleExtra("bundle");

            // The whole intent is handed to the same NotificationHandler instance that the
            // delegates were registered with.
            await NotificationHandler.Instance.HandleIntent(intent);
        }

        protected override async void OnResume()
        {
            Intent intent = Intent;

            base.OnResume();

            layout = FindViewById<MidaToInterceptLinearLayout>(Resource.Id.headerLayout);

            #region Console Debug And Checker

            // These three subscriptions have matching removals in OnPause. Unlike the console
            // handlers below, they are not removed before being added.
            MidaTo.Shared.Models.Menu.Instance.InstanceNameChanged += MidaTo_Shared_Models_Menu_Instance_InstanceNameChanged;
            ViewModel.MessageReceived += ViewModel_MessageReceived;
            SyncViewModel.OnSyncStatus += OnSyncStatusChanged;

            // The console overlay exists only in layouts that include it. Its handlers are removed
            // before being added, so resuming more than once never attaches duplicates.
            conHost = FindViewById<MidaToTouchMovableView>(Resource.Id.conHost);
            if (conHost != null)
            {
                // The overlay appears only while the console logger setting is on.
                conHost.Visibility = (Settings.Instance.ConsoleLogger) ? ViewStates.Visible : ViewStates.Gone;
                deleteFrameLayout = FindViewById<FrameLayout>(Resource.Id.conHostDeleteFL);
                conHostCPYWRNFrameLayout = FindViewById<FrameLayout>(Resource.Id.conHostCPYWRNFrameLayout);

                listView = FindViewById<ListView>(Resource.Id.conHostRel);

                // A new adapter over the shared log is built on every resume.
                logAdapter = new Adapters.LogConAdapter(this, ConsoleLogger.Instance.Log);
                listView.Adapter = logAdapter;

                deleteFrameLayout.Click -= OnDeleteLog;
                deleteFrameLayout.Click += OnDeleteLog;
                conHostCPYWRNFrameLayout.Click -= ConHostCPYWRNFrameLayout_Click;
                conHostCPYWRNFrameLayout.Click += ConHostCPYWRNFrameLayout_Click;

                ConsoleLogger.Instance.NewLogItem -= Instance_NewLogItem;
                ConsoleLogger.Instance.NewLogItem += Instance_NewLogItem;
            }

            #endregion

            ViewModelBase.ApplicationStateChanged += OnApplicationStatteChanged;
            NetMon.ConnectionStateChanged += OnConnectionChanged;
            
            // Listeners are attached above on every resume. The move-pending refresh below runs
            // only when the previous activity was this same instance and no activity result just
            // came back. The one-shot flag is cleared here so that only a single resume is
            // skipped.
            if (Vector.Xamarin.Resolver.Resolve<Vector.Xamarin.Plugins.CurrentActivity.ICurrentActivity>().PreviousActivity != this || isFromOtherSource)
            {
                isFromOtherSource = false;
                return;
            }

            // After a pending move, the menus and dashboard are rebuilt from fresh data, and then
            // the user is returned to the main page so that no page built on the old settings
            // stays open.
            if (Settings.Instance.MovePending)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                // Forced reload of the main view model, which holds both menu lists.
                await ViewModel.GetInititalizeAsync(true);

                rightMenuAdapter?.NotifyDataSetChanged();
                leftMenuAdapter?.NotifyDataSetChanged();
                BasePage page = NavigationManager.currentPage;
                if (page != null)
                {
                    if (page.GetType() == typeof(MobileDashboardPage) || page.GetType() == typeof(TabletDashboardPage))
                    {
                        // Only a dashboard page is told about the changed settings. Any other page
                        // is left to the return to the main page below.
                        page.NotifySettingsChanged();
                    }
                }

                ProgressManager.End();
                NavigationManager.BackwardToMainPage(false);
            }

            // The update check runs on every resume that gets past the early return above.
            UpdateAppManager.CheckForAppUpdate(this);
        }

        private void ConHostCPYWRNFrameLayout_Click(object sender, EventArgs e)
        {
            ClipboardManager cbm = (ClipboardManager)GetSystemService(ClipboardService);

            // Only warnings are copied, joined by CRLF. Nothing is copied when there are none.
            var warnings = ConsoleLogger.Instance.Log.Where(x => x.LogiInfo == LogInfo.warning).Select(y => y.Content);
            if (warnings != null && warnings.Any())
            {
                // The clip label is fixed; the text is every warning entry in log order.
                cbm.PrimaryClip = ClipData.NewPlainText("SDCONLOG", string.Join("\r\n", warnings));
            }
        }

        private void OnDeleteLog(object sender, EventArgs e)
        {
            ConsoleLogger.Instance.LogClearOnNextUpdate();
        }

        /// <summary>
        /// Log entries can arrive from any thread, so the adapter refresh is posted to the UI
        /// thread.
        /// </summary>
        private void Instance_NewLogItem()
        {
            RunOnUiThread(() =>
            {
                logAdapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Every handler attached in OnResume is detached here, so a paused activity gets no state,
        /// sync or connection events and holds no reference from the shared singletons. Add and
        /// remove handlers in pairs across the two methods.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            MidaTo.Shared.Models.Menu.Instance.InstanceNameChanged -= MidaTo_Shared_Models_Menu_Instance_InstanceNameChanged;
            ViewModel.MessageReceived -= ViewModel_MessageReceived;
            SyncViewModel.OnSyncStatus -= OnSyncStatusChanged;

            ViewModelBase.ApplicationStateChanged -= OnApplicationStatteChanged;
            NetMon.ConnectionStateChanged -= OnConnectionChanged;
        }

        /// <summary>
        /// The no-connection dialog is shown only when moving from online to no connection, for a
        /// user who is not impersonating, and only when offline support is enabled by the
        /// registration rules.
        /// </summary>
        private void OnConnectionChanged(ConnectionStatus status)
        {
            if (ViewModelBase.AppState == ApplicationState.Online && status == ConnectionStatus.Lost
                && !Settings.Instance.IsImpersonated && RegistrationRules.Instance.OfflineSupport)
            {
                AppStateManager.ShowNoInternetConnectionDialogWhenStateChanged(this);
            }
        }

        /// <summary>
        /// Static handlers are detached and the static View reference is cleared. This lets the
        /// destroyed activity be collected even though MainPage.View and the Menu instance event
        /// are static.
        /// </summary>
        protected override void OnDestroy()
        {
            if (drawerLayout != null)
            {
                drawerLayout.DrawerClosed -= DrawerLayout_DrawerClosed;
                drawerLayout.DrawerOpened -= DrawerLayout_DrawerOpened;
            }

            // The view fields are nulled so the destroyed activity's views are no longer reachable
            // through this instance.
            drawerLayout = null;
            userMenu = null;
            leftDrawer = null;
            menuImage = null;
            homeImage = null;
            profileImage = null;

            MidaTo.Shared.Models.Menu.Instance.InstanceNameChanged -= MidaTo_Shared_Models_Menu_Instance_InstanceNameChanged;
            View = null;
            ViewModel.MessageReceived -= ViewModel_MessageReceived;
            base.OnDestroy();
        }

        /// <summary>
        /// Shows a message sent by the main view model as a single-instance alert with a translated
        /// Ok button.
        /// </summary>
        void ViewModel_MessageReceived(string message, string title)
        {
            AlertManager.ShowSingleInstance(title, message, LocalizationManager.Translate("Ok"), null);
        }

        #region View Handling

        /// <summary>
        /// Machine remarks overview. Machines data loads without force, and the remarks filter is
        /// reset before the fetch, so the overview opens unfiltered.
        /// </summary>
        private void RemarksOverview()
        {
            // Every menu action below runs only after the drawer is idle. Each one loads its data,
            // and on a non-OK result ends the progress indicator and shows the error without
            // leaving the current page. Only on success is the back stack erased and the target
            // opened as the new start page.
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                viewModel.ResetRemarksFilter();
                result = await viewModel.GetRemarksOverviewAsync(true, 20, 0);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                MachineNewLogEntryPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineRemarksOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Submitted forms for the given mode. The machine and project menu entries pass different
        /// FormsMode values to it.
        /// </summary>
        private void SubmittedForms(FormsMode mode)
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                BaseResult result = await FormsViewModel.Instance.GetInitializeAsync(mode, FormType.Submitted);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(FormsSubmittedPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Temporary forms for the given mode. The forms are initialized as FormType.Temp, then the
        /// items holding temporary forms are fetched, and both calls must succeed.
        /// </summary>
        private void TemporaryForms(FormsMode mode)
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                FormsViewModel viewModel = FormsViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(mode, FormType.Temp);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.GetItemsWithTemporaryFormsAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(FormsOverviewTemporaryPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Menu entry for new hours. It waits for the drawer and then runs the shared creation
        /// method, which the reminder notification also uses.
        /// </summary>
        protected void NewHourRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                await this.NewHourRegistrationAsync();
            });
        }

        /// <summary>
        /// Both registration pages' scroll positions are reset, since hours and absence share the
        /// same workhour item flow.
        /// </summary>
        protected async Task NewHourRegistrationAsync()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            WorkHoursViewModel viewModel = WorkHoursViewModel.Instance;

            // Loaded without force and with no date range.
            BaseResult result = await viewModel.GetInitializeAsync(false, null, null);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }
            // A new item of type Hours is created before any navigation.
            result = await viewModel.CreateWorkoutItemAsync(HoursRegistrationType.Hours);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }

            NavigationManager.EraseBackStack();
            HourRegistrationPage.ScrollPosition = 0;
            AbsenceRegistrationPage.ScrollPosition = 0;
            NavigationManager.ForwardAndSaveStartPage(typeof(HourRegistrationPage), NavigationItemToShow);
        }

        /// <summary>
        /// Registration rules come from the work hours view model; only that call decides whether
        /// the page opens.
        /// </summary>
        protected void RulesForRegistrationPage()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await WorkHoursViewModel.Instance.GetRegistrationRulesAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(RulesForRegistrationPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// New trip log: initialize, create a new entry, reset the page's scroll position, then
        /// open the page.
        /// </summary>
        protected void RegistrationNewTripLog()
        {
            drawerLayout.RunWhenIdle(
                async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));

                    TriplogViewModel viewModel = TriplogViewModel.Instance;

                    var result = await viewModel.GetInitializeAsync();
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }

                    result = await viewModel.CreateNewAsync();
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }

                    NavigationManager.EraseBackStack();
                    RegistrationNewTripLogPage.ScrollPosition = 0;
                    NavigationManager.ForwardAndSaveStartPage(typeof(RegistrationNewTripLogPage), NavigationItemToShow);
                });
        }

        /// <summary>
        /// Trip log overview. It needs only the initialization call to succeed.
        /// </summary>
        protected void TripLogOverview()
        {
            drawerLayout.RunWhenIdle(
                async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));

                    var result = await TriplogViewModel.Instance.GetInitializeAsync();

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }

                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(TripLogOverviewPage), NavigationItemToShow);
                });
        }

        /// <summary>
        /// The same sequence as NewHourRegistrationAsync with the Absence type, run from the
        /// drawer's idle queue.
        /// </summary>
        protected void NewAbsenceRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                WorkHoursViewModel viewModel = WorkHoursViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false, null, null);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateWorkoutItemAsync(HoursRegistrationType.Absence);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                NavigationManager.EraseBackStack();
                AbsenceRegistrationPage.ScrollPosition = 0;
                HourRegistrationPage.ScrollPosition = 0;
                NavigationManager.ForwardAndSaveStartPage(typeof(AbsenceRegistrationPage), NavigationItemToShow);
            });
        }

        private void SubmitProjectPhotos()
        {
            // Read before queuing, so the queued action works on this instance when it runs.
            var viewModel = ProjectsViewModel.Instance;

            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await viewModel.GetInitializeAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreatePhotoBucketAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                // Marks the next start of the photos page as its first.
                ProjectSubmitPhotosPage.InitialStart = true;
                NavigationManager.ForwardAndSaveStartPage(typeof(ProjectSubmitPhotosPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Project registration: initialize, create a project item, erase the page's static state,
        /// then open.
        /// </summary>
        protected void ProjectRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = ProjectsViewModel.Instance;

                var result = await viewModel.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateProjectItemAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                ProjectRegistrationPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(ProjectRegistrationPage), NavigationItemToShow);

            });
        }

        protected void SubProjectRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = SubProjectsViewModel.Instance;

                // The current project for subprojects is reset before loading.
                viewModel.ReSetCurrentProjectForSubprojects();
                var result = await viewModel.GetInitializeAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    result = await viewModel.CreateProjectItemAsync();
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }
                }
                else
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(SubProjectRegistrationPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Emergency personnel list. Staff data must load before the project selection page opens.
        /// </summary>
        protected void EmergencyPersonnelList()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = StaffViewModel.Instance;

                var result = await viewModel.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // This handler ends the progress indicator before navigating; the others leave
                // that to the target page.
                ProgressManager.End();

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(EmergencyProjectSelectPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Submitted photos: initialization and the photos fetch must both succeed.
        /// </summary>
        protected void SubmittedPhotosOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                SubmittedPhotosViewModel viewModel = SubmittedPhotosViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.GetSubmittedPhotosAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(SubmittedPhotosOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// New order: initialize, create a new order, erase the page state, then open.
        /// </summary>
        protected void OrderRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                OrdersViewModel viewModel = OrdersViewModel.Instance;

                var result = await viewModel.GetInitializeAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateNewAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                OrderRegistrationPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(OrderRegistrationPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Available orders overview; only the initialization result decides whether it opens.
        /// </summary>
        protected void OrderAvailableOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                OrdersViewModel viewModel = OrdersViewModel.Instance;

                var result = await viewModel.GetInitializeAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(OrderAvailableOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// The same load as the available orders; only the target page differs.
        /// </summary>
        protected void OrderMyOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                OrdersViewModel viewModel = OrdersViewModel.Instance;

                var result = await viewModel.GetInitializeAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(OrderMyOverviewPage), NavigationItemToShow);
            });
        }


        /// <summary>
        /// Opens the weather log page once a weather log has been created in the projects view
        /// model.
        /// </summary>
        protected void DayReport()
        {
            var viewModel = ProjectsViewModel.Instance;

            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                // This first result is overwritten without being checked, so only the weather log
                // creation decides whether the page opens.
                BaseResult result = await viewModel.GetInitializeAsync();

                result = await viewModel.CreateWeatherLogAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(WeatherLogPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Menu path, and drawer-deferred notification path, to the smart card page. A
        /// notification, when given, is pushed after OnSmardCardPage returns.
        /// </summary>
        protected void SmartCard(SmartCardMode mode, PushNotification notification = null)
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                await OpenSmardCardPage(mode);
                if (notification != null)
                {
                    ViewModelBase.Broker.Push(notification);
                }
            });
        }

        /// <summary>
        /// Loads smart card data for the mode, then opens the page as a start page together with
        /// the matching menu entry.
        /// </summary>
        private async Task OpenSmardCardPage(SmartCardMode mode)
        {
            SmartCardViewModel viewModel = SmartCardViewModel.Instance;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await viewModel.GetInitializeAsync(mode);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }
            // Maps the mode to the menu id of its entry. Every mode other than Byggekort uses the
            // ID06 entry.
            int navId = mode == SmartCardMode.Byggekort ? 804 : 805;
            // NavigationItemToShow is set here because notification paths reach this method
            // without going through NavigateTo.
            NavPageItem navInfo = NavigationItems.Find(nav => nav.Id == navId);
            NavigationItemToShow = navInfo;
            NavigationManager.EraseBackStack();
            NavigationManager.ForwardAndSaveStartPage(typeof(SmartCardPage), NavigationItemToShow);
        }

        /// <summary>
        /// Machine hour count: initialize machines data, create the hours entry, erase the page
        /// state, then open.
        /// </summary>
        protected void MachineHourCount()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                var result = await viewModel.GetInitializeAsync(false);
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateHoursAsync();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                MachineHourCountPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineHourCountPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// New machine log entry: the same steps with a log entry instead of hours.
        /// </summary>
        protected void MachineNewLogEntry()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateLogEntryAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                MachineNewLogEntryPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineNewLogEntryPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Refuel registration: the same steps, creating a fuel entry.
        /// </summary>
        protected void MachineRefuelRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateFuelAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                MachineRefuelRegistrationPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineRefuelRegistrationPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// New fault report: the same steps, creating a fault report.
        /// </summary>
        protected void MachineNewFaultReport()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                result = await viewModel.CreateNewFaultReportAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                MachineNewFaultReportPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineNewFaultReportPage), NavigationItemToShow);
            });
        }

        protected void MachineFaultReports()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // The filter is reset and submitted-by is made visible. The my-reports entry sets
                // it to false instead.
                viewModel.Filter.Reset();
                viewModel.Filter.SubmittedByVisible = true;

                result = await viewModel.ApplyFilterAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineFaultReportsPage), NavigationItemToShow);
            });
        }

        protected void MachineMyFaultReports()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                MachinesViewModel viewModel = MachinesViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                viewModel.Filter.Reset();
                // Hidden here, unlike the all-reports entry.
                viewModel.Filter.SubmittedByVisible = false;

                result = await viewModel.ApplyFilterAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachineMyFaultReportsPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Tools search. Menu ids 705 and 701 both use it, and its page state is erased before
        /// opening.
        /// </summary>
        protected void ToolsSearch()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                ToolsViewModel viewModel = ToolsViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                Pages.ToolsSearchPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(ToolsSearchPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Work routes; only the initialization result decides whether the page opens.
        /// </summary>
        protected void WorkRoutes()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                WorkRoutesViewModel viewModel = WorkRoutesViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(WorkRoutesPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Categories for a new form, in machine or project mode.
        /// </summary>
        protected void FormsCategories(Shared.Models.Forms.FormsMode mode)
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                FormsViewModel viewModel = FormsViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(mode, FormType.New);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(FormsOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Asks which deviation type to create: the first button creates an RUE report, the second
        /// a QD report. Neither path waits for the drawer.
        /// </summary>
        private void ReportSwitch()
        {
            TwoButtonsPopup twoButtons = new TwoButtonsPopup(this, LocalizationManager.Translate("RUE"), LocalizationManager.Translate("QualityDeviation"),
                async () =>
                {
                    await RUHReport(reportType: ReportType.RUE);
                },
                async () =>
                {
                    await RUHReport(reportType: ReportType.QD);
                });

            twoButtons.SetIconVisibility(ViewStates.Gone);
            twoButtons.SetHeaderTextWithHtml(LocalizationManager.Translate("DeviationType"), false);
            twoButtons.SetHeaderVisibility(ViewStates.Visible);
            twoButtons.SetTitleTextWithHtml(LocalizationManager.Translate("DeviationTypeDialogMessage"));
            twoButtons.Show(true);
        }

        /// <summary>
        /// An id of 0 or less creates a new report of the given type. A positive id loads that
        /// report, or reuses it when it is already current, and opens its comments with the edit
        /// page placed beneath, so Back leads to the report.
        /// </summary>
        private async Task RUHReport(int id = 0, ReportType reportType = ReportType.RUE)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var viewModel = RUHViewModel.Instance;

            var result = await viewModel.GetInitializeAsync(true);

            bool restoreStack = false;

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }

            // The filter is reset on every call, including the calls from notifications.
            viewModel.ResetFilter();

            if (id <= 0)
            {
                result = await viewModel.CreateNewAsync(reportType);
            }
            else
            {
                // A stub holding only the type and id is passed to SetCurrentItemAsync.
                RUHReport report = new RUHReport(reportType) { Id = id };

                // The current report is replaced only when the id differs; otherwise result keeps
                // the initialization result.
                if (id != viewModel.CurrentReportId)
                {
                    result = await viewModel.SetCurrentItemAsync(report);
                }
                // Set for every positive id, whether the report was reused or loaded.
                restoreStack = true;
            }

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }
            NavigationManager.EraseBackStack();
            if (restoreStack)
            {
                NavigationManager.AddToBackStack(typeof(RUHEditPage));
            }
            // Example: id 42 opens RUHCommentsPage with RUHEditPage beneath it; id 0 opens only
            // RUHEditPage.
            NavigationManager.Forward((restoreStack) ? typeof(RUHCommentsPage) : typeof(RUHEditPage));
        }

        private void RUHOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = RUHViewModel.Instance;

                var result = await viewModel.GetInitializeAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                viewModel.ResetFilter();
                // The overview opens even if fetching the reports fails, because this result is
                // not checked.
                result = await viewModel.GetRUHReportsAsync(true);

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(RUHOverviewPage), NavigationItemToShow);
            });
        }


        /// <summary>
        /// Drawer-deferred entry point. The menu passes no id and gets a new analysis; the
        /// notification paths pass the analysis id.
        /// </summary>
        private void SJAAnalysis(int id = 0)
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                await this.OpenSJAEditPage(id);
            });
        }

        /// <summary>
        /// A positive id loads that analysis; 0 or less creates a new one. The page opens whatever
        /// the outcome of that second call.
        /// </summary>
        private async Task OpenSJAEditPage(int sjaId = 0)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var viewModel = SJAViewModel.Instance;

            var result = await viewModel.GetInitializeAsync(true);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }

            if (sjaId <= 0)
            {
                result = await viewModel.CreateNewAsync();
            }
            else
            {
                SJAnalysis item = new SJAnalysis { Id = sjaId };
                result = await viewModel.SetCurrentItemAsync(item);
            }

            NavigationManager.EraseBackStack();
            // The edit page starts from the top for each analysis opened here.
            Pages.Mobile.SafeJobAnalysis.SJAEditPage.ScrollPosition = 0;
            NavigationManager.ForwardAndSaveStartPage(typeof(Pages.Mobile.SafeJobAnalysis.SJAEditPage), NavigationItemToShow);
        }

        /// <summary>
        /// Drawer-deferred entry point for the handbook, used by the menu and by the handbook
        /// notification.
        /// </summary>
        private void HSEHandbook()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                await this.OpenHandbook();
            });
        }

        /// <summary>
        /// The handbook is a separate activity, started only after its data and current item are
        /// ready.
        /// </summary>
        private async Task OpenHandbook()
        {
            ProgressManager.Message(LocalizationManager.Translate("PleaseWaitWhileDocumentIsPrepared"), true);

            // The intent is built before loading but started only when loading succeeds.
            var intent = new Intent(Application.Context, typeof(Pages.Mobile.Handbook.HandbookMainPage));

            var result = await HSEHandbookViewModel.Instance.GetInitializeAsync(true);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The current item is set to null before the handbook activity starts.
                await HSEHandbookViewModel.Instance.SetCurrentItemAsync(null);
                ProgressManager.End();

                StartActivity(intent);
            }
            else
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
            }

        }

        /// <summary>
        /// Improvement observation overview. Only the initialization result decides whether it
        /// opens; it opens as a page inside this activity.
        /// </summary>
        private void ImprovementObservation()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message("");
                var intent = new Intent(Application.Context, typeof(IASOverviewPage));

                var result = await IASViewModel.Instance.GetInitializeAsync(true);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    await IASViewModel.Instance.GetIASOverviewAsync(true);
                    ProgressManager.End();
                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(IASOverviewPage), NavigationItemToShow);
                }
                else
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                }
            });
        }

        /// <summary>
        /// Safe job analysis overview. The filter is reset first, and only the initialization
        /// result decides whether it opens.
        /// </summary>
        private void SJAOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = SJAViewModel.Instance;

                var result = await viewModel.GetInitializeAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                viewModel.ResetFilter();
                result = await viewModel.GetOverviewAsync(true);

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(Pages.Mobile.SafeJobAnalysis.SJAOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Deviation report: projects data must load, then a report is created, and the page state
        /// is erased before the back stack.
        /// </summary>
        protected void DeviationReport()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = ProjectsViewModel.Instance;

                var result = await viewModel.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // Called without await, so result is the returned value.
                result = viewModel.CreateDeviationReportAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                DeviationReportPage.Erase();
                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(DeviationReportPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Hour bank. A single call loads it, with no separate initialization.
        /// </summary>
        protected void HourBank()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                BaseResult result = await WorkHoursViewModel.Instance.GetHourBankAsync(true, true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(MobileHourbankPage), NavigationItemToShow);
            });
        }

        protected void TransportationOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                GoodsViewModel viewModel = GoodsViewModel.Instance;

                // The mode is set before loading, so the view model loads transportation data.
                // This overview opens whatever the load result.
                viewModel.Mode = GoodsMode.TransportationMode;
                var result = await viewModel.GetInitializeAsync(false);

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(TransportationOverviewPage), NavigationItemToShow);
            });
        }

        protected void ConsumptionOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                GoodsViewModel viewModel = GoodsViewModel.Instance;

                // The mode is set before loading. Unlike the transportation overview, a failed
                // load stops here.
                viewModel.Mode = GoodsMode.ConsumptionMode;
                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(ConsumptionOverviewPage), NavigationItemToShow);
            });
        }

        protected void ProductionOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                GoodsViewModel viewModel = GoodsViewModel.Instance;
                // Production mode is set before loading so the view model loads production data.
                viewModel.Mode = GoodsMode.ProductionMode;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(ProductsOverviewPage), NavigationItemToShow);
            });
        }

        protected void TransportationRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                GoodsViewModel viewModel = GoodsViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                // A new entry in EditTransportationMode. The remaining arguments (-1, null, false)
                // are the same for all three goods registrations.
                result = await viewModel.CreateNewAsync(GoodsMode.EditTransportationMode, -1, null, false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                TransportationRegistrationPage.Erase();
                TransportationRegistrationPage.ScrollPosition = 0;
                NavigationManager.ForwardAndSaveStartPage(typeof(TransportationRegistrationPage), NavigationItemToShow);
            });
        }

        protected void ConsumptionRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                GoodsViewModel viewModel = GoodsViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // A new entry in EditConsumptionMode; the page state and scroll position are reset
                // before opening.
                result = await viewModel.CreateNewAsync(GoodsMode.EditConsumptionMode, -1, null, false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                ConsumptionRegistrationPage.Erase();
                ConsumptionRegistrationPage.ScrollPosition = 0;
                NavigationManager.ForwardAndSaveStartPage(typeof(ConsumptionRegistrationPage), NavigationItemToShow);
            });
        }

        protected void ProductionRegistration()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                GoodsViewModel viewModel = GoodsViewModel.Instance;

                BaseResult result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // A new entry in EditProductionMode.
                result = await viewModel.CreateNewAsync(GoodsMode.EditProductionMode, -1, null, false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                NavigationManager.EraseBackStack();
                ConsumptionRegistrationPage.Erase();
                ProductionRegistrationPage.ScrollPosition = 0;
                NavigationManager.ForwardAndSaveStartPage(typeof(ProductionRegistrationPage), NavigationItemToShow);
            });
        }
        
        /// <summary>
        /// Goods overview. It uses its own overview view model rather than GoodsViewModel.
        /// </summary>
        protected void GoodsOverview()
        {
            drawerLayout.RunWhenIdle(
                async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));

                    GoodsOverviewViewModel viewModel = GoodsOverviewViewModel.Instance;

                    var result = await viewModel.GetInitializeAsync(false);

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }

                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(GoodsOverviewPage), NavigationItemToShow);
                });
        }

        /// <summary>
        /// Project overview; only the projects initialization decides whether it opens.
        /// </summary>
        protected void ProjectOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await ProjectsViewModel.Instance.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(ProjectOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// The same projects load as the project overview; only the target page differs.
        /// </summary>
        protected void SubProjectOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await ProjectsViewModel.Instance.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(ProjectChoosingPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Road reference entry: permission first, then location services, then the lookup.
        /// </summary>
        protected void RoadReference()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                // Returns early after asking for permission. CheckLocationServiceForRoadRef
                // continues from OnRequestPermissionsResult when the grant arrives.
                if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
                {
                    // Only fine location is requested here, unlike the GPS group, which may also
                    // request background location.
                    PermissionManager.Instance.RequestPermissions(this, new string[] { global::Android.Manifest.Permission.AccessFineLocation }, PermissionManager.LocationRequest);
                    pendingAction = PendingAction.RoadReference;
                    return;
                }
                await this.CheckLocationServiceForRoadRef();
            });
        }

        /// <summary>
        /// When location services are off, the system dialog is shown and the lookup runs only if
        /// the user turns them on. The progress indicator is ended either way, so a refusal does
        /// not leave it spinning.
        /// </summary>
        private async Task CheckLocationServiceForRoadRef()
        {
            if (!LocationManager.Instance.IsEnabled)
            {
                Action<bool> callback = async (turnedOn) =>
                {
                    if (turnedOn)
                    {
                        await PerformRoafReference();
                    }
                    ProgressManager.End();
                };
                await LocationManager.Instance.RequestLocationDialog(601, callback);
            }
            else
            {
                await PerformRoafReference();
            }
        }

        /// <summary>
        /// A failed position lookup is swallowed and point stays null, so the road reference
        /// service is still called and the page still opens without a position.
        /// </summary>
        private async Task PerformRoafReference()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            MidaTo.Shared.Models.LocationPoint point = null;
            try
            {
                point = await LocationManager.Instance.GetPointAsync(0);
            }
            catch (Exception)
            {
            }

            await ViewModelBase.RoadRefService.GetRoadReferenceAsync(point);

            ProgressManager.End();

            // Unlike most loaders, the back stack is not erased first.
            NavigationManager.ForwardAndSaveStartPage(typeof(RoadReferencePage), NavigationItemToShow);
        }

        /// <summary>
        /// Machines overview: initialization must succeed, and the page state is erased before
        /// opening.
        /// </summary>
        protected void MachinesOverview()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await MachinesOverviewViewModel.Instance.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }
                NavigationManager.EraseBackStack();
                MachinesOverviewPage.Erase();
                NavigationManager.ForwardAndSaveStartPage(typeof(MachinesOverviewPage), NavigationItemToShow);
            });
        }

        protected void WorkhoursOverview()
        {
            drawerLayout.RunWhenIdle(
                async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));

                    WorkHoursViewModel viewModel = WorkHoursViewModel.Instance;

                    // The week count is read before the reload. On tablets fewer than 16 loaded
                    // weeks triggers an extra workhours fetch.
                    int countWeeks = viewModel.Weeks.Count;

                    BaseResult result = await viewModel.GetInitializeAsync(true);

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }

                    // Example: a tablet with 10 weeks loaded before the reload fetches more work
                    // hours; with 16 or more, or on a phone, this is skipped.
                    if (DeviceManager.IsTablet && countWeeks < 16)
                    {
                        await viewModel.GetWorkHoursAsync(false);
                    }

                    NavigationManager.EraseBackStack();
                    WorkhoursOverviewPage.Erase();
                    NavigationManager.ForwardAndSaveStartPage(typeof(WorkhoursOverviewPage), NavigationItemToShow);
                });
        }

        /// <summary>
        /// Change of user status: work hours initialization without force, then the status fetch;
        /// both must succeed.
        /// </summary>
        protected void ChangeUserStatus()
        {
            drawerLayout.RunWhenIdle(
               async () =>
               {
                   ProgressManager.Message(LocalizationManager.Translate("Loading"));

                   var viewModel = WorkHoursViewModel.Instance;

                   var result = await viewModel.GetInitializeAsync(false, null, null);

                   if (result.StatusCode != HttpStatusCode.OK)
                   {
                       ProgressManager.End();
                       AlertManager.ShowFromNavigation(result);
                       return;
                   }
                   result = await viewModel.GetStatusAsync();

                   if (result.StatusCode != HttpStatusCode.OK)
                   {
                       ProgressManager.End();
                       AlertManager.ShowFromNavigation(result);
                       return;
                   }

                   NavigationManager.EraseBackStack();

                   NavigationManager.ForwardAndSaveStartPage(typeof(UserChangeStatusPage), NavigationItemToShow);


               });
        }

        protected void WorkPlan()
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = WorkHoursViewModel.Instance;
                var result = await viewModel.GetInitializeAsync(false, null, null);

                // The init result is overwritten; only the work plan result decides navigation.
                result = await viewModel.GetWorkPlanAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(WorkPlanPage), NavigationItemToShow);
            });
        }

        protected void ExternalHoursSigning()
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var viewModel = ExternalHoursViewModel.Instance;

                // The filter is reset before loading, so the stored project filter below starts
                // from the defaults.
                viewModel.ResetFilter(true);

                var result = await viewModel.GetInitializeAsync(false);
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                // A stored project filter is applied only for the real user. When impersonating,
                // the default filter is kept.
                if (!Settings.Instance.IsImpersonated)
                {
                    int projectId = Settings.Instance.ExternalHoursFilterProjectId;
                    int subProjectId = Settings.Instance.ExternalHoursFilterSubProjectId;

                    // When ApplyFilter returns true, the overview is fetched again with the
                    // applied filter.
                    if (viewModel.ApplyFilter(projectId, subProjectId))
                    {
                        result = await viewModel.GetOverviewAsync();

                        if (result.StatusCode != HttpStatusCode.OK)
                        {
                            ProgressManager.End();
                            AlertManager.ShowFromNavigation(result);
                            return;
                        }
                    }
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(ExternalHoursOverviewPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// Profile is loaded with force; on failure the current page stays in place.
        /// </summary>
        protected void Profile()
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("RetrievingUserInformation"));
                var result = await ProfileViewModel.Instance.GetInitializeAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                }
                else
                {
                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(UserProfilePage), NavigationItemToShow);
                }
            });
        }

        /// <summary>
        /// The same profile load as Profile, opening the workhours suggestions page instead.
        /// </summary>
        private void Suggestions()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("RetrievingUserInformation"));
                var result = await ProfileViewModel.Instance.GetInitializeAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                }
                else
                {
                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(EditWorkhoursSuggestionsPage), NavigationItemToShow);
                }
            });
        }

        /// <summary>
        /// Competence data is loaded with force before the overview opens.
        /// </summary>
        private void Competences()
        {
            drawerLayout.RunWhenIdle(
                async () =>
                {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await CompetenceViewModel.Instance.GetInitializeAsync(true);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                }
                else
                {
                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(CompetencesOverviewPage), NavigationItemToShow);
                }
            });
        }


        /// <summary>
        /// When the profile container is already showing, only its subsection is switched, with no
        /// reload. Otherwise the profile is loaded and the container opens on the given section
        /// (the user profile unless told otherwise).
        /// </summary>
        protected void TabletProfile(ProfileSection section = ProfileSection.UserProfile)
        {
            if (NavigationManager.CurrentPageType == typeof(TabletProfilePage))
            {
                // In this branch the section argument is not used; the user profile subsection is
                // always shown.
                if (NavigationManager.CurrentPageType != typeof(TabletUserProfilePage))
                {

                    TabletProfilePage tabletProfilePage = TabletProfilePage.Current;
                    if (tabletProfilePage != null)
                    {
                        TabletProfilePage.CurrenSection = ProfileSection.UserProfile;
                        tabletProfilePage.SubNavigate(typeof(TabletUserProfilePage));
                    }
                }
            }
            else
            {
                drawerLayout.RunWhenIdle(async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("RetrievingUserInformation"));
                    var result = await ProfileViewModel.Instance.GetInitializeAsync(true);

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                    }
                    else
                    {
                        NavigationManager.EraseBackStack();
                        TabletProfilePage.CurrenSection = section;
                        NavigationManager.ForwardAndSaveStartPage(typeof(TabletProfilePage), NavigationItemToShow);
                    }
                });
            }
        }

        /// <summary>
        /// Company news list. The news type must be set before loading, because the same view model
        /// serves both kinds of news.
        /// </summary>
        protected void News()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("RetrievingCompanyNews"));

                var viewModel = NewsViewModel.Instance;
                viewModel.NewsType = NewsCompanyType.Other;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(NewsPage), NavigationItemToShow);
            });
        }

        protected void TabletNews()
        {
            // Already showing company news on the tablet news page means nothing is done.
            if (NavigationManager.CurrentPageType == typeof(TabletNewsPage) && NewsViewModel.Instance.NewsType == NewsCompanyType.Other)
            {
                return;
            }

            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("RetrievingCompanyNews"));
                var viewModel = NewsViewModel.Instance;
                viewModel.NewsType = NewsCompanyType.Other;
                // Any previously open article is cleared before the list loads.
                viewModel.CurrentArticle = null;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(TabletNewsPage), NavigationItemToShow);
            });
        }

        protected void MidaToNews()
        {
            drawerLayout.RunWhenIdle(
                async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("RetrievingMidaToNews"));

                    var viewModel = NewsViewModel.Instance;
                    // Switches the shared news view model to the other news type before loading.
                    viewModel.NewsType = NewsCompanyType.MidaTo;

                    var result = await viewModel.GetInitializeAsync(false);

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }

                    NavigationManager.EraseBackStack();

                    NavigationManager.ForwardAndSaveStartPage(typeof(MidaToNewsPage), NavigationItemToShow);
                });
        }

        protected void TabletMidaToNews()
        {
            // Already showing that news type on the tablet page: nothing happens.
            if (NavigationManager.CurrentPageType == typeof(TabletNewsPage) && NewsViewModel.Instance.NewsType == NewsCompanyType.MidaTo)
            {
                return;
            }

            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("RetrievingMidaToNews"));

                var viewModel = NewsViewModel.Instance;
                viewModel.NewsType = NewsCompanyType.MidaTo;
                viewModel.CurrentArticle = null;

                var result = await viewModel.GetInitializeAsync(false);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(TabletNewsPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// No data is loaded; the page opens as soon as the drawer is idle.
        /// </summary>
        protected void ChangeCompany()
        {
            drawerLayout.RunWhenIdle(() =>
            {
                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(ChangeCompanyPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// The progress ends before the result is checked. A failure shows a generic
        /// unexpected-error alert rather than the result's own message.
        /// </summary>
        protected void PrivacyPolicy()
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                PrivacyURLResult result = await ViewModel.GetPrivacyUrlAsync();
                ProgressManager.End();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(PrivacyPolicyPage), NavigationItemToShow);
                }
                else
                {
                    AlertManager.ShowSingleInstance(ViewModelBase.StringService.Error, ViewModelBase.StringService.UnexpectedError, ViewModelBase.StringService.Ok);
                }
            });
        }

        /// <summary>
        /// Contacts list. The progress ends before the check, and the list opens only on OK.
        /// </summary>
        protected void ContactsList()
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                ProgressManager.Message("");
                var result = await ContactsViewModel.Instance.GetInitializeAsync(true);
                ProgressManager.End();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    NavigationManager.EraseBackStack();
                    NavigationManager.ForwardAndSaveStartPage(typeof(ContactsOverviewPage), NavigationItemToShow);
                }
                else
                {
                    AlertManager.ShowFromNavigation(result);
                }
            });
        }

        /// <summary>
        /// On tablets the company choice is a popup dropped from the header menu sector rather than
        /// a page, so the back stack is left as it is.
        /// </summary>
        protected void TabletChangeCompany()
        {
            drawerLayout.RunWhenIdle(() =>
            {
                ChangeCompanyPopup popup = new ChangeCompanyPopup(this);

                // A new popup is built on each call, so this check applies only to that instance.
                if (!popup.IsShowing)
                {
                    popup.ShowAsDropDown(MenuView, 0, 0);
                }
            });
        }

        /// <summary>
        /// Switch-user page. It opens without loading anything.
        /// </summary>
        protected void SuperUser()
        {
            drawerLayout.RunWhenIdle(() =>
            {
                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(SwitchUserPage), NavigationItemToShow);
            });
        }

        /// <summary>
        /// The user guide opens as a separate activity after its data has loaded.
        /// </summary>
        protected void Help()
        {
            drawerLayout.RunWhenIdle(async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                var result = await UserGuideViewModel.Instance.GetInitializeAsync();
                ProgressManager.End();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    AlertManager.ShowFromNavigation(result);
                }
                else
                {
                    var intent = new Intent(this, typeof(UserGuidePage));
                    StartActivity(intent);
                }
            });
        }

        /// <summary>
        /// The workhours reminder state is awaited but not checked; the settings page opens either
        /// way.
        /// </summary>
        protected void UserSettings()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                await ProfileViewModel.Instance.GetWorkhoursReminderStateAsync();
                ProgressManager.End();

                NavigationManager.EraseBackStack();

                NavigationManager.ForwardAndSaveStartPage(typeof(SettingsPage), NavigationItemToShow);
            });
        }

        protected void TabletUserSettings()
        {
            if (NavigationManager.CurrentPageType == typeof(TabletProfilePage))
            {
                // Inside the profile container, only the settings subsection is switched.
                if (NavigationManager.CurrentPageType != typeof(TabletSettingsPage))
                {
                    TabletProfilePage tabletProfilePage = TabletProfilePage.Current;
                    if (tabletProfilePage != null)
                    {
                        TabletProfilePage.CurrenSection = ProfileSection.Settings;
                        tabletProfilePage.SubNavigate(typeof(TabletSettingsPage));
                    }
                }
            }
            else
            {
                drawerLayout.RunWhenIdle(async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("RetrievingUserInformation"));
                    var result = await ProfileViewModel.Instance.GetInitializeAsync(true);

                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                    }
                    else
                    {
                        NavigationManager.EraseBackStack();
                        TabletProfilePage.CurrenSection = ProfileSection.Settings;
                        NavigationManager.ForwardAndSaveStartPage(typeof(TabletProfilePage), NavigationItemToShow);
                    }
                });
            }
        }

        /// <summary>
        /// Asks for confirmation. On Yes the current page must allow cancelling before logout. The
        /// task source is completed on every path, so the idle action finishes whether the user
        /// confirms, refuses, or the page blocks cancelling.
        /// </summary>
        protected void SignOut()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                // Completed by whichever outcome comes first. TrySetResult ignores any later
                // calls.
                TaskCompletionSource<object> taskSource = new TaskCompletionSource<object>();
                Action doLogoutAction = () =>
                {
                    taskSource.TrySetResult(null);
                    this.Logout();
                };
                AlertManager.Show(
                 LocalizationManager.Translate("AlertInformation"),
                 LocalizationManager.Translate("AreYouSureYouWantToLogOut"),
                 LocalizationManager.Translate("Yes"),
                 LocalizationManager.Translate("No"),
                 async () =>
                 {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));
                    bool success = await NavigationManager.TryCancelCurrentPage();
                    ProgressManager.End();
                    if (!success)
                    {
                        taskSource.TrySetResult(null);
                        drawerLayout.CloseDrawers();
                        return;
                    }
                    doLogoutAction();
                },
                () =>
                {
                    taskSource.TrySetResult(null);
                }
                );

                // Keeps the idle action open until the dialog has been answered.
                await taskSource.Task;

            });
        }

        /// <summary>
        /// Opens a help video address in an external viewer. It neither waits for the drawer nor
        /// loads data.
        /// </summary>
        private void HelpVideos()
        {

            // The help video address depends on which regional API the app is set to.
            bool isSweden = string.Equals(Settings.Instance.MainUrl, "https://mobileapi.docs-se.example", StringComparison.OrdinalIgnoreCase);
            // Any other main url, including none, gets the second address.
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(isSweden ? "https://www.docs-se.example/hjalpvideo" : "https://www.docs-no.example/hjelpevideo"));
            this.StartActivity(intent);
        }


        /// <summary>
        /// Order matters: the back stack is cleared before signing off, so no page saves against a
        /// cleared session. The font scale is reapplied from settings after sign-off. ClearTop
        /// returns to an existing login activity.
        /// </summary>
        public void Logout()
        {
            // Lets the tablet dashboard run its first-time setup after the next login.
            TabletDashboardPage.IsNotFirstTime = false;
            NavigationManager.FullEraseBackStack();

            Settings.Instance.LogOff(true, false);
            // A stored scale above 0 selects Large; otherwise Normal is used.
            FontScaleManager.OnFontScaleChanged(Settings.Instance.FontScale > 0 ? FontScaleType.Large : FontScaleType.Normal);
            
            Intent loginIntent = new Intent(this, typeof(LoginPage));
            loginIntent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(loginIntent);
            // This activity finishes, and the login page takes its place.
            Finish();
        }

        /// <summary>
        /// Feedback page. Its data must load before the page opens.
        /// </summary>
        protected void Feedback()
        {
            drawerLayout.RunWhenIdle(
            async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));

                // performance fix
                var app = ProfileViewModel.Instance;

                var result = await FeedbackViewModel.Instance.GetInitializeAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.ShowFromNavigation(result);
                    return;
                }

                NavigationManager.EraseBackStack();
                NavigationManager.ForwardAndSaveStartPage(typeof(FeedbackPage), NavigationItemToShow);
            });
        }

        #region Drawer, group and button handlers

        /// <summary>
        /// The offline text is refreshed on every tap so it reflects the current offline limit. An
        /// open left drawer is closed, and the tap does not open the profile drawer.
        /// </summary>
        protected void ProfileSector_Click(object sender, EventArgs e)
        {
            string weeksDaysCount = "";
            int daysInOffline = ViewModelBase.MaxDaysInOfline;

            int daysWeeksCount = 0;
            string weeksDayName = "";

            GetDaysWeeksCountTexts(daysInOffline, out daysWeeksCount, out weeksDayName);

            weeksDaysCount = string.Format("{0} {1}", daysWeeksCount, weeksDayName);

            offlineMenuTextView.Text = string.Format(LocalizationManager.Translate("OfflineMenuText").Replace("{br}", "\n"), weeksDaysCount);

            if (drawerLayout.IsDrawerOpen(leftDrawer))
            {
                drawerLayout.CloseDrawers();
                return;
            }

            // The menu icon leaves its arrow state whenever the profile side is toggled.
            ShowMenuArrow(false, -1);

            if (!drawerLayout.IsDrawerOpen(rightDrawer))
            {
                {
                    drawerLayout.CloseDrawers();
                }

                // The arrow is shown before the drawer opens.
                ShowProfileArrow(true);
                drawerLayout.OpenDrawer(rightDrawer);
            }
            else
            {
                ShowProfileArrow(false);

                drawerLayout.CloseDrawer(rightDrawer);
            }
        }

        /// <summary>
        /// Ignored while syncing. The current page must accept cancelling. Location tracking on the
        /// page being left is stopped through a post, so it runs after this handler returns.
        /// </summary>
        protected async void HomeSection_Click(object sender, EventArgs e)
        {
            if (ViewModelBase.AppState == ApplicationState.Syncing)
            {
                return;
            }

            Type currentType = NavigationManager.CurrentPageType;
            // Already on a dashboard: the tap does nothing.
            if (currentType != typeof(MobileDashboardPage) && currentType != typeof(TabletDashboardPage))
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                bool success = await NavigationManager.TryCancelCurrentPage();
                ProgressManager.End();

                if (!success)
                {
                    drawerLayout.CloseDrawers();
                    return;
                }

                // Read after the cancel succeeded. It is still the current page until
                // BackwardToMainPage runs below.
                BasePage currentPage = NavigationManager.CurrentPage;
                if (currentPage is ILocationTrackingPage)
                {
                    global::Android.App.Application.SynchronizationContext.Post(async (o) =>
                    {
                        await (currentPage as ILocationTrackingPage).StopLocationTracking();
                    }, null);
                }

                // With a drawer open, the return to the dashboard is queued until the drawer is
                // idle, and only then are the drawers closed.
                if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
                {
                    drawerLayout.RunWhenIdle(() =>
                    {
                        CollapseAllGroup();
                        TabletDashboardPage.IsNotFirstTime = false;
                        NavigationManager.BackwardToMainPage(false);
                    });

                    drawerLayout.CloseDrawers();
                }
                else
                {
                    CollapseAllGroup();
                    TabletDashboardPage.IsNotFirstTime = false;
                    NavigationManager.BackwardToMainPage(false);
                }
            }
        }

        /// <summary>
        /// When a drawer starts settling, its header arrow is reset to the normal icon. The
        /// keyboard is hidden on every state change.
        /// </summary>
        protected void DrawerLayout_DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs e)
        {
            if (DrawerLayout.StateSettling == e.NewState)
            {
                if (drawerLayout.IsDrawerVisible(leftDrawer))
                {
                    ShowMenuArrow(false, -1);
                }
                else if (drawerLayout.IsDrawerVisible(rightDrawer))
                {
                    // Re-attaches the item click handler that RightDrawer_ItemClick removes. This
                    // runs each time the right drawer settles while visible.
                    userMenu.ItemClick += RightDrawer_ItemClick;

                    ShowProfileArrow(false);
                }
            }

            KeyboardManager.HideSoftKeyboard(Window.DecorView.WindowToken);
        }

        protected void MenuSector_Click(object sender, EventArgs e)
        {
            // With the profile drawer open, a tap only closes it.
            if (drawerLayout.IsDrawerOpen(rightDrawer))
            {
                drawerLayout.CloseDrawers();
                return;
            }

            ShowProfileArrow(false);

            if (!drawerLayout.IsDrawerOpen(leftDrawer))
            {
                // Taps are counted only up to five. Reaching five switches the menu icon to the
                // hamburger for good.
                if (ViewModel.MenuTapCount < 5)
                {
                    ViewModel.MenuTapCount++;
                }

                {
                    drawerLayout.CloseDrawers();
                }

                // The arrow replaces the icon while the left drawer is open; -1 keeps the icon
                // resource as it is.
                ShowMenuArrow(true, -1);
                drawerLayout.OpenDrawer(leftDrawer);
            }
            else
            {
                ShowMenuArrow(false, -1);
                drawerLayout.CloseDrawer(leftDrawer);
            }
        }

        /// <summary>
        /// An id of -1 keeps the current icon; any other id replaces it.
        /// </summary>
        public void ShowMenuArrow(bool show, int id)
        {
            if (show)
            {
                menuArrowImage.Visibility = ViewStates.Visible;
                menuImage.Visibility = ViewStates.Gone;
            }
            else
            {
                menuImage.Visibility = ViewStates.Visible;
                menuArrowImage.Visibility = ViewStates.Gone;
            }

            if (id > -1)
            {
                menuImage.SetSvg(this, id, null, null, true);
            }
        }

        /// <summary>
        /// Swaps the profile panel and its arrow, so exactly one of them is visible afterwards.
        /// </summary>
        public void ShowProfileArrow(bool show)
        {
            if (show)
            {
                profileArrowImage.Visibility = ViewStates.Visible;
                profilePanel.Visibility = ViewStates.Gone;
            }
            else
            {
                profilePanel.Visibility = ViewStates.Visible;
                profileArrowImage.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Also sets the icon height to 18 dp for the hamburger, so the caller must apply the
        /// returned resource.
        /// </summary>
        public int MenuIcon()
        {
            // The same five-tap threshold as OnCreate and MenuSector_Click.
            if (ViewModel.MenuTapCount >= 5)
            {
                menuImage.LayoutParameters.Height = ValueConverterManager.DpToPx(18);
                return Resource.Raw.Hamburger;
            }
            return Resource.Raw.Logo;
        }

        /// <summary>
        /// Does nothing before the views exist. An avatar that fails to decode is ignored, and the
        /// previous image stays visible.
        /// </summary>
        public void UpdateUserIcon()
        {
            if (profileIconImage == null || profileImage == null)
                return;

            var picture = ViewModelBase.MediaService.UserAvatarIcon;

            if (picture != null)
            {
                try
                {
                    profileIconImage.SetImageBitmap(global::Android.Graphics.BitmapFactory.DecodeByteArray(picture, 0, picture.Length));
                    profileIconImage.Visibility = ViewStates.Visible;
                    profileImage.Visibility = ViewStates.Gone;
                }
                catch (Exception)
                {

                }
            }
            else
            {
                profileIconImage.Visibility = ViewStates.Gone;
                profileImage.Visibility = ViewStates.Visible;
            }

            // The avatar bytes are also copied onto the user menu item, so the drawer shows the
            // same picture.
            var menuItem = ViewModel.UserMenu.FirstOrDefault(p => p.ItemType == ItemType.User);
            if (menuItem != null)
            {
                // A null picture is copied as well, which clears the menu item's icon.
                menuItem.IconBytes = picture;
                rightMenuAdapter?.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// An open drawer is closed and back navigation stops there. Otherwise a page that is
        /// already cancelling blocks Back. The page must agree to go back before tracking stops and
        /// the navigation stack is popped. When there is nothing left to pop, the activity's
        /// default Back runs.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (drawerLayout.IsDrawerOpen(leftDrawer) || drawerLayout.IsDrawerOpen(rightDrawer))
            {
                // Restores the menu icon, hamburger or logo by tap count, when Back closes a
                // drawer.
                menuImage.SetSvg(this, MenuIcon(), null, null, true);
                ShowProfileArrow(false);

                drawerLayout.CloseDrawers();
            }
            else
            {
                var page = NavigationManager.CurrentPage;
                if (page != null)
                {
                    var cancelablePage = page as BaseCancalablePage;
                    if (cancelablePage != null && cancelablePage.TryCancelInProgress)
                    {
                        return;
                    }

                    // Backward(true) lets the page refuse; a refusal ends the handling here.
                    bool result = await page.Backward(true);

                    if (result)
                    {
                        if (page is ILocationTrackingPage)
                        {
                            try
                            {
                                global::Android.App.Application.SynchronizationContext.Post(async (o) =>
                                {
                                    await (page as ILocationTrackingPage).StopLocationTracking();
                                }, null);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Slide transition pages pass true so the reverse animation is used.
                        if (!NavigationManager.Backward(page is Interfaces.ISlideTransition))
                        {
                            // Nothing left to pop: the activity's default Back runs.
                            base.OnBackPressed();
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
        /// <summary>
        /// Set before dispatch so the OnResume that follows an activity result skips the
        /// pending-move refresh.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            isFromOtherSource = true;
            base.OnActivityResult(requestCode, resultCode, data);
            // Each page type that takes activity results is tried in turn, so more than one of
            // these checks can match the same page.
            var userProfilePage = NavigationManager.CurrentPage as UserProfilePage;
            if (userProfilePage != null)
            {
                userProfilePage.OnActivityResult(requestCode, resultCode, data);
            }
            var tabletUserProfilePage = NavigationManager.CurrentPage as TabletUserProfilePage;
            if (tabletUserProfilePage != null)
            {
                tabletUserProfilePage.OnActivityResult(requestCode, resultCode, data);
            }
            var galleryPage = NavigationManager.CurrentPage as GalleryPage;
            if (galleryPage != null)
            {
                galleryPage.OnActivityResult(requestCode, resultCode, data);
            }
            // Pages implementing IActionExecutable receive a signature result only as a
            // SIGNATURE_URI extra on an OK result. Any other result, or an empty uri, is ignored.
            var executablePage = NavigationManager.CurrentPage as Interfaces.IActionExecutable;
            if (executablePage != null)
            {
                if (resultCode == Result.Ok)
                {
                    string uri = data.GetStringExtra("SIGNATURE_URI");
                    if (!string.IsNullOrEmpty(uri))
                    {
                        // Wrapped in an async lambda so the asynchronous page action can start
                        // from this void override without awaiting it. Its exceptions are not
                        // observed here.
                        Action action = async () =>
                        {
                            await executablePage.ExecuteAsync(uri);
                        };
                        action();
                    }
                }
            }
            var signatureDetailsPage = NavigationManager.CurrentPage as SignatureDetailsPage;
            if (signatureDetailsPage != null)
            {
                signatureDetailsPage.OnActivityResult(requestCode, resultCode, data);
            }
            var machineDetailsPage = NavigationManager.CurrentPage as MachineDetailsPage;
            if (machineDetailsPage != null)
            {
                machineDetailsPage.OnActivityResult(requestCode, resultCode, data);
            }
            var toolsDetailsPage = NavigationManager.CurrentPage as ToolsDetailsPage;
            if (toolsDetailsPage != null)
            {
                toolsDetailsPage.OnActivityResult(requestCode, resultCode, data);
            }
        }
        /// <summary>
        /// Request code 1 is shared by the road reference and location toggle requests.
        /// pendingAction tells them apart, and it is reset to None once one of them is resumed.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // grantResults[0] is read only when the result array is not empty, as it is when the
            // request is interrupted.
            if (pendingAction == PendingAction.RoadReference
                    && requestCode == PermissionManager.LocationRequest
                    && grantResults.Length > 0
                    && grantResults[0] == global::Android.Content.PM.Permission.Granted)
            {
                // Cleared before resuming, so a later result cannot start the road reference
                // again.
                pendingAction = PendingAction.None;
                await this.CheckLocationServiceForRoadRef();
                return;
            }

            // Before Android Q there is no separate background permission, so a fine-location
            // grant is enough. From Q on, the background permission must also be in the request
            // and granted at index 1, matching the order in LeftDrawer_GroupClick.
            bool askBackgroundLocationPermissionAfter = !PermissionManager.Instance.QOrHigher
                || (permissions.Any(p => p == global::Android.Manifest.Permission.AccessBackgroundLocation)
                    && grantResults.Length > 1
                    && grantResults[1] == global::Android.Content.PM.Permission.Granted);

            // Example on Q or later: a request for fine and background location returning
            // [Granted, Granted] toggles tracking, while [Granted, Denied] falls through to the
            // rationale loop.
            if (  pendingAction == PendingAction.ToggleLocationSettings
                  && requestCode == PermissionManager.LocationRequest
                  && grantResults.Length > 0
                  && grantResults[0] == global::Android.Content.PM.Permission.Granted
                  && askBackgroundLocationPermissionAfter)
            {
                // Cleared before the toggle, for the same reason as the road reference above.
                pendingAction = PendingAction.None;
                ToggleLocationSettingsAsync();
                return;
            }

            string messages = string.Empty;
            bool shouldStopTheAction = false;
            // Any denial stops forwarding to the current page. A rationale line is added only when
            // the system will no longer show its own prompt, that is, when the user chose not to
            // be asked again.
            for (int i = 0; i < permissions.Length; i++)
            {
                // grantResults is indexed in step with permissions.
                if (grantResults[i] != global::Android.Content.PM.Permission.Granted)
                {
                    shouldStopTheAction = true;

                    // A denied road reference request will never reach the code that ends the
                    // progress indicator, so it is ended here.
                    if(pendingAction == PendingAction.RoadReference)
                    {
                        pendingAction = PendingAction.None;
                        ProgressManager.End();
                    }

                    if (!AndroidX.Core.App.ActivityCompat.ShouldShowRequestPermissionRationale(this, permissions[i]))
                    {
                        switch (permissions[i])
                        {
                            case global::Android.Manifest.Permission.AccessFineLocation:
                                messages += $@"<li><p>{LocalizationManager.Translate("PERMISSION_GPS_RATIONALE")}</p></li>";
                                break;
                            case global::Android.Manifest.Permission.ReadExternalStorage:
                            case global::Android.Manifest.Permission.WriteExternalStorage:
                                // From Q on, a denied write-storage permission adds no message and
                                // only read storage is explained, so a single rejection does not
                                // list storage twice.
                                if (!PermissionManager.Instance.QOrHigher || permissions[i] == global::Android.Manifest.Permission.ReadExternalStorage)
                                {
                                    messages += $@"<li><p>{LocalizationManager.Translate("PERMISSION_STORAGER_RATIONALE")}</p></li>";
                                }
                                break;
                            case global::Android.Manifest.Permission.Camera:
                                messages += $@"<li><p>{LocalizationManager.Translate("PERMISSION_CAMERA_RATIONALE")}</p></li>";
                                break;
                            case global::Android.Manifest.Permission.AccessBackgroundLocation:
                                if (PermissionManager.Instance.QOrHigher)
                                {
                                    messages += $@"<li><p>{LocalizationManager.Translate("PERMISSION_BACKGROUNDLOCATION_RATIONALE")}</p></li>";
                                }
                                break;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(messages))
            {
                // The collected list items are placed into the rationale text, and the settings
                // hint is appended after it.
                string message = string.Format(LocalizationManager.Translate("PERMISSIONS_RATIONALE"), messages) + LocalizationManager.Translate("PERMISSION_SETTINGS_INVOKE_MESSAGE");
                PermissionManager.Instance.ShowPermissionsRequestPopup(message, false);
            }

            if (shouldStopTheAction)
            {
                return;
            }

            // Reached only when every requested permission was granted and no pending menu action
            // used the result.
            NavigationManager.CurrentPage?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
