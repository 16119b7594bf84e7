/*
 * Shows offline status on mobile as a layout with left, right and top sections, and each section
 * raises its own parameterless event when tapped. Every constructor calls Initialize, which
 * inflates the layout, caches the text and icon views and wires the three section Click handlers.
 * SetSource then copies texts from an IOfflineWidgetData and switches visibility, colour and font
 * on its IsOverdue flag. Callers subscribe to LeftSectionClick, RightSectionClick and
 * TopSectionClick to act on taps.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using XamSvg;
using IOfflineWidgetData = MidaTo.Shared.Models.Widgets.TabletWidgets.IOfflineWidgetData;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Widgets
{
    public class MobileTopOfflineWidget : LinearLayout
    {
        /// <summary>
        /// Raised with no arguments from the matching section's Click handler. Because the invoke
        /// is null-conditional, a tap with no subscriber does nothing.
        /// </summary>
        public event System.Action LeftSectionClick;
        public event System.Action RightSectionClick;
        public event System.Action TopSectionClick;
        private MidaToTextView leftSectionTitle;
        private MidaToTextView leftSectionValue;
        private MidaToTextView rightSectionTitle;
        private FrameLayout progressSection;
        private SvgImageView rightSectionIcon;
        private SvgImageView topSectionIcon;
        private MidaToTextView topSectionTitle;
        private MidaToTextView topSectionSubTitle;

        public MobileTopOfflineWidget(Context context) : base(context)
        {
            Initialize();
        }

        public MobileTopOfflineWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MobileTopOfflineWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MobileTopOfflineWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Inflate must come first, because the FindViewById lookups below search the children it
        /// attaches to this layout.
        /// </summary>
        protected void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.MobileTopOfflineWidget, this);

            leftSectionTitle = FindViewById<MidaToTextView>(Resource.Id.LeftSectionTitle);
            leftSectionValue = FindViewById<MidaToTextView>(Resource.Id.LeftSectionValue);
            rightSectionTitle = FindViewById<MidaToTextView>(Resource.Id.RightSectionTitle);
            rightSectionIcon = FindViewById<SvgImageView>(Resource.Id.RightSectionIcon);

            topSectionIcon = FindViewById<SvgImageView>(Resource.Id.TopSectionIcon);
            topSectionTitle = FindViewById<MidaToTextView>(Resource.Id.TopSectionTitle);
            topSectionSubTitle = FindViewById<MidaToTextView>(Resource.Id.TopSectionSubTitle);

            var leftSection = FindViewById<LinearLayout>(Resource.Id.LeftSection);
            leftSection.Click += LeftSection_Click;

            var rightSection = FindViewById<LinearLayout>(Resource.Id.RightSection);
            rightSection.Click += RightSection_Click;

            var topSection = FindViewById<LinearLayout>(Resource.Id.TopSection);
            topSection.Click += TopSection_Click;

            // The subtitle starts hidden and stays hidden until SetSource receives a source whose
            // IsOverdue is true.
            topSectionSubTitle.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// A null source is ignored, so the previous texts, colours and visibility stay in place.
        /// Otherwise IsOverdue is passed to GoneIfTrue for the icon and VisibleIfTrue for the
        /// subtitle. It also chooses the styling branch: true turns the left value and top title
        /// red with arial_bold, and false sets both to gray with arial.
        /// </summary>
        public void SetSource(IOfflineWidgetData source)
        {
            if (source != null)
            {
                leftSectionTitle.Text = source.LeftSectionTitle;
                leftSectionValue.Text = source.LeftSectionValue;
                rightSectionTitle.Text = source.RightSectionTitle;
                topSectionTitle.Text = source.TopSectionTitle;
                topSectionSubTitle.Text = source.TopSectionSubTitle;

                topSectionIcon.GoneIfTrue(source.IsOverdue);
                topSectionSubTitle.VisibleIfTrue(source.IsOverdue);

                if (source.IsOverdue)
                {
                    leftSectionValue.SetTextColor(Context.Resources.GetColor(Resource.Color.red));
                    topSectionTitle.SetTextColor(Context.Resources.GetColor(Resource.Color.red));
                    topSectionTitle.SetFont("arial_bold");
                }
                else
                {
                    leftSectionValue.SetTextColor(Context.Resources.GetColor(Resource.Color.gray));
                    topSectionTitle.SetTextColor(Context.Resources.GetColor(Resource.Color.gray));
                    topSectionTitle.SetFont("arial");
                }
            }
        }

        /// <summary>
        /// Each section handler only forwards the tap to its event and discards the sender and
        /// arguments.
        /// </summary>
        protected void LeftSection_Click(object sender, EventArgs e)
        {
            LeftSectionClick?.Invoke();
        }

        protected void RightSection_Click(object sender, EventArgs e)
        {
            RightSectionClick?.Invoke();
        }

        protected void TopSection_Click(object sender, EventArgs e)
        {
            TopSectionClick?.Invoke();
        }
    }
}
