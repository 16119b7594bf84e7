/*
 * Lets the user edit the commodity rows of the goods item held by the shared GoodsViewModel
 * singleton. OnCreateView inflates the layout and adds a footer holding the add-row control and
 * the save button. Initialize then binds a ProductionEditAdapter to the item's Commodity list and
 * registers cancel callbacks that reset the commodity. The AssignEvents and UnassignEvents
 * overrides connect adapter events to handlers that set the view model's current index and
 * collection context, then open a selection page whose callbacks write the choice back into the
 * view model. The list's scroll position is stored in static properties when the list detaches and
 * reapplied when it attaches.
 */
using System;
using System.Linq;
using System.Text;

using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using global::Android.Views.InputMethods;
using MidaTo.Android.Adapters.Goods;
using MidaTo.Android.Adapters;
using System.Threading.Tasks;
using MidaTo.Android.Adapters.Goods;
using MidaTo.Shared;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class ProductPickerPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Holds the view model's CurrentItem cast to GoodsProduction, and its Commodity list is
        /// the adapter's data. CurrentItem must be a GoodsProduction: otherwise the `as` cast
        /// leaves this null and Initialize throws when it reads Commodity.
        /// </summary>
        GoodsProduction Source;
        MidaToTextView titleView;
        ListView listView;
        global::Android.Widget.RelativeLayout addCommodityRelativeLayout;
        View headerSeparatorView;
        View footerView;
        MidaToTextView addCommodityTextView;
        MidaToButton saveButton;

        ProductionEditAdapter listViewAdapter;

        /// <summary>
        /// Each access returns the same singleton, so the index and context set here are what the
        /// selection page's callbacks later read and write.
        /// </summary>
        public GoodsViewModel ViewModel => GoodsViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Pans the window instead of resizing it while the keyboard is shown; OnDestroy puts
            // AdjustResize back.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
            View rootView;

            rootView = inflater.Inflate(Resource.Layout.Page_Registration_Product, null);

            titleView = rootView.FindViewById<MidaToTextView>(Resource.Id.TitleLabel);
            listView = rootView.FindViewById<ListView>(Resource.Id.ListView);
            // This page receives the list's attach and detach events, which save and restore the
            // scroll position.
            listView.AddOnAttachStateChangeListener(this);
            headerSeparatorView = rootView.FindViewById<View>(Resource.Id.HeaderSeparatorView);
            // The add and save controls sit in a list footer, so they scroll below the last
            // commodity row rather than staying fixed.
            footerView = inflater.Inflate(Resource.Layout.ListView_Item_AddCommodity_Product, null);
            addCommodityRelativeLayout = footerView.FindViewById<global::Android.Widget.RelativeLayout>(Resource.Id.AddCommodityRelativeLayout);
            addCommodityTextView = footerView.FindViewById<MidaToTextView>(Resource.Id.AddCommodityTextView);
            saveButton = footerView.FindViewById<MidaToButton>(Resource.Id.SaveButton);

            listView.AddFooterView(footerView);

            // Runs after every view lookup because AddButtonState sets the visibility of the
            // header separator, add row and save button.
            Initialize();

            return rootView;
        }

        void Initialize()
        {
            Source = ViewModel.CurrentItem as GoodsProduction;

            // The page never starts with an empty list: one goods item is appended before the
            // adapter is built.
            if (Source.Commodity.Count < 1)
            {
                ViewModel.AppendGoodsItem();
            }

            listViewAdapter = new ProductionEditAdapter(LayoutInflater.FromContext(Activity), Source.Commodity, listView, Activity);

            listView.Adapter = listViewAdapter;

            AddButtonState();

            // The base page's try-cancel passes false to ResetCommodity and force-cancel passes
            // true; each synchronous result is wrapped in an already completed task.
            base.TryCancelModelCallback = () => { return Task.FromResult(ViewModel.ResetCommodity(false)); };
            base.ForceCancelModelCallback = () => { return Task.FromResult(ViewModel.ResetCommodity(true)); };
        }

        protected override void AssignEvents()
        {
            // DeleteCallback removes the row at that position from the view model, while the
            // DeleteItem event only refreshes the button state.
            listViewAdapter.DeleteCallback = (position) =>
            {
                ViewModel.RemoveGoodsItem(position);
            };

            listViewAdapter.CategorySelected += ListViewAdapter_CategorySelected;
            listViewAdapter.GoodsSelected += ListViewAdapter_GoodsSelected;
            listViewAdapter.QuantitySelected += ListViewAdapter_QuantitySelected;
            listViewAdapter.QuantityDone += ListViewAdapter_QuantityDone;
            listViewAdapter.DeleteItem += ListViewAdapter_DeleteItem;

            addCommodityRelativeLayout.Click += FooterView_Click;
            saveButton.Click += SaveButton_Click;

            listView.Touch += ListView_Touch;
        }

        protected override void UnassignEvents()
        {
            listViewAdapter.DeleteCallback = null;

            listViewAdapter.CategorySelected -= ListViewAdapter_CategorySelected;
            listViewAdapter.GoodsSelected -= ListViewAdapter_GoodsSelected;
            listViewAdapter.QuantitySelected -= ListViewAdapter_QuantitySelected;
            listViewAdapter.QuantityDone -= ListViewAdapter_QuantityDone;
            listViewAdapter.DeleteItem -= ListViewAdapter_DeleteItem;

            addCommodityRelativeLayout.Click -= FooterView_Click;
            saveButton.Click -= SaveButton_Click;

            listView.Touch -= ListView_Touch;

            // Clears the query and product list used by the product search branch, so the next
            // search starts from nothing.
            ViewModel.AhlVvsQuery = "";
            ViewModel.FenvarixVvsProducts.Clear();
        }

        /// <summary>
        /// Any touch on the list hides the keyboard and clears the focused field. Handled stays
        /// false so the list still scrolls and delivers clicks.
        /// </summary>
        private void ListView_Touch(object sender, View.TouchEventArgs e)
        {
            ((InputMethodManager)Activity.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(listView.WindowToken, 0);

            if (Activity.CurrentFocus != null)
            {
                Activity.CurrentFocus.ClearFocus();
            }

            e.Handled = false;
        }

        protected void ListViewAdapter_CategorySelected(object sender, int e)
        {
            // The view model's context-aware members are read and written under this context. The
            // row position e is stored both as the current commodity index and, below, as the
            // category index.
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.ProductCategory;
            ViewModel.CurrentCommodityIndex = e;
            ViewModel.CurrentNotificationType = NotificationType.NewGoodsSelect;

            Action<int> SelectCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback SearchCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            ViewModel.CurrentCommodityCategoryIndex = e;
            // Awaits a refresh of the context-aware collection and shows an alert for any status
            // other than OK, but returns the collection in both cases.
            RefreshCallback RefreshCallback = async () =>
            {
                var baseResult = await ViewModel.RefreshContextAwareCollectionAsync();
                if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            };

            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.Registration_Universal_Select);

            // Preselects the current category in the list only when one is set.
            if (ViewModel.CurrentGoodsCategory != null)
                adapter.SelectedId = ViewModel.CurrentGoodsCategory.Id;

            NavigationManager.ForwardToUniversalSelectPage(SelectCallback, adapter, SearchCallback, RefreshCallback, pushListener: ViewModel);
        }

        protected async void ListViewAdapter_GoodsSelected(object sender, int e)
        {
            ViewModel.CurrentCommodityIndex = e;

            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Product;

            // A category id other than int.MinValue means a category was chosen, so products are
            // picked through the universal select page. Otherwise the separate product search page
            // is used instead.
            if (ViewModel.CurrentCommodity.Category.Id != int.MinValue)
            {
                Action<int> SelectCallback = (position) =>
                {
                    ViewModel.ContextAwareSelectedIndex = position;
                };

                RefreshCallback RefreshCallback = async () =>
                {
                    var baseResult = await ViewModel.RefreshContextAwareCollectionAsync();
                    if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));
                    }

                    return ViewModel.ContextAwareCollection;
                };

                SearchTermCallback SearchCallback = (searchTerm) =>
                {
                    ViewModel.ContextAwareSearchTerm = searchTerm;
                    return ViewModel.ContextAwareCollection;
                };

                UniversalSelectProductsAdapter listViewAdapter = new UniversalSelectProductsAdapter(Activity, ViewModel.ContextAwareCollection);
                if (ViewModel.CurrentCommodity != null)
                    listViewAdapter.SelectedId = ViewModel.CurrentCommodity.Id;

                NavigationManager.ForwardToUniversalSelectPage(SelectCallback, listViewAdapter, 
                                                               SearchCallback, RefreshCallback, pushListener: ViewModel);
            }
            else
            {
                // Copies Id, Name and Unit of the chosen entry in FenvarixVvsProducts straight
                // into the current commodity. The position must therefore index that list as it
                // stands when the user picks.
                Action<int> SelectCallback = (position) =>
                {
                    ViewModel.CurrentCommodity.Id = ViewModel.FenvarixVvsProducts[position].Id;
                    ViewModel.CurrentCommodity.Name = ViewModel.FenvarixVvsProducts[position].Name;
                    ViewModel.CurrentCommodity.Unit = ViewModel.FenvarixVvsProducts[position].Unit;
                };
                SearchTermFenvarixCallback SearchCallback = (searchTerm) =>
                {
                    ViewModel.AhlVvsQuery = searchTerm;
                    return ViewModel.FenvarixVvsProducts;
                };
                RefreshFenvarixCallback RefreshCallback = async () =>
                {
                    // Forces a reload of FenvarixVvsProducts, showing an alert for any status
                    // other than OK; the list is returned whatever the result.
                    var baseResult = await ViewModel.GetAhslsellVvsProducts(force: true, 0, 0);
                    if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));
                    }

                    return ViewModel.FenvarixVvsProducts;
                };
                FenvarixAdapter listViewAdapter = new FenvarixAdapter(Activity, ViewModel.FenvarixVvsProducts);
                NavigationManager.ForwardToFenvarixProductSelectPage(SelectCallback, listViewAdapter,
                                                               SearchCallback, RefreshCallback);
            }
        }

        protected void ListViewAdapter_QuantitySelected(object sender, ProductAdapterViewHolder e)
        {
            // Stores the amount typed in the row at e.Position. Empty or null text is stored as
            // double.MinValue, so "" becomes double.MinValue and "3" is converted by
            // NumbersManager to 3.0.
            ViewModel.CurrentCommodityIndex = e.Position;
            ViewModel.CurrentCommodity.Amount = string.IsNullOrEmpty(e.AmountSection.Value) ? double.MinValue : NumbersManager.Convert<double>(e.AmountSection.Value);
        }

        private void ListViewAdapter_QuantityDone(object sender, ProductAdapterViewHolder e)
        {
            // Visibility of the add row and save button is recomputed once quantity entry
            // finishes, since ShowAddCommodity may now differ.
            AddButtonState();
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // On any status other than OK the progress indicator is ended, an alert is shown and
            // the page stays open; on OK the page navigates back.
            var result = ViewModel.SaveCommodity();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                NavigationManager.Backward();
            }
        }

        protected void FooterView_Click(object sender, EventArgs e)
        {
            // Appends a row, gives the adapter the view model's Commodity list, then scrolls by
            // one list height toward the new row at the bottom.
            ViewModel.AppendGoodsItem();

            listViewAdapter.Update(ViewModel.CurrentItem.Commodity);
            listView.SmoothScrollByOffset(listView.Height);

            AddButtonState();

            // Once there is more than one row, this walks three nested LinearLayouts inside the
            // first visible list child and makes their child at index 2 visible. It depends on the
            // row layout having exactly that nesting.
            if (Source.Commodity.Count > 1)
            {
                ((((listView.GetChildAt(0) as LinearLayout).GetChildAt(0) as LinearLayout).GetChildAt(0) as LinearLayout)).GetChildAt(2).Visibility = ViewStates.Visible;
            }
        }

        protected void ListViewAdapter_DeleteItem(object sender, int e)
        {
            AddButtonState();
        }

        protected void AddButtonState()
        {
            // The header separator is hidden only when the commodity list is empty.
            if (ViewModel.CurrentItem.Commodity.Count == 0)
            {
                headerSeparatorView.Visibility = ViewStates.Gone;
            }
            else
            {
                headerSeparatorView.Visibility = ViewStates.Visible;
            }

            // The add row and the save button both follow ShowAddCommodity, so they are always
            // shown or hidden together.
            addCommodityRelativeLayout.Visibility = ViewModel.CurrentItem.ShowAddCommodity ? ViewStates.Visible : ViewStates.Gone;
            addCommodityTextView.Text = LocalizationManager.Translate("AddAnotherCommodity");

            saveButton.VisibleIfTrue(ViewModel.CurrentItem.ShowAddCommodity);
        }

        public override void OnResume()
        {
            // The adapter is null until the view has been created. After that, an emptied list
            // gets a fresh row again and the adapter is told to redraw.
            if (listViewAdapter != null)
            {
                if (Source.Commodity.Count < 1)
                {
                    ViewModel.AppendGoodsItem();
                }

                listViewAdapter.NotifyDataSetChanged();
            }

            base.OnResume();
            // Hides the keyboard after the base resume so the page never opens with it showing.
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

            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        #region Preserve Scroll on Configuration Change

        /// <summary>
        /// These are static so the values outlive a page instance that is recreated after a
        /// configuration change. All instances share them.
        /// </summary>
        public static int ScrollPosition { get; set; }
        public static int ScrollPositionOffsetTop { get; set; }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Post defers the call until the list has been laid out. For example, saved values 5
            // and -40 put row 5 at the top with 40 px of it scrolled above the edge.
            attachedView.Post(() => ((ListView)attachedView).SetSelectionFromTop(ScrollPosition, ScrollPositionOffsetTop));
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            var listView = (ListView)detachedView;

            if (listView.ChildCount > 0)
            {
                ScrollPosition = listView.FirstVisiblePosition;
                var firstView = listView.GetChildAt(0);
                // The offset is measured from the list's top padding. A first child at Top 10 with
                // PaddingTop 50 gives -40.
                ScrollPositionOffsetTop = (firstView == null) ? 0 : (firstView.Top - listView.PaddingTop);
            }
            else
            {
                // An empty list resets both values, so the next attach starts at the top.
                ScrollPosition = 0;
                ScrollPositionOffsetTop = 0;
            }
        }

        #endregion
    }
}
