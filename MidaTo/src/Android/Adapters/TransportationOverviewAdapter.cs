/*
 * Lists goods transportation entries in row views that slide open to reveal a delete action, in
 * the same way as the production list. ViewInDeleteMode stores the open view and the Id of its
 * entry, and GetView compares each entry's Id with it, so after recycling only that entry's row is
 * shown open. Global RegistrationRules decide which extras appear: time of day, sub project,
 * vehicle and trailer. Row taps and delete taps become ItemClickCallback and DeletedCallback with
 * the row position, and Remove animates a row away before the list redraws.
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
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Helpers;

using Java.Lang;
using global::Android.Animation;
using global::Android.Views.Animations;

namespace MidaTo.Android.Adapters
{
    public class TransportationOverviewAdapter : MonoAdapter<GoodsTransportation>
    {
        MidaToOverviewTransportationView viewInDeleteMode;
        /// <summary>
        /// Id of the entry whose row is open for deletion; clearing ViewInDeleteMode sets it to -1.
        /// </summary>
        int idItemInDeleteMode;

        public event EventHandler<int> DeletedCallback;
        public event EventHandler<int> ItemClickCallback;

        public MidaToOverviewTransportationView ViewInDeleteMode
        {
            get { return viewInDeleteMode; }
            set
            {
                viewInDeleteMode = value;
                if (viewInDeleteMode != null)
                {
                    // The Id is looked up by the view's current Position, which GetView refreshes
                    // on every bind.
                    idItemInDeleteMode = objects[viewInDeleteMode.Position].Id;
                }
                else
                {
                    idItemInDeleteMode = -1;
                }
            }
        }

        public TransportationOverviewAdapter(Context context, IList<GoodsTransportation> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            
            var item = objects[position];
            MidaToOverviewTransportationView view;
            if (convertView == null)
            {
                // Create a view if it doesn't exist
                view = new MidaToOverviewTransportationView(context);
                // Handlers are attached only to newly created views, so recycling never adds
                // duplicates.
                view.Adapter = this;
                view.RowClick += View_RowClick;
                view.DeleteClick += View_DeleteClick;
            }
            else
            {
                view = (MidaToOverviewTransportationView)convertView;

                view.IsFromFullScroll = true;

                // Undoes the zero alpha and zero height that Remove leaves on a collapsed row
                // before it is reused.
                if (view.LayoutParameters != null)
                {
                    view.Alpha = 1f;
                    view.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
            }
            // Only the first commodity is shown; with none, the name is empty.
            view.Name = item.Commodity.Count > 0 ? item.Commodity[0].NameWithoutUnit : string.Empty;
            // Example: amount 12 with a unit named "t" gives "12 t"; without a unit it gives "12
            // ".
            view.Amount = string.Format("{0} {1}", item.Amount.ToString(), item.Commodity.Count > 0 && item.Commodity[0].Unit != null ? item.Commodity[0].Unit.Name : string.Empty);
            view.Project = item.Project.Name;
            // With ShowTime on, the date with its day name and the time of day are joined by three
            // spaces; otherwise only the date shows.
            if (RegistrationRules.Instance.ShowTime)
            {
                view.TransportationTime = string.Format("{0}   {1}", TimeHelper.DisplayDateWithDayNameFormat(item.Date), TimeHelper.DisplayTimeFormat(item.Date.TimeOfDay));
            }
            else
            {
                view.TransportationTime = TimeHelper.DisplayDateWithDayNameFormat(item.Date);
            }

            if (RegistrationRules.Instance.SubProject && item.SubProject != null)
            {
                view.SubProject = item.SubProject.Name;
                view.HasSubProject = true;
            }
            else
                view.HasSubProject = false;
            // The row's machine slot is reused for the vehicle, with the vehicle icon drawn from
            // SVG.
            if (RegistrationRules.Instance.ShowVehicle && item.Vehicle != null)
            {
                view.Machine = item.Vehicle.Name;
                view.MachineImage.ImageDrawable = XamSvg.SvgFactory.GetDrawable(context, "vehicle");
                
                view.ShowMachine = true;
            }
            else
                view.ShowMachine = false;

            // The trailer repeats the vehicle conditions plus TrailerUsed, so it never shows
            // without the vehicle.
            if (item.TrailerUsed && RegistrationRules.Instance.ShowVehicle && item.Vehicle != null)
            {
                view.ShowTrailer = true;
                view.TrailerImage.ImageDrawable = XamSvg.SvgFactory.GetDrawable(context, "trailer");
            }
            else
                view.ShowTrailer = false;

            // Position is what the click callbacks report and what ViewInDeleteMode uses to find
            // the entry's Id.
            view.Position = position;
            view.IsLock = item.IsSigned;
            // Left shows the row slid open for deletion; every entry except the stored Id is set
            // to Right.
            view.UpdateState(idItemInDeleteMode == item.Id ? SlideStates.Left : SlideStates.Right);

            return view;
        }

        public void Remove(MidaToOverviewTransportationView view)
        {
            if (view != null)
            {
                // Delete mode is cleared first, so the redraw after the animation shows every row
                // closed.
                ViewInDeleteMode = null;
                AnimatorSet animatorSet = new AnimatorSet();
                animatorSet.SetInterpolator(new AccelerateInterpolator());
                animatorSet.SetDuration(250);
                ValueAnimator alphaAnimator = ValueAnimator.OfFloat(1f, 0f);
                alphaAnimator.Update += (sender, e) =>
                {
                    view.Alpha = (float)e.Animation.AnimatedValue;
                };

                // Height runs from the current measured height to 0 alongside the fade from 1 to
                // 0, over the same 250 ms.
                ValueAnimator heightAnimator = ValueAnimator.OfInt(view.Height, 0);
                heightAnimator.Update += (sender, e) =>
                {
                    view.LayoutParameters.Height = (int)e.Animation.AnimatedValue;
                    view.RequestLayout();
                };

                animatorSet.AnimationEnd += (sender, e) =>
                {
                    // The list is redrawn only after both animations finish; the entry is not
                    // taken out of objects here.
                    NotifyDataSetChanged();
                };

                animatorSet.PlayTogether(alphaAnimator, heightAnimator);
                animatorSet.Start();
            }
        }

        void View_RowClick(object sender, EventArgs e)
        {
            var view = sender as MidaToOverviewTransportationView;
            var callback = ItemClickCallback;
            // Handlers receive the row view as sender and the position it was last bound to.
            if (callback != null)
                callback(sender, view.Position);
        }
        void View_DeleteClick(object sender, EventArgs e)
        {
            var view = sender as MidaToOverviewTransportationView;
            var callback = DeletedCallback;
            if (callback != null)
                callback(sender, view.Position);
        }
    }
}
