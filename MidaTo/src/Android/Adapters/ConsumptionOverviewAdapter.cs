/*
 * Shows GoodsConsumption records as swipeable overview rows that can slide into a delete state.
 * The adapter remembers the open row by its record's Id, so when views are recycled during
 * scrolling only the row that now shows that record slides left. Row taps and delete taps become
 * the row position, which is raised through ItemClickCallback and DeletedCallback. Remove fades
 * and collapses a row, then refreshes the list when the animation ends.
 */
using System;
using System.Collections.Generic;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Views;
using global::Android.Views.Animations;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Goods.Consumption;

namespace MidaTo.Android.Adapters
{
    public class ConsumptionOverviewAdapter : MonoAdapter<GoodsConsumption>
    {
        /// <summary>
        /// The view that is open for deletion and the Id of its record. GetView decides the slide
        /// state from the Id, because the same view is reused for other positions.
        /// </summary>
        MidaToOverviewConsumptionView viewInDeleteMode;
        int idItemInDeleteMode;

        public event EventHandler<int> DeletedCallback;
        public event EventHandler<int> ItemClickCallback;

        public MidaToOverviewConsumptionView ViewInDeleteMode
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
                    // Reads the record at the view's current Position, so GetView must already
                    // have set that Position. Assigning null stores -1 to mark that no row is
                    // open.
                    idItemInDeleteMode = objects[viewInDeleteMode.Position].Id;
                }
                else
                {
                    idItemInDeleteMode = -1;
                }
            }
        }

        public ConsumptionOverviewAdapter(Context context, IList<GoodsConsumption> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MidaToOverviewConsumptionView view;
            var item = objects[position];

            if (convertView == null)
            {
                view = new MidaToOverviewConsumptionView(context);
                // The handlers are attached only when the view is created, so a recycled view
                // never gets duplicate subscriptions.
                view.Adapter = this;
                view.RowClick += View_RowClick;
                view.DeleteClick += View_DeleteClick;
            }
            else
            {
                view = (MidaToOverviewConsumptionView)convertView;
                // A recycled view may be one that Remove faded to alpha 0 and collapsed to height
                // 0, so full opacity and a wrap-content height are restored before reuse.
                view.IsFromFullScroll = true;

                if (view.LayoutParameters != null)
                {
                    view.Alpha = 1;
                    view.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
            }

            // With an empty Commodity list, the name is empty and the amount text is the amount
            // followed by a space. For example, an amount of 5 with no commodity gives "5 ".
            view.Name = item.Commodity.Count > 0 ? item.Commodity[0].NameWithoutUnit : string.Empty;
            view.Amount = $"{item.Amount} {(item.Commodity.Count > 0 && item.Commodity[0].Unit != null ? item.Commodity[0].Unit.Name : string.Empty)}";
            view.Project = item.Project.Name;
            view.TransportationTime = TimeHelper.DisplayDateWithDayNameFormat(item.Date);

            // The subproject is shown only when the registration rules enable subprojects and the
            // record has one.
            if (RegistrationRules.Instance.SubProject && item.SubProject != null)
            {
                view.SubProject = item.SubProject.Name;
                view.HasSubProject = true;
            }
            else
            {
                view.HasSubProject = false;
            }

            view.Position = position;
            view.IsLock = item.IsSigned;
            // Only the row whose record Id equals idItemInDeleteMode slides Left; every other row
            // is set Right. For example, with an Id of 42, only the row showing record 42 opens.
            view.UpdateState((idItemInDeleteMode == item.Id) ? SlideStates.Left : SlideStates.Right);

            return view;
        }

        /// <summary>
        /// Clears delete mode, then over 250 ms fades the view from alpha 1 to 0 and shrinks it
        /// from its current height to 0. It does not touch objects; NotifyDataSetChanged at the end
        /// redraws from whatever the source list holds by then.
        /// </summary>
        public void Remove(MidaToOverviewConsumptionView view)
        {
            if (view != null)
            {
                ViewInDeleteMode = null;
                AnimatorSet animatorSet = new AnimatorSet();
                animatorSet.SetInterpolator(new AccelerateInterpolator());
                animatorSet.SetDuration(250);
                var alphaAnimator = ValueAnimator.OfFloat(1, 0);
                alphaAnimator.Update += (sender, e) =>
                {
                    view.Alpha = (float)e.Animation.AnimatedValue;
                };
                var heightAnimator = ValueAnimator.OfInt(view.Height, 0);
                heightAnimator.Update += (sender, e) =>
                {
                    // A changed layout height takes effect only after RequestLayout, so it is
                    // called on every animation frame.
                    view.LayoutParameters.Height = (int)e.Animation.AnimatedValue;
                    view.RequestLayout();

                };
                animatorSet.AnimationEnd += (sender, e) =>
                {
                    NotifyDataSetChanged();
                };
                animatorSet.PlayTogether(alphaAnimator, heightAnimator);
                animatorSet.Start();
            }
        }

        /// <summary>
        /// Raises the view's position as set in GetView, not the record's Id.
        /// </summary>
        void View_RowClick(object sender, EventArgs e)
        {
            var view = sender as MidaToOverviewConsumptionView;
            ItemClickCallback?.Invoke(sender, view.Position);
        }

        void View_DeleteClick(object sender, EventArgs e)
        {
            var view = sender as MidaToOverviewConsumptionView;
            DeletedCallback?.Invoke(sender, view.Position);
        }
    }
}
