/*
 * Lists goods production entries in custom row views that can slide left to reveal a delete
 * action. ViewInDeleteMode records one open view and the Id of the entry it shows, and GetView
 * restores each row's slide state from that Id, so recycled views don't keep the wrong state. Row
 * taps and delete taps are passed on as ItemClickCallback and DeletedCallback with the row
 * position. Remove fades and collapses a row over 250 ms and redraws the list when the animation
 * ends.
 */
using System;
using System.Collections.Generic;

using global::Android.Content;
using global::Android.Widget;
using global::Android.Runtime;
using global::Android.Renderscripts;
using global::Android.Views;
using global::Android.Util;

using MidaTo.Shared;
using MidaTo.Shared.Helpers;

using Java.Lang;
using global::Android.Animation;
using global::Android.Views.Animations;

namespace MidaTo.Android.Adapters
{
    public class ProductionOverviewAdapter : MonoAdapter<GoodsProduction>
    {
        MidaToOverviewProductionView viewInDeleteMode;
        /// <summary>
        /// The open entry is tracked by Id rather than by view because views are recycled; clearing
        /// sets it to -1.
        /// </summary>
        int idItemInDeleteMode;

        public event EventHandler<int> DeletedCallback;
        public event EventHandler<int> ItemClickCallback;

        public MidaToOverviewProductionView ViewInDeleteMode
        {
            get { return viewInDeleteMode; }
            set {
                viewInDeleteMode = value;
                if (viewInDeleteMode != null)
                {
                    // The view's Position must still be a valid index into objects when this is
                    // set.
                    idItemInDeleteMode = objects[viewInDeleteMode.Position].Id;
                }
                else
                {
                    idItemInDeleteMode = -1;
                }
            }
        }

        public ProductionOverviewAdapter(Context context, IList<GoodsProduction> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = objects[position];
            MidaToOverviewProductionView view;
            if (convertView == null)
            {
                // Create a view if it doesn't exist
                view = new MidaToOverviewProductionView(context);
                // Handlers are wired once per new view; recycled views keep theirs, so they are
                // never added twice.
                view.Adapter = this;
                view.RowClick += View_RowClick;
                view.DeleteClick += View_DeleteClick;
            }
            else
            {
                view = (MidaToOverviewProductionView)convertView;
                view.IsFromFullScroll = true;

                // A row collapsed by Remove comes back with alpha 0 and height 0, so a recycled
                // view is restored to full alpha and wrap-content height.
                if (view.LayoutParameters != null)
                {
                    view.Alpha = 1f;
                    view.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
            }
            // The name and unit come from the first commodity only; with no commodity the name is
            // empty and an amount of 12 shows as "12 ".
            view.Name = item.Commodity.Count > 0 ? item.Commodity[0].NameWithoutUnit : string.Empty;
            view.Amount = view.Amount = string.Format("{0} {1}", item.Amount.ToString(), item.Commodity.Count > 0 && item.Commodity[0].Unit != null ? item.Commodity[0].Unit.Name : string.Empty);
            view.Project = item.Project.Name;
            view.TransportationTime = TimeHelper.DisplayDateWithDayNameFormat(item.Date);
            // The sub project and machine lines appear only when the global rule allows them and
            // the entry has the value.
            if (RegistrationRules.Instance.SubProject && item.SubProject != null)
            {
                view.SubProject = item.SubProject.Name;
                view.HasSubProject = true;
            }
            else
                view.HasSubProject = false;
            if (RegistrationRules.Instance.ShowProductionMachine && item.Machine != null)
            {
                view.Machine = item.Machine.Name;
                view.ShowMachine = true;
            }
            else
                view.ShowMachine = false;
            // Position is what the click callbacks report and what ViewInDeleteMode uses to find
            // the entry's Id.
            view.Position = position;
            view.IsLock = item.IsSigned;

            // Only the entry whose Id matches the stored one is shown slid to Left, the delete
            // position; every other row is set to Right.
            view.UpdateState(idItemInDeleteMode == item.Id ? SlideStates.Left : SlideStates.Right);

            return view;
        }

        public void Remove(MidaToOverviewProductionView view)
        {
            if (view != null)
            {
                // Delete mode is cleared before animating, so the redraw at the end shows every
                // row closed.
                ViewInDeleteMode = null;

                AnimatorSet animatorSet = new AnimatorSet();
                animatorSet.SetInterpolator(new AccelerateInterpolator());
                animatorSet.SetDuration(250);
                ValueAnimator alphaAnimator = ValueAnimator.OfFloat(1f, 0f);
                alphaAnimator.Update += (sender, e) =>
                {
                    view.Alpha = (float)e.Animation.AnimatedValue;
                };

                // Height shrinks from the current measured height to 0 while alpha runs from 1 to
                // 0, both on the same accelerating curve.
                ValueAnimator heightAnimator = ValueAnimator.OfInt(view.Height, 0 );
                heightAnimator.Update += (sender, e) =>
                {
                    view.LayoutParameters.Height = (int)e.Animation.AnimatedValue;
                    view.RequestLayout();
                };

                animatorSet.AnimationEnd += (sender,e) =>
                {
                    // The redraw waits for the end of the animation; this method does not remove
                    // the entry from objects itself.
                    NotifyDataSetChanged();
                };

                animatorSet.PlayTogether(alphaAnimator, heightAnimator);
                animatorSet.Start();
            }
        }

        void View_RowClick(object sender, EventArgs e)
        {
            var view = sender as MidaToOverviewProductionView;
            var callback = ItemClickCallback;
            // The sender is the row view, and the int argument is the position it was last bound
            // to.
            callback?.Invoke(sender, view.Position);
        }
        void View_DeleteClick(object sender, EventArgs e)
        {
            var view = sender as MidaToOverviewProductionView;
            var callback = DeletedCallback;
            callback?.Invoke(sender, view.Position);
        }
    }
}
