/*
 * Shows a generic selectable list whose data, header, and behaviour all come from callbacks and an
 * adapter set by the caller. OnCreateView binds the views and runs Initialize. Initialize attaches
 * the adapter and its favourite handler, and shows the header and plus button only when Title and
 * PlusClickCallback are set. Search text, swipe refresh and push updates each get new data from
 * their callback and pass it to Adapter.UpdateAll. Tapping an item reports its position through
 * ResultCallback, then runs NavigationCallback or goes back. Handlers are detached while a refresh
 * runs and as soon as an item is tapped.
 */
using System;
using System.Threading.Tasks;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class UniversalSelectPage : BasePage, ICallbackSavingPage
    {
        #region Events

        public Action PlusClickCallback { get; set; }

        #endregion Events

        #region Fields

        private FrameLayout plusButton;

        public string Title { get; set; }

        private ListViewWithSearchField listView;

        /// <summary>
        /// Set by the first swipe refresh. After that, the runs of Initialize that follow a refresh
        /// no longer jump to the adapter's selected item.
        /// </summary>
        private bool wasRefreshed;

        private LinearLayout HeaderPanelSection;
        private MidaToTextView HeaderTextView;

        #endregion Fields

        #region Properties

        public Action<int> ResultCallback { get; set; }

        public SearchTermCallback SearchTermCallback { get; set; }

        public RefreshCallback RefreshCallback { get; set; }

        public PulseUpdateCallback PulseUpdateCallback { get; set; }

        public Action NavigationCallback { get; set; }

        public IUpdateAll Adapter { get; set; }

        public IPushListener PushListener { get; set; }

        #endregion Properties

        #region Life cycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.UniversalSelectPage, null);

            listView = result.FindViewById<ListViewWithSearchField>(Resource.Id.ListView);
            // Stops Android from splitting touches across child views, so one touch sequence goes
            // to one child only.
            listView.MotionEventSplittingEnabled = false;

            HeaderPanelSection = result.FindViewById<LinearLayout>(Resource.Id.HeaderPanelSection);

            plusButton = result.FindViewById<FrameLayout>(Resource.Id.PlusButton);

            HeaderTextView = result.FindViewById<MidaToTextView>(Resource.Id.HeaderTextView);

            Initialize();

            return result;
        }

        #endregion Life cycle

        #region General
        
        /// <summary>
        /// async void handler: exceptions from the cache call are not observed by the adapter, so
        /// they are caught here and ProgressManager.End always runs.
        /// </summary>
        private async void ItemFeatured(int id, bool isFavorite, CollectionType collectionType)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            try
            {
                await ViewModelBase.Cache.SetProjSubProjAsFavotiteAsync(id, isFavorite, collectionType);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                ProgressManager.End();
            }
        }

        protected void Initialize()
        {
            IUpdateAll adapter = Adapter;
            if (adapter != null)
            {
                listView.Adapter = adapter;
                if (adapter is UniversalSelectAdapter universalSelectAdapter)
                {
                    // Removing before adding keeps a single subscription, since Initialize runs
                    // again after each refresh.
                    universalSelectAdapter.ItemFeatured -= ItemFeatured;
                    universalSelectAdapter.ItemFeatured += ItemFeatured;

                    // An index of -1 means no item is selected. A selected item is placed 200 dp
                    // below the top of the list, but only before the first refresh.
                    if (universalSelectAdapter.SelectedListIndex > -1 && !wasRefreshed)
                    {
                        listView.ListView.SetSelectionFromTop(universalSelectAdapter.SelectedListIndex, ValueConverterManager.DpToPx(200));
                        BlockScrollToSavedPosition = true;
                    }
                }
            }

            HeaderTextView.Text = Title;
            // A null, empty or whitespace title hides the whole header panel.
            HeaderPanelSection.Visibility = !string.IsNullOrWhiteSpace(Title) ? ViewStates.Visible : ViewStates.Gone;
            plusButton.Visibility = PlusClickCallback != null ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Clears the search by sending an empty term and discarding the result. It returns true
        /// without calling base.Backward.
        /// </summary>
        public override Task<bool> Backward(bool showCancelDialog = true)
        {
            SearchTermCallback?.Invoke(string.Empty);

            return Task.FromResult(true);
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.OnSearchTextChanged += SearchEditText_AfterTextChanged;
            listView.Refresh += SwipeRefreshLayout_Refresh;
            if (PushListener != null)
            {
                PushListener.PulseUpdate += PushListener_PulseUpdate;
            }
            if (Activity is IKeyboardShowHideEventDispatcher dispatcher)
            {
                dispatcher.OnKeyboardVisible += OnKeyboardVisibilityChanged;
            }
            plusButton.Click += PlusButton_Click;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            listView.OnSearchTextChanged -= SearchEditText_AfterTextChanged;
            listView.Refresh -= SwipeRefreshLayout_Refresh;
            if (PushListener != null)
            {
                PushListener.PulseUpdate -= PushListener_PulseUpdate;
            }
            if (Activity is IKeyboardShowHideEventDispatcher dispatcher)
            {
                dispatcher.OnKeyboardVisible -= OnKeyboardVisibilityChanged;
            }
            plusButton.Click -= PlusButton_Click;
        }

        private void PlusButton_Click(object sender, EventArgs e)
        {
            PlusClickCallback?.Invoke();
        }

        private void OnKeyboardVisibilityChanged(bool isVisible)
        {
            listView.KeyboardVisibilityChanged(isVisible);
        }

        protected void SearchEditText_AfterTextChanged(string text)
        {
            if (SearchTermCallback != null)
            {
                // The callback turns the search text into a new data set, and the adapter replaces
                // its contents with it.
                Adapter.UpdateAll(SearchTermCallback.Invoke(text));
            }
        }

        /// <summary>
        /// The list, selection and all handlers are disabled while the callback is awaited. Any
        /// exception is only logged. The finally block always stops the spinner and re-enables
        /// everything.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh()
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            wasRefreshed = true;

            listView.Enabled = false;
            ((ISelectableViewAdapter)Adapter).SelectionEnabled = false;

            UnassignEvents();
            try
            {
                if (RefreshCallback != null)
                {
                    Adapter.UpdateAll(await RefreshCallback.Invoke());
                    // Runs Initialize again so the header, plus button and favourite handler match
                    // the refreshed adapter.
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                listView.Refreshing = false;
                listView.Enabled = true;

                AssignEvents();
                ((ISelectableViewAdapter)Adapter).SelectionEnabled = true;
            }
        }

        protected void  ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Handlers are dropped first, so later taps, searches or refreshes are no longer
            // handled by this page.
            UnassignEvents();

            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            ResultCallback?.Invoke(e.Position);

            if (NavigationCallback != null)
                NavigationCallback();
            else
                NavigationManager.Backward(false);
        }

        /// <summary>
        /// A PulseUpdateCallback takes priority and ignores messageType. Without one, the list is
        /// rebuilt only when the message type matches the listener's current type.
        /// </summary>
        private void PushListener_PulseUpdate(NotificationType messageType)
        {
            if (PulseUpdateCallback != null)
            {
                Adapter.UpdateAll(PulseUpdateCallback.Invoke());
                return;
            }

            if (messageType == PushListener.CurrentNotificationType)
            {
                Adapter.UpdateAll(PushListener.Rebuild(false));
            }
        }

        #endregion General
    }
}
