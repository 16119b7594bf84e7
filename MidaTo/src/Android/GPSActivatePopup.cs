/*
 * Defines a full-screen popup that asks the user to turn on location. It adds its own buttons
 * layout into the base popup's content area, sets a localized title and a geo icon, and wires two
 * text views as buttons. Each button runs an optional caller-supplied callback and then dismisses
 * the popup.
 */
using System;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class GPSActivatePopup: MobileBasePopupWithIconMessage
    {
        /// <summary>
        /// Public callbacks set by the caller after construction; each is invoked only if non-null,
        /// so an unset one just closes the popup.
        /// </summary>
        public Action ActivateSelectedCallback;
        public Action AbortAndExitSelectedCallback;

        MidaToTextView activateLocationTextView;
        MidaToTextView abortAndExitTextView;
        public GPSActivatePopup(Context context) : base(context)
        {
           
        }

        /// <summary>
        /// Called from the base constructor, after the shared views are found but before this
        /// class's constructor body runs.
        /// </summary>
        protected override void Initialize()
        {
            View view = inflater.Inflate(Resource.Layout.activate_gps_delete_application_content, null);
            this.activateLocationTextView = view.FindViewById<MidaToTextView>(Resource.Id.GpsActivatePopupButtonYes);
            this.abortAndExitTextView = view.FindViewById<MidaToTextView>(Resource.Id.GpsActivatePopupButtonDeleteApp);


            // Adds the inflated button layout into the base layout's content container.
            this.content.AddView(view);

            this.Title = LocalizationManager.Translate("GpsActivatePopupMessage");

            // we need to set it at runtime as normal xml sets it to svg icon type and fails at building 
            this.iconPopup.SetSvg(view.Context, Resource.Raw._102209_icon_geo_fehler);


            this.activateLocationTextView.Click += this.activateLocationTextViewClick;
            this.abortAndExitTextView.Click += abortAndExitTextViewClick;
        }

        /// <summary>
        /// The callback runs before Dismiss, so it executes while the popup is still showing.
        /// </summary>
        protected void activateLocationTextViewClick(object sender, EventArgs e)
        {
            this.ActivateSelectedCallback?.Invoke();
            this.Dismiss();
         
        }
        protected void abortAndExitTextViewClick(object sender, EventArgs e)
        {
            this.AbortAndExitSelectedCallback?.Invoke();
            this.Dismiss();

        }

    }
}
