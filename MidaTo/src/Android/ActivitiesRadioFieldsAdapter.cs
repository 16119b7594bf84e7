/*
 * Shows one radio row per WorkrouteActivity and keeps a single row checked, reporting the user's
 * choice by list position. GetView checks a row when its item's Id equals SelectedId and remembers
 * that row in selectedView. When a row's check state changes, View_ValueChanged unchecks the
 * previously remembered row and raises ItemSelected with the changed row's Position.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Widget;
using MidaTo.Shared.Models.WorkRoutes;
using global::Android.Views;

namespace MidaTo.Android
{
    public class ActivitiesRadioFieldsAdapter : MonoAdapter<WorkrouteActivity>
    {
        /// <summary>
        /// Row last seen as checked, either from binding in GetView or from a user change;
        /// View_ValueChanged unchecks it when another row is chosen.
        /// </summary>
        private MidaToFieldRadioSubView selectedView;

        public event EventHandler<int> ItemSelected;

        private int selectedPosition;

        /// <summary>
        /// Id of the activity to show as checked; this adapter only reads it and does not update it
        /// when the user picks a row.
        /// </summary>
        public int SelectedId { get; set; }

        public ActivitiesRadioFieldsAdapter(Context context, IList<WorkrouteActivity> source) : base(context, source)
        {

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MidaToFieldRadioSubView view = null;

            WorkrouteActivity item = objects[position];

            if (convertView == null)
            {
                view = new MidaToFieldRadioSubView(context);
                view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(44))
                {
                    BottomMargin = ValueConverterManager.DpToPx(12)
                };
            }
            else
            {
                view = convertView as MidaToFieldRadioSubView;
            }

            // The handler is detached while Value is set, so binding a recycled row does not
            // report a selection the user never made.
            view.ValueChanged -= View_ValueChanged;
            view.Value = item.Id == SelectedId;

            if (view.Value && selectedView != view)
            {
                selectedView = view;
            }

            view.ValueChanged += View_ValueChanged;
            view.ValueText = item.Name;
            // Must be set on every bind because recycled views move between positions, and
            // View_ValueChanged reports this value.
            view.Position = position;

            return view;
        }

        private void View_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var valueView = (MidaToFieldRadioSubView)sender;

            if (selectedView != null && selectedView != valueView)
            {
                selectedView.Value = false;
            }

            selectedView = valueView;

            OnItemSelected(valueView.Position);
        }

        protected virtual void OnItemSelected(int e)
        {
            var handler = ItemSelected;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
