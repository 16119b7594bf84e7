/*
 * Lets the user edit the list of commodities of the current goods-consumption item and save it.
 * Each row can get its category or product from a selection page, or from a barcode scan that may
 * first need camera permission. OnCreateView inflates the list and footer and calls Initialize,
 * which binds the view model's commodity list to the adapter. AssignEvents and UnassignEvents
 * attach and detach the row, footer and touch handlers in matching pairs. Most handlers first set
 * ViewModel.CurrentCommodityIndex, so later view-model calls act on that row. The list's scroll
 * position is saved in static properties when it leaves the window and restored when it comes
 * back.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZXing;
using ZXing.Mobile;
using Com.Google.Android.Material.TextField;
using MidaTo.Android;
using Result = ZXing.Result;

namespace MidaTo.Android
{
    /// <summary>
    /// The page registers itself as the list view's attach-state listener so it can save and
    /// restore the scroll position across detach and reattach.
    /// </summary>
    public class CommodityPickerPage : Pages.BaseCancalablePage, global::Android.Views.View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Every read goes through the shared GoodsViewModel.Instance, so all state this page
        /// changes lives in that singleton.
        /// </summary>
        public GoodsViewModel ViewModel => GoodsViewModel.Instance;

        /// <summary>
        /// Same object as ViewModel.CurrentItem, cast in Initialize; its Commodity list is the one
        /// the adapter displays.
        /// </summary>
        private MidaTo.Shared.Models.Goods.Consumption.GoodsConsumption Source;
        private ListView listView;
        private RelativeLayout addCommodityRelativeLayout;
        private View headerSeparatorView;
        private View footerView;
        private MidaToTextView addCommodityTextView;
        private MidaToButton saveButton;
        private Pages.Popups.TwoButtonsPopup barcodeErrorPopup;
        private Pages.Popups.VerticalButtonsPopup noBarCodePopup;
        private View customScanOverlay;

        private CommodityEditAdapter listViewAdapter;
        private MobileBarcodeScanner scanner;
        /// <summary>
        /// Records that a camera permission request is in flight, so OnRequestPermissionsResult
        /// knows whether to resume a scan.
        /// </summary>
        private PendingAction pendingAction;
        private object pendingScanSender;
        /// <summary>
        /// Row index kept for a scan that resumes after the permission prompt; -1 is the default
        /// when no row was given.
        /// </summary>
        private int pendingScanIndex = -1;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            // Pan mode is set here and switched back to AdjustResize in OnDestroy.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

            var rootView = inflater.Inflate(Resource.Layout.CommodityPickerPage, null);
            listView = rootView.FindViewById<ListView>(Resource.Id.listview);
            // Must be registered before the list is attached, or the first restore in
            // OnViewAttachedToWindow would not run.
            listView.AddOnAttachStateChangeListener(this);
            headerSeparatorView = rootView.FindViewById<View>(Resource.Id.header_separator_view);

            footerView = inflater.Inflate(Resource.Layout.CommodityPickerPageFooter, null);
            addCommodityRelativeLayout = footerView.FindViewById<RelativeLayout>(Resource.Id.add_commodity_relative_layout);
            addCommodityTextView = footerView.FindViewById<MidaToTextView>(Resource.Id.add_commodity_textview);
            saveButton = footerView.FindViewById<MidaToButton>(Resource.Id.save_button);

            // The footer holding the add-row control and the save button scrolls as the last list
            // item, not as a fixed bar.
            listView.AddFooterView(footerView);

            // Runs after every view field is found, because AddButtonState inside it sets their
            // visibility.
            Initialize();

            return rootView;
        }

        private void Initialize()
        {
            Source = ViewModel.CurrentItem as MidaTo.Shared.Models.Goods.Consumption.GoodsConsumption;

            // An empty list gets one blank row, so the page always opens with at least one row to
            // edit.
            if (Source.Commodity.Count < 1)
            {
                ViewModel.AppendGoodsItem();
            }

            if (Source.Commodity.Count > 0)
            {
                foreach (var commodity in Source.Commodity)
                {
                    // Rows whose source is Straight are switched to Equipment before they reach
                    // the adapter.
                    if (commodity.Source == Sources.Straight)
                    {
                        commodity.Source = Sources.Equipment;
                    }
                }
            }

            listViewAdapter = new CommodityEditAdapter(LayoutInflater.FromContext(Activity), Source.Commodity, listView, Activity);
            listView.Adapter = listViewAdapter;

            scanner = new MobileBarcodeScanner();

            AddButtonState();

            // Both cancel paths reset the commodity edits; the try path passes false and the
            // forced path passes true.
            TryCancelModelCallback = () => Task.FromResult(ViewModel.ResetCommodity(false));
            ForceCancelModelCallback = () => Task.FromResult(ViewModel.ResetCommodity(true));
        }

        /// <summary>
        /// Any permission result resumes the camera flow while a camera request is pending,
        /// regardless of request code. A denial clears the pending request instead of asking again.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (pendingAction == PendingAction.Camera)
            {
                if (grantResults != null && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    // Goes back through PerformCameraSelected with the saved sender and row. That
                    // method checks the camera permission again and, if it is now allowed, clears
                    // the pending flag and starts the scan.
                    PerformCameraSelected(pendingScanSender, pendingScanIndex);
                }
                else
                {
                    pendingAction = PendingAction.None;
                }
            }
            
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void AssignEvents()
        {
            // Deleting a row goes straight to the view model; the DeleteItem event below only
            // refreshes the buttons.
            listViewAdapter.DeleteCallback = ViewModel.RemoveGoodsItem;
            listViewAdapter.CategorySelected += ListViewAdapter_CategorySelected;
            listViewAdapter.GoodsSelected += ListViewAdapter_GoodsSelected;
            listViewAdapter.SignChanged += ListViewAdapter_SignChanged;
            listViewAdapter.QuantitySelected += ListViewAdapter_QuantitySelected;
            listViewAdapter.QuantityDone += ListViewAdapter_QuantityDone;
            listViewAdapter.DeleteItem += ListViewAdapter_DeleteItem;
            listViewAdapter.ScanClicked += ListViewAdapter_ScanClicked;

            addCommodityRelativeLayout.Click += FooterView_Click;
            saveButton.Click += SaveButton_Click;

            listView.Touch += ListView_Touch;
        }

        protected override void UnassignEvents()
        {
            listViewAdapter.DeleteCallback = null;
            listViewAdapter.CategorySelected -= ListViewAdapter_CategorySelected;
            listViewAdapter.GoodsSelected -= ListViewAdapter_GoodsSelected;
            listViewAdapter.SignChanged -= ListViewAdapter_SignChanged;
            listViewAdapter.QuantitySelected -= ListViewAdapter_QuantitySelected;
            listViewAdapter.QuantityDone -= ListViewAdapter_QuantityDone;
            listViewAdapter.DeleteItem -= ListViewAdapter_DeleteItem;
            listViewAdapter.ScanClicked -= ListViewAdapter_ScanClicked;

            addCommodityRelativeLayout.Click -= FooterView_Click;
            saveButton.Click -= SaveButton_Click;

            listView.Touch -= ListView_Touch;

            // Clears the product search text and results, so the next time the page opens the
            // product picker starts empty.
            ViewModel.AhlVvsQuery = "";
            ViewModel.FenvarixVvsProducts.Clear();
        }

        private void PerformCameraSelected(object sender = null, int e = -1)
        {
            // Runtime permission requests are only made when PermissionManager reports MMOrHigher;
            // otherwise the scan starts at once.
            if (PermissionManager.Instance.MMOrHigher)
            {
                var requestList = new List<string>();

                if (!PermissionManager.Instance.CameraAllowed)
                {
                    requestList.Add(global::Android.Manifest.Permission.Camera);
                }

                if (requestList.Count > 0)
                {
                    // The scan is deferred: pendingAction is set and the flow resumes in
                    // OnRequestPermissionsResult. The sender and row index are kept for the
                    // resumed scan.
                    pendingScanSender = sender;
                    pendingScanIndex = e;
                    PermissionManager.Instance.RequestPermissions(Activity, requestList.ToArray(), PermissionManager.CameraRequest);
                    pendingAction = PendingAction.Camera;
                    return;
                }
                else
                {
                    pendingAction = PendingAction.None;
                    HandleScan(sender, e);
                }
            }
            else
            {
                HandleScan(sender, e);
            }
        }

        private void ListViewAdapter_ScanClicked(object sender, int e)
        {
            // Without barcode support the user gets an informational popup instead of the camera.
            if (ViewModel.HasBarcode)
            {
                PerformCameraSelected(sender, e);
            }
            else
            {
                OpenNoBarcodePopup();
            }
        }

        private void OpenNoBarcodePopup()
        {
            noBarCodePopup = new Pages.Popups.VerticalButtonsPopup(Activity, "BarcodeNoBarcodeInCompany", null, null, "Close");
            noBarCodePopup.Show(outsideTouchable: false);
        }

        private async void HandleScan(object sender = null, int e = -1)
        {
            // A new overlay is inflated for every scan, so retries from the error popup each get a
            // fresh view.
            customScanOverlay = LayoutInflater.Inflate(Resource.Layout.BarcodeScannerCustomOverlay, null);

            customScanOverlay.FindViewById<TextView>(Resource.Id.barcode_scanner_instructions_textview).Text =
                LocalizationManager.Translate("BarcodeScanString");

            scanner.UseCustomOverlay = true;
            scanner.CustomOverlay = customScanOverlay;
            // Waits for the scanner to return; a cancelled scan gives a null or empty result,
            // which HandleScanResult ignores.
            var result = await scanner.Scan();
            HandleScanResult(result, sender, e);
        }

        private async void HandleScanResult(Result result, object sender = null, int e = -1)
        {
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                // The row index is set before the search so the view model puts any match into the
                // row that was scanned.
                ViewModel.CurrentCommodityIndex = e;
                var success = await ViewModel.SearchForGoodWithBarcodeAsync(result.Text);

                if (success)
                {
                    // Rebinds the adapter to the updated list so the found product shows in its
                    // row.
                    listViewAdapter.Update(ViewModel.CurrentItem.Commodity);
                }
                else
                {
                    // When no good matches the code, the popup offers a manual search for the same
                    // row or another scan with the same sender and row.
                    barcodeErrorPopup = new TwoButtonsPopup(
                        Activity,
                        LocalizationManager.Translate("SearchForGoodsManually"),
                        LocalizationManager.Translate("TryAgain"),
                        () => ListViewAdapter_GoodsSelected(sender, e),
                        () => HandleScan(sender, e));

                    barcodeErrorPopup.SetTitleTextWithHtml(LocalizationManager.Translate("BarcodeError"));
                    barcodeErrorPopup.SetIconVisibility(ViewStates.Invisible);

                    barcodeErrorPopup.Show(false);
                }
            }
        }

        /// <summary>
        /// Touching the list hides the keyboard and clears focus, which ends any text entry in a
        /// row.
        /// </summary>
        private void ListView_Touch(object sender, View.TouchEventArgs e)
        {
            (Activity.GetSystemService(Context.InputMethodService) as global::Android.Views.InputMethods.InputMethodManager).HideSoftInputFromWindow(listView.WindowToken, 0);

            if (Activity.CurrentFocus != null)
            {
                Activity.CurrentFocus.ClearFocus();
            }

            // Leaving the event unhandled lets the list still scroll and deliver clicks normally.
            e.Handled = false;
        }

        private void ListViewAdapter_SignChanged(object sender, CommodityAdapterViewHolder e)
        {
            ViewModel.CurrentCommodityIndex = e.Position;

            // double.MinValue is the value QuantitySelected stores for an empty quantity, so
            // nothing is written back for such a row.
            if (ViewModel.CurrentCommodity.Amount == double.MinValue)
            {
                return;
            }

            ViewModel.CurrentCommodity.Amount = ViewModel.CurrentCommodity.Amount;
        }

        /// <summary>
        /// Opens the shared selection page on product categories for row e; the chosen position is
        /// written to ContextAwareSelectedIndex.
        /// </summary>
        protected void ListViewAdapter_CategorySelected(object sender, int e)
        {
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.ProductCategory;
            ViewModel.CurrentCommodityIndex = e;
            ViewModel.CurrentNotificationType = NotificationType.OnUpdate;

            Action<int> selectedCallback = position =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            // Each search term is stored in the view model, which then supplies the filtered
            // ContextAwareCollection.
            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            ViewModel.CurrentCommodityCategoryIndex = e;
            // A failed refresh shows an alert but still returns the current collection, so the
            // page keeps its old items.
            RefreshCallback refreshCallback = async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            };

            var adapter = new UniversalSelectAdapter(
                Activity,
                ViewModel.ContextAwareCollection,
                Resource.Layout.UniversalSelectViewHolder);

            // Preselects the row's current category in the list when it has one.
            if (ViewModel.CurrentGoodsCategory != null)
            {
                adapter.SelectedId = ViewModel.CurrentGoodsCategory.Id;
            }

            NavigationManager
                .ForwardToUniversalSelectPage(
                    resultCallback: selectedCallback,
                    adapter: adapter,
                    searchTermCallback: searchTermCallback,
                    refreshCallback: refreshCallback,
                    pushListener: ViewModel);
        }

        /// <summary>
        /// Picks a product for row e. If the row's category Id is not int.MinValue, it lists
        /// products through the context-aware collection; otherwise it uses the separate
        /// FenvarixVvsProducts list and page.
        /// </summary>
        protected async void ListViewAdapter_GoodsSelected(object sender, int e)
        {
            ViewModel.CurrentCommodityIndex = e;
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Product;

            if (ViewModel.CurrentCommodity.Category.Id != int.MinValue)
            {
                Action<int> selectedCallback = position =>
                {
                    ViewModel.ContextAwareSelectedIndex = position;
                };

                RefreshCallback refreshCallback = async () =>
                {
                    var result = await ViewModel.RefreshContextAwareCollectionAsync();
                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                    }

                    return ViewModel.ContextAwareCollection;
                };

                SearchTermCallback searchTermCallback = (searchTerm) =>
                {
                    ViewModel.ContextAwareSearchTerm = searchTerm;
                    return ViewModel.ContextAwareCollection;
                };

                var adapter = new UniversalSelectProductsAdapter(Activity, ViewModel.ContextAwareCollection);

                // Marks the row's current product as selected in the list.
                if (ViewModel.CurrentCommodity != null)
                {
                    adapter.SelectedId = ViewModel.CurrentCommodity.Id;
                }

                NavigationManager
                    .ForwardToUniversalSelectPage(
                        resultCallback: selectedCallback,
                        adapter: adapter,
                        refreshCallback: refreshCallback,
                        searchTermCallback: searchTermCallback,
                        pushListener: ViewModel);
            }
            else
            {
                // The chosen entry's Id, Name and Unit are copied into the current commodity,
                // using the position in FenvarixVvsProducts.
                Action<int> selectedCallback = position =>
                {
                    ViewModel.CurrentCommodity.Id = ViewModel.FenvarixVvsProducts[position].Id;
                    ViewModel.CurrentCommodity.Name = ViewModel.FenvarixVvsProducts[position].Name;
                    ViewModel.CurrentCommodity.Unit = ViewModel.FenvarixVvsProducts[position].Unit;
                };

                // Stores the term in AhlVvsQuery and returns the same FenvarixVvsProducts list,
                // which the view model filters.
                SearchTermFenvarixCallback searchTermCallback = (searchTerm) =>
                {
                    ViewModel.AhlVvsQuery = searchTerm;
                    return ViewModel.FenvarixVvsProducts;
                };

                RefreshFenvarixCallback refreshCallback = async () =>
                {
                    // If the status is not OK, an alert is shown and the existing list is returned
                    // unchanged.
                    var result = await ViewModel.GetAhslsellVvsProducts(true, 0, 0);
                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                    }

                    return ViewModel.FenvarixVvsProducts;
                };

                var adapter = new Adapters.FenvarixAdapter(Activity, ViewModel.FenvarixVvsProducts);

                NavigationManager
                    .ForwardToFenvarixProductSelectPage(
                        resultCallback: selectedCallback,
                        adapter: adapter,
                        searchTermCallback: searchTermCallback,
                        refreshCallback: refreshCallback);
            }


        }

        protected void ListViewAdapter_QuantitySelected(object sender, CommodityAdapterViewHolder e)
        {
            ViewModel.CurrentCommodityIndex = e.Position;

            // An empty field stores double.MinValue as the quantity; any other text is converted
            // to a double by NumbersManager.
            ViewModel.CurrentCommodity.Amount = string.IsNullOrEmpty(e.QuantitySection.Value)
                ? double.MinValue
                : NumbersManager.Convert<double>(e.QuantitySection.Value);
        }

        private void ListViewAdapter_QuantityDone(object sender, CommodityAdapterViewHolder e)
        {
            // Button visibility is only recomputed once editing ends, not on each change of the
            // quantity text.
            AddButtonState();
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // On a non-OK result, the progress indicator is ended and an alert is shown; the page
            // stays open so the user can fix the entries.
            var result = ViewModel.SaveCommodity();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                // Only a successful save leaves the page.
                NavigationManager.Backward(false);
            }
        }

        protected void FooterView_Click(object sender, EventArgs e)
        {
            // Appends a blank row, rebinds the adapter and scrolls down by one list height to
            // bring the new row into view.
            ViewModel.AppendGoodsItem();

            listViewAdapter.Update(ViewModel.CurrentItem.Commodity);
            listView.SmoothScrollByOffset(listView.Height);

            AddButtonState();

            // With two or more rows, it reaches into the first visible row (a LinearLayout inside
            // a LinearLayout) and shows that inner layout's third child.
            if (Source.Commodity.Count > 1)
            {
                ((listView.GetChildAt(0) as LinearLayout).GetChildAt(0) as LinearLayout).GetChildAt(2).Visibility = ViewStates.Visible;
            }
        }

        protected void ListViewAdapter_DeleteItem(object sender, int e)
        {
            AddButtonState();
        }

        /// <summary>
        /// Recomputes footer and header state from the view model. The separator is hidden only
        /// when there are no commodities, and the add row and save button both follow
        /// ShowAddCommodity.
        /// </summary>
        protected void AddButtonState()
        {
            if (ViewModel.CurrentItem.Commodity.Count == 0)
            {
                headerSeparatorView.Visibility = ViewStates.Gone;
            }
            else
            {
                headerSeparatorView.Visibility = ViewStates.Visible;
            }

            addCommodityRelativeLayout.Visibility = ViewModel.CurrentItem.ShowAddCommodity
                ? ViewStates.Visible
                : ViewStates.Gone;

            addCommodityTextView.Text = LocalizationManager.Translate("AddAnotherCommodity");

            saveButton.VisibleIfTrue(ViewModel.CurrentItem.ShowAddCommodity);
        }

        public override void OnResume()
        {
            // The adapter is null until Initialize has run.
            if (listViewAdapter != null)
            {
                // If every row was deleted while the page was away, a blank row is added back
                // before the list is refreshed.
                if (Source.Commodity.Count < 1)
                {
                    ViewModel.AppendGoodsItem();
                }
                listViewAdapter.NotifyDataSetChanged();
            }

            base.OnResume();

            // The keyboard is hidden after base.OnResume, so a row that gets focus on resume does
            // not leave it open.
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }

        public override void OnPause()
        {
            base.OnPause();

            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Undoes the AdjustPan set in OnCreateView, so the other pages of the activity resize
            // for the keyboard again.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        /// <summary>
        /// Static, so the saved position is shared by all instances of this page and outlives the
        /// page itself.
        /// </summary>
        public static int ScrollPosition { get; set; }
        public static int ScrollPositionOffsetTop { get; set; }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posting waits until the list has been laid out, so the selection applies to measured
            // rows.
            attachedView.Post(() =>
            {
                (attachedView as ListView).SetSelectionFromTop(ScrollPosition, ScrollPositionOffsetTop);
            });
        }


        public void OnViewDetachedFromWindow(View detachedView)
        {
            ListView listView = (ListView)detachedView;

            if (listView.ChildCount > 0)
            {
                ScrollPosition = listView.FirstVisiblePosition;
                View scrollPercentView = listView.GetChildAt(0);

                // The offset is the first visible row's top minus the list's top padding; for
                // example, a top of 40 with padding 8 gives 32, which SetSelectionFromTop uses
                // later.
                ScrollPositionOffsetTop = (scrollPercentView == null) ? 0 : scrollPercentView.Top - listView.PaddingTop;
            }
            else
            {
                // An empty list resets the saved position, so the next attach starts at the top.
                ScrollPosition = 0;
                ScrollPositionOffsetTop = 0;
            }
        }
    }
}
