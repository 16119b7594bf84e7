/*
 * Shows a searchable product list whose contents come from GoodsViewModel and from callbacks the
 * caller sets. Typing three or more characters starts a one-second timer that counts sec down and,
 * at zero, runs SearchTermCallback with the search text. Pull-to-refresh runs RefreshCallback, and
 * reaching the bottom loads the next page through the view model. These paths only store the
 * returned list in the list field; the adapter is refilled from that field when the view model
 * reports that loading has finished. Picking a row hands its position to ResultCallback and then
 * navigates away.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Adapters;
using MidaTo.Android.Pages;
using MidaTo.Shared.Enums;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using System.Threading;
using MidaTo.Shared.Models.Results;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class FenvarixProductSelectPage : BasePage
	{
        /// <summary>
        /// Seconds left in the search countdown; Timer_Elapsed decrements it each tick and runs the
        /// search when it reaches zero.
        /// </summary>
        int sec = 2;
        /// <summary>
        /// Cleared while a load-more page is fetched, so the loading-state handler does not scroll
        /// the list back to the top during that fetch.
        /// </summary>
        bool allowScrollReset = true;

		Timer timer;
        ListViewWithSearchField listView;
        /// <summary>
        /// Latest product list, written by the search, refresh and load-more paths and pushed into
        /// the adapter only in ViewModel_FenvarixVvsLoadingStateChanged.
        /// </summary>
        IList<GoodsItem> list;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            Activity.Window.SetSoftInputMode( SoftInput.AdjustPan);
            var view = inflater.Inflate(Resource.Layout.fenvarix_product_select_page, null);

            listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.ListView);

            AllowSaveScrollPositions = false;

            Initialize();
            return view;
        }
        public Action<int> ResultCallback { get; set; }
        public SearchTermFenvarixCallback SearchTermCallback { get; set; }
        public RefreshFenvarixCallback RefreshCallback { get; set; }
        public Action NavigationCallback { get; set; }
        public FenvarixAdapter Adapter { get; set; }
        public GoodsViewModel ViewModel => GoodsViewModel.Instance;

        /// <summary>
        /// The timer is only created here, so AssignEvents and the search handlers depend on
        /// OnCreateView having run first. The adapter comes from the Adapter property as set before
        /// the view is created; if that is null, the list view gets no adapter.
        /// </summary>
        protected void Initialize()
        {
            timer = new Timer();
            timer.Interval = 1000;

            this.listView.BottomReached = ViewModel.AhlVvsBottomReached;
            this.list = ViewModel.FenvarixVvsProducts;

            var adapter = this.Adapter;
            if (adapter != null)
            {
                this.listView.Adapter = adapter;
            }
        }

        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the countdown and all view access are
            // moved to the UI thread.
            Activity.RunOnUiThread(() =>
            {
                sec--;

                // With sec starting at 2 and one tick a second, the search runs about two seconds
                // after the timer was started. The keyboard is hidden only when a search callback
                // exists, while the scroll reset happens either way.
                if (sec == 0)
                {
                    timer.Stop();

                    var callback = this.SearchTermCallback;
                    if (callback != null)
                    {
                        this.list = callback(this.listView.SearchEditText);
                        InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromInputMethod(this.listView.WindowToken, 0);
                    }

                    listView.ResetScroll();
                }
            });
        }

        /// <summary>
        /// Fetches the next page. IsLoadMore keeps the loading handler from showing the full-screen
        /// progress message, and allowScrollReset false keeps the current scroll position. On a
        /// non-OK status an alert shows the result's title and error and list is left unchanged.
        /// Both flags are restored after either outcome.
        /// </summary>
        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            listView.IsLoadMore = true;
            this.allowScrollReset = false;

            BaseResult returnValue = await ViewModel.GetAhslsellVvsProducts(false, 0, 0);

            if (returnValue.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var translatedOk = LocalizationManager.Translate("Ok");
                AlertManager.Show(returnValue.Title, returnValue.Error, translatedOk, null, false);
            }
            else
            {
                this.listView.BottomReached = ViewModel.AhlVvsBottomReached;
                this.list = ViewModel.FenvarixVvsProducts;
            }

            listView.IsLoadMore = false;
            this.allowScrollReset = true;
        }
        /// <summary>
        /// Any text change clears BottomReached. For three or more characters the timer is started,
        /// and a running countdown with sec still above zero keeps its remaining time, so further
        /// typing does not push the search back. Only after a finished countdown, with sec at zero,
        /// is sec set back to 2, so a second search starts from 2 again. Shorter text starts
        /// nothing.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(string s)
        {
            listView.BottomReached = false;
            if (listView.SearchEditText.Count() > 2)
            {
                this.timer.Start();
                listView.ResetScroll();

                if (sec > 0)
                {
                    return;
                }

                sec = 2;
            }
        }
        /// <summary>
        /// Refresh is refused below three characters, matching the search threshold, and only the
        /// spinner is stopped. While the callback runs, the list and adapter selection are disabled
        /// so no row can be picked from a list that is being replaced.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh()
        {
            if (listView.SearchEditText.Length < 3)
            {
                listView.Refreshing = false;
                return;
            }

            listView.Enabled = false;
            Adapter.SelectionEnabled = false;

            var callback = this.RefreshCallback;
            if (callback != null)
            {
                this.list = await callback();
            }

            listView.Refreshing = false;
            listView.Enabled = true;
            Adapter.SelectionEnabled = true;

            listView.ResetScroll();
        }
        /// <summary>
        /// ResultCallback gets the tapped row's adapter position before any navigation happens.
        /// Without a NavigationCallback the page goes back through NavigationManager.
        /// </summary>
        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(this.Activity.Window.DecorView.WindowToken);

            this.ResultCallback?.Invoke(e.Position);

            var callback = this.NavigationCallback;
            if (callback != null)
            {
                callback();
            }
            else
            {
                NavigationManager.Backward(false);
            }
        }

        /// <summary>
        /// Must mirror UnassignEvents handler by handler; otherwise the static view model instance
        /// keeps a reference to this page through its event.
        /// </summary>
        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.OnSearchTextChanged += this.SearchEditText_AfterTextChanged;
            timer.Elapsed += this.Timer_Elapsed;
            listView.LoadMore += ListView_LoadMore;
            listView.Refresh += SwipeRefreshLayout_Refresh;

            ViewModel.FenvarixVvsLoadingStateChanged += ViewModel_FenvarixVvsLoadingStateChanged;

            if (this.Activity is IKeyboardShowHideEventDispatcher ken)
            {
                ken.OnKeyboardVisible += OnKeyboardVisibilityChanged;
            }
        }

        /// <summary>
        /// Loading true hides the keyboard and, for a fresh load rather than load-more, scrolls to
        /// the top and shows a translated Loading message. Loading false ends the progress display
        /// and refills the adapter from list.
        /// </summary>
        private void ViewModel_FenvarixVvsLoadingStateChanged(bool loading)
        {
            Activity.RunOnUiThread(() =>
            {
                if (!loading)
                {
                    ProgressManager.End();
                    this.Adapter.UpdateAll(list);

                    if (this.allowScrollReset)
                    {
                        listView.ResetScroll();
                    }
                }
                else
                {
                    InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(listView.WindowToken, 0);

                    if (!listView.IsLoadMore)
                    {
                        listView.ResetScroll();
                        ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                    }

                    if (this.allowScrollReset)
                    {
                        listView.ResetScroll();
                    }
                }
            });
        }

        protected override void UnassignEvents()
        {
            this.timer.Elapsed -= this.Timer_Elapsed;
            listView.ItemClick -= ListView_ItemClick;
            listView.OnSearchTextChanged -= this.SearchEditText_AfterTextChanged;
            listView.LoadMore -= ListView_LoadMore;
            listView.Refresh -= SwipeRefreshLayout_Refresh;

            ViewModel.FenvarixVvsLoadingStateChanged -= ViewModel_FenvarixVvsLoadingStateChanged;

            if (this.Activity is IKeyboardShowHideEventDispatcher ken)
            {
                ken.OnKeyboardVisible -= OnKeyboardVisibilityChanged;
            }
        }

        private void OnKeyboardVisibilityChanged(bool isVisible)
        {
            listView.KeyboardVisibilityChanged(isVisible);
        }

		/// <summary>
		/// Going back clears the search by invoking the callback with an empty string, and reports
		/// true without asking for confirmation; showCancelDialog is not used.
		/// </summary>
		public override Task<bool> Backward(bool showCancelDialog = true)
		{
			this.SearchTermCallback?.Invoke(string.Empty);

			return Task.FromResult(true);
		}

        /// <summary>
        /// Restores AdjustResize on destroy and pause; OnResume sets AdjustNothing while the page
        /// is visible.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        public override void OnResume()
        {
            base.OnResume();

            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();

            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
	}
}
