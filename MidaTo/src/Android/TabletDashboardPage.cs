/*
 * Drives the tablet dashboard: a top bar that pages through one main data set, an offline banner,
 * and a grid of data widgets that the user can reorder and replace. OnCreateView finds the views
 * and subscribes to the shared DashboardViewModel, then calls Initialize, which loads data on
 * background tasks and applies it on the UI thread. Each dashboard view is built from a data item
 * and matched back to it by Id, starting in Loading mode until WidgetLoaded fills it. The static
 * IsNotFirstTime flag decides whether widgets are fetched from the server or rebuilt from the view
 * model's cached list.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Core.View;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Mobile;
using MidaTo.Android.Pages.Mobile.Forms;
using MidaTo.Android.Widgets;
using MidaTo.Android.Widgets.Interfaces;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Widgets;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Services;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android;

public class TabletDashboardPage : BasePage
{
    /// <summary>
    /// Horizontal top bar fed with items of the main widget type; hidden when offline or when
    /// MainWidgetId is not positive.
    /// </summary>
    private TabletTopBarWidget topBarWidgetWidget;
    private MidaToWidgetDashboard dashboard;

    /// <summary>
    /// Five fixed slice colours for pie charts, indexed by item position through ColorFromPalette.
    /// </summary>
    private IList<Color> palette;
    private Color widgetColor;
    /// <summary>
    /// Built lazily on the first replace request and reused afterwards; OnOrientationChanged
    /// disposes it so its size is recomputed from the new layout.
    /// </summary>
    private PopupWindow replaceWidgetPopup;
    /// <summary>
    /// Allocated once at the page view's size and reused for every blur; recycled in OnDestroy.
    /// </summary>
    private Bitmap bluredBitmapCache;
    private TabletTopOfflineWidget tabletTopBarOfflineWidget;
    /// <summary>
    /// Static, so it is shared by every instance of the page: false means the next Initialize
    /// fetches widgets from the server, true means it rebuilds them from ViewModel.Widgets.
    /// </summary>
    public static bool IsNotFirstTime { get; set; }
    /// <summary>
    /// Work deferred until the fragment starts; InitializeTopBar queues itself here when called
    /// while the fragment is not attached, and OnStart runs and clears the list.
    /// </summary>
    private List<Action> OnStartCallbacks = new List<Action>();
    /// <summary>
    /// The view model is a process-wide singleton, so its events and cached data outlive this page
    /// instance.
    /// </summary>
    public DashboardViewModel ViewModel => DashboardViewModel.Instance;

    /// <summary>
    /// When true, PullDataForTopBarWidget shows the full result alert for every failure, including
    /// gateway timeouts, instead of the title and error form.
    /// </summary>
    public bool ShowNoInternetConnectionDialog { get; set; }

    public override View OnCreateView(
      LayoutInflater inflater,
      ViewGroup container,
      Bundle savedInstanceState
    )
    {
        // The layout is inflated without a parent, so no layout parameters from the container are
        // applied here.
        View view = inflater.Inflate(Resource.Layout.page_dashboard_tablet, null);
        this.topBarWidgetWidget = view.FindViewById<TabletTopBarWidget>(Resource.Id.topBarWidget);
        this.tabletTopBarOfflineWidget =
            view.FindViewById<TabletTopOfflineWidget>(Resource.Id.tabletTopBarOfflineWidget);
        this.dashboard = view.FindViewById<MidaToWidgetDashboard>(Resource.Id.dashboard);
        this.palette = new List<Color>();
        this.palette.Add(Color.Rgb(120, 181, 92));
        this.palette.Add(Color.Rgb(207, 207, 207));
        this.palette.Add(Color.Rgb(byte.MaxValue, (byte)220, (byte)88));
        this.palette.Add(Color.Rgb(62, 176, (int)byte.MaxValue));
        this.palette.Add(Color.Rgb(121, 120, 121));
        // Background colour given to every widget created by the Initialize* factories.
        this.widgetColor = this.Resources.GetColor(Resource.Color.dashboard_widget_background);
        // Removing before adding keeps exactly one subscription on the singleton view model when
        // the view is created again for the same page instance.
        this.ViewModel.WidgetLoaded -= new EventHandler<WidgetLoadedEventArgs>(this.ViewModel_WidgetLoaded);
        this.ViewModel.WidgetLoaded += new EventHandler<WidgetLoadedEventArgs>(this.ViewModel_WidgetLoaded);
        this.Initialize();
        return view;
    }

    public void Initialize()
    {
        ProgressManager.Message(LocalizationManager.Translate("Loading"));
        // Dragging and replacing widgets is switched off while the app is offline.
        this.dashboard.WidgetEditEnabled = !ViewModelBase.IsOffline;
        if (this.ViewModel.MainWidgetId > 0)
        {
            // The page size is taken from the top bar before the data request, so the number of
            // requested items matches what fits on screen.
            this.ViewModel.ItemsPerPage = this.topBarWidgetWidget.OptimalItemCountPerPage();
            // Runs on a thread-pool thread; view access is marshalled back with RunOnUiThread
            // below.
            Task.Run(async () =>
           {
               ProgressManager.Message(LocalizationManager.Translate("Loading"));
               if (!ViewModelBase.IsOffline)
                   await this.PullDataForTopBarWidget();
               ProgressManager.End();
               // The fragment can be detached while the request is awaited, so the UI update is
               // skipped when there is no activity to post to.
               if (this.Activity == null || this.IsDetached || ViewModelBase.IsOffline)
                   return;
               this.Activity.RunOnUiThread(() =>
               {
                   // Checked again because the activity can go away between posting the action and
                   // running it.
                   if (this.Activity != null)
                   {
                       this.InitializeTopBar();
                       ProgressManager.End();
                   }
               });
           });
        }
        else
            this.topBarWidgetWidget.Visibility = ViewStates.Gone;
        // Applied synchronously, independent of the background task, so the bar is hidden at once
        // when offline or without a main widget.
        this.topBarWidgetWidget.GoneIfTrue(ViewModelBase.IsOffline || this.ViewModel.MainWidgetId <= 0);
        this.tabletTopBarOfflineWidget.VisibleIfTrue(ViewModelBase.IsOffline);
        this.tabletTopBarOfflineWidget.SetSource(this.ViewModel.OfflineWidgetData);
        // First run: the widget list is fetched, then the views are built and the main data is
        // requested; IsNotFirstTime is set even if the page has detached meanwhile.
        if (!TabletDashboardPage.IsNotFirstTime)
        {
            Task.Run(async () =>
           {
               await this.ViewModel.GetWidgetsAsync();
               TabletDashboardPage.IsNotFirstTime = true;
               if (this.Activity == null || this.IsDetached)
                   return;
               this.Activity.RunOnUiThread(() =>
               {
                   if (this.Activity != null)
                   {
                       this.InitializeWidgets();
                       DashboardViewModel.Instance.LoadMainAsync();
                       ProgressManager.End();
                   }
               });
           });
        }
        else
        {
            // Later runs rebuild the views from the cached list and replay WidgetLoaded for each
            // item, so widgets already holding data leave Loading mode without a new request.
            this.InitializeWidgets();
            foreach (TabletWidgetDataBase widget in this.ViewModel.Widgets)
                this.WidgetLoaded(widget);
            ProgressManager.End();
        }
        // Invoked synchronously at the end, before either background task has finished.
        MainPage.Instance.OnProcessIntentStart?.Invoke();
    }

    public override void OnStart()
    {
        base.OnStart();
        // Runs deferred actions such as InitializeTopBar now that the fragment is started, then
        // clears them so each runs once.
        foreach (Action action in OnStartCallbacks)
            action();
        OnStartCallbacks.Clear();
    }

    /// <summary>
    /// Builds the page from data already in the view model without any network request; it must be
    /// called from a context where Activity is set, since it posts to its UI thread.
    /// </summary>
    public void FastInitialize()
    {
        this.Activity.RunOnUiThread(() =>
       {
           if (this.ViewModel.MainWidgetId > 0)
           {
               this.ViewModel.ItemsPerPage = this.topBarWidgetWidget.OptimalItemCountPerPage();
               this.InitializeTopBar();
           }
           else
               this.topBarWidgetWidget.Visibility = ViewStates.Gone;
           // Widgets are built at most once across all instances; later calls only refresh the top
           // bar.
           if (TabletDashboardPage.IsNotFirstTime)
               return;
           TabletDashboardPage.IsNotFirstTime = true;
           this.InitializeWidgets();
           DashboardViewModel.Instance.LoadMainAsync();
       });
    }

    /// <summary>
    /// Opens the replace popup for the dashboard's selected widget: the matching data item is
    /// stored in ViewModel.HeldItem, and the list offers the entries of ViewModel.WidgetCache.
    /// </summary>
    protected void Dashboard_WidgetDeleteClick(
      object sender,
      MidaToWidgetBase e
    )
    {
        MidaToWidgetBase selectedWidget = this.dashboard.SelectedWidget;
        TabletWidgetDataBase item = null;
        if (selectedWidget != null)
        {
            // Data items are matched to views by WidgetDataId equal to the view Id; with no
            // selection, item stays null and the caption below is left as it was.
            item = this.ViewModel.Widgets.FirstOrDefault<TabletWidgetDataBase>(
              w => w.WidgetDataId == selectedWidget.Id
            );
            this.ViewModel.HeldItem = item;
        }
        
        if (this.replaceWidgetPopup == null)
        {
            TabletWidgetsAdapter tabletWidgetsAdapter = new TabletWidgetsAdapter(
              this.Activity,
              this.ViewModel.WidgetCache,
              Resource.Layout.view_widget_replace_preview
            );
            int count1 = tabletWidgetsAdapter.Count;
            ValueConverterManager.DpToPx(55);
            int count2 = tabletWidgetsAdapter.Count;
            ValueConverterManager.DpToPx(1);
            ValueConverterManager.DpToPx(73);
            this.replaceWidgetPopup = new PopupWindow(this.Activity);
            this.replaceWidgetPopup.OutsideTouchable = true;

            View layout = this.Activity.LayoutInflater.Inflate(
              Resource.Layout.window_offline,
              null
            );
            layout.Click += (o, args) => this.replaceWidgetPopup.Dismiss();
            // -1 is the Android MATCH_PARENT value, so the popup spans the full width; its height
            // is taken from the page view's measured height when the popup is first built.
            this.replaceWidgetPopup.Width = -1;
            this.replaceWidgetPopup.Height = this.View.MeasuredHeight;
            ListView control = layout.FindViewById<ListView>(Resource.Id.widgetsListView);
            // WidgetsListView_ItemClick indexes WidgetCache with the clicked position, so the
            // adapter must be built from that same list.
            control.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(this.WidgetsListView_ItemClick);
            control.Adapter = tabletWidgetsAdapter;
            FrameLayout findreplacecandidate = layout.FindViewById<FrameLayout>(Resource.Id.findReplacementCandidateLayout);
            findreplacecandidate.Click += (s, args) => this.replaceWidgetPopup.Dismiss();
            this.replaceWidgetPopup.ContentView = layout;
            this.replaceWidgetPopup.AnimationStyle = Resource.Style.WidgetReplacePopupAnimation;
            MidaToLinearLayoutWithMaxHeight ll = layout.FindViewById<MidaToLinearLayoutWithMaxHeight>(Resource.Id.listContainerLayout);
            // The list box is sized as a share of the page: for a 1280×800 view the width is
            // 1280/100×68 = 870.4, rounded to 870 px, and the maximum height is 800/100×59 = 472
            // px.
            ll.LayoutParameters.Width = (int)Math.Round((double)(this.View.MeasuredWidth / 100f * 68f));
            ll.MaxHeight = (int)Math.Round((double)(this.View.MeasuredHeight / 100f * 59f));
        }
        else
            ((TabletWidgetsAdapter)this.replaceWidgetPopup.ContentView
              .FindViewById<ListView>(Resource.Id.widgetsListView)
              .Adapter).UpdateAll(this.ViewModel.WidgetCache);
        if (item != null)
        {
            TextView textView = this.replaceWidgetPopup.ContentView
              .FindViewById<TextView>(Resource.Id.widgetHeldTextView);
            if (textView != null)
                textView.Text = string.Format(
                  LocalizationManager.Translate("ReplaceWidgetWith"),
                  item.Name
                );
        }
        // If the popup is already open, the caption and list are updated but the background is not
        // captured again.
        if (this.replaceWidgetPopup.IsShowing)
            return;
        // The old background is read before it is replaced so that its bitmap can be released
        // after the new one is set.
        BitmapDrawable background = this.replaceWidgetPopup.Background as BitmapDrawable;
        if (this.bluredBitmapCache == null)
        {
            this.bluredBitmapCache = Bitmap.CreateBitmap(this.View.Width, this.View.Height, Bitmap.Config.Argb4444);
        }
        // Hardware acceleration on the dashboard is turned off only around the BlurEx capture and
        // turned back on straight after.
        this.dashboard.DisableHardwareAcceleration();
        this.replaceWidgetPopup.SetBackgroundDrawable(new BitmapDrawable(BlurBuilder.BlurEx(this.View, this.bluredBitmapCache)));
        this.dashboard.EnableHardwareAcceleration();
        if (background != null)
        {
            if (background.Bitmap != null)
            {
                Bitmap bitmap = background.Bitmap;
                bitmap.Recycle();
                bitmap.Dispose();
            }
            background.Dispose();
        }
        // Shown below MainPage.MenuView with no offset.
        this.replaceWidgetPopup.ShowAsDropDown(MainPage.MenuView, 0, 0);
    }

    /// <summary>
    /// Replaces the selected dashboard widget with the chosen cache entry: the new view is built in
    /// its initial mode, swapped in on screen and the popup closed before the change is saved
    /// through ReplaceWidgets.
    /// </summary>
    protected async void WidgetsListView_ItemClick(
      object sender,
      AdapterView.ItemClickEventArgs e
    )
    {
        ProgressManager.Message(LocalizationManager.Translate("SavePositions"));
        TabletWidgetDataBase widgetSource = this.ViewModel.WidgetCache[e.Position];
        MidaToWidgetBase widgetView = this.WidgetToWidgetView(widgetSource);
        MidaToWidgetBase selectedWidget = this.dashboard.SelectedWidget;
        this.dashboard.ReplaceWidget(widgetView, selectedWidget);
        if (this.replaceWidgetPopup != null)
            this.replaceWidgetPopup.Dismiss();
        await this.ViewModel.ReplaceWidgets(widgetSource.WidgetDataId);
        ProgressManager.End();
    }

    /// <summary>
    /// Subscribed in AssignEvents and removed in UnassignEvents; it takes no action on reorder
    /// phases.
    /// </summary>
    protected void ViewModel_CollectionReorder(ReorderPhaze phaze)
    {
    }

    /// <summary>
    /// Persists a drag on the dashboard by passing the widget's old list index and its new
    /// dashboard index to ViewModel.Rearange.
    /// </summary>
    protected async void Dashboard_WidgetPositionChanged(
      object sender,
      MidaToWidgetBase widget
    )
    {
        // The handler detaches itself while the save is awaited, so further position changes
        // during the save do not start another Rearange; it re-attaches after the await.
        this.dashboard.WidgetPositionChanged -= new EventHandler<MidaToWidgetBase>(this.Dashboard_WidgetPositionChanged);
        int sourceIndex = -1;
        int targetIndex = -1;
        IList<TabletWidgetDataBase> widgets = this.ViewModel.Widgets;
        if (widget != null)
        {
            // Example: a widget with Id 42 that sits at index 1 of ViewModel.Widgets and is
            // dropped at Index 3 gives Rearange(1, 3); a null widget or an unknown Id leaves -1 in
            // place of the missing index.
            TabletWidgetDataBase tabletWidgetDataBase = widgets.FirstOrDefault<TabletWidgetDataBase>(
              w => w.WidgetDataId == widget.Id
            );
            if (tabletWidgetDataBase != null)
                sourceIndex = widgets.IndexOf(tabletWidgetDataBase);
            targetIndex = widget.Index;
        }
        ProgressManager.Message(LocalizationManager.Translate("SavePositions"));
        await this.ViewModel.Rearange(sourceIndex, targetIndex);
        this.dashboard.WidgetPositionChanged += new EventHandler<MidaToWidgetBase>(this.Dashboard_WidgetPositionChanged);
    
        ProgressManager.End();
    }

    protected void ViewModel_WidgetLoaded(
      object sender,
      WidgetLoadedEventArgs e
    )
    {
        // The index in the event refers to ViewModel.Widgets; failed or empty results leave the
        // widget in its Loading mode.
        TabletWidgetDataBase widgetSource = this.ViewModel.Widgets[e.Index];
        if (e.Result == null || e.Result.StatusCode != HttpStatusCode.OK)
            return;
        this.WidgetLoaded(widgetSource);
    }

    /// <summary>
    /// Fills the dashboard view whose Id equals the item's WidgetDataId; items with no matching
    /// view are ignored.
    /// </summary>
    protected void WidgetLoaded(TabletWidgetDataBase widgetSource)
    {
        MidaToWidgetBase foundWidget = this.WidgetById(widgetSource.WidgetDataId);
        if (foundWidget == null)
            return;
        // The first matching interface wins, so a data item implementing several of them is
        // handled by the earliest case; data of any other type leaves the view unchanged.
        switch (widgetSource)
        {
            case INumericTwoData twoData:
                this.UpdateTwoColumnWidget(foundWidget, twoData);
                break;
            case INumericThreeData threeData:
                this.UpdateThreeColumnWidget(foundWidget, threeData);
                break;
            case INumericFourData fourData:
                this.UpdateFourColumnWidget(foundWidget, fourData);
                break;
            case IPieCollectionData pieData:
                this.UpdatePieChartWidget(foundWidget, pieData);
                break;
            case IStackedCollectionData stackedData:
                this.UpdateStackBarChartWidget(foundWidget, stackedData);
                break;
            case INewsCollectionData _:
                this.UpdateNewsWidget(foundWidget, widgetSource as INewsCollectionData);
                break;
            case IMyShortcutsData _:
                this.ShortCutsWidget(foundWidget, widgetSource as IMyShortcutsData);
                break;
            case IOfflineWidgetData _:
                this.UpdateOfflineWidget(foundWidget, widgetSource as IOfflineWidgetData);
                break;
        }
    }

    private void UpdateOfflineWidget(
      MidaToWidgetBase foundWidget,
      IOfflineWidgetData myShortcutsData
    )
    {
        // Each Update method returns silently when the view does not support the data, which keeps
        // that view in Loading mode; on success it is switched to Normal.
        if (!(foundWidget is ITabletOfflineWidget tabletOfflineWidget))
            return;
        tabletOfflineWidget.SetSource(myShortcutsData);
        foundWidget.Mode = WidgetsMode.Normal;
    }

    private void ShortCutsWidget(
      MidaToWidgetBase foundWidget,
      IMyShortcutsData myShortcutsData
    )
    {
        if (!(foundWidget is IShortcutsWidget shortcutsWidget))
            return;
        shortcutsWidget.SetSource(myShortcutsData);
        foundWidget.Mode = WidgetsMode.Normal;
    }

    private void UpdateNewsWidget(
      MidaToWidgetBase foundWidget,
      INewsCollectionData newsCollectionData
    )
    {
        if (!(foundWidget is INewsWidget newsWidget))
            return;
        newsWidget.SetSource(newsCollectionData);
        foundWidget.Mode = WidgetsMode.Normal;
    }

    protected void UpdateTwoColumnWidget(
      MidaToWidgetBase foundWidget,
      INumericTwoData source
    )
    {
        if (!(foundWidget is ITwoColumnWidget twoColumnWidget))
            return;
        // Numbers are shown through their default ToString, so formatting follows the current
        // culture.
        twoColumnWidget.Title = source.Name;
        twoColumnWidget.FirstTitle = source.LeftTitle;
        twoColumnWidget.FirstValue = source.Left.ToString();
        twoColumnWidget.SecondTitle = source.RightTitle;
        twoColumnWidget.SecondValue = source.Right.ToString();
        foundWidget.Mode = WidgetsMode.Normal;
    }

    protected void UpdateThreeColumnWidget(
      MidaToWidgetBase foundWidget,
      INumericThreeData source
    )
    {
        if (!(foundWidget is IThreeColumnWidget threeColumnWidget))
            return;
        threeColumnWidget.Title = source.Name;
        threeColumnWidget.FirstTitle = source.LeftTitle;
        threeColumnWidget.FirstValue = source.Left.ToString();
        threeColumnWidget.SecondTitle = source.CenterTitle;
        threeColumnWidget.SecondValue = source.Center.ToString();
        threeColumnWidget.ThirdTitle = source.RightTitle;
        threeColumnWidget.ThirdValue = source.Right.ToString();
        foundWidget.Mode = WidgetsMode.Normal;
    }

    protected void UpdateFourColumnWidget(
      MidaToWidgetBase foundWidget,
      INumericFourData source
    )
    {
        if (!(foundWidget is IFourColumnWidget fourColumnWidget))
            return;
        fourColumnWidget.Title = source.Name;
        // The four values fill the view in reading order: top left, top right, bottom left, bottom
        // right.
        fourColumnWidget.FirstTitle = source.LeftTitle;
        fourColumnWidget.FirstValue = source.Left.ToString();
        fourColumnWidget.SecondTitle = source.RightTitle;
        fourColumnWidget.SecondValue = source.Right.ToString();
        fourColumnWidget.ThirdTitle = source.LeftBottomTitle;
        fourColumnWidget.ThirdValue = source.LeftBottom.ToString();
        fourColumnWidget.FourthTitle = source.RightBottomTitle;
        fourColumnWidget.FourthValue = source.RightBottom.ToString();
        foundWidget.Mode = WidgetsMode.Normal;
    }

    protected void UpdatePieChartWidget(
      MidaToWidgetBase foundWidget,
      IPieCollectionData source
    )
    {
        if (!(foundWidget is IPieChartWidget pieChartWidget))
            return;
        pieChartWidget.Title = source.Name;
        // One slice per item, coloured by its position; from the sixth item on, ColorFromPalette
        // returns white.
        List<MidaToPieChartSerie> pieSeries = new List<MidaToPieChartSerie>();
        int index = 0;
        foreach (Shared.Models.Widgets.TabletWidgets.Item item in source.Items)
        {
            MidaToPieChartSerie pieChartSerie = new MidaToPieChartSerie();
            pieChartSerie.Title = item.Name;
            pieChartSerie.Value = item.Amount;
            pieChartSerie.Color = this.ColorFromPalette(index++);
            pieSeries.Add(pieChartSerie);
        }
        pieChartWidget.SetSource(pieSeries);
        foundWidget.Mode = WidgetsMode.Normal;
    }

    protected void UpdateStackBarChartWidget(
      MidaToWidgetBase foundWidget,
      IStackedCollectionData source
    )
    {
        if (!(foundWidget is IBarChartTwoTitleWidget chartTwoTitleWidget))
            return;
        chartTwoTitleWidget.Title = source.Name;
        chartTwoTitleWidget.FirstTitle = source.LeftTitle;
        chartTwoTitleWidget.SecondTitle = source.RightTitle;
        // Two line series are filled in parallel, one from Amount and one from SecondaryAmount,
        // each point labelled with the item name, so both series have the same number of points.
        List<MidaToPieChartSerie> series = new List<MidaToPieChartSerie>();
        MidaToChartValueSerie series1 = new MidaToChartValueSerie(Color.Rgb(254, 187, 67), 2f);
        MidaToChartValueSerie series2 = new MidaToChartValueSerie(Color.Rgb(120, 181, 92), 2f);
        foreach (DualValueItem dualValueItem in source.Items)
        {
            series1.AddPoint(new ChartValue(dualValueItem.Name, (float)dualValueItem.Amount));
            series2.AddPoint(new ChartValue(dualValueItem.Name, (float)dualValueItem.SecondaryAmount));
        }
        chartTwoTitleWidget.AddSerie(series1);
        chartTwoTitleWidget.AddSerie(series2);
        foundWidget.Mode = WidgetsMode.Normal;
    }

    protected Color ColorFromPalette(int index)
    {
        // Index 0 to 4 pick the palette colours in order; any higher index gets white.
        return index >= this.palette.Count ? Color.White : this.palette[index];
    }

    protected MidaToWidgetBase WidgetById(int id)
    {
        // Linear search over the dashboard views; returns null when no view carries the Id.
        foreach (MidaToWidgetBase widget in this.dashboard.Widgets)
        {
            if (widget.Id == id)
                return widget;
        }
        return null;
    }

    /// <summary>
    /// Maps a widget type to the view class that shows it, returning null for types with no view.
    /// </summary>
    protected Type WidgetTypeConverter(TabletWidgetType widgetType)
    {
        switch (widgetType)
        {
            case TabletWidgetType.SimpleNumericTwo:
                return typeof(TwoValuesWithHeaderWidget);
            case TabletWidgetType.ColoredNumericTwo:
                return typeof(TwoValuesWithHeaderAndColorWidget);
            case TabletWidgetType.SimpleNumericThree:
                return typeof(ThreeValuesWithHeaderAndColoredValueWidget);
            case TabletWidgetType.SimpleNumericFour:
                return typeof(FourValuesWithHeaderAndColoredValueWidget);
            case TabletWidgetType.PieCollection:
                return typeof(PieChartWidget);
            case TabletWidgetType.StackedBarsCollection:
                return typeof(BarChartWidget);
            case TabletWidgetType.NewsFromCompany:
                return typeof(NewsFromCompanyWidget);
            case TabletWidgetType.NewsFromMidaTo:
                return typeof(NewsFromMidaToWidget);
            case TabletWidgetType.MyShortCuts:
                return typeof(MyShortcutsWidget);
            case TabletWidgetType.OfflineMode:
                return typeof(TabletOfflineWidget);
            case TabletWidgetType.EmptyWidget:
                return typeof(EmptyWidget);
            default:
                return null;
        }
    }

    protected void InitializeWidgets()
    {
        // The list is copied first, and the dashboard is cleared before the views are rebuilt from
        // that copy.
        List<TabletWidgetDataBase> list = this.ViewModel.Widgets.ToList<TabletWidgetDataBase>();
        this.dashboard.ClearWidgets();
        foreach (TabletWidgetDataBase widget in list)
        {
            MidaToWidgetBase widgetBase = this.WidgetToWidgetView(widget);
            if (widgetBase != null)
                this.dashboard.AddWidget(widgetBase);
        }
    }

    /// <summary>
    /// Creates the view for one data item with its Id set to the item's WidgetDataId, which
    /// WidgetById and the replace and reorder handlers rely on; returns null for types not listed.
    /// </summary>
    protected MidaToWidgetBase WidgetToWidgetView(
      TabletWidgetDataBase widget)
    {
        MidaToWidgetBase dashboard = null;
        switch (widget.WidgetType)
        {
            case TabletWidgetType.SimpleNumericTwo:
                dashboard = this.InitializeTwoValuesWithHeaderWidget(widget.WidgetDataId);
                break;
            case TabletWidgetType.ColoredNumericTwo:
                dashboard = this.InitializeTwoValuesWithHeaderAndColorWidget(widget.WidgetDataId);
                break;
            case TabletWidgetType.SimpleNumericThree:
                dashboard = this
                  .InitializeThreeValuesWithHeaderAndColoredValueWidget(widget.WidgetDataId);
                break;
            case TabletWidgetType.SimpleNumericFour:
                dashboard = this
                  .InitializeFourValuesWithHeaderAndColoredValueWidget(widget.WidgetDataId);
                break;
            case TabletWidgetType.PieCollection:
                dashboard = this.InitializePieChartWidget(widget.WidgetDataId);
                break;
            case TabletWidgetType.StackedBarsCollection:
                dashboard = this.InitializeBarChartWidget(widget.WidgetDataId);
                break;
            case TabletWidgetType.NewsFromCompany:
                dashboard = this.InitializeNewsFromCompany(widget.WidgetDataId);
                break;
            case TabletWidgetType.NewsFromMidaTo:
                dashboard = this.InitializeNewsFromMidaTo(widget.WidgetDataId);
                break;
            case TabletWidgetType.MyShortCuts:
                dashboard = this.InitializeMyShortcuts(widget.WidgetDataId);
                break;
            case TabletWidgetType.OfflineMode:
                dashboard = this.InitializeOfflineMode(widget.WidgetDataId);
                break;
            case TabletWidgetType.EmptyWidget:
                dashboard = this.InitializeEmpty(widget.WidgetDataId);
                break;
        }
        return dashboard;
    }

    private MidaToWidgetBase InitializeEmpty(int id)
    {
        EmptyWidget emptyWidget = new EmptyWidget(this.Activity);
        emptyWidget.Id = id;
        // Empty and offline views start in Normal mode because there is no data to wait for; the
        // other factories start in Loading mode until WidgetLoaded fills them.
        emptyWidget.Mode = WidgetsMode.Normal;
        emptyWidget.SetBackgroundColor(this.widgetColor);
        return emptyWidget;
    }

    private MidaToWidgetBase InitializeOfflineMode(int id)
    {
        TabletOfflineWidget offlineWidget = new TabletOfflineWidget(this.Activity);
        offlineWidget.Id = id;
        offlineWidget.Mode = WidgetsMode.Normal;
        offlineWidget.SetBackgroundColor(this.widgetColor);
        return offlineWidget;
    }

    private MidaToWidgetBase InitializeMyShortcuts(int id)
    {
        MyShortcutsWidget myShortcutsWidget = new MyShortcutsWidget(this.Activity);
        myShortcutsWidget.Id = id;
        myShortcutsWidget.SetBackgroundColor(this.widgetColor);
        myShortcutsWidget.Mode = WidgetsMode.Loading;
        return myShortcutsWidget;
    }

    private MidaToWidgetBase InitializeNewsFromCompany(int id)
    {
        NewsFromCompanyWidget fromCompanyWidget = new NewsFromCompanyWidget(this.Activity);
        fromCompanyWidget.Id = id;
        fromCompanyWidget.SetBackgroundColor(this.widgetColor);
        fromCompanyWidget.Mode = WidgetsMode.Loading;
        return fromCompanyWidget;
    }

    private MidaToWidgetBase InitializeNewsFromMidaTo(int id)
    {
        NewsFromMidaToWidget midaToWidget = new NewsFromMidaToWidget(this.Activity);
        midaToWidget.Id = id;
        midaToWidget.SetBackgroundColor(this.widgetColor);
        midaToWidget.Mode = WidgetsMode.Loading;
        return midaToWidget;
    }

    protected TwoValuesWithHeaderWidget InitializeTwoValuesWithHeaderWidget(
      int id)
    {
        TwoValuesWithHeaderWidget valuesWithHeaderWidget = new TwoValuesWithHeaderWidget(this.Activity);
        valuesWithHeaderWidget.Id = id;
        valuesWithHeaderWidget.SetBackgroundColor(this.widgetColor);
        valuesWithHeaderWidget.Mode = WidgetsMode.Loading;
        return valuesWithHeaderWidget;
    }

    protected TwoValuesWithHeaderAndColorWidget InitializeTwoValuesWithHeaderAndColorWidget(
      int id)
    {
        TwoValuesWithHeaderAndColorWidget headerAndColorWidget = new TwoValuesWithHeaderAndColorWidget(this.Activity);
        headerAndColorWidget.Id = id;
        headerAndColorWidget.SetBackgroundColor(this.widgetColor);
        headerAndColorWidget.Mode = WidgetsMode.Loading;
        return headerAndColorWidget;
    }

    protected ThreeValuesWithHeaderAndColoredValueWidget
      InitializeThreeValuesWithHeaderAndColoredValueWidget(
        int id)
    {
        ThreeValuesWithHeaderAndColoredValueWidget valueWidget = new ThreeValuesWithHeaderAndColoredValueWidget(this.Activity);
        valueWidget.Id = id;
        valueWidget.SetBackgroundColor(this.widgetColor);
        valueWidget.Mode = WidgetsMode.Loading;
        return valueWidget;
    }

    protected FourValuesWithHeaderAndColoredValueWidget
      InitializeFourValuesWithHeaderAndColoredValueWidget(
        int id)
    {
        FourValuesWithHeaderAndColoredValueWidget valueWidget = new FourValuesWithHeaderAndColoredValueWidget(this.Activity);
        valueWidget.Id = id;
        valueWidget.SetBackgroundColor(this.widgetColor);
        valueWidget.Mode = WidgetsMode.Loading;
        return valueWidget;
    }

    protected PieChartWidget InitializePieChartWidget(int id)
    {
        PieChartWidget pieChartWidget = new PieChartWidget(this.Activity);
        pieChartWidget.Id = id;
        pieChartWidget.SetBackgroundColor(this.widgetColor);
        pieChartWidget.Mode = WidgetsMode.Loading;
        return pieChartWidget;
    }

    protected BarChartWidget InitializeBarChartWidget(int id)
    {
        BarChartWidget barChartWidget = new BarChartWidget(this.Activity);
        barChartWidget.Id = id;
        barChartWidget.SetBackgroundColor(this.widgetColor);
        barChartWidget.Mode = WidgetsMode.Loading;
        return barChartWidget;
    }

    /// <summary>
    /// Builds a plain base widget with the translated "NotImplemented" text centred in a
    /// wrap-content text view (-2 is Android's WRAP_CONTENT); no Id is assigned here.
    /// </summary>
    protected MidaToWidgetBase InitializeNotImplementedWidget(int id)
    {
        MidaToWidgetBase widgetBase = new MidaToWidgetBase(this.Activity);
        widgetBase.AddView(new MidaToTextView(this.Activity)
        {
            LayoutParameters = new FrameLayout.LayoutParams(-2, -2)
            {
                Gravity = GravityFlags.Center
            },
            Text = LocalizationManager.Translate("NotImplemented")
        });
        widgetBase.SetBackgroundColor(this.widgetColor);
        return widgetBase;
    }

    protected void InitializeTopBar()
    {
        // While the fragment is destroyed, being removed or not added, the call is queued for
        // OnStart; the Contains check keeps the queue to one entry.
        if (this.isDestroyed || this.IsRemoving || !this.IsAdded)
        {
            if (OnStartCallbacks.Contains(InitializeTopBar))
                return;
            OnStartCallbacks.Add(InitializeTopBar);
        }
        else
        {
            // MainWidgetId is read as a WidgetTypes value; data that has not been loaded yet
            // leaves the bar unchanged, and other values do nothing.
            switch ((WidgetTypes)this.ViewModel.MainWidgetId)
            {
                case WidgetTypes.MobileWorkHours:
                    WorkHoursData workHours = this.ViewModel.WorkHours;
                    if (workHours == null)
                        break;
                    this.topBarWidgetWidget.SetSource(workHours.Items, false);
                    break;
                case WidgetTypes.MobileFormsAndImages:
                    FormsAndImagesData andImages = this.ViewModel.FormsAndImages;
                    if (andImages == null)
                        break;
                    this.topBarWidgetWidget.SetSource(andImages.Items, false);
                    break;
                case WidgetTypes.MobileTools:
                    ToolsData tools = this.ViewModel.Tools;
                    if (tools == null)
                        break;
                    this.topBarWidgetWidget.SetSource(tools.Items, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Handles the top bar reaching an end while scrolling: a left bounce requests more data to the
    /// left, any other direction requests it to the right and sets the newly loaded items in
    /// reverse.
    /// </summary>
    protected async void WorkhoursWidget_AlmostEnd(
      object sender,
      BounceDirections d
    )
    {
        this.topBarWidgetWidget.IsLoading = true;
        bool reverse = false;
        ScrollDirection scrollDirection = ScrollDirection.Left;
        if (d != BounceDirections.Left)
        {
            scrollDirection = ScrollDirection.Right;
            reverse = true;
        }
        BaseResult baseResult = await this.PullDataForTopBarWidget(scrollDirection);
        this.topBarWidgetWidget.IsLoading = false;
        // NotModified means there is nothing new, so the current items stay; a null result, when
        // MainWidgetId is not one of the three types, still falls through and the switch does
        // nothing.
        if (baseResult != null && baseResult.StatusCode == HttpStatusCode.NotModified)
            return;
        switch ((WidgetTypes)this.ViewModel.MainWidgetId)
        {
            case WidgetTypes.MobileWorkHours:
                this.topBarWidgetWidget.SetSource(this.ViewModel.WorkHours.Items, reverse);
                break;
            case WidgetTypes.MobileFormsAndImages:
                this.topBarWidgetWidget.SetSource(this.ViewModel.FormsAndImages.Items, reverse);
                break;
            case WidgetTypes.MobileTools:
                this.topBarWidgetWidget.SetSource(this.ViewModel.Tools.Items, reverse);
                break;
        }
    }

    /// <summary>
    /// The int argument is the index of the tapped item in the top bar; taps on the tools bar are
    /// not handled.
    /// </summary>
    protected async void WorkhoursWidget_ItemClick(object sender, int e)
    {
        switch ((WidgetTypes)this.ViewModel.MainWidgetId)
        {
            case WidgetTypes.MobileWorkHours:
                DayWorkHour currentDayWorkHour = null;
                DateTime selectedDateTime = DateTime.Now;
                // Only when MainWidgetId equals 1 is the tapped day read; otherwise the current
                // time is used and currentDayWorkHour stays null, which leads to the overview
                // branch below.
                if (this.ViewModel.MainWidgetId == 1)
                {
                    currentDayWorkHour = this.ViewModel.WorkHours.Items[e];
                    selectedDateTime = currentDayWorkHour.Date;
                }
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                WorkHoursViewModel vm = WorkHoursViewModel.Instance;
                BaseResult baseResult = await vm.GetForDayAsync(selectedDateTime);
                if (baseResult.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(baseResult);
                }
                else
                {
                    // A tapped day with zero hours gets a new hours entry and opens the
                    // registration page; any other day opens the overview for that date.
                    if (currentDayWorkHour != null && currentDayWorkHour.Amount == 0.0)
                    {
                        ProgressManager.Message(LocalizationManager.Translate("Loading"));
                        baseResult = await vm.CreateWorkoutItemAsync(HoursRegistrationType.Hours, new DateTime?(selectedDateTime));
                        if (baseResult.StatusCode != HttpStatusCode.OK)
                        {
                            ProgressManager.End();
                            AlertManager.Show(baseResult);
                        }
                        else
                        {
                            // The back stack is cleared before the forward navigation, and the
                            // registration page is reset to scroll position 0.
                            NavigationManager.EraseBackStack(0);
                            HourRegistrationPage.ScrollPosition = 0;
                            MainPage.NavPageItem page = MainPage.Instance.NavigationItems.Find(item => item.Id == HourRegistrationPage.PageNavigationId);
                            NavigationManager.ForwardAndSaveStartPage(typeof(HourRegistrationPage), page);
                        }
                    }
                    else
                    {
                        NavigationManager.EraseBackStack(0);
                        // The overview page's static state is erased and set to show the full
                        // period of the selected date, not only its week.
                        WorkhoursOverviewPage.Erase();
                        WorkhoursOverviewPage.SelectedDateTime = new DateTime?(selectedDateTime);
                        WorkhoursOverviewPage.IsOnlyWeek = false;
                        MainPage.NavPageItem page = MainPage.Instance.NavigationItems.Find(item => item.Id == WorkhoursOverviewPage.PageNavigationId);
                        NavigationManager.ForwardAndSaveStartPage(typeof(WorkhoursOverviewPage), page);
                    }
                    break;
                }
                break;                
            case WidgetTypes.MobileFormsAndImages:
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                // Submitted forms are loaded in project mode before navigating; on failure the
                // alert is shown and navigation is skipped.
                BaseResult result = await FormsViewModel.Instance.GetInitializeAsync(FormsMode.ProjectMode, FormType.Submitted);
                ProgressManager.End();
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    AlertManager.ShowFromNavigation(result);
                    break;
                }
                MainPage.NavPageItem formsPage = MainPage.Instance.NavigationItems.Find(item => item.Id == NavId.FormsSubmittedProject2);
                NavigationManager.EraseBackStack(0);
                NavigationManager.ForwardAndSaveStartPage(typeof(FormsSubmittedPage), formsPage);
                break;
        }
    }

    /// <summary>
    /// Fetches top bar data for the main widget type in the given direction; None is used for the
    /// initial load. Returns null when MainWidgetId matches no type.
    /// </summary>
    public async Task<BaseResult> PullDataForTopBarWidget(
      ScrollDirection direction = ScrollDirection.None)
    {
        BaseResult result = null;
        switch ((WidgetTypes)this.ViewModel.MainWidgetId)
        {
            case WidgetTypes.MobileWorkHours:
                result = await this.ViewModel.GetWorkHoursAsync(direction);
                break;
            case WidgetTypes.MobileFormsAndImages:
                result = await this.ViewModel.GetFormsAndImagesAsunc(direction);
                break;
            case WidgetTypes.MobileTools:
                result = await this.ViewModel.GetToolsAsync(direction);
                break;
        }
        // OK and NotModified count as success; other results end the progress indicator and show
        // an alert, while gateway timeouts stay silent unless ShowNoInternetConnectionDialog is
        // set. The result is returned in all cases.
        if (result != null && result.StatusCode != HttpStatusCode.OK && result.StatusCode != HttpStatusCode.NotModified)
        {
            ProgressManager.End();
            if (this.ShowNoInternetConnectionDialog)
                AlertManager.Show(result);
            else if (result.StatusCode != HttpStatusCode.GatewayTimeout)
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            return result;
        }
        return result;
    }

    public override void OnDestroy()
    {
        // The singleton view model would otherwise keep calling into this destroyed page.
        this.ViewModel.WidgetLoaded -= new EventHandler<WidgetLoadedEventArgs>(this.ViewModel_WidgetLoaded);
        if (this.bluredBitmapCache != null)
        {
            // The bitmap may already be recycled, so it is recycled only if it is still live and
            // then the reference is cleared.
            if (!this.bluredBitmapCache.IsRecycled)
                this.bluredBitmapCache.Recycle();
            this.bluredBitmapCache = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The popup's size comes from measurements taken when it was built, so it is discarded and
    /// rebuilt on the next replace request; the selection is cleared as well.
    /// </summary>
    private void OnOrientationChanged()
    {
        this.topBarWidgetWidget.UpdateOrientation();
        if (this.replaceWidgetPopup != null)
        {
            if (this.replaceWidgetPopup.IsShowing)
                this.replaceWidgetPopup.Dismiss();
            this.replaceWidgetPopup.Dispose();
            this.replaceWidgetPopup = null;
        }
        this.dashboard.DeselectWidget();
    }

    private async void NetMon_ConnectionStateChanged(ConnectionStatus status)
    {
        // When the connection returns, only empty menus are requested, in parallel; the main data
        // is reloaded only if the dashboard has no widgets.
        if (status == ConnectionStatus.Active)
        {
            List<Task> tasks = new List<Task>();
            if (MainViewModel.Instance.Menu.Count == 0)
                tasks.Add(MainViewModel.Instance.GetMenuAsync());
            if (MainViewModel.Instance.UserMenu.Count == 0)
                tasks.Add(MainViewModel.Instance.GetUserMenuAsync());
            await Task.WhenAll(tasks);
            if (this.dashboard == null || this.dashboard.Widgets == null || this.dashboard.Widgets.Count == 0)
                await this.ViewModel.LoadMainAsync();
        }
    }

    /// <summary>
    /// Subscriptions include static events on ViewModelBase and NetMon, which hold this page until
    /// UnassignEvents removes them; each handler added here is removed there.
    /// </summary>
    protected override void AssignEvents()
    {
        this.topBarWidgetWidget.ItemClick += new EventHandler<int>(this.WorkhoursWidget_ItemClick);
        this.topBarWidgetWidget.AlmostEnd += new EventHandler<BounceDirections>(this.WorkhoursWidget_AlmostEnd);
        this.dashboard.WidgetPositionChanged += new EventHandler<MidaToWidgetBase>(this.Dashboard_WidgetPositionChanged);
        this.dashboard.WidgetDeleteClick += new EventHandler<MidaToWidgetBase>(this.Dashboard_WidgetDeleteClick);
        this.ViewModel.CollectionReorder += new DashboardViewModel.OnCollectionReorder(this.ViewModel_CollectionReorder);
        ((MidaToActivityBase)this.Activity).OnOrientationChanged += new Action(this.OnOrientationChanged);
        ViewModelBase.ApplicationStateChanged += new EventHandler(this.OnApplicationStatusChanged);
        NetMon.ConnectionStateChanged += new NetMon.OnConnectionStateChanged(this.NetMon_ConnectionStateChanged);
    }

    protected override void UnassignEvents()
    {
        this.topBarWidgetWidget.ItemClick -= new EventHandler<int>(this.WorkhoursWidget_ItemClick);
        this.topBarWidgetWidget.AlmostEnd -= new EventHandler<BounceDirections>(this.WorkhoursWidget_AlmostEnd);
        this.dashboard.WidgetPositionChanged -= new EventHandler<MidaToWidgetBase>(this.Dashboard_WidgetPositionChanged);
        this.dashboard.WidgetDeleteClick -= new EventHandler<MidaToWidgetBase>(this.Dashboard_WidgetDeleteClick);
        this.ViewModel.CollectionReorder -= new DashboardViewModel.OnCollectionReorder(this.ViewModel_CollectionReorder);
        ((MidaToActivityBase)this.Activity).OnOrientationChanged -= new Action(this.OnOrientationChanged);
        ViewModelBase.ApplicationStateChanged -= new EventHandler(this.OnApplicationStatusChanged);
        NetMon.ConnectionStateChanged -= new NetMon.OnConnectionStateChanged(this.NetMon_ConnectionStateChanged);
    }

    /// <summary>
    /// Syncing states are ignored; any other state change resets IsNotFirstTime, so Initialize
    /// fetches the widget list again instead of using the cache.
    /// </summary>
    private async void OnApplicationStatusChanged(object sender, EventArgs e)
    {
        if (ViewModelBase.AppState == ApplicationState.Syncing)
            return;
        this.Activity.RunOnUiThread(() =>
       {
           ProgressManager.Message(LocalizationManager.Translate("Loading"));
           TabletDashboardPage.IsNotFirstTime = false;
           this.Initialize();
           ProgressManager.End();
       });
    }

    /// <summary>
    /// Reruns Initialize without resetting IsNotFirstTime, so after the first load the widgets are
    /// rebuilt from the cached list.
    /// </summary>
    public override void NotifySettingsChanged()
    {
        base.NotifySettingsChanged();
        this.Initialize();
    }
}
