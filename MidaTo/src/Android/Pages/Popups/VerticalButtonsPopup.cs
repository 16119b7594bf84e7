/*
 * Popup window that lists one button per title key under an optional title and description. Each
 * key is translated for the caption and kept in the button's Tag. A click reports the untranslated
 * key to ButtonAction and then closes through base.Dismiss. A tap on the outer host, like any
 * other Dismiss call, closes only while the outside-touchable flag is true; Show sets that flag,
 * defaulting to false.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Runtime;
using global::Android.Widget;
using static global::Android.Views.ViewGroup;
using global::Android.Graphics;

namespace MidaTo.Android.Pages.Popups
{
    public class VerticalButtonsPopup : PopupWindow
    {
        private Context context;
        private RelativeLayout outsideHost;
        private MidaToTextView titleTextView;
        private MidaToTextView descriptionTextView;
        private LinearLayout buttonsContainer;
        /// <summary>
        /// Gates the overridden Dismiss and the unhooking in OutsideHostOnClick; the constructor
        /// sets it to true and Show replaces it.
        /// </summary>
        private bool outsideTouchable = false;
        private List<MidaToButton> popupButtons;

        public override bool OutsideTouchable
        {
            get => outsideTouchable;
            set
            {
                outsideTouchable = value;
            }
        }

        /// <summary>
        /// Receives the untranslated key of the clicked button; when null, a click only closes the
        /// popup.
        /// </summary>
        public Action<string> ButtonAction { get; set; }

        /// <summary>
        /// Title and description keys are translated, and a null, empty or whitespace key hides
        /// that text view. A null buttonTitleKeys array creates no buttons, and duplicate keys give
        /// separate buttons that report the same key.
        /// </summary>
        public VerticalButtonsPopup(Context context, string titleTextKey, string descriptionTextKey, Action<string> buttonClick, params string[] buttonTitleKeys)
        {
            this.context = context;
            this.ButtonAction = buttonClick;
            LayoutInflater inflater = LayoutInflater.FromContext(context);
            this.ContentView = inflater.Inflate(Resource.Layout.popup_vertical_buttons, null);
            outsideHost = this.ContentView.FindViewById<RelativeLayout>(Resource.Id.outsideHost);

            titleTextView = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            descriptionTextView = this.ContentView.FindViewById<MidaToTextView>(Resource.Id.descriptionTextView);
            buttonsContainer = ContentView.FindViewById<LinearLayout>(Resource.Id.buttonsContainer);

            Width = ViewGroup.LayoutParams.MatchParent;
            Height = ViewGroup.LayoutParams.MatchParent;
            SetBackgroundDrawable(new BitmapDrawable());
            Focusable = true;
            SoftInputMode = SoftInput.AdjustNothing;
            outsideTouchable = true;
            this.AnimationStyle = 0;

            popupButtons = new List<MidaToButton>();

            if (!string.IsNullOrWhiteSpace(titleTextKey))
            {
                titleTextView.Text = LocalizationManager.Translate(titleTextKey);
            }
            else
            {
                titleTextView.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrWhiteSpace(descriptionTextKey))
            {
                descriptionTextView.Text = LocalizationManager.Translate(descriptionTextKey);
            }
            else
            {
                descriptionTextView.Visibility = ViewStates.Gone;
            }

            titleTextView.Visibility = string.IsNullOrWhiteSpace(titleTextKey) ? ViewStates.Gone : ViewStates.Visible;
            descriptionTextView.Visibility = string.IsNullOrWhiteSpace(descriptionTextKey) ? ViewStates.Gone : ViewStates.Visible;

            // Create the buttons to add to the container
            if (buttonTitleKeys != null)
            {
                foreach (var buttonTitleKey in buttonTitleKeys)
                {
                    // Each button is inflated from its own layout and its root view added to the
                    // container, so the buttons keep the order of the keys.
                    View rootView = inflater.Inflate(Resource.Layout.popup_vertical_button, null);
                    MidaToButton button = rootView.FindViewById<MidaToButton>(Resource.Id.button);
                    button.Tag = buttonTitleKey;
                    button.Text = LocalizationManager.Translate(buttonTitleKey);
                    button.Click += ButtonOnClick;
                    this.popupButtons.Add(button);
                    buttonsContainer.AddView(rootView);
                }
            }

            AssignEvents();

            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.PopupAnimation;
        }

        /// <summary>
        /// Only MidaToButton senders are handled, and the key comes from the Tag set in the
        /// constructor. base.Dismiss closes the popup whatever the outside-touchable flag says.
        /// </summary>
        private void ButtonOnClick(object sender, EventArgs e)
        {
            MidaToButton button = sender as MidaToButton;
            if (button != null)
            {
                var key = (string)button.Tag;
                this.ButtonAction?.Invoke(key);
                base.Dismiss();
            }
        }

        void AssignEvents()
        {
            outsideHost.Click += OutsideHostOnClick;
        }

        void UnassignEvents()
        {
            outsideHost.Click -= OutsideHostOnClick;
            foreach (var button in popupButtons)
            {
                button.Click -= ButtonOnClick;
            }
        }

        /// <summary>
        /// Unhooks the handlers only when Dismiss will close the popup, so a non-outside-touchable
        /// popup keeps working buttons.
        /// </summary>
        private void OutsideHostOnClick(object sender, EventArgs e)
        {
            if (outsideTouchable)
            {
                this.UnassignEvents();
            }
            this.Dismiss();
        }

        /// <summary>
        /// The context must be an Activity for the decor-view anchor. The default false makes
        /// outside taps and Dismiss calls do nothing.
        /// </summary>
        public void Show(bool outsideTouchable = false)
        {
            this.outsideTouchable = outsideTouchable;
            ShowAtLocation(((Activity)context).Window.DecorView, GravityFlags.None, 0, 0);
        }

        public override void Dismiss()
        {
            if (outsideTouchable)
            {
                base.Dismiss();
            }
        }
    }
}
