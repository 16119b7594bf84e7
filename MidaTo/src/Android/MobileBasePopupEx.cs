/*
 * A full-screen popup base that inflates a shared frame with a header, a title and a content area,
 * and lets subclasses fill it by overriding Initialize. A tap on the backdrop or on the close
 * frame, and any Dismiss call, goes through TryClose, which runs BackOrCloseCallback before
 * closing. ForceDismiss closes without the callback. ShowAsDropDown anchors the popup to the main
 * menu view.
 */
using System;

using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public abstract class MobileBasePopupEx : global::Android.Widget.PopupWindow
    {
        public Action BackOrCloseCallback;

        public string Title
        {
            get
            {
                return titleTextView.Text;
            }
            set
            {
                titleTextView.Text = value;
            }
        }

        MidaToTextView titleTextView;

        protected LayoutInflater inflater;
        protected Context context;
        protected LinearLayout content;
        protected LinearLayout header;

        public MobileBasePopupEx(Context context) : base(context)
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
            View view = inflater.Inflate(Resource.Layout.popup_base, null);
            view.Click += TryClose;

            content = view.FindViewById<LinearLayout>(Resource.Id.content);
            header = view.FindViewById<LinearLayout>(Resource.Id.header);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);

            FrameLayout closeFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.closeFrameLayout);
            closeFrameLayout.Click += TryClose;

            ContentView = view;

            // Initialize is virtual and is called from this base constructor, so an override runs
            // before the subclass constructor body and cannot rely on fields that body assigns.
            Initialize();

            ContentView.SetLayerType(LayerType.Hardware, null);
            // The animation is 0 while the view is built; the slide style is assigned only after
            // Initialize has run.
            AnimationStyle = Resource.Style.BottomToTopSlide;
        }

        protected virtual void Initialize()
        {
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
        /// Routing Dismiss through TryClose makes every Dismiss call report BackOrCloseCallback;
        /// ForceDismiss is the only path here that skips it.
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
