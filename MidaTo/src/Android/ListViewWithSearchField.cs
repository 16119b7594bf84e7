/*
 * Hosts a search bar above a swipe-to-refresh ListView, both inflated from one layout. It
 * re-raises the bar's text, clear and editor actions, plus refresh, item clicks and scrolling, as
 * its own events. The list's scroll callbacks drive the rest. OnScroll slides the bar up by the
 * distance the content moved, brings it back on reverse scroll, and enables pull-to-refresh only
 * while the first row is flush at the top. OnScrollStateChanged snaps the bar open or shut and
 * requests more data near the end. An invisible header row reserves room under the bar, and
 * Initialize must run before any property is used, since every view field is assigned there.
 */
using System;
using System.Linq;
using System.Runtime;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Object = Java.Lang.Object;

namespace MidaTo.Android
{
	public class ListViewWithSearchField : RelativeLayout, AbsListView.IOnScrollListener, AdapterView.IOnItemClickListener
	{

		#region Controls
		LinearLayout searchSection;
		MidaToEditText searchEditText;
		MidaToSwipeRefreshLayout swipeRefreshLayout;
        ListView listView;
		/// <summary>
		/// Top edge in pixels of the list's first child at the last scroll callback; subtracting
		/// the new Top from it gives the distance used to move the bar.
		/// </summary>
		int previousY = 0;
		/// <summary>
		/// Bar height in pixels (57dp), or 0 when the search section is off; the bar's fully hidden
		/// position is -originalHeight.
		/// </summary>
		int originalHeight;
        /// <summary>
        /// First visible position at the last callback; when it changes, the stored and new Top
        /// values belong to different rows and cannot be subtracted.
        /// </summary>
        int previousVisibleItem;
		/// <summary>
		/// Starts true, so no load-more request fires until the owner sets BottomReached to false.
		/// </summary>
		bool _bottomReached = true;
		#endregion
		ValueAnimator searchBarAnimator;
		/// <summary>
		/// Direction of the latest animation, compared in OnScroll so that a running animation can
		/// be redirected when the user reverses.
		/// </summary>
		bool animatingToOpen = false;
		FrameLayout clearSearchButton;
		FrameLayout searchProgressPanel;
		bool _showProgress;
		bool _clearButtonVisible;
		/// <summary>
		/// These three mirror the last OnScroll arguments and are read by the load-more check and
		/// IsNeedIntercept.
		/// </summary>
		int firstVisibleItem;
		int visibleItemCount;
		int totalItemCount;
		bool isLoadMore;

		public bool BottomReached
		{
			get => _bottomReached;
			set
			{
				_bottomReached = value;
			}
		}
		/// <summary>
		/// While true, further load-more requests are blocked and the footer spinner is shown;
		/// nothing in this class sets it back to false, so the owner must clear it when loading
		/// ends.
		/// </summary>
		public bool IsLoadMore
		{
			get => isLoadMore;
			set
			{
				isLoadMore = value;
				loadMoreFooter.Visibility = isLoadMore ? ViewStates.Visible : ViewStates.Gone;
			}
		}
		View headerView;
		View loadMoreFooter;

		bool isNeedSearchSection = true;
		/// <summary>
		/// Direction of the last scroll movement: true after content moved down or when near the
		/// top, false after it moved up; the idle snap animates toward it.
		/// </summary>
		bool topBarOpenning = true;

		public event Action<string> OnSearchTextChanged;
		public event Action Refresh;
		public event EventHandler LoadMore;
		public event Action<object, AdapterView.ItemClickEventArgs> ItemClick;
		public event Action<object, TextView.EditorActionEventArgs> EditorAction;
		public event Action<AbsListView, int, int, int> Scroll;
		public event Action OnClear;
		public IListAdapter Adapter
		{
			get => listView.Adapter;
			set => listView.Adapter = value;
		}

		public ListView ListView => listView;
		public string SearchEditText { get => searchEditText.Text; set => searchEditText.Text = value; }
		public bool ShowProgress
		{
			get => _showProgress;
			set
			{
				_showProgress = value;
				searchProgressPanel.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
			}
		}
		public bool Refreshing
		{
			get => swipeRefreshLayout.Refreshing;
			set => swipeRefreshLayout.Refreshing = value;
		}
		public bool ClearButtonVisible
		{
			get => _clearButtonVisible;
			set
			{
				_clearButtonVisible = value;
				clearSearchButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
			}
		}
        bool _hideSearchWhenScroll = true;
		/// <summary>
		/// Switching off detaches this object as scroll listener, which also stops the Scroll
		/// event, the idle snap and load-more requests; the listener is only touched when the value
		/// actually changes.
		/// </summary>
		public bool HideSearchWhenScroll
		{
			get => _hideSearchWhenScroll;
			set
			{
				if (_hideSearchWhenScroll && !value)
				{
					listView.SetOnScrollListener(null);
				}
				else if (!_hideSearchWhenScroll && value)
				{
					listView.SetOnScrollListener(this);
				}
				_hideSearchWhenScroll = value;
			}
		}

		public Drawable Divider
		{
			get => listView.Divider;
			set => listView.Divider = value;
		}

		/// <summary>
		/// Updates the bar's visibility, recomputes originalHeight and adds or removes the spacer
		/// header together, so the three stay consistent.
		/// </summary>
		public bool IsNeedSearchSection
		{
			get => isNeedSearchSection;
			set
			{
				isNeedSearchSection = value;
				if (searchSection != null)
				{
					searchSection.Visibility = isNeedSearchSection ? ViewStates.Visible : ViewStates.Gone;
					SetListViewPadding();
					AddHeaderView();
				}
			}
		}

		public ListViewWithSearchField(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListViewWithSearchField(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Only constructors that receive an attribute set read the custom XML attributes; the
		/// others also skip setting the Search IME action.
		/// </summary>
		public ListViewWithSearchField(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		public ListViewWithSearchField(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		public ListViewWithSearchField(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		void Initialize()
		{
			// Inflates into this view, so every ID looked up below must exist in the layout; the
			// swipe layout then consults IsNeedIntercept before taking over a touch.
			LayoutInflater.FromContext(Context).Inflate(Resource.Layout.list_view_with_search_field, this);
			searchSection = FindViewById<LinearLayout>(Resource.Id.searchSection);
			searchSection.Visibility = isNeedSearchSection ? ViewStates.Visible : ViewStates.Gone;
			searchEditText = FindViewById<MidaToEditText>(Resource.Id.searchEditText);
			clearSearchButton = FindViewById<FrameLayout>(Resource.Id.clearSearchButton);
			swipeRefreshLayout = FindViewById<MidaToSwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
			searchProgressPanel = FindViewById<FrameLayout>(Resource.Id.searchProgressPanel);
			listView = FindViewById<ListView>(Resource.Id.listView);
			swipeRefreshLayout.InterceptCallback = IsNeedIntercept;

			if (_hideSearchWhenScroll)
			{
                listView.SetOnScrollListener(this);
			}
			searchEditText.AfterTextChanged += SearchEditTextOnAfterTextChanged;
			clearSearchButton.Click += ClearSearchButtonOnClick;
			swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
			listView.OnItemClickListener = this;
			searchEditText.EditorAction += SearchEditText_EditorAction;
			// The footer is inflated without a parent, sized 55dp and kept Gone until a load
			// starts; its first child must be an SDProgressView for the cast chain below to
			// succeed.
			loadMoreFooter = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.loading_more_footer, null);
			loadMoreFooter.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
			((loadMoreFooter as FrameLayout).GetChildAt(0) as SDProgressView).ApplyColorFilter(new global::Android.Graphics.Color());
			loadMoreFooter.Visibility = ViewStates.Gone;
			// SetListViewPadding must run before the spinner offset below, because that offset
			// reads originalHeight.
			AddHeaderView();
			AddFooterView(loadMoreFooter);
			SetListViewPadding();
			// Starts the refresh spinner at the bar height and ends it at twice that, so it
			// appears below the bar; with no search section both are 0.
			swipeRefreshLayout.SetProgressViewOffset(false, originalHeight, originalHeight + originalHeight);
		}

		private void SetListViewPadding()
		{
			originalHeight = isNeedSearchSection ? ValueConverterManager.DpToPx(57) : 0;
		}

		private void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			EditorAction?.Invoke(sender, e);
		}

		/// <summary>
		/// ListView positions include header rows, so with the single spacer header a tap at
		/// position 3 is reported as 2; views implementing ISelectableListViewItem keep the raw
		/// position.
		/// </summary>
		public void OnItemClick(AdapterView parent, View view, int position, long id)
		{
			var headerViewsCount = listView.HeaderViewsCount;
			position = view is ISelectableListViewItem ? position : position - headerViewsCount;
			AdapterView.ItemClickEventArgs clickEventArgs = new AdapterView.ItemClickEventArgs(parent, view, position, id);
			ItemClick?.Invoke(parent, clickEventArgs);
		}

		protected void ParseAttributes(IAttributeSet attrs)
		{
			searchEditText.ImeOptions = global::Android.Views.InputMethods.ImeAction.Search;
			// Existing filters are kept and a length filter is appended; -1 marks an absent value
			// for maxCharCount, editorAction and editTextInputType.
			using (TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.ListViewWithSearchField))
			{
				var maxCharCount = a.GetInt(Resource.Styleable.ListViewWithSearchField_maxCharCount, -1);
				System.Collections.Generic.List<IInputFilter> inputFilters = null;
				if (searchEditText.GetFilters() != null)
				{
					inputFilters = searchEditText.GetFilters().ToList();
				}
				else
				{
					inputFilters = new System.Collections.Generic.List<IInputFilter>();
				}
				if (maxCharCount > -1)
				{
					inputFilters.Add(new InputFilterLengthFilter(maxCharCount));
				}

				var acceptedDigits = a.GetString(Resource.Styleable.ListViewWithSearchField_editTextDigits);

				if (!string.IsNullOrEmpty(acceptedDigits))
				{
					// A non-empty digits attribute replaces the key listener, restricting typing
					// to those characters.
					searchEditText.KeyListener = DigitsKeyListener.GetInstance(acceptedDigits);
				}

				var editorActionValue = (global::Android.Views.InputMethods.ImeAction)a.GetInteger(Resource.Styleable.ListViewWithSearchField_editorAction, -1);

				if (editorActionValue != (global::Android.Views.InputMethods.ImeAction)(-1))
				{
					searchEditText.ImeOptions = editorActionValue;
				}

				// Checks the input type as it stands before editTextInputType is merged below, so
				// only a numeric password type already set on the edit text gets the numeric
				// transformation and bold font.
				if ((searchEditText.InputType.HasFlag(InputTypes.ClassNumber) && searchEditText.InputType.HasFlag(InputTypes.NumberVariationPassword)))
				{
					searchEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
					searchEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
				}

				var inputTypeValue = (InputTypes)a.GetInteger(Resource.Styleable.ListViewWithSearchField_editTextInputType, -1);

				if (inputTypeValue != (InputTypes)(-1))
				{
					// The attribute's flags are OR'ed into the existing input type instead of
					// replacing it.
					searchEditText.InputType |= inputTypeValue;
				}
				searchEditText.SetFilters(inputFilters.ToArray());
				a.Recycle();
			}
		}

		protected void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
		{
			Refresh?.Invoke();
		}

		private void ClearSearchButtonOnClick(object sender, EventArgs eventArgs)
		{
			searchEditText.Text = string.Empty;
			OnSearchTextChanged?.Invoke(searchEditText.Text);
			OnClear?.Invoke();
		}

		private void SearchEditTextOnAfterTextChanged(object sender, AfterTextChangedEventArgs afterTextChangedEventArgs)
		{
			var editText = (MidaToEditText)sender;

			// Whitespace-only text counts as empty: regular font and hidden clear button; any
			// other text gets the bold font and a visible clear button.
			var isTextEmpty = string.IsNullOrWhiteSpace(editText.Text);
			editText.SetTypeface(FontsManager.LoadByName(isTextEmpty ? "arial" : "arial_bold"), TypefaceStyle.Normal);
			clearSearchButton.Visibility = isTextEmpty ? ViewStates.Gone : ViewStates.Visible;
			OnSearchTextChanged?.Invoke(editText.Text);
			// Typing reopens the bar, but this unforced call is dropped while a bar animation is
			// running.
			AnimateSearchBar(true);
		}

		public void ResetScroll()
		{
			// Clears scroll tracking so the next OnScroll does not measure against the old
			// position, then jumps to the first row after the spacer header.
			previousY = 0;
			previousVisibleItem = 0;
			firstVisibleItem = 0;
			listView.ScrollTo(0, 0);
			listView.SetSelectionAfterHeaderView();
		}

		public void OnScroll(AbsListView lView, int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
            // child.Top is 0 when the first row is at the top and turns negative as it scrolls
            // off, so previousY > scrollY means content moved up and the bar hides. Example:
            // previousY -10, scrollY -40 gives delta 30, moving the bar from y 0 to -30, clamped
            // at -originalHeight.
            var child = (lView as ViewGroup).GetChildAt(0);

			if (child != null && isNeedSearchSection)
			{
					var scrollY = child.Top;
					// Pull-to-refresh is enabled only while the first visible child's top is
					// flush.
					swipeRefreshLayout.Enabled = scrollY == 0;
					if (previousVisibleItem != firstVisibleItem)
					{
						previousY = scrollY;
					}
					if (previousY != scrollY)
					{
					// The bar is not dragged by hand while an animation runs; the direction check
					// further down redirects that animation instead.
					if (searchBarAnimator == null || (searchBarAnimator != null && !searchBarAnimator.IsRunning))
					{
						var delta = Math.Abs(previousY - (scrollY));
						float currentY = searchSection.GetY();
						int listViewPaddingTop = listView.PaddingTop;
						if (previousY > scrollY)
						{
							topBarOpenning = false;
							currentY -= delta;
							if (currentY < -originalHeight)
							{
								currentY = -originalHeight;
							}
							listViewPaddingTop -= delta;
							if (listViewPaddingTop < 0)
							{
								listViewPaddingTop = 0;
							}
						}
						if (previousY < scrollY)
						{
							topBarOpenning = true;
							currentY += delta;
							if (currentY > 0)
							{
								currentY = 0;
							}
							listViewPaddingTop += delta;
							if (listViewPaddingTop > originalHeight)
							{
								listViewPaddingTop = originalHeight;
							}
						}

						// Within the first two rows the bar is kept fully open: animated open when
						// arriving from further down, otherwise pinned at 0.
						if (firstVisibleItem < 2)
						{
							topBarOpenning = true;
						}

						if (previousVisibleItem > 0 && firstVisibleItem < 2)
						{
							AnimateSearchBar(topBarOpenning, true);
						}
						else
						{
							searchSection.SetY(firstVisibleItem < 2 ? 0 : currentY);
						}
					}
					// If scrolling reverses mid-animation, the animation restarts toward the new
					// direction from the bar's current y.
					var toOpen = previousY < scrollY;
					if (animatingToOpen != toOpen && searchBarAnimator != null && searchBarAnimator.IsRunning)
					{
						AnimateSearchBar(toOpen, true);
					}
					}
					// Saved after moving, so the next callback measures only the new distance.
					previousY = scrollY;
			}
			previousVisibleItem = firstVisibleItem;

			Scroll?.Invoke(lView, firstVisibleItem, visibleItemCount, totalItemCount);
			// Stored after Scroll is raised; the load-more check and IsNeedIntercept read these
			// copies.
			this.firstVisibleItem = firstVisibleItem;
			this.visibleItemCount = visibleItemCount;
			this.totalItemCount = totalItemCount;
		}

		public void KeyboardVisibilityChanged(bool isVisible)
		{
			// Only a hiding keyboard reopens the bar, and only if no animation is running.
			if (!isVisible)
			{
				AnimateSearchBar(true, false);
			}
		}

		public bool IsNeedIntercept()
		{
			// True only at the very top: first position 0 and that child's Top at 0; an empty list
			// gives false.
			var v = listView.GetChildAt(0);
			if(firstVisibleItem == 0 && v != null && v.Top == 0)
			{
				return true;
			}
			return false;
		}

		public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
		{
			if (scrollState == ScrollState.Idle)
			{
				// When scrolling stops, a partly slid bar is finished in the last scroll
				// direction.
				AnimateSearchBar(topBarOpenning, false);

				// Requests more when fewer than 4 rows remain past the visible ones. Example: 20
				// total, first 14, 4 visible leaves 2, so LoadMore fires once and isLoadMore
				// blocks repeats.
				if (!isLoadMore && !BottomReached && totalItemCount > 0 && totalItemCount - (firstVisibleItem + visibleItemCount) < 4)
				{
					isLoadMore = true;
					loadMoreFooter.Visibility = ViewStates.Visible;
					OnLoadMore();
				}

				// view.Top is the list's own offset in its parent; with it and the first child
				// both at 0, the bar is forced open.
				if (view.Top == 0 && isNeedSearchSection)
				{
					var childItem = (view as ViewGroup).GetChildAt(0);
					if(childItem != null && childItem.Top == 0)
						AnimateSearchBar(true, true);
				}
			}
		}

		private void AnimateSearchBar(bool toOpen, bool force = false)
		{
			// A forced call cancels a running animation and starts afresh; an unforced call is
			// dropped while one runs, and any call is dropped when the bar already sits at its
			// target.
			if ((searchBarAnimator != null && searchBarAnimator.IsRunning) && force)
			{
				searchBarAnimator.Cancel();
			}
			if (searchBarAnimator != null && searchBarAnimator.IsRunning)
			{
				return;
			}
			if((toOpen && searchSection.GetY() == 0) || (!toOpen && searchSection.GetY() == -originalHeight))
			{
				return;
			}
			var currentScrollY = (int)searchSection.GetY();
			var toScroll = toOpen ? 0 : -originalHeight;
			// Duration scales with the distance left, 200 ms for a full bar height. Example:
			// originalHeight 171 px, y -85: opening takes 85/171*200 ≈ 99 ms, closing
			// (171-85)/171*200 ≈ 100 ms.
			var animationDuration = toOpen ? Math.Abs(((float)currentScrollY) / ((float)originalHeight) * 200) : Math.Abs(((float)(originalHeight + currentScrollY)) / ((float)originalHeight) * 200);
			searchBarAnimator = ValueAnimator.OfInt(currentScrollY, toScroll);
			searchBarAnimator.SetDuration((int)animationDuration);
			// Each new animator gets its own handler, which moves the bar to the animated y.
			searchBarAnimator.Update += (s, e) =>
			{
				var value = (int)e.Animation.AnimatedValue;
				searchSection.SetY(value);
			};
			searchBarAnimator.Start();
			animatingToOpen = toOpen;
		}

		public void AddHeaderView()
		{
			// Created once, then removed before being re-added so repeated calls never duplicate
			// it; it is invisible, 56dp tall and not selectable, keeping the first real row below
			// the bar.
			if (headerView == null)
			{
				headerView = new View(Context);
				headerView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(56));
				headerView.Visibility = ViewStates.Invisible;
			}

			if (isNeedSearchSection)
			{
				listView.RemoveHeaderView(headerView);
				listView.AddHeaderView(headerView, null, false);
			}
			else
			{
				listView.RemoveHeaderView(headerView);
			}
		}

		public void AddFooterView(View view)
		{
			listView.AddFooterView(view);
		}

		/// <summary>
		/// Override point for subclasses; the base raises LoadMore with this view as sender.
		/// </summary>
		protected virtual void OnLoadMore()
		{
			LoadMore?.Invoke(this, EventArgs.Empty);
		}
	}
}
