/*
 * Shows work-hour weeks from the shared view model in an expandable list, with weeks as groups and
 * days as children. Static fields keep the scroll position and the expanded groups across page
 * instances. OnViewDetachedFromWindow saves them, Initialize and OnViewAttachedToWindow restore
 * them, and Erase clears them. Initialize can also jump to SelectedDateTime, loading that week
 * first if it is missing. Reaching the list end loads more weeks behind a footer spinner, and
 * pulling past the top reveals the future-registrations toggle. Adapter events lead to
 * ItemSelected, the salary summary or deletion, each reporting failures through an alert.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Controls;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.Results;
using System.Linq;
using MidaTo.Android;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class WorkhoursOverviewPage : BasePage, View.IOnAttachStateChangeListener
    {
        public static int PageNavigationId = 103;

        /// <summary>
        /// Always the shared singleton, so loaded weeks outlive this page instance.
        /// </summary>
        public WorkHoursViewModel ViewModel { get { return WorkHoursViewModel.Instance; } }
        /// <summary>
        /// Date to jump to when the page is next built or attached. It is cleared only after a jump
        /// has been scheduled, at the end of the day path in Initialize or in
        /// OnViewAttachedToWindow.
        /// </summary>
        public static DateTime? SelectedDateTime;
        /// <summary>
        /// When true, the jump selects only the week group, not a day inside it.
        /// </summary>
        public static bool IsOnlyWeek;
        WorkhoursOverviewAdapter adapter;
		MidaToExpandableListView overviewListView;
        private FrameLayout addNewRegistrationFrameLayout;
        private FrameLayout wageSummaryFrameLayout;
        private FrameLayout refreshButtonFrameLayout;
        private MidaToFieldCheckView showFutureRegistrationCheckView;
        /// <summary>
        /// Flat list position and pixel offset of the first visible row, saved on detach and
        /// reapplied on attach.
        /// </summary>
        private static int scrollPosition;
        private static int scrollPositionOffsetTop;
        /// <summary>
        /// Expanded groups saved on detach. Each LongId is compared against a week's
        /// FirstDay.Ticks.
        /// </summary>
        private static List<ChildExpandedState> savedExpandedStates;
        static IParcelable test;
        private View loadMoreFooter;
        /// <summary>
        /// The last values reported by the Scroll event, read by the scroll-state handler to detect
        /// the end of the list.
        /// </summary>
        private int totalItemCount;
        private int firstVisibleItem;
        private int visibleItemCount;
        private bool isLoading;
        private int previousScrollY;
        /// <summary>
        /// True from a Scroll event until the next scroll-state change. While it is true,
        /// overscroll at the top does not reveal the toggle.
        /// </summary>
        private bool scrollStarted;
        private static SparseArray test2 = new SparseArray();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.workhours_overview, null);
            refreshButtonFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.refreshButtonFrameLayout);
            addNewRegistrationFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.addNewRegistrationFrameLayout);
            wageSummaryFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.WageSummaryFrameLayout);
            overviewListView = view.FindViewById<MidaToExpandableListView>(Resource.Id.overviewListView);
			// With splitting disabled, a multi-touch gesture is not divided among several rows.
			overviewListView.MotionEventSplittingEnabled = false;
            showFutureRegistrationCheckView = view.FindViewById<MidaToFieldCheckView>(Resource.Id.ShowFutureRegistrationFieldCheckView);
		    // Hidden until an overscroll at the top reveals it.
		    showFutureRegistrationCheckView.Visibility = ViewStates.Gone;
            loadMoreFooter = inflater.Inflate(Resource.Layout.load_more_item, null);
            ((SDProgressView)((FrameLayout)loadMoreFooter).GetChildAt(0)).ApplyColorFilter(default(global::Android.Graphics.Color));
            loadMoreFooter.Visibility = ViewStates.Gone;
            // The footer is added before Initialize calls SetAdapter, an order that older Android
            // list views require.
            overviewListView.AddFooterView(loadMoreFooter);
            // The page listens for attach and detach itself so it can save and restore the scroll
            // state.
            overviewListView.AddOnAttachStateChangeListener(this);

			Initialize();
            return view;
        }

		protected async void Initialize()
		{
		        OverviewAdapterBasket.Clear();
			showFutureRegistrationCheckView.Value = ViewModel.ShowFutureWorkHours;
            // Future hours stay visible only when both the flag and a target date are set.
            // Otherwise saved states for weeks starting after now are dropped, because those
            // groups are being hidden. Example: a week starting tomorrow has FirstDay.Ticks
            // greater than DateTime.Now.Ticks, so its state is removed.
            if (!ViewModel.ShowFutureWorkHours || !SelectedDateTime.HasValue)
			{
				ViewModel.HideFutureWorkHours();
				savedExpandedStates?.RemoveAll(st => st.LongId > DateTime.Now.Ticks);
			}

            adapter = new WorkhoursOverviewAdapter(this.Activity, ViewModel.Weeks);
            // The adapter receives the saved states, and the matching groups are also expanded on
            // the list itself below.
            adapter.RestoreExpandedState(savedExpandedStates);
            overviewListView.SetAdapter(adapter);
            if (savedExpandedStates != null)
            {
                for (int i = 0; i < savedExpandedStates.Count; i++)
                {
                    var expandedState = savedExpandedStates[i];
                    
                    var weekIndex = -1;
                    // The search is linear, and states whose week is no longer loaded are skipped.
                    for (int j = 0; j < ViewModel.Weeks.Count; j++)
                    {
                        var week = ViewModel.Weeks[j];
                        if (week.FirstDay.Ticks == expandedState.LongId)
                        {
                            weekIndex = j;
                            break;
                        }
                    }
                        
                    if (weekIndex >= 0)
                    {
                        overviewListView.ExpandGroup(weekIndex);
                    }
                }

                // The list is refreshed once, after all saved groups have been expanded.
                adapter.NotifyDataSetChanged();
            }

            // Copied into a local so the queued lambdas still see the date after the static field
            // is cleared.
            var selectedDateTime = SelectedDateTime;
            if (selectedDateTime.HasValue)
            {
                // Finds the week whose FirstDay to LastDay range contains the date, with both ends
                // inclusive.
                var week = ViewModel.Weeks.Where(p => p.FirstDay.Date <= selectedDateTime.Value.Date && p.LastDay.Date >= selectedDateTime.Value.Date).FirstOrDefault();
                if(week == null)
                {
                    // A fetch is tried only if at least one week is already loaded. With no weeks,
                    // week stays null and no jump happens. The fetch covers the selected date
                    // through eight days later, for example the 10th through the 18th, and then
                    // the search is repeated.
                    var lastDate = ViewModel.Weeks.OrderBy(x => x.Date).FirstOrDefault();
                    if (lastDate != null)
                    {
                        ProgressManager.Message(LocalizationManager.Translate("Loading"));
                        var result = await ViewModel.GetWorkHoursAsync(true, selectedDateTime, selectedDateTime.Value.AddDays(8));
                        if (result.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            ProgressManager.End();
                            AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                        }
                        else
                        {
                            ProgressManager.End();
                            week = ViewModel.Weeks.Where(p => p.FirstDay.Date <= selectedDateTime.Value.Date && p.LastDay.Date >= selectedDateTime.Value.Date).FirstOrDefault();
                        }
                    }
                }

                // If the load failed, week is still null, so nothing scrolls and SelectedDateTime
                // keeps its value.
                if(week != null)
                {
                    var weekIndex = ViewModel.Weeks.IndexOf(week);
                    var dayIndex = -1;

                    // The nested Post calls queue selection, expansion and the final scroll one
                    // after another on the view's message queue, so each step runs after the
                    // previous one has been handled.
                    overviewListView.Post(() =>
                    {
                        if (IsOnlyWeek)
                        {
                            overviewListView.SetSelectedGroup(weekIndex);
                        }
                        else
                        {
                            var item = week.FirstOrDefault(p => p.Date.Date == selectedDateTime.Value.Date);
                            if (item != null)
                            {
                                // dayIndex stays -1 when the date has no entry in the week; the
                                // later scroll then lands on the group row itself.
                                dayIndex = week.IndexOf(item);
                                this.overviewListView.SetSelectedChild(weekIndex, dayIndex, true);
                            }
                        }

                        overviewListView.Post(() =>
                        {
                            this.overviewListView.ExpandGroup(weekIndex);
                            if (!IsOnlyWeek)
                            {
                                // Tells the adapter which child of this week is expanded. dayIndex
                                // may be -1.
                                adapter.ChildExpanded(week.FirstDay.Ticks, dayIndex);

                                overviewListView.Post(() =>
                                {
                                    // The flat position is derived from the packed group and
                                    // child position, so rows of earlier expanded groups are
                                    // counted.
                                    overviewListView.SetSelection(overviewListView.GetFlatListPosition(dayIndex >= 0 ? ExpandableListView.GetPackedPositionForChild(weekIndex, dayIndex) : ExpandableListView.GetPackedPositionForGroup(weekIndex)));
                                    // Cleared only on the day path. On the week-only path,
                                    // OnViewAttachedToWindow clears it.
                                    SelectedDateTime = null;
                                });
                            }
                        });
                    });
                }
			}

			// The flag acts as a one-shot request and is reset after every Initialize.
			ViewModel.ShowFutureWorkHours = false;
		    previousScrollY = -1;
		}

        /// <summary>
        /// Loads the next batch of weeks, hides the footer, and then either refreshes the list or
        /// shows the error.
        /// </summary>
        private async void LoadMoreItemsOnTablet()
        {
            var result = await ViewModel.GetWorkHoursAsync();
            loadMoreFooter.Visibility = ViewStates.Gone;
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Uses adapter, so Initialize must already have created it.
        /// </summary>
        protected override void AssignEvents()
        {
            refreshButtonFrameLayout.Click += RefreshButtonFrameLayout_Click;
            addNewRegistrationFrameLayout.Click += AddNewRegistrationFrameLayout_Click;
            wageSummaryFrameLayout.Click += WageSummaryFrameLayout_Click;
            adapter.WeekSelected += Adapter_WeekSelected;
            adapter.DayEmptySelected += Adapter_DayEmptySelected;
            adapter.RegistrationSelected += Adapter_RegistrationSelected;
            adapter.RegistrationNewSelected += Adapter_RegistrationNewSelected;
            adapter.RegistrationDelete += Adapter_RegistrationDelete;
            overviewListView.Scroll += OverviewListView_Scroll;
			overviewListView.OverScrolled += OverviewListViewOnOverScrolled;
            overviewListView.ScrollStateChanged += OverviewListView_ScrollStateChanged;
			showFutureRegistrationCheckView.ValueChanged += HandleFutureRegistrationCheckViewChanged;
            ViewModel.WeeksUpdated += ViewModel_WeeksUpdated;
        }

        protected override void UnassignEvents()
        {
            refreshButtonFrameLayout.Click -= RefreshButtonFrameLayout_Click;
            addNewRegistrationFrameLayout.Click -= AddNewRegistrationFrameLayout_Click;
            wageSummaryFrameLayout.Click -= WageSummaryFrameLayout_Click;
            adapter.WeekSelected -= Adapter_WeekSelected;
            adapter.DayEmptySelected -= Adapter_DayEmptySelected;
            adapter.RegistrationSelected -= Adapter_RegistrationSelected;
            adapter.RegistrationNewSelected -= Adapter_RegistrationNewSelected;
	        adapter.RegistrationDelete -= Adapter_RegistrationDelete;
            overviewListView.Scroll -= OverviewListView_Scroll;
			overviewListView.OverScrolled -= OverviewListViewOnOverScrolled;
			overviewListView.ScrollStateChanged -= OverviewListView_ScrollStateChanged;
			showFutureRegistrationCheckView.ValueChanged -= HandleFutureRegistrationCheckViewChanged;
            ViewModel.WeeksUpdated -= ViewModel_WeeksUpdated;
        }


        /// <summary>
        /// Requests this month's salary summary. On success it resets the registration page's
        /// scroll and opens the summary page.
        /// </summary>
        private async void WageSummaryFrameLayout_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await ViewModel.GetWorkhourSummaryAsync(new Period() { Type = PeriodType.ThisMonth});
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            HourRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(MobileSalarySummary));
        }

		/// <summary>
		/// Fires when the list is pulled past its top (vertical scroll clamped at 0) outside an
		/// active scroll, while the toggle is hidden. The toggle is shown, and a reset to row 0 is
		/// posted so it runs after this callback returns.
		/// </summary>
		private void OverviewListViewOnOverScrolled(object sender, int scrollX, int scrollY, bool clampedX, bool clampedY)
		{
			if (clampedY && scrollY == 0 && !scrollStarted && showFutureRegistrationCheckView.Visibility != ViewStates.Visible)
			{
				showFutureRegistrationCheckView.Visibility = ViewStates.Visible;
				Application.SynchronizationContext.Post(_ =>
				{
					overviewListView.SetSelection(0);
					overviewListView.Invalidate();
				}, null);
			}
		}

		/// <summary>
		/// Reloads from the start and then unchecks the future-hours toggle.
		/// </summary>
		private async void RefreshButtonFrameLayout_Click(object sender, EventArgs e)
		{
            await UploadData(true);
			showFutureRegistrationCheckView.Value = false;
		}

		/// <summary>
		/// Hides the toggle once the first visible row moves forward past row 0. Example: the
		/// stored first row is 0 and the event reports 2, so the toggle is hidden.
		/// </summary>
		protected void OverviewListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
		{
			scrollStarted = true;
			if (this.firstVisibleItem < e.FirstVisibleItem && e.FirstVisibleItem > 0)
			{
				showFutureRegistrationCheckView.Visibility = ViewStates.Gone;
				overviewListView.RequestFocusFromTouch();
			}

			totalItemCount = e.TotalItemCount;
			firstVisibleItem = e.FirstVisibleItem;
			visibleItemCount = e.VisibleItemCount;
		}

        /// <summary>
        /// When scrolling stops with the last row in view, the next batch is loaded. Example: total
        /// 20, first 14, visible 6 gives 20 - 20 = 0, so a load starts. The footer row counts in
        /// these totals.
        /// </summary>
        protected async void OverviewListView_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
		{
			scrollStarted = false;
			if (e.ScrollState == ScrollState.Idle && (totalItemCount - (firstVisibleItem + visibleItemCount) <= 0))
            {
                loadMoreFooter.Visibility = ViewStates.Visible;

                var result = await ViewModel.GetWorkHoursAsync();
                loadMoreFooter.Visibility = ViewStates.Gone;
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                else
                {
                    adapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Loads the summary for the tapped week and opens the summary page on success.
        /// </summary>
        protected async void Adapter_WeekSelected(object sender, WeekSelectedEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await ViewModel.GetWorkhourSummaryAsync(e.Position);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            HourRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(MobileSalarySummary));
        }

        /// <summary>
        /// Creates a new Hours registration in the view model and opens the registration page on
        /// success.
        /// </summary>
        protected async void AddNewRegistrationFrameLayout_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            WorkhourItemResult result = await ViewModel.CreateWorkoutItemAsync(HoursRegistrationType.Hours);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            HourRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(HourRegistrationPage));
        }

        /// <summary>
        /// For an empty day, the selected item is the child entry Weeks[group][position] itself.
        /// </summary>
        protected void Adapter_DayEmptySelected(object sender, DaySelectedEventArgs e)
        {
            ItemBase item = ViewModel.Weeks[e.GroupPosition][e.Position];
            ItemSelected(item);
        }

        protected void Adapter_RegistrationSelected(object sender, RegistrationSelectedEventArgs e)
        {
            // The child at Weeks[group][child] is a Day, and e.Position indexes the registration
            // inside it.
            ItemBase item = ((Day)ViewModel.Weeks[e.GroupPosition][e.ChildPosition])[e.Position];
            ItemSelected(item);
        }

        protected void Adapter_RegistrationNewSelected(object sender, RegistrationSelectedEventArgs e)
        {
            ItemBase item = ((Day)ViewModel.Weeks[e.GroupPosition][e.ChildPosition])[e.Position];
            ItemSelected(item);
        }

	    /// <summary>
	    /// Asks for confirmation, then deletes through the view model. The returned object starts
	    /// with status OK, and the confirm callback assigns a new result to the local variable
	    /// rather than changing that object.
	    /// </summary>
	    private WorkhourItemSaveResult Delete(WorkhourItem item)
	    {
			var result = new WorkhourItemSaveResult
			{
				StatusCode = System.Net.HttpStatusCode.OK
			};
			// Items attested by an external approver get a different warning text.
			var askDeleteMessage = !item.IsAttestedByExternalApprover ? LocalizationManager.Translate("DeleteRegistration") : LocalizationManager.Translate("ExternalSignatureRemovalNoticeOnDelete");

			AlertManager.Show(LocalizationManager.Translate("AlertInformation"), askDeleteMessage, LocalizationManager.Translate("Ok"),
				LocalizationManager.Translate("Cancel"), async () =>
				{
					ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"));
					result = await ViewModel.DeleteItemAsync(item, true);
					if (result.StatusCode != System.Net.HttpStatusCode.OK)
					{
						ProgressManager.End();
						AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
						adapter.RegistrationDelete += Adapter_RegistrationDelete;
						return;
					}

					adapter.NotifyDataSetChanged();
					adapter.RegistrationDelete += Adapter_RegistrationDelete;
					ProgressManager.End();
				}, () =>
				{
					adapter.RegistrationDelete += Adapter_RegistrationDelete;
				});
			return result;
		}

        /// <summary>
        /// The handler unsubscribes itself first so a second delete tap cannot open another dialog.
        /// Every exit path, whether failure, success or cancel, subscribes it again.
        /// </summary>
        protected void Adapter_RegistrationDelete(object sender, RegistrationDeleteEventArgs e)
        {
            adapter.RegistrationDelete -= Adapter_RegistrationDelete;
            var item = (WorkhourItem)((Day)ViewModel.Weeks[e.GroupPosition][e.ChildPosition])[e.Position];
			var askDeleteMessage = !item.IsAttestedByExternalApprover ? LocalizationManager.Translate("DeleteRegistration") : LocalizationManager.Translate("ExternalSignatureRemovalNoticeOnDelete");

			AlertManager.Show(LocalizationManager.Translate("AlertInformation"), askDeleteMessage, LocalizationManager.Translate("Ok"),
                LocalizationManager.Translate("Cancel"), async () =>
                                                      {
                                                          ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"));
                                                          var result = await ViewModel.DeleteItemAsync(item, true);
                                                          if (result.StatusCode != System.Net.HttpStatusCode.OK)
                                                          {
                                                              ProgressManager.End();
                                                              AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                                                              adapter.RegistrationDelete += Adapter_RegistrationDelete;
                                                              return;
                                                          }

                                                          adapter.NotifyDataSetChanged();
                                                          adapter.RegistrationDelete += Adapter_RegistrationDelete;
                                                          ProgressManager.End();
                                                      }, () =>
                                                      {
                                                          adapter.RegistrationDelete += Adapter_RegistrationDelete;
                                                      });
        }

	    /// <summary>
	    /// Checking the toggle loads future hours, and unchecking hides them. Either way the
	    /// adapter is rebuilt from Weeks and the request flag is reset.
	    /// </summary>
	    private async void HandleFutureRegistrationCheckViewChanged(object sender,
	        CompoundButton.CheckedChangeEventArgs eventArgs)
	    {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
	        if (eventArgs.IsChecked)
	            await ViewModel.GetFutureWorkHoursAsync();
	        else
	            ViewModel.HideFutureWorkHours();
	        ProgressManager.End();
            adapter.UpdateAll(ViewModel.Weeks);
            ViewModel.ShowFutureWorkHours = false;
        }

        /// <summary>
        /// indices[0] is the group to expand and scroll to, so the list must hold at least one
        /// entry.
        /// </summary>
        private void ViewModel_WeeksUpdated(ref List<int> indices)
        {
            showFutureRegistrationCheckView.Value = ViewModel.ShowFutureWorkHours;
            adapter.NotifyDataSetChanged();

            var index = indices[0];
            this.overviewListView.ExpandGroup(index);
            overviewListView.Post(() =>
                {
                    overviewListView.SetSelectedGroup(index);
                    overviewListView.SmoothScrollToPositionFromTop(index, 0);
                });

        }

		/// <summary>
		/// Reloads work hours, passing isRefresh through to the view model, and refreshes the list
		/// on success.
		/// </summary>
		private async Task UploadData(bool isRefresh = false)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			var result =
			await ViewModel.GetWorkHoursAsync(isRefresh);
			ProgressManager.End();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}

			adapter.NotifyDataSetChanged();
		}

        /// <summary>
        /// Makes item the view model's current item. Absence registrations then open the absence
        /// page, and every other item, including a non-WorkhourItem such as a day, opens the hour
        /// page. The target page's scroll is reset first.
        /// </summary>
        protected async void ItemSelected(ItemBase item)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            WorkhourItemResult result = await ViewModel.SetCurrentItemAsync(item);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            WorkhourItem workHourItem = item as WorkhourItem;
            #region Absence
            if (workHourItem != null && workHourItem.IsAbsence)
            {
                AbsenceRegistrationPage.ScrollPosition = 0;
                NavigationManager.Forward(typeof(AbsenceRegistrationPage));
            }
            #endregion
            #region Hours
            else
            {
                HourRegistrationPage.ScrollPosition = 0;
                NavigationManager.Forward(typeof(HourRegistrationPage));
            }
            #endregion
        }

        /// <summary>
        /// In week-only mode with a target date, scrolls to that week's group and clears the date.
        /// IndexOf yields -1 when no loaded week contains the date. Otherwise it reapplies the
        /// saved flat position and pixel offset.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            var scrollPosition = WorkhoursOverviewPage.scrollPosition;
            var scrollPositionOffsetTop = WorkhoursOverviewPage.scrollPositionOffsetTop;
            if (IsOnlyWeek && SelectedDateTime.HasValue)
            {
                var selectedWeek = ViewModel.Weeks.Where(p => p.FirstDay.Date <= SelectedDateTime.Value.Date && p.LastDay.Date >= SelectedDateTime.Value.Date).FirstOrDefault();

                scrollPosition = ViewModel.Weeks.IndexOf(selectedWeek);
                scrollPositionOffsetTop = 0;
                attachedView.Post(() =>
                {
                    if (attachedView is ExpandableListView listView)
                    {
                        listView.SetSelectedGroup(scrollPosition);
                        listView.SmoothScrollToPositionFromTop(scrollPosition, scrollPositionOffsetTop);
                    }
                });

                SelectedDateTime = null;
            }
            else
            {
                attachedView.Post(() => ((ExpandableListView)attachedView).SetSelectionFromTop(scrollPosition, scrollPositionOffsetTop));

            }
        }

        /// <summary>
        /// Saves the expanded groups, the first visible flat position, and its top edge relative to
        /// the padding. Example: a top of -30 with padding 0 stores -30, which SetSelectionFromTop
        /// later reapplies.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            savedExpandedStates = adapter.SaveExpandedState();
            var listView = (ExpandableListView)detachedView;
            if (listView.ChildCount > 0)
            {
                scrollPosition = listView.FirstVisiblePosition;
                View v = listView.GetChildAt(0);
                scrollPositionOffsetTop = (v == null) ? 0 : (v.Top - listView.PaddingTop);
            }
            else
            {
                scrollPosition = 0;
                scrollPositionOffsetTop = 0;
            }
        }

        /// <summary>
        /// Resets the static saved state, so the next page opens at the top with no group expanded.
        /// </summary>
        public static void Erase()
        {
            if (savedExpandedStates != null)
            {
                savedExpandedStates.Clear();
                savedExpandedStates = null;
            }

            scrollPosition = 0;
            scrollPositionOffsetTop = 0;
        }
    }
}
