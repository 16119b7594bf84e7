/*
 * Binds each workroute instance to a swipeable MidaToWorkrouteInstance row and turns its content,
 * complete and info taps into DetailsClicked, CompleteClicked and InstructionsClicked events
 * carrying the row position. The view's Position is refreshed on every bind, and the tap handlers
 * attached once at creation read it, so recycled rows report the row they currently show. The
 * constructor flags decide whether a distance is shown and how uncompleted instances are drawn.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.Services;

namespace MidaTo.Android.Adapters
{
    public class WorkRouteDetailsSubmittalAdapter : MonoAdapter<WorkrouteInstance>
    {
        /// <summary>
        /// When false, rows show no distance at all, not even the not-available text.
        /// </summary>
        private bool hasGps;
        /// <summary>
        /// When true, every row shows the complete view, and uncompleted instances get the
        /// completed-not-done icon.
        /// </summary>
        private bool optionalSubmittalView;

        public event EventHandler<int> DetailsClicked;
        public event EventHandler<int> InstructionsClicked;
        public event EventHandler<int> CompleteClicked;

        public bool DistanceClickable { get; set; }

        public bool DontShowCheckIcon { get; set; }

        public WorkRouteDetailsSubmittalAdapter(
            Context context,
            IList<WorkrouteInstance> source,
            bool hasGps = true,
            bool optionalSubmittalView = false)
            : base(context, source)
        {
            this.hasGps = hasGps;
            this.optionalSubmittalView = optionalSubmittalView;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            WorkrouteInstance instance = this.objects[position];

            if (convertView == null)
            {
                // The parent must be a MidaToWorkroutesDashboard, or the cast throws; this
                // adapter only works in that list.
                var dashboard = (MidaToWorkroutesDashboard)parent;
                var swipeView = new MidaToWorkrouteInstance(context) {
                    Dashboard = dashboard
                };
                swipeView.ContentClick += Instance_ContentClick;
                swipeView.CompleteClick += Instance_CompleteClick;
                swipeView.InfoClick += Instance_InfoClick;
                convertView = swipeView;
            }

            // A convertView passed in must be a MidaToWorkrouteInstance, or this cast throws.
            var route = (MidaToWorkrouteInstance)convertView;

            var dash = (MidaToWorkroutesDashboard)parent;
            route.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            route.Title = instance.Name;
            route.Position = position;
            route.Instructions = string.Format("{0}: {1}", LocalizationManager.Translate("Instruction"), instance.Instructions);
            route.LastCompletedDate = instance.LastCompleted;
            route.LastCompletedBy = instance.LastCompletedBy != null ? instance.LastCompletedBy.Name : string.Empty;
            // Has three outcomes: no GPS gives an empty string, GPS without a coordinate on the
            // instance gives the translated "NA" text, and otherwise DisplayDistance is used.
            route.Distance = hasGps ? instance.GeoCoordinate != null ? instance.DisplayDistance : LocalizationManager.Translate("NA") : string.Empty;
            route.LastActivity = instance.LastActivity;
            route.ShowCompleteView = optionalSubmittalView;
            route.ShowInstructionsView = !string.IsNullOrWhiteSpace(instance.Instructions);
            // Set on every bind, so a recycled row does not keep the slide state it had for an
            // earlier instance.
            route.UpdateState(SlideStates.Right);
            // For example, IsComplited true with Done false gives CompletedNotDone. IsComplited
            // false gives Uncompleted, or CompletedNotDone when optionalSubmittalView is set.
            WorkrouteInstanceIconState instanceState = WorkrouteInstanceIconState.Uncompleted;
            if (instance.IsComplited)
            {
                if (instance.Done)
                {
                    instanceState = WorkrouteInstanceIconState.CompletedDone;
                }
                else
                {
                    instanceState = WorkrouteInstanceIconState.CompletedNotDone;
                }
            }
            else if (optionalSubmittalView) // instance is not completed and the submittal type is optional so its a noSubmittal item
            {
                instanceState = WorkrouteInstanceIconState.CompletedNotDone;
            }
            route.State = instanceState;

            return convertView;
        }

        /// <summary>
        /// The info tap is reported through InstructionsClicked.
        /// </summary>
        private void Instance_InfoClick(object sender, EventArgs e)
        {
            var view = sender as MidaToWorkrouteInstance;
            this.OnInfoClicked(view.Position);
        }

        private void Instance_CompleteClick(object sender, EventArgs e)
        {
            var view = sender as MidaToWorkrouteInstance;
            this.OnCompleteClicked(view.Position);
        }

        /// <summary>
        /// A tap on the row content raises DetailsClicked with the position the view was last bound
        /// to.
        /// </summary>
        private void Instance_ContentClick(object sender, EventArgs e)
        {
            var view = sender as MidaToWorkrouteInstance;
            this.OnDetailsClicked(view.Position);
        }

        protected void OnDetailsClicked(int position)
        {
            var handler = DetailsClicked;
            if (handler != null)
            {
                handler(this, position);
            }
        }

        protected void OnInfoClicked(int position)
        {
            var handler = InstructionsClicked;
            if (handler != null)
            {
                handler(this, position);
            }
        }

        protected void OnCompleteClicked(int position)
        {
            var handler = CompleteClicked;
            if (handler != null)
            {
                handler(this, position);
            }
        }
    }
}
