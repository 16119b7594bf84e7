/*
 * Shows trip log entries in swipeable rows with date and start time, first and last waypoint,
 * project and subproject, and distance and price. Row and delete taps are forwarded as
 * ItemClickCallback and DeletedCallback with the row's position. The row in delete mode is
 * remembered by item Id rather than by view, so as views are recycled GetView slides a row left
 * only when its item matches. Remove clears delete mode, fades and collapses the row, then
 * refreshes the list. Removing the item from the source is not done here.
 */
using System;
using System.Collections.Generic;
using global::Android.Animation;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using AndroidX.AppCompat.View.Menu;
using MidaTo.Android.Pages.Mobile.Forms;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Android;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Triplog;

namespace MidaTo.Android.Adapters
{
    public class TripLogOverviewListAdapter : MonoAdapter<MidaTo.Shared.Models.Triplog.Triplog>
    {
        public event EventHandler<int> DeletedCallback;
        public event EventHandler<int> ItemClickCallback;

        private MidaToOverviewTripLogView viewInDeleteMode;
        /// <summary>
        /// Setting a view looks up the Id of the item at that view's Position, e.g. a view at
        /// Position 3 whose item has Id 42 stores 42; setting null stores -1.
        /// </summary>
        public MidaToOverviewTripLogView ViewInDeleteMode
        {
            get
            {
                return viewInDeleteMode;
            }

            set
            {
                viewInDeleteMode = value;

                if (viewInDeleteMode != null)
                {
                    idItemInDeleteMode = objects[viewInDeleteMode.Position].Id;

                    return;
                }

                idItemInDeleteMode = -1;
            }
        }

        /// <summary>
        /// Id of the item whose row is slid open for deletion, or -1 after delete mode is cleared.
        /// </summary>
        private int idItemInDeleteMode;

        public TripLogOverviewListAdapter(Context context, IList<MidaTo.Shared.Models.Triplog.Triplog> source) : base(context, source)
        { }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var tripRecord = objects[position];
            MidaToOverviewTripLogView overviewView;

            if (convertView == null)
            {
                overviewView = new MidaToOverviewTripLogView(context);

                // Handlers are wired only when the view is created, so reuse does not stack them.
                overviewView.Adapter = this;
                overviewView.RowClick += View_RowClick;
                overviewView.DeleteClick += View_DeleteClick;

                overviewView.FromTo.Separator = " - ";
                overviewView.ProjectSubProject.Separator = " - ";
            }
            else
            {
                overviewView = convertView as MidaToOverviewTripLogView;
                overviewView.IsFromFullScroll = true;

                // Remove's animation leaves a view at alpha 0 and height 0; a reused view is
                // restored to full opacity and wrap-content height before rebinding.
                if(overviewView.LayoutParameters != null)
                {
                    overviewView.Alpha = 1.0f;
                    overviewView.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
            }

            overviewView.Date = $"{TimeHelper.DisplayDateWithDayNameFormat(tripRecord.Date)}   {TimeHelper.DisplayTimeFormat(tripRecord.StartTime)}";
            // Waypoints must hold at least one entry; with exactly one, the from and to values are
            // the same name.
            overviewView.FromTo.FirstValue = tripRecord.Waypoints[0].Name;
            overviewView.FromTo.SecondValue = tripRecord.Waypoints[tripRecord.Waypoints.Count - 1].Name;

            if (tripRecord.Project != null)
            {
                overviewView.ProjectSubProject.FirstValue = tripRecord.Project.Name;
                overviewView.ProjectSubProject.SecondValue = tripRecord.SubProject != null ? tripRecord.SubProject.Name : null;
            }
            else
            {
                // Both values are cleared so a reused row does not keep a previous trip's project.
                overviewView.ProjectSubProject.FirstValue = null;
                overviewView.ProjectSubProject.SecondValue = null;
            }

            // A missing distance leaves an empty number before the kilometre label, while the
            // price is always converted and shown.
            overviewView.Mileage = $"{(tripRecord.Distance.HasValue ? NumbersManager.Convert(tripRecord.Distance.Value) : string.Empty)} {LocalizationManager.Translate("KmShort")} / {NumbersManager.Convert(tripRecord.Price)} {LocalizationManager.Translate("CurrencyShort")}";
            overviewView.Position = position;
            overviewView.IsLock = tripRecord.IsLocked;

            // Reapplies the slide state per item, so only the remembered item's row appears open.
            overviewView.UpdateState(idItemInDeleteMode == tripRecord.Id ? SlideStates.Left : SlideStates.Right);

            return overviewView;
        }

        /// <summary>
        /// Call it when callback about deleting was veryfied
        /// </summary>
        /// <param name="view"></param>
        public void Remove(MidaToOverviewTripLogView view)
        {
            if (view != null)
            {
                // Delete mode is cleared first so the rebind after the animation opens no row.
                ViewInDeleteMode = null;

                AnimatorSet animatorSet = new AnimatorSet();
                animatorSet.SetInterpolator(new AccelerateInterpolator());
                animatorSet.SetDuration(250);

                ValueAnimator animatorAlpha = ValueAnimator.OfFloat(1.0f, 0.0f);
                animatorAlpha.Update += (sender, e) =>
                {
                    view.Alpha = (float)e.Animation.AnimatedValue;
                };

                // Height shrinks from the row's current pixel height to 0, together with opacity 1
                // to 0, over 250 ms.
                ValueAnimator animatorHeight = ValueAnimator.OfInt(view.Height, 0);
                animatorHeight.Update += (sender, e) =>
                {
                    view.LayoutParameters.Height = (int)e.Animation.AnimatedValue;
                    view.RequestLayout();
                };

                // The list is refreshed only after both animations end, so the collapse is visible
                // before rows rebind.
                animatorSet.AnimationEnd += (sender, e) => { NotifyDataSetChanged(); };

                animatorSet.PlayTogether(animatorAlpha, animatorHeight);
                animatorSet.Start();
            }
        }

        void View_RowClick(object sender, EventArgs e)
        {
            var senderView = sender as MidaToOverviewTripLogView;

            var handler = ItemClickCallback;

            if(handler != null)
            {
                // Position is the position the row was last bound to in GetView.
                handler(sender, senderView.Position);
            }
        }

        private void View_DeleteClick(object sender, EventArgs e)
        {
            var senderView = sender as MidaToOverviewTripLogView;

            var handler = DeletedCallback;

            if (handler != null)
            {
                handler(sender, senderView.Position);
            }
        }
    }
}
