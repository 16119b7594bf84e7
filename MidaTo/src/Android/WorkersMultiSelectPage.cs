/*
 * A page that lists workers from the orders view model for multi-selection, with search, pull to
 * refresh and save. Initialize switches the view model to the workers context, binds a
 * multi-select adapter, and shows a 56 dp search bar only for more than 20 items or when search
 * text is present. AssignEvents wires the scroll and search handlers only in that case. Scrolling
 * slides the bar out of view while shrinking the list's top padding by the same amount, and back
 * again. Tapped positions are tracked so cancelling can ask for confirmation, and Save commits the
 * selection, sends it and navigates back on success.
 */
using System;
using System.Collections.Generic;

using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Android.Pages;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class WorkersMultiSelectPage : BaseCancalablePage
    {
        public OrdersViewModel ViewModel
        {
            get
            {
                return OrdersViewModel.Instance;
            }
        }
        public IListAdapter Adapter
        {
            get;
            set;
        }

        MidaToButton saveButton;
        LinearLayout searchSection;
        MidaToEditText searchEditText;
        AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        ListView listView;
        /// <summary>
        /// Holds positions tapped an odd number of times. A second tap on a position removes it, so
        /// IsChanged turns false again once every change is undone.
        /// </summary>
        List<int> modifiyedItems = new List<int>();

        int previousY;
        int originalHeight;
        int previousVisibleItem;
        int lastOrientation;
        bool isNeedSearchSection;

        bool IsChanged
        {
            get
            {
                return modifiyedItems.Count > 0;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.page_smart_checklist_multi_select, null);

            searchSection = view.FindViewById<LinearLayout>(Resource.Id.searchSection);
            searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.searchEditText);
            swipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.MotionEventSplittingEnabled = false;
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            ViewModel.CollectionContext = OrdersCollectionContext.Workers;
            Adapter = new UniversalMultiSelectAdapter(Activity, ViewModel.ContextAwareCollection);

            listView.Adapter = Adapter;

            // For example, 21 items show the bar and 20 do not, unless search text is present,
            // which keeps the bar after a filter has cut the list down.
            isNeedSearchSection = Adapter.Count > 20;
            if (!isNeedSearchSection && !string.IsNullOrEmpty(searchEditText.Text))
            {
                isNeedSearchSection = true;
            }

            if (isNeedSearchSection)
            {
                searchSection.Visibility = ViewStates.Visible;

                // originalHeight is both the bar's height and the list's top padding when the bar
                // is fully shown; the refresh spinner is placed to start below the bar.
                originalHeight = ValueConverterManager.DpToPx(56);

                listView.SetPadding(0, originalHeight, 0, 0);
                swipeRefreshLayout.SetProgressViewOffset(false, originalHeight, originalHeight + originalHeight);
            }
            else
            {
                searchSection.Visibility = ViewStates.Gone;
            }
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;

            if (isNeedSearchSection)
            {
                listView.Scroll += ListView_Scroll;
                searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
            }

            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            saveButton.Click += SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;

            // The scroll and search handlers are removed even when AssignEvents did not add them.
            listView.Scroll -= ListView_Scroll;
            searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;

            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            saveButton.Click -= SaveButton_Click;
        }

        protected void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            // While the search field has focus, the bar stays where it is so it is not moved while
            // typing.
            if (searchEditText.HasFocus)
            {
                return;
            }

            // GetChildAt takes an index among the visible children, so 0 is the first visible row.
            View v = listView.GetChildAt(0);
            if (v != null)
            {
                var currentY = v.Top;
                // When the first visible row changes, child 0 is a different row, so its top
                // becomes the new baseline and this event yields a zero delta.
                if (previousVisibleItem != e.FirstVisibleItem)
                {
                    previousY = currentY;
                }

                // The content moved up, so the bar rises by the delta, down to at most
                // -originalHeight, and the padding shrinks by the same delta, down to 0. For
                // example, with originalHeight 168 px and the bar at 0, a row top going from 0 to
                // -50 puts the bar at -50 and the padding at 118.
                if (previousY > currentY)
                {
                    var value = searchSection.GetY() - Math.Abs(previousY - currentY);
                    if (value < -originalHeight)
                    {
                        value = -originalHeight;
                    }

                    // lastOrientation records 0 when this step moves the bar up and 1 otherwise.
                    lastOrientation = searchSection.GetY() > value
                        ? 0
                        : 1;

                    searchSection.SetY(value);

                    value = listView.PaddingTop - Math.Abs(previousY - currentY);
                    if (value < 0)
                    {
                        value = 0;
                    }

                    listView.SetPadding(0, (int)value, 0, 0);
                }
                else
                {
                    System.Console.WriteLine("Scroll <");
                    // This branch also takes a zero delta, which leaves the bar and padding
                    // unchanged. Otherwise the bar comes down, capped at 0, and the padding grows,
                    // capped at originalHeight.
                    var value = searchSection.GetY() + Math.Abs(previousY - currentY);
                    if (value > 0)
                    {
                        value = 0;
                    }

                    lastOrientation = searchSection.GetY() > value
                        ? 0
                        : 1;

                    searchSection.SetY(value);

                    value = listView.PaddingTop + Math.Abs(previousY - currentY);

                    if (value > originalHeight)
                    {
                        value = originalHeight;
                    }

                    listView.SetPadding(0, (int)value, 0, 0);
                }

                previousY = currentY;
            }

            previousVisibleItem = e.FirstVisibleItem;
        }

        protected void SearchEditText_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            // Every text change stores the term on the view model and rebuilds the list from its
            // filtered collection.
            ViewModel.ContextAwareSearchTerm = searchEditText.Text;
            ((UniversalMultiSelectAdapter)listView.Adapter).UpdateAll(ViewModel.ContextAwareCollection);
        }

        protected async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Events are unhooked while the refresh is awaited and hooked again at the end. Even
            // on failure the alert is shown, the list is still rebuilt and the spinner stops.
            UnassignEvents();

            var result = await ViewModel.RefreshContextAwareCollectionAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }

            ((UniversalMultiSelectAdapter)listView.Adapter).UpdateAll(ViewModel.ContextAwareCollection);

            // Initialize runs again because the new item count may cross the 20-item threshold. It
            // binds a fresh adapter and decides again whether the bar shows.
            Initialize();

            swipeRefreshLayout.Refreshing = false;

            AssignEvents();
        }

        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            // The position is toggled in the change list before the view model gets it as the
            // selected index, and the rows are then redrawn.
            SetIsChanged(e.Position);

            ViewModel.ContextAwareSelectedIndex = e.Position;

            ((UniversalMultiSelectAdapter)listView.Adapter).NotifyDataSetChanged();

            // With search text present, the term is applied again and the list is rebuilt from the
            // filtered collection after the selection.
            if (!string.IsNullOrEmpty(searchEditText.Text))
            {
                ViewModel.ContextAwareSearchTerm = searchEditText.Text;
                ((UniversalMultiSelectAdapter)listView.Adapter).UpdateAll(ViewModel.ContextAwareCollection);
            }
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            // The selection is committed to the view model before it is sent; the progress message
            // stays up while the save is awaited.
            ViewModel.CommitMultiContextAwareCollection();

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var result = await ViewModel.SaveOrderWorkersAsync();

            // On failure the progress ends and an alert is shown, and the page stays open.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);

                return;
            }

            NavigationManager.Backward();
        }

        void SetIsChanged(int index)
        {
            if (modifiyedItems.IndexOf(index) >= 0)
            {
                modifiyedItems.Remove(index);
            }
            else
            {
                modifiyedItems.Add(index);
            }
        }

        /// <summary>
        /// With changes and showDialog, the default alert dialog decides, given an action that
        /// clears the search term. With changes and no dialog, it returns false and nothing is
        /// cancelled. Without changes, it clears the search term and defers to the base page.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> TryCancel(bool showDialog = true)
        {
            if (IsChanged)
            {

                if (showDialog)
                {
                    return TryCancelWithDefaultAlertDialog(() =>
                    {
                        ViewModel.ContextAwareSearchTerm = string.Empty;
                    });
                }

                return System.Threading.Tasks.Task.FromResult(false);
            }

            ViewModel.ContextAwareSearchTerm = string.Empty;

            return base.TryCancel(showDialog);
        }

        public override System.Threading.Tasks.Task<bool> ForceCancel()
        {
            // The search term is cleared before the base cancel, so the view model does not keep
            // this page's filter.
            ViewModel.ContextAwareSearchTerm = string.Empty;

            return base.ForceCancel();
        }
    }
}
