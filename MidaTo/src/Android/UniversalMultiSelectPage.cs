/*
 * Shows a list that can be searchable and refreshed by pulling down; the owner supplies the items,
 * search, refresh and selection logic through callback properties and an adapter. OnCreateView
 * caches the views, and Initialize applies the title, button text, clear-button visibility,
 * adapter and selection mode. An item click toggles a set of changed positions and reports the
 * position through SelectStateCallback. In single-selection mode ResultCallback then fires at
 * once; otherwise the adapter redraws, and the Ok button reports the result and navigates back.
 * Search text, refresh and matching push notifications all replace the adapter's contents.
 */
using System;

using global::Android.Media;
using global::Android.Views;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class UniversalMultiSelectPage : BaseCancalablePage
    {
        private string titleText;

        public Action ResultCallback { get; set; }
        public Action<int> SelectStateCallback { get; set; }
        public SearchTermCallback SearchTermCallback { get; set; }
        public RefreshCallback RefreshCallback { get; set; }
        public Action CancelCallback { get; set; }
        public IPushListener PushListener { get; set; }
        /// <summary>
        /// Only UniversalMultiSelectAdapter and SJAReasonsAdapter receive content updates from the
        /// search, refresh and push handlers; any other adapter is only displayed.
        /// </summary>
        public global::Android.Widget.IListAdapter Adapter { get;  set; }
        public string OkButtonText { get; set; }
        public bool IsSearchNeeded { get; set; }


        /// <summary>
        /// The getter reads the header's current text whenever the header exists, overwriting the
        /// cached value. The setter caches the value and applies it at once if the header exists;
        /// otherwise Initialize applies it after inflation.
        /// </summary>
        public string TitleText
        {
            get
            {
                titleText = HeaderTextView == null ? string.Empty : HeaderTextView.Text;
                return titleText;
            }
            set
            {
                titleText = value;

                if (HeaderTextView != null)
                {
                    HeaderTextView.Text = titleText;
                }
            }
        }
        private ListViewWithSearchField listView;
        private global::Android.Widget.LinearLayout FooterPanelSection;
        private MidaToTextView HeaderTextView;
        private MidaToButton saveButton;
        private MidaToButton clearButton;
        private SelectionBehavior selectionBehavior = SelectionBehavior.Default;
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            this.AllowSaveScrollPositions = false;
            global::Android.Views.View root = inflater.Inflate(Resource.Layout.universal_multiSelect, null);
            listView = root.FindViewById<ListViewWithSearchField>(Resource.Id.universalMultiSelectListView);


            // Turning off motion event splitting stops touches from being dispatched to more than
            // one list child at once, so two items cannot be tapped together.
            listView.MotionEventSplittingEnabled = false;
            FooterPanelSection = root.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.FooterPanelSection);
            saveButton = root.FindViewById<MidaToButton>(Resource.Id.okPanel);
            clearButton = root.FindViewById<MidaToButton>(Resource.Id.clearPanel);
            HeaderTextView = root.FindViewById<MidaToTextView>(Resource.Id.headerPanelSectionTextView1);
            Initialize();
            return root;
        }
        public bool ClearVisible { get; set; }
        protected void Initialize()
        {
            // ClearVisible is read only here, so it takes effect only if it is set before the view
            // is created or before a refresh re-runs Initialize.
            clearButton.Visibility = ClearVisible ? ViewStates.Visible : ViewStates.Gone;

            listView.IsNeedSearchSection = this.IsSearchNeeded;
            if (!string.IsNullOrEmpty(this.titleText))
            {
                this.HeaderTextView.Text = this.titleText;
            }

            global::Android.Widget.IListAdapter adapter = this.Adapter;
            if (!string.IsNullOrEmpty(OkButtonText))
            {
                saveButton.Text = OkButtonText;
            }
            if (adapter != null)
            {
                // The adapter receives the SelectionBehavior getter's value, which at this point
                // comes from the footer's current visibility. ApplySelectionBehavior at the end
                // then sets that visibility from the stored field.
                if (adapter is UniversalMultiSelectAdapter)
                {
                    (adapter as UniversalMultiSelectAdapter).SelectionBehavior = SelectionBehavior;
                }
                this.listView.Adapter = adapter;

            }

            if (!string.IsNullOrEmpty(this.titleText))
            {
                this.HeaderTextView.Text = this.titleText;
            }

            ApplySelectionBehavior(selectionBehavior);
        }

        /// <summary>
        /// Clicks raised by an SJAReasonsAdapter go straight to SelectStateCallback. They skip
        /// SetIsChanged and the single-selection result, so they do not count toward isChanged.
        /// </summary>
        private void SjaAdapter_ItemClick(int position)
        {
            SelectStateCallback?.Invoke(position);
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.OnSearchTextChanged += SearchEditText_AfterTextChanged;

            listView.Refresh += SwipeRefreshLayout_Refresh;
            saveButton.Click += SaveButton_Click;
            clearButton.Click += ClearButton_Click;
            // The as-casts skip this subscription for other adapter types, and the push listener
            // is optional as well.
            if (Adapter as SJAReasonsAdapter != null)
            {
                (Adapter as SJAReasonsAdapter).ItemClick += SjaAdapter_ItemClick;
            }
            if (PushListener != null)
            {
                PushListener.PulseUpdate += PushListener_PulseUpdate;
            }
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            listView.OnSearchTextChanged -= SearchEditText_AfterTextChanged;

            listView.Refresh -= SwipeRefreshLayout_Refresh;

            saveButton.Click -= SaveButton_Click;
            clearButton.Click -= ClearButton_Click;
            if (Adapter as SJAReasonsAdapter != null)
            {
                (Adapter as SJAReasonsAdapter).ItemClick -= SjaAdapter_ItemClick;
            }
            if (PushListener != null)
            {
                PushListener.PulseUpdate -= PushListener_PulseUpdate;
            }
        }

        private void PushListener_PulseUpdate(NotificationType messageType)
        {
            // Only notifications of the listener's current type refresh the list, using the data
            // that PushListener.Rebuild(true) returns.
            if (messageType == PushListener.CurrentNotificationType)
            {
                if (Adapter is UniversalMultiSelectAdapter)
                {
                    (Adapter as UniversalMultiSelectAdapter).UpdateAll(PushListener.Rebuild(true));
                }
                else if ((Adapter as SJAReasonsAdapter) != null)
                {
                    (Adapter as SJAReasonsAdapter).UpdateAll(PushListener.Rebuild(true));
                }
            }
        }

        /// <summary>
        /// Search results are pushed through whichever supported adapter is in use.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(string text)
        {
            // Without a search callback, typing changes nothing. With one, the callback's returned
            // items go to UpdateAll on whichever supported adapter is set.
            var callback = this.SearchTermCallback;
            if (callback != null)
            {
             
                if (Adapter is UniversalMultiSelectAdapter)
                    (Adapter as UniversalMultiSelectAdapter).UpdateAll(callback(text));
                else if (Adapter is SJAReasonsAdapter)
                    (Adapter as SJAReasonsAdapter).UpdateAll(callback(text));
            }
        }

        protected async void SwipeRefreshLayout_Refresh()
        {
            // While the awaited refresh runs, events are detached and the list is disabled, so
            // clicks, searches and pushes cannot update the adapter mid-reload.
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            this.listView.Enabled = false;
            this.UnassignEvents();
            var callback = this.RefreshCallback;

            if (callback != null)
            {
                var all = await callback();
                if (Adapter is UniversalMultiSelectAdapter)
                {
                    (Adapter as UniversalMultiSelectAdapter).UpdateAll(all);
                }
                else if (Adapter is SJAReasonsAdapter)
                {
                    (Adapter as SJAReasonsAdapter).UpdateAll(all);
                }
                // Re-applies clear-button visibility, title, adapter and selection mode after the
                // new data is in place. With no refresh callback, the spinner is still stopped and
                // events are reattached.
                this.Initialize();
            }

            listView.Refreshing = false;
            listView.Enabled = true;

            this.AssignEvents();
        }

        protected void ListView_ItemClick(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            // The position is toggled in modifiyedItems before the callback runs. When
            // SelectStateCallback is null, nothing in the block below runs, including the
            // single-selection result.
            this.SetIsChanged(e.Position);
            var callback = this.SelectStateCallback;

            if (callback != null)
            {

                callback(e.Position);

                // In single-selection mode the choice is reported at once through ResultCallback.
                // In the default mode the adapter is redrawn to show the new state.
                if (this.SelectionBehavior == SelectionBehavior.SingleSelection)
                {
                    var result = this.ResultCallback;

                    if (result != null)
                    {
                        result();
                    }
                }
                else
                {
                    var adapter = Adapter as UniversalMultiSelectAdapter;
                    if (adapter != null)
                    {
                        adapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        var reasonsAdapter = Adapter as SJAReasonsAdapter;
                        if (reasonsAdapter != null)
                        {
                            reasonsAdapter.NotifyDataSetChanged();
                        }
                    }
                }
            }
            var searchCallback = this.SearchTermCallback;
            // With a non-empty search term, the list is queried again after the click so that the
            // filtered items reflect the new selection state.
            if(!string.IsNullOrEmpty(listView.SearchEditText))
                if (searchCallback != null)
                {
                    var adapter = Adapter as UniversalMultiSelectAdapter;
                    if (adapter != null)
                    {
                        adapter.UpdateAll(searchCallback(listView.SearchEditText));
                    }
                    else
                    {
                        var reasonsAdapter = Adapter as SJAReasonsAdapter;
                        if (reasonsAdapter != null)
                        {
                            reasonsAdapter.UpdateAll(searchCallback(listView.SearchEditText));
                        }
                    }
                }
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            var callback = this.ResultCallback;

            if (callback != null)
            {
                callback();
            }
            // Navigation back happens whether or not ResultCallback is set.
            NavigationManager.Backward();
        }

        /// <summary>
        /// Clearing only runs CancelCallback; it neither changes modifiyedItems nor navigates.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            var callback = this.CancelCallback;

            if (callback != null)
            {
                callback();
            }
        }

        private System.Collections.Generic.List<int> modifiyedItems = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Toggles membership: clicking position 3 adds it and clicking it again removes it, so an
        /// even number of clicks on the same position leaves isChanged false.
        /// </summary>
        private void SetIsChanged(int index)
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

        public override System.Threading.Tasks.Task<bool> TryCancel(bool showDialog = true)
        {
            // With changes and showDialog, the default alert dialog decides. With changes and no
            // dialog, cancelling is refused. Without changes, the search runs with an empty term
            // and cancelling is allowed.
            if (this.isChanged)
            {
                if (showDialog)
                    return TryCancelWithDefaultAlertDialog(
                        () =>
                        {
                            // The owner's search callback gets an empty term, and the items it
                            // returns are discarded.
                            this.SearchTermCallback?.Invoke(string.Empty);
                        });
                else
                 return System.Threading.Tasks.Task.FromResult(false);
            }

            this.SearchTermCallback?.Invoke(string.Empty);

            return System.Threading.Tasks.Task.FromResult(true);
        }

        public override System.Threading.Tasks.Task<bool> ForceCancel()
        {
            // Leaves regardless of changes, but still runs the search callback with an empty term
            // first.
            this.SearchTermCallback?.Invoke(string.Empty);
            return System.Threading.Tasks.Task.FromResult(true);
        }

        private bool isChanged => modifiyedItems.Count > 0;

        /// <summary>
        /// The getter is derived from the footer, not from the stored field. A hidden footer means
        /// SingleSelection, while a visible footer, or no footer before the view exists, means
        /// Default.
        /// </summary>
        public SelectionBehavior SelectionBehavior
        {
            get
            {
                if (FooterPanelSection != null)
                {
                    if (FooterPanelSection.Visibility != ViewStates.Visible)
                    {
                        return SelectionBehavior.SingleSelection;
                    }
                    else
                    {
                        return SelectionBehavior.Default;
                    }
                }
                else
                {
                    return SelectionBehavior.Default;
                }
            }
            set
            {
                // The value is stored so that Initialize can re-apply it once the footer exists;
                // until then ApplySelectionBehavior does nothing.
                selectionBehavior = value;
                ApplySelectionBehavior(selectionBehavior);
            }
        }

        private void ApplySelectionBehavior(SelectionBehavior behavior)
        {
            if (FooterPanelSection != null)
            {
                FooterPanelSection.Visibility = behavior == SelectionBehavior.SingleSelection ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}
