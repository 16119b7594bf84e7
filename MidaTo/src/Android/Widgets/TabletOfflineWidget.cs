/*
 * Shows offline status on a tablet as two sections: a left one with a title and a value, and a
 * right one with a title. Each section raises its own event when tapped. Every constructor calls
 * Initialize to inflate the layout, cache the text views and wire both section clicks. SetSource
 * copies texts from an IOfflineWidgetData and colours the left value red when IsOverdue is true
 * and gray otherwise. A tap on the right section also asks AppStateManager to try going online.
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
using ITabletOfflineWidget = MidaTo.Android.Widgets.Interfaces.ITabletOfflineWidget;

namespace MidaTo.Android.Widgets
{
    public class TabletOfflineWidget : MidaToWidgetBase, ITabletOfflineWidget
    {
        public event System.Action LeftSectionClick;
        public event System.Action RightSectionClick;
        private MidaToTextView leftSectionTitle;
        private MidaToTextView leftSectionValue;
        private MidaToTextView rightSectionTitle;
        private SvgImageView rightSectionIcon;

        public TabletOfflineWidget(Context context) : base(context)
        {
            Initialize();
        }

        public TabletOfflineWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public TabletOfflineWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TabletOfflineWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Inflate has to run before the lookups, since the ids belong to the layout it attaches to
        /// this view.
        /// </summary>
        protected void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.TabletOfflineWidget, this);

            leftSectionTitle = FindViewById<MidaToTextView>(Resource.Id.LeftSectionTitle);
            leftSectionValue = FindViewById<MidaToTextView>(Resource.Id.LeftSectionValue);
            rightSectionTitle = FindViewById<MidaToTextView>(Resource.Id.RightSectionTitle);
            rightSectionIcon = FindViewById<SvgImageView>(Resource.Id.RightSectionIcon);

            var leftSection = FindViewById<LinearLayout>(Resource.Id.LeftSection);
            leftSection.Click += LeftSection_Click;

            var rightSection = FindViewById<LinearLayout>(Resource.Id.RightSection);
            rightSection.Click += RightSection_Click;
        }

        /// <summary>
        /// A null source changes nothing, so earlier texts and colour stay in place. Only the left
        /// value's colour depends on IsOverdue.
        /// </summary>
        public void SetSource(IOfflineWidgetData source)
        {
            if (source != null)
            {
                leftSectionTitle.Text = source.LeftSectionTitle;
                leftSectionValue.Text = source.LeftSectionValue;
                rightSectionTitle.Text = source.RightSectionTitle;

                if (source.IsOverdue)
                {
                    leftSectionValue.SetTextColor(Context.Resources.GetColor(Resource.Color.red));
                }
                else
                {
                    leftSectionValue.SetTextColor(Context.Resources.GetColor(Resource.Color.gray));
                }
            }
        }

        /// <summary>
        /// Forwards the tap to LeftSectionClick with no arguments. Without a subscriber, nothing
        /// happens.
        /// </summary>
        protected void LeftSection_Click(object sender, EventArgs e)
        {
            LeftSectionClick?.Invoke();
        }

        /// <summary>
        /// The event is raised before the online attempt starts, so subscribers run synchronously
        /// first. Because the handler is async void, the click returns once the await yields, while
        /// TryToGoOnline carries on.
        /// </summary>
        protected async void RightSection_Click(object sender, EventArgs e)
        {
            RightSectionClick?.Invoke();

            await AppStateManager.TryToGoOnline();
        }

        public string Title { get; set; }
    }
}
