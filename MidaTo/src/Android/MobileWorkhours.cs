/*
 * Builds one page of day cards for a pager. MobileWorkhours is a fragment that shows up to
 * itemsPerPage items from a shared source, starting at startIndex, with thin separators between
 * cards, and routes card taps back to its WorkhoursAdapter. MidaToWorkhourItem is the card itself:
 * three text views whose top margins come from a table keyed by the current font scale. Those
 * margins are updated whenever the scale changes while the card is attached, and Sunday cards are
 * highlighted.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Widgets;
using AFragment = AndroidX.Fragment.App.Fragment;
using AndroidColor = global::Android.Graphics.Color;
using AView = global::Android.Views.View;

namespace MidaTo.Android
{
	public class MobileWorkhours<T> : AFragment where T : IDay
    {
        /// <summary>
        /// Shared with the adapter and the other pages; this page only reads it, by index, when it
        /// builds.
        /// </summary>
        IList<T> source;
        int startIndex;
        int itemsPerPage;
        WorkhoursAdapter<T> workhoursAdapter;
        LinearLayout currentView;

        public int Position { get; set; }

        public MobileWorkhours(IList<T> source, int startIndex, int itemsPerPage, WorkhoursAdapter<T> workhoursAdapter)
        {
            this.source = source;
            this.startIndex = startIndex;
            this.itemsPerPage = itemsPerPage;
            this.workhoursAdapter = workhoursAdapter;
        }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // WeightSum equals itemsPerPage and each card weighs 1, so a short page keeps the card
            // width: 2 cards on a 5-item page fill 2/5 of the row. ScaleX -1 draws the whole row
            // mirrored.
            currentView = new LinearLayout(Activity)
            {
                WeightSum = itemsPerPage,
                ScaleX = -1
            };
            currentView.SetGravity(GravityFlags.Right);
            return Initialize(currentView);
        }

        AView Initialize(LinearLayout view)
        {
            if (view != null)
            {
                for (int i = 0; i < itemsPerPage; i++)
                {
                    var index = startIndex + i;
                    // Stops at the end of the source: with 12 items and startIndex 10, only items
                    // 10 and 11 are added.
                    if (index >= source.Count)
                    {
                        return view;
                    }

                    var workhourItem = BuildWorkhourItem(source[index]);
                    // The tag holds the item's index in the whole source, which the adapter
                    // reports on click.
                    workhourItem.Tag = index;
                    workhourItem.Click += WorkhourItem_Click;
                    // Each card goes in at position 0, so child order is reversed and the page's
                    // last item is the first child.
                    view.AddView(workhourItem, 0);
                    // A separator is added only when another card will follow on this page, so n
                    // cards get n - 1 separators.
                    if (index < source.Count - 1 && i < itemsPerPage - 1)
                    {
                        view.AddView(BuildSeparator(), 0);
                    }
                }
            }

            return view;
        }

        public void Update()
        {
            // Rebuilds from the source as it is now, keeping the same startIndex; it needs the
            // view created by OnCreateView.
            currentView.RemoveAllViews();
            Initialize(currentView);
        }

        protected void WorkhourItem_Click(object sender, EventArgs e)
        {
            workhoursAdapter?.PerformItemClick(sender);
        }

        public MidaToWorkhourItem BuildWorkhourItem(T source)
        {
            // AmountName fills the value line and DayName the day line. The day-name line gets the
            // date's abbreviated weekday, formatted with the current culture.
            var workhourItem = new MidaToWorkhourItem(Activity as Context, source.AmountName, source.DayName, source.Date.ToString("ddd"));
            // Highlighting recolours the weekday abbreviation line.
            if (source.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                workhourItem.IsHighlighted = true;
            }

            var cardParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
            {
                Weight = 1
            };
            workhourItem.LayoutParameters = cardParams;

            return workhourItem;
        }

        public AView BuildSeparator()
        {
            var separator = new AView(Activity as Context);
            // 1 dp wide and full height, inset 20 dp at the top and 15 dp at the bottom; alpha 38
            // of 255 makes it about 15% opaque.
            var separatorParams = new LinearLayout.LayoutParams(ValueConverterManager.DpToPx(1), ViewGroup.LayoutParams.MatchParent)
            {
                TopMargin = ValueConverterManager.DpToPx(20),
                BottomMargin = ValueConverterManager.DpToPx(15)
            };
            separator.LayoutParameters = separatorParams;
            separator.SetBackgroundColor(AndroidColor.Argb(38, 75, 76, 76));
            return separator;
        }
    }

    public class MidaToWorkhourItem : LinearLayout
    {
        /// <summary>
        /// Top margins in pixels per font scale, in the order value, day, day name; only Normal and
        /// Large have entries. Converted once when the class loads.
        /// </summary>
        static Dictionary<FontScaleType, List<float>> ElementsMarginTop = new Dictionary<FontScaleType, List<float>>()
        {
            { FontScaleType.Normal, new List<float>() { ValueConverterManager.DpToPx(14), ValueConverterManager.DpToPx(8), ValueConverterManager.DpToPx(6) } },
            { FontScaleType.Large, new List<float>() { ValueConverterManager.DpToPx(9), ValueConverterManager.DpToPx(7), ValueConverterManager.DpToPx(5) } },
        };

        MidaToTextView valueTextView;
        MidaToTextView dayTextView;
        MidaToTextView dayNameTextView;

        bool isHighlighted;
        bool isToday;

        global::Android.Graphics.Color highlightColor;
        /// <summary>
        /// Captured from the inflated text view before any highlight, so clearing IsHighlighted
        /// restores the layout's own colour.
        /// </summary>
        global::Android.Graphics.Color normalColor;

        public static int MinWidth = 85;

        public string Value
        {
            get
            {
                return valueTextView.Text;
            }
            set
            {
                valueTextView.Text = value;
            }
        }
               
        public string Day
        {
            get
            {
                return dayTextView.Text;
            }
            set
            {
                dayTextView.Text = value;
            }
        }
               
        public string DayName
        {
            get
            {
                return dayNameTextView.Text;
            }
            set
            {
                dayNameTextView.Text = value;
            }
        }

        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                isHighlighted = value;
                if(isHighlighted)
                {
                    dayNameTextView.SetTextColor(highlightColor);
                }
                else
                {
                    dayNameTextView.SetTextColor(normalColor);
                }
            }
        }

        public bool IsToday
        {
            get
            {
                return isToday;
            }
            set
            {
                isToday = value;
                // True swaps the day text's background; false keeps the background and clears its
                // drawing with a Clear colour filter.
                if (isToday)
                {
                    dayTextView.SetBackgroundResource(Resource.Drawable.box_35_red);
                }
                else
                {
                    dayTextView.Background.SetColorFilter(global::Android.Graphics.Color.Transparent, global::Android.Graphics.PorterDuff.Mode.Clear);
                }
            }
        }

        public MidaToWorkhourItem(Context context, string value, string day, string dayName) : base(context)
        {
            // Initialize must run first: the text views exist only after inflation, and these
            // setters write into them.
            Initialize();
            Value = value;
            Day = day;
            DayName = dayName;
        }

        public MidaToWorkhourItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToWorkhourItem(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToWorkhourItem(Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // The card background differs between tablet and phone.
            this.SetBackgroundResource(DeviceManager.IsTablet ? Resource.Drawable.two_weeks_card_tablet : Resource.Drawable.two_weeks_card_phone);
            this.Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.CenterHorizontal);
            ((LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.MidaToWorkhourItemView, this);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
            dayTextView = FindViewById<MidaToTextView>(Resource.Id.dayTextView);
            dayNameTextView = FindViewById<MidaToTextView>(Resource.Id.dayNameTextView);
            highlightColor = this.Resources.GetColor(Resource.Color.hard_pink);
            normalColor = new AndroidColor(dayNameTextView.TextColors.DefaultColor);
            UpdateMargins();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // FontScaleChanged is static; subscribing only while attached and removing the handler
            // on detach keeps a detached card from being held and updated by it.
            FontScaleManager.FontScaleChanged += FontScaleManager_FontScaleChanged;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            FontScaleManager.FontScaleChanged -= FontScaleManager_FontScaleChanged;
        }

        protected void FontScaleManager_FontScaleChanged(object sender, EventArgs e)
        {
            UpdateMargins();
        }

        void UpdateMargins()
        {
            SetElementMargin(valueTextView, 0);
            SetElementMargin(dayTextView, 1);
            SetElementMargin(dayNameTextView, 2);
        }

        void SetElementMargin(MidaToTextView midaToTextView, int marginIndex)
        {
            var layoutParams = (LayoutParams)midaToTextView.LayoutParameters;
            // If currentType has no entry, margins is null and the indexing below throws.
            ElementsMarginTop.TryGetValue(FontScaleManager.currentType, out List<float> margins);
            // marginIndex picks the entry: Large with index 1 gives the pixels of 7 dp.
            layoutParams.TopMargin = (int)margins[marginIndex];
            midaToTextView.LayoutParameters = layoutParams;
            // Reassigning the parameters and requesting layout applies the margin to a card
            // already laid out when the scale changes.
            midaToTextView.RequestLayout();
        }
    }
}
