/*
 * Shows a tablet top banner for offline status with an icon, a title and a subtitle, and raises
 * TopSectionClick when the section is tapped. Every constructor calls Initialize, which inflates
 * the layout, caches the three views and wires the click. SetSource then fills the texts and
 * switches visibility and title colour on IsOverdue.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using XamSvg;
using IOfflineWidgetData = MidaTo.Shared.Models.Widgets.TabletWidgets.IOfflineWidgetData;

namespace MidaTo.Android.Widgets
{
    public class TabletTopOfflineWidget : LinearLayout
    {
        public event System.Action TopSectionClick;
        private SvgImageView topSectionIcon;
        private MidaToTextView topSectionTitle;
        private MidaToTextView topSectionSubTitle;

        public TabletTopOfflineWidget(Context context) : base(context)
        {
            Initialize();
        }

        public TabletTopOfflineWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public TabletTopOfflineWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TabletTopOfflineWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Inflate must run before the lookups, since the ids belong to the layout it attaches to
        /// this view.
        /// </summary>
        protected void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.TabletTopOfflineWidget, this);

            topSectionIcon = FindViewById<SvgImageView>(Resource.Id.TopSectionIcon);
            topSectionTitle = FindViewById<MidaToTextView>(Resource.Id.TopSectionTitle);
            topSectionSubTitle = FindViewById<MidaToTextView>(Resource.Id.TopSectionSubTitle);

            var topSection = FindViewById<LinearLayout>(Resource.Id.TopSection);
            topSection.Click += TopSection_Click;
        }

        /// <summary>
        /// A null source is ignored. IsOverdue is passed to GoneIfTrue for the icon and to
        /// VisibleIfTrue for the subtitle. It also picks red for the title when true and gray when
        /// false, and unlike the mobile banner, the font is left unchanged.
        /// </summary>
        public void SetSource(IOfflineWidgetData source)
        {
            if (source != null)
            {
                topSectionTitle.Text = source.TopSectionTitle;
                topSectionSubTitle.Text = source.TopSectionSubTitle;

                topSectionIcon.GoneIfTrue(source.IsOverdue);
                topSectionSubTitle.VisibleIfTrue(source.IsOverdue);

                if (source.IsOverdue)
                {
                    topSectionTitle.SetTextColor(Context.Resources.GetColor(Resource.Color.red));
                }
                else
                {
                    topSectionTitle.SetTextColor(Context.Resources.GetColor(Resource.Color.gray));
                }
            }
        }

        /// <summary>
        /// Raises TopSectionClick without arguments. With no subscriber, the tap does nothing.
        /// </summary>
        protected void TopSection_Click(object sender, EventArgs e)
        {
            TopSectionClick?.Invoke();
        }
    }
}
