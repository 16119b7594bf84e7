/*
 * Shows a top-of-screen Android panel that inflates its own layout, fills two title/value pairs in
 * either a plain or a "complex" arrangement, and pages through a list of IDay items in a
 * ViewPager. Initialize finds the child views and wires click handlers but leaves the sections
 * unclickable. SetSource then fills the text, builds a TopWidgetAdapter and only then enables
 * clicks. UpdateSource swaps in a new adapter for a new item list, and the bounce container calls
 * PerformAlmostEnd when the pager is dragged past an end. While IsLoading is true, a progress
 * overlay shows and bounce and item-click events are dropped.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Fragment.App;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Models.Widgets;
using XamSvg;
using Color = global::Android.Graphics.Color;
using SvgView = XamSvg.SvgImageView;

namespace MidaTo.Android.Widgets
{
	public class MobileTopWidget : LinearLayout, IPerformAlmostEnd
	{
		/// <summary>
		/// Not inflated directly: Initialize takes it from the MidaToViewPagerBounce container that
		/// wraps it.
		/// </summary>
		AndroidX.ViewPager.Widget.ViewPager itemsViewPager;
		View weekPlaceholderView;
		LinearLayout weekWithTodayLayout;
		LinearLayout weekWithStatLayout;
		FrameLayout weekSectionFrame;
		FrameLayout statSectionFrame;

		LinearLayout leftSectionLayout;
		LinearLayout rightSectionLayout;

		MidaToTextView leftSectionTitle;
		MidaToTextView leftSectionValue;
		MidaToTextView rightSectionTitle;
		MidaToTextView rightSectionValue;

		MidaToTextView topSectionTitle;
		MidaToTextView topSectionValue;
		MidaToTextView bottomSectionTitle;
		MidaToTextView bottomSectionValue;

		SvgImageView iconStateImageView;
		MidaToTextView viewMoreTextView;


		FrameLayout progressSection;

		/// <summary>
		/// Backing field that PerformAlmostEnd and Adapter_ItemClick check to ignore user input
		/// during loading.
		/// </summary>
		bool isLoading;
		public bool IsLoading
		{
			get { return isLoading; }
			// progressSection is assigned in Initialize, which every constructor runs, so this
			// setter can toggle it at any time after construction.
			set
			{
				isLoading = value;
				if (isLoading)
				{
					progressSection.Visibility = ViewStates.Visible;
				}
				else
					progressSection.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Refreshed on every SetSource call; any value up to 1.5 (1.5 itself included) selects the
		/// smaller text and icon sizes.
		/// </summary>
		float screenDensity;

		public event EventHandler LeftSectionClick;
		public event EventHandler RightSectionClick;
		public event EventHandler StatSectionClick;
		public event EventHandler<int> ItemClick;

		public MobileTopWidget(Context context) : base(context)
		{
			Initialize();
		}

		public MobileTopWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MobileTopWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MobileTopWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Every constructor calls this, and inflation must come first because every FindViewById
		/// below resolves against the inflated children.
		/// </summary>
		protected void Initialize()
		{
			LayoutInflater inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.MobileTopWidget, this);

			var viewPagerBounce = FindViewById<MidaToViewPagerBounce>(Resource.Id.itemsViewPagerBounce);
			// Handing this widget to the bounce container lets it call PerformAlmostEnd through
			// IPerformAlmostEnd.
			viewPagerBounce.Widget = this;
			this.itemsViewPager = viewPagerBounce.ViewPager;

			this.weekPlaceholderView = FindViewById<View>(Resource.Id.weekPlaceholderView);
			this.weekWithStatLayout = FindViewById<LinearLayout>(Resource.Id.weekWithStatLayout);
			this.weekWithTodayLayout = FindViewById<LinearLayout>(Resource.Id.weekWithTodayLayout);

			topSectionTitle = FindViewById<MidaToTextView>(Resource.Id.topSectionTitleTextView);
			topSectionValue = FindViewById<MidaToTextView>(Resource.Id.topSectionValueTextView);
			bottomSectionTitle = FindViewById<MidaToTextView>(Resource.Id.bottomSectionTitleTextView);
			bottomSectionValue = FindViewById<MidaToTextView>(Resource.Id.bottomSectionValueTextView);

			iconStateImageView = FindViewById<SvgImageView>(Resource.Id.iconStateImageView);

			viewMoreTextView = FindViewById<MidaToTextView>(Resource.Id.viewMoreTextView);

			// If the raw clockedin resource yields no drawable, the named "noicon" drawable is
			// used instead.
			var svgDrawable = SvgFactory.GetDrawable(this.Context.Resources, Resource.Raw.clockedin);
			if (svgDrawable == null)
			{
				svgDrawable = SvgFactory.GetDrawable(this.Context, "noicon");
			}

			iconStateImageView.ImageDrawable = svgDrawable;

			leftSectionTitle = FindViewById<MidaToTextView>(Resource.Id.leftSectionTitleTextView);
			leftSectionValue = FindViewById<MidaToTextView>(Resource.Id.leftSectionValueTextView);
			rightSectionTitle = FindViewById<MidaToTextView>(Resource.Id.rightSectionTitleTextView);
			rightSectionValue = FindViewById<MidaToTextView>(Resource.Id.rightSectionValueTextView);

			progressSection = FindViewById<FrameLayout>(Resource.Id.progressSection);
			// Expects the first child of progressSection to be an SDProgressView; the cast throws
			// if it is anything else.
			var lottieView = ((SDProgressView)progressSection.GetChildAt(0));
			lottieView.ApplyColorFilter(Color.Rgb(255, 220, 89));

			this.itemsViewPager.SetPageMarginDrawable(Resource.Color.sdBorderColor);
			// Draws a 1 dp gap between pages, filled with the border colour set above.
			this.itemsViewPager.PageMargin = ValueConverterManager.DpToPx(1);

			weekSectionFrame = FindViewById<FrameLayout>(Resource.Id.weekSectionFrame);
			statSectionFrame = FindViewById<FrameLayout>(Resource.Id.statSectionFrame);
			leftSectionLayout = FindViewById<LinearLayout>(Resource.Id.leftSectionLayout);
			rightSectionLayout = FindViewById<LinearLayout>(Resource.Id.rightSectionLayout);

			leftSectionLayout.Click += LeftSection_Click;
			rightSectionLayout.Click += RightSection_Click;
			statSectionFrame.Click += StatSection_Click;
			// The week frame reuses RightSection_Click, so tapping it raises RightSectionClick.
			weekSectionFrame.Click += RightSection_Click;

			// Sections stay unclickable until SetSource runs, so taps before any data is set are
			// not forwarded.
			weekSectionFrame.Clickable = statSectionFrame.Clickable = false;
			leftSectionLayout.Clickable = rightSectionLayout.Clickable = false;

			// The placeholder shows when the company has no work hours configured; a later
			// SetSource with a non-null source hides it.
			weekPlaceholderView.Visibility = MidaTo.Shared.Settings.Instance.UserObject.Company.Options.Workhours == null ? ViewStates.Visible : ViewStates.Gone;
		}

		public void SetSource(MobileTopWidgetSource source)
		{
			// A null source skips all content changes but still falls through to enable clicks at
			// the end.
			screenDensity = Resources.DisplayMetrics.Density;

			if(source != null)
			{
				weekPlaceholderView.Visibility = ViewStates.Gone;

				if (source.IsComplexWidget)
				{
					weekWithTodayLayout.Visibility = ViewStates.Gone;
					weekWithStatLayout.Visibility = ViewStates.Visible;

					// Hides the bottom pair when RightSectionValue is null or empty. In complex
					// mode the left values go to the top pair and the right values to the bottom
					// pair.
					bottomSectionTitle.Visibility = bottomSectionValue.Visibility = string.IsNullOrEmpty(source.RightSectionValue) ? ViewStates.Gone : ViewStates.Visible;

					topSectionTitle.Text = source.LeftSectionTitle;
					topSectionValue.Text = source.LeftSectionValue;
					bottomSectionTitle.Text = source.RightSectionTitle;
					bottomSectionValue.Text = source.RightSectionValue;

					// For example, density 1.5 gives 11 sp text here, while density 2.0 keeps the
					// sizes from the layout.
					if (screenDensity <= 1.5)
					{
						topSectionTitle.SetTextSize(ComplexUnitType.Sp, 11);
						topSectionValue.SetTextSize(ComplexUnitType.Sp, 11);
						bottomSectionTitle.SetTextSize(ComplexUnitType.Sp, 11);
						bottomSectionValue.SetTextSize(ComplexUnitType.Sp, 11);
					}
				}
				else
				{
					weekWithTodayLayout.Visibility = ViewStates.Visible;
					weekWithStatLayout.Visibility = ViewStates.Gone;
					leftSectionTitle.Text = source.LeftSectionTitle;
					leftSectionValue.Text = source.LeftSectionValue;
					rightSectionTitle.Text = source.RightSectionTitle;
					rightSectionValue.Text = source.RightSectionValue;
				}

				// Applies in both modes: the state icon becomes 30×30 dp and the "view more" text
				// 9 sp.
				if(screenDensity <= 1.5)
				{
					var layoutParams = new LinearLayout.LayoutParams(ValueConverterManager.DpToPx(30), ValueConverterManager.DpToPx(30));
					this.iconStateImageView.LayoutParameters = layoutParams;
					viewMoreTextView.SetTextSize(ComplexUnitType.Sp, 9);
				}

				// Requires the widget's Context to be a FragmentActivity; otherwise the as-cast
				// yields null and reading SupportFragmentManager throws.
				var adapter = new TopWidgetAdapter((this.Context as FragmentActivity).SupportFragmentManager, this.Context, source.Items, this.itemsViewPager);
				adapter.ItemClick += Adapter_ItemClick;
				this.itemsViewPager.Adapter = adapter;
				// Opens on the first page without a scroll animation.
				this.itemsViewPager.SetCurrentItem(0, false);
			}
			weekSectionFrame.Clickable = statSectionFrame.Clickable = true;
			leftSectionLayout.Clickable = rightSectionLayout.Clickable = true;
		}

		/// <summary>
		/// A null list leaves the current adapter in place. With reverse set, the pager opens on
		/// the last page, so seven items open at position 6.
		/// </summary>
		public void UpdateSource(System.Collections.Generic.IList<IDay> items, bool reverse = false)
		{
			if(items != null)
			{
				var adapter = new TopWidgetAdapter((Context as FragmentActivity).SupportFragmentManager, this.Context, items, this.itemsViewPager);
				adapter.ItemClick += Adapter_ItemClick;
				this.itemsViewPager.Adapter = adapter;

				var position = reverse ? adapter.Count - 1 : 0;
				this.itemsViewPager.SetCurrentItem(position, false);
			}
		}

		/// <summary>
		/// These handlers pass on the original sender, which is the tapped layout or frame rather
		/// than this widget.
		/// </summary>
		protected void LeftSection_Click(object sender, EventArgs e)
		{
			LeftSectionClick?.Invoke(sender, e);
		}

		protected void RightSection_Click(object sender, EventArgs e)
		{
			RightSectionClick?.Invoke(sender, e);
		}

		protected void StatSection_Click(object sender, EventArgs e)
		{
			StatSectionClick?.Invoke(sender, e);
		}

		public event EventHandler LeftBounce, RightBounce;

		/// <summary>
		/// Left raises LeftBounce and any other direction raises RightBounce, with this widget as
		/// the sender.
		/// </summary>
		public void PerformAlmostEnd(BounceDirections direction)
		{
			if (isLoading) //just for preventing swipe while loading
				return;

			var @event = direction == BounceDirections.Left ? LeftBounce : RightBounce;
			@event?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Forwards the page index reported by the adapter unless loading is in progress.
		/// </summary>
		protected void Adapter_ItemClick(object sender, int e)
		{
			if (isLoading)
				return;

			ItemClick?.Invoke(sender, e);
		}
	}

	/// <summary>
	/// Input for SetSource: IsComplexWidget picks the layout, the four strings fill the title/value
	/// pairs, and Items become the pager pages.
	/// </summary>
	public class MobileTopWidgetSource
	{
		public string LeftSectionTitle { get; set; }
		public string LeftSectionValue { get; set; }
		public string RightSectionTitle { get; set; }
		public string RightSectionValue { get; set; }
		public bool IsComplexWidget { get; set; }
		public IList<IDay> Items { get; set; }
	}
}
