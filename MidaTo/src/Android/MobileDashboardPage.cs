/*
 * Runs the dashboard screen, which shows a top widget chosen by the view model's MainWidgetId
 * (work hours, forms and images, or tools), an offline widget in its place while offline, and a
 * grid of shortcuts. Views are found in OnCreateView, but data is loaded only after the entering
 * navigation animation ends. Initialize then awaits the view model off the UI thread and rebuilds
 * the widgets and the shortcut adapter on the UI thread. Initialize runs again when the
 * application state, network connectivity or settings change. Handlers are attached in
 * AssignEvents and removed in UnassignEvents as matching pairs, and taps on the widgets navigate
 * to work hours, forms or summary pages.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Helpers;
using MidaTo.Android.Pages.Helpers;
using MidaTo.Android.Widgets;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Widgets;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System.Threading.Tasks;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Android
{
    public class MobileDashboardPage : BasePage
    {
        private MobileTopWidget topWidget;

        private MidaToShortcutDashboard shortcutDashboard;

        private MobileTopOfflineWidget topOfflineWidget;

        /// <summary>
        /// When true, a failed load shows the alert for the whole result, gateway timeouts
        /// included; when false, gateway timeouts are not reported.
        /// </summary>
        public bool ShowNoInternetConnectionDialog { get; set; } = false;

        /// <summary>
        /// Every read goes to the shared DashboardViewModel.Instance, not to a copy held by this
        /// page.
        /// </summary>
        private DashboardViewModel ViewModel { get { return DashboardViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.MobileDashboardPage, null);

            topWidget = view.FindViewById<MobileTopWidget>(Resource.Id.mobileTopWidget);
            topOfflineWidget = view.FindViewById<MobileTopOfflineWidget>(Resource.Id.MobileOfflineTopWidget);
            shortcutDashboard = view.FindViewById<MidaToShortcutDashboard>(Resource.Id.shortcutDashboard);
            // Turning off motion event splitting keeps one multi-touch gesture from being
            // dispatched to two shortcuts at once.
            shortcutDashboard.MotionEventSplittingEnabled = false;

            // An id of -1 means there is no top widget; a weight of 100 lets the shortcut grid
            // take the space the widget leaves.
            if (ViewModel.MainWidgetId == -1)
            {
                // Hiding the widget if mainwidgetid is -1
                topWidget.Visibility = ViewStates.Gone;
                ((LinearLayout.LayoutParams)shortcutDashboard.LayoutParameters).Weight = 100;
            }

            // These calls reflect only the offline flag at creation time; Initialize sets both
            // widgets again once data has loaded.
            topOfflineWidget.VisibleIfTrue(ViewModelBase.IsOffline);
            topWidget.GoneIfTrue(ViewModelBase.IsOffline);

            (Activity as MainPage).UpdateOfflineUserMenu();

            return view;
        }

        public override void NavigationAnimationEnd(bool enter)
        {
            base.NavigationAnimationEnd(enter);

            if (enter == true)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

                // Initialize runs on a pool thread and posts its own view updates. ContinueWith
                // runs on any outcome, so the progress message ends and OnProcessIntentStart fires
                // even if Initialize threw.
                Task.Run(() => Initialize()).ContinueWith(result =>
                {
                    ProgressManager.End();
                    MainPage.Instance.OnProcessIntentStart?.Invoke();
                });
            }
        }

        /// <summary>
        /// Awaits the dashboard load and reports a failed status, then rebuilds the widgets and
        /// shortcuts on the UI thread from whatever data the view model holds.
        /// </summary>
        private async Task Initialize()
        {
            BaseResult getInitializeResult = await ViewModel.GetInitializeAsync();

            // A null result skips the alerts. A failed load still falls through to the view update
            // below.
            if (getInitializeResult != null && getInitializeResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                // With ShowNoInternetConnectionDialog set, the full result is shown; otherwise a
                // gateway timeout raises no alert and any other failure shows its title and error.
                if (ShowNoInternetConnectionDialog == true)
                {
                    AlertManager.Show(getInitializeResult);
                }
                else if (getInitializeResult.StatusCode != System.Net.HttpStatusCode.GatewayTimeout)
                {
                    AlertManager.Show(getInitializeResult.Title, getInitializeResult.Error, LocalizationManager.Translate("Ok"));
                }
            }

            // The load can finish after the page has left its activity, so the update is posted
            // only while the page is attached. The Activity is checked again inside the posted
            // action because that action runs later.
            if (this.Activity != null && !this.IsDetached)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    if (this.Activity != null)
                    {
                        topOfflineWidget.VisibleIfTrue(ViewModelBase.IsOffline);
                        // Unlike OnCreateView, this also hides the top widget when the id is 0.
                        topWidget.GoneIfTrue(ViewModelBase.IsOffline || ViewModel.MainWidgetId <= 0);

                        if (ViewModelBase.IsOffline)
                        {
                            topOfflineWidget.SetSource(ViewModel.OfflineWidgetData);
                        }

                        // While offline, the top bar is not reloaded and only the offline widget
                        // receives new data.
                        if (ViewModel.MainWidgetId != -1 && !ViewModelBase.IsOffline)
                        {
                            LoadTopBar();
                        }

                        // The shortcut grid holds one fewer entry when a top widget is configured:
                        // 5 with it, 6 without.
                        shortcutDashboard.MaxCount = ViewModel.MainWidgetId != -1 ? 5 : 6;

                        // A new adapter, with its own Click subscription, is built on every
                        // Initialize; Adapter_Click looks shortcuts up by index in the same
                        // ViewModel.Shortcuts list.
                        ShortcutsAdapter adapter = new ShortcutsAdapter(this.Activity, ViewModel.Shortcuts);
                        adapter.Click += Adapter_Click;

                        shortcutDashboard.Adapter = adapter;
                    }
                });
            }
        }

        /// <summary>
        /// Builds the top widget's content: the day items used for paging, plus the left and right
        /// section titles and values for the configured widget type. A type without a case gets
        /// only the items.
        /// </summary>
        private void LoadTopBar()
        {
            MobileTopWidgetSource source = new MobileTopWidgetSource();
            source.Items = TopWidgeWrapper();

            switch ((WidgetTypes)ViewModel.MainWidgetId)
            {
                case WidgetTypes.MobileWorkHours:
                    {
                        WorkHoursData items = ViewModel.WorkHours;
                        // Work hours are marked as a complex widget; the left section then shows
                        // the hours range with the short hour suffix.
                        source.IsComplexWidget = true;

                        if (items != null)
                        {
                            if (source.IsComplexWidget)
                            {
                                source.LeftSectionTitle = LocalizationManager.Translate("WorkhoursHeader");
                                source.LeftSectionValue = items.HoursRange + ViewModelBase.StringService.H_Short;

                                // Machine hours take the right section when they are enabled, and
                                // break time only when they are not; with neither enabled, the
                                // right section stays unset.
                                if (items.UseMachineHours)
                                {
                                    // Whitespace is stripped from the upper-cased title, so a
                                    // translation such as "Machine hours" becomes "MACHINEHOURS".
                                    source.RightSectionTitle = System.Text.RegularExpressions.Regex.Replace(LocalizationManager.Translate("MachineHours").ToUpperInvariant(), @"\s", "");
                                    source.RightSectionValue = items.MachineCurrentWeek + ViewModelBase.StringService.H_Short;
                                }
                                else if (items.UseBreak)
                                {
                                    source.RightSectionTitle = LocalizationManager.Translate("Break").ToUpperInvariant();
                                    source.RightSectionValue = items.BreakCurrentWeek + ViewModelBase.StringService.H_Short;
                                }
                            }
                            else
                            {
                                source.LeftSectionTitle = LocalizationManager.Translate("Today");
                                source.LeftSectionValue = items.Left;
                                source.RightSectionTitle = LocalizationManager.Translate("ThisWeek");
                                source.RightSectionValue = items.Right;
                            }
                        }

                        break;
                    }

                case WidgetTypes.MobileFormsAndImages:
                    {
                        FormsAndImagesData items = ViewModel.FormsAndImages;

                        // Without forms data, the section fields stay unset, but the items are
                        // still applied below.
                        if (items != null)
                        {
                            source.LeftSectionTitle = LocalizationManager.Translate("ImagesLast7Days");
                            source.LeftSectionValue = items.Left.ToString();
                            source.RightSectionTitle = LocalizationManager.Translate("Unprocessed");
                            source.RightSectionValue = items.Right.ToString();
                        }

                        break;
                    }

                case WidgetTypes.MobileTools:
                    {
                        ToolsData items = ViewModel.Tools;

                        if (items != null)
                        {
                            source.LeftSectionTitle = LocalizationManager.Translate("MovementsToday");
                            source.LeftSectionValue = items.Left.ToString();
                            source.RightSectionTitle = LocalizationManager.Translate("NumberOfTools");
                            source.RightSectionValue = items.Right.ToString();
                        }

                        break;
                    }
            }

            // The source is applied even when the data object was null, in which case its sections
            // are left unset.
            topWidget.SetSource(source);
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnassignEvents. ApplicationStateChanged
        /// and ConnectionStateChanged are reached through type names rather than this page's views,
        /// so only that removal detaches the page from them.
        /// </summary>
        protected override void AssignEvents()
        {
            topWidget.ItemClick += TopWidget_ItemClick;
            topWidget.LeftBounce += TopWidget_LeftBounce;
            topWidget.RightBounce += TopWidget_RightBounce;
            topWidget.LeftSectionClick += TopWidget_LeftSectionClick;
            topWidget.RightSectionClick += TopWidget_RightSectionClick;
            topWidget.StatSectionClick += TopWidget_StatSectionClick;
            shortcutDashboard.DeleteClick += ShortcutDashboard_DeleteClick;
            topOfflineWidget.RightSectionClick += On_OfflineRightSectionClick;

            ViewModelBase.ApplicationStateChanged += OnApplicationStatusChanged;
            NetMon.ConnectionStateChanged += NetMon_ConnectionStateChanged;
        }

        protected override void UnassignEvents()
        {
            topWidget.ItemClick -= TopWidget_ItemClick;
            topWidget.LeftBounce -= TopWidget_LeftBounce;
            topWidget.RightBounce -= TopWidget_RightBounce;
            topWidget.LeftSectionClick -= TopWidget_LeftSectionClick;
            topWidget.RightSectionClick -= TopWidget_RightSectionClick;
            topWidget.StatSectionClick -= TopWidget_StatSectionClick;
            shortcutDashboard.DeleteClick -= ShortcutDashboard_DeleteClick;
            topOfflineWidget.RightSectionClick -= On_OfflineRightSectionClick;

            ViewModelBase.ApplicationStateChanged -= OnApplicationStatusChanged;
            NetMon.ConnectionStateChanged -= NetMon_ConnectionStateChanged;
        }

        private async void On_OfflineRightSectionClick()
        {
            await AppStateManager.TryToGoOnline();
        }

        /// <summary>
        /// Reloads all dashboard data when the application state changes, with the loading message
        /// shown while the reload runs.
        /// </summary>
        private async void OnApplicationStatusChanged(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            await Initialize();

            ProgressManager.End();
        }

        /// <summary>
        /// e is the index of the tapped day in the widget's items; for work hours it indexes
        /// ViewModel.WorkHours.Items, the same list that TopWidgeWrapper copied.
        /// </summary>
        protected async void TopWidget_ItemClick(object sender, int e)
        {
            WidgetTypes widgetType = (WidgetTypes)ViewModel.MainWidgetId;

            switch (widgetType)
            {
                case WidgetTypes.MobileWorkHours:
                    {
                        DayWorkHour currentDayWorkHour = null;
                        DateTime selectedDateTime = DateTime.Now;

                        if (ViewModel.MainWidgetId == (int)WidgetTypes.MobileWorkHours)
                        {
                            currentDayWorkHour = ViewModel.WorkHours.Items[e];
                            selectedDateTime = currentDayWorkHour.Date;
                        }

                        ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                        var whViewModel = WorkHoursViewModel.Instance;
                        var result = await whViewModel.GetForDayAsync(selectedDateTime);
                        if (result.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            ProgressManager.End();
                            AlertManager.Show(result);
                            return;
                        }

                        // A day with an Amount of 0 has no hours yet, so an Hours registration is
                        // created for that date and the hour registration page opens scrolled to
                        // the top. A day that has hours opens the workhours overview for that date
                        // instead.
                        if (currentDayWorkHour != null && currentDayWorkHour.Amount == 0)
                        {
                            // There should be default hours set, so create them
                            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                            result = await whViewModel.CreateWorkoutItemAsync(HoursRegistrationType.Hours, selectedDateTime);
                            if (result.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                ProgressManager.End();
                                AlertManager.Show(result);
                                return;
                            }

                            // The stack is cleared first, and then the target is saved as the
                            // start page, with its menu entry found by its navigation id.
                            NavigationManager.EraseBackStack(0);

                            HourRegistrationPage.ScrollPosition = 0;
                            MainPage.NavPageItem hourRegPage = MainPage.Instance.NavigationItems.Find(item => item.Id == HourRegistrationPage.PageNavigationId);
                            NavigationManager.ForwardAndSaveStartPage(typeof(HourRegistrationPage), hourRegPage);
                        }
                        else
                        {
                            NavigationManager.EraseBackStack(0);

                            // There are some workhours set, show workhour page
                            WorkhoursOverviewPage.Erase();
                            // The overview page reads its date and its week mode from static
                            // properties, so these are set after Erase and before navigating.
                            WorkhoursOverviewPage.SelectedDateTime = selectedDateTime;
                            WorkhoursOverviewPage.IsOnlyWeek = false;
                            MainPage.NavPageItem workhourOverviewPage = MainPage.Instance.NavigationItems.Find(item => item.Id == WorkhoursOverviewPage.PageNavigationId);
                            NavigationManager.ForwardAndSaveStartPage(typeof(WorkhoursOverviewPage), workhourOverviewPage);
                        }

                        break;
                    }

                case WidgetTypes.MobileFormsAndImages:
                    {
                        // Submitted forms are loaded in project mode before navigating, so the
                        // forms page opens with data; the progress message ends on either outcome.
                        ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                        var imViewModel = FormsViewModel.Instance;
                        var result = await imViewModel.GetInitializeAsync(FormsMode.ProjectMode, MidaTo.Shared.Models.Forms.FormType.Submitted);
                        ProgressManager.End();

                        if (result.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            // A failure uses the navigation variant of the alert, and the user
                            // stays on the dashboard.
                            AlertManager.ShowFromNavigation(result);
                        }
                        else
                        {
                            MainPage.NavPageItem formsPage = MainPage.Instance.NavigationItems.Find(item => item.Id == MidaTo.Shared.NavId.FormsSubmittedProject2);

                            NavigationManager.EraseBackStack(0);
                            NavigationManager.ForwardAndSaveStartPage(typeof(Pages.Mobile.Forms.FormsSubmittedPage), formsPage);
                        }

                        break;
                    }

                // Tapping a day on the tools widget, or on any other widget type, does nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Fetches top bar data in the left direction. NotModified means there is no new data that
        /// way, so only the loading flag is cleared; any other result, null included, refreshes the
        /// items.
        /// </summary>
        private async void TopWidget_LeftBounce(object sender, EventArgs e)
        {
            topWidget.IsLoading = true;

            BaseResult result = await ViewModel.GetDataForTopBarWidgetAsync(ScrollDirection.Left);

            if (result != null && result.StatusCode == System.Net.HttpStatusCode.NotModified)
            {
                topWidget.IsLoading = false;
                return;
            }

            // The second argument is false for the left bounce and true for the right one.
            topWidget.UpdateSource(TopWidgeWrapper(), false);
            topWidget.IsLoading = false;
        }

        protected async void TopWidget_RightBounce(object sender, EventArgs e)
        {
            topWidget.IsLoading = true;

            BaseResult result = await ViewModel.GetDataForTopBarWidgetAsync(ScrollDirection.Right);

            if (result != null && result.StatusCode == System.Net.HttpStatusCode.NotModified)
            {
                topWidget.IsLoading = false;
                return;
            }

            topWidget.UpdateSource(TopWidgeWrapper(), true);
            topWidget.IsLoading = false;
        }

        /// <summary>
        /// Deletion is handled by ShortcutsHelper against the adapter currently set on the grid.
        /// </summary>
        protected async void ShortcutDashboard_DeleteClick(object sender, int index)
        {
            ShortcutsAdapter adapter = (ShortcutsAdapter)shortcutDashboard.Adapter;

            ShortcutsHelper.ShortcutDashboard_DeleteClick(sender, index, adapter);
        }

        /// <summary>
        /// e indexes ViewModel.Shortcuts, which is the list the current adapter was built from in
        /// Initialize.
        /// </summary>
        protected void Adapter_Click(object sender, int e)
        {
            ShortcutsHelper.ShortcutClik(ViewModel.Shortcuts[e], Activity);
        }

        /// <summary>
        /// The left section opens the workhours overview over the full period, and the right
        /// section limits it to the week through isOnlyWeek.
        /// </summary>
        protected async void TopWidget_LeftSectionClick(object sender, EventArgs e)
        {
            await TopWidgetLRSectionNavigation(false);
        }

        protected async void TopWidget_RightSectionClick(object sender, EventArgs e)
        {
            await TopWidgetLRSectionNavigation(true);
        }

        /// <summary>
        /// Loads this month's work hour summary, opens its first entry expanded and navigates to
        /// the salary summary page; on failure it ends the progress message and shows an alert.
        /// </summary>
        private async void TopWidget_StatSectionClick(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var whViewModel = WorkHoursViewModel.Instance;
            var result = await WorkHoursViewModel.Instance.GetWorkhourSummaryAsync(new Period { Type = PeriodType.ThisMonth });

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                // The null-conditional chain skips the expansion when the summary is missing or
                // its item list is empty.
                if (whViewModel.WorkhourSummary?.Items?.Count > 0)
                {
                    whViewModel.WorkhourSummary.Items[0].IsExpanded = true;
                }

                HourRegistrationPage.ScrollPosition = 0;
                NavigationManager.Forward(typeof(MobileSalarySummary));
            }
        }

        /// <summary>
        /// Does nothing unless the top widget is the work hours widget.
        /// </summary>
        private async Task TopWidgetLRSectionNavigation(bool isOnlyWeek)
        {
            if (ViewModel.MainWidgetId == (int)WidgetTypes.MobileWorkHours)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                var whViewModel = WorkHoursViewModel.Instance;
                var result = await whViewModel.GetInitializeAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result);
                }
                else
                {
                    NavigationManager.EraseBackStack(0);

                    WorkhoursOverviewPage.Erase();
                    WorkhoursOverviewPage.SelectedDateTime = DateTime.Now;
                    WorkhoursOverviewPage.IsOnlyWeek = isOnlyWeek;
                    NavigationManager.Forward(typeof(WorkhoursOverviewPage));
                }
            }
        }

        /// <summary>
        /// Copies the configured widget's day items into a typed list for the top widget. An id
        /// without a case yields an empty list, and each item must be an IDay, or the foreach cast
        /// throws InvalidCastException.
        /// </summary>
        private System.Collections.Generic.IList<IDay> TopWidgeWrapper()
        {
            var collection = new System.Collections.Generic.List<IDay>();
            System.Collections.IEnumerable list = null;

            switch ((WidgetTypes)ViewModel.MainWidgetId)
            {
                case WidgetTypes.MobileWorkHours:
                    list = ViewModel.WorkHours.Items;
                    break;
                case WidgetTypes.MobileFormsAndImages:
                    list = ViewModel.FormsAndImages.Items;
                    break;
                case WidgetTypes.MobileTools:
                    list = ViewModel.Tools.Items;
                    break;
            }

            if (list != null)
            {
                foreach (IDay item in list)
                {
                    collection.Add(item);
                }
            }

            return collection;
        }

        /// <summary>
        /// On reconnect, the main menu and the user menu are each fetched only if they are empty,
        /// both in parallel; WhenAll of an empty list completes at once. The dashboard reloads only
        /// when the shortcut grid has no adapter or no entries, so a filled dashboard is left as it
        /// is.
        /// </summary>
        private async void NetMon_ConnectionStateChanged(ConnectionStatus status)
        {
            if (status == ConnectionStatus.Active)
            {
                System.Collections.Generic.List<Task> tasks = new System.Collections.Generic.List<Task>();
                if (MainViewModel.Instance.Menu.Count == 0)
                {
                    tasks.Add(MainViewModel.Instance.GetMenuAsync());
                }

                if (MainViewModel.Instance.UserMenu.Count == 0)
                {
                    tasks.Add(MainViewModel.Instance.GetUserMenuAsync());
                }

                await Task.WhenAll(tasks);

                if (shortcutDashboard.Adapter == null || shortcutDashboard.Adapter.Count == 0)
                {
                    await Initialize();
                }
            }
        }

        /// <summary>
        /// A settings change reloads the dashboard after the base handling, without a loading
        /// message.
        /// </summary>
        public async override void NotifySettingsChanged()
        {
            base.NotifySettingsChanged();

            await Initialize();
        }
    }
}
