/*
 * A full-screen popup with three choices: billable, not billable and cancel. Each choice runs its
 * own callback, skipped when null, and then closes through ForceDismiss without running
 * BackOrCloseCallback. A tap on the backdrop, or any Dismiss call, instead runs
 * BackOrCloseCallback before closing. ShowAsDropDown anchors it to the main menu view, and it
 * slides in from the bottom.
 */
using System;

using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Views;

namespace MidaTo.Android
{
    public class OrderCompletedPopup : global::Android.Widget.PopupWindow
    {
        public Action BackOrCloseCallback;

        public Action BillableSelectedCallback;
        public Action NotBillableSelectedCallback;
        public Action CancelSelectedCallback;

        MidaToTextView billableTextView;
        MidaToTextView notBillableTextView;
        MidaToTextView cancelTextView;


        protected LayoutInflater inflater;
        protected Context context;

        public OrderCompletedPopup(Context context) : base(context)
        {
            this.context = context;

            Width = ViewGroup.LayoutParams.MatchParent;
            Height = ViewGroup.LayoutParams.MatchParent;
            SetBackgroundDrawable(new BitmapDrawable());
            Focusable = true;
            SoftInputMode = SoftInput.AdjustNothing;
            OutsideTouchable = true;
            AnimationStyle = 0;

            inflater = LayoutInflater.FromContext(context);
            View view = inflater.Inflate(Resource.Layout.popup_order_completed, null);

            billableTextView = view.FindViewById<MidaToTextView>(Resource.Id.billableTextView);
            notBillableTextView = view.FindViewById<MidaToTextView>(Resource.Id.notBillableTextView);
            cancelTextView = view.FindViewById<MidaToTextView>(Resource.Id.cancelTextView);

            view.Click += TryClose;
            billableTextView.Click += BillableTextView_Click;
            notBillableTextView.Click += NotBillableTextView_Click;
            cancelTextView.Click += CancelTextView_Click;

            ContentView = view;

            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.BottomToTopSlide;
        }

        /// <summary>
        /// ForceDismiss is used because Dismiss would also run BackOrCloseCallback, so one choice
        /// would report both a selection and a close.
        /// </summary>
        protected void BillableTextView_Click(object sender, EventArgs e)
        {
            BillableSelectedCallback?.Invoke();

            ForceDismiss();
        }


        protected void NotBillableTextView_Click(object sender, EventArgs e)
        {
            NotBillableSelectedCallback?.Invoke();

            ForceDismiss();
        }

        protected void CancelTextView_Click(object sender, EventArgs e)
        {
            CancelSelectedCallback?.Invoke();

            ForceDismiss();
        }

        protected void ForceDismiss()
        {
            base.Dismiss();
        }

        protected void TryClose(object sender, EventArgs e)
        {
            BackOrCloseCallback?.Invoke();

            base.Dismiss();
        }

        /// <summary>
        /// Any Dismiss call goes through TryClose, so closing other than by one of the three
        /// choices reports BackOrCloseCallback.
        /// </summary>
        public override void Dismiss()
        {
            TryClose(null, EventArgs.Empty);
        }

        public void ShowAsDropDown()
        {
            base.ShowAsDropDown(MainPage.MenuView, 0, 0);
        }
    }
}
