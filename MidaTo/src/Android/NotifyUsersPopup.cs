/*
 * Asks the user, after a fault report has been updated, whether SMS notifications go to the first
 * and second responsible users, and saves the choice. Initialize fills the base icon-and-message
 * popup and adds the checkbox layout to its content area. The OK handler copies the checkbox
 * values into the current fault report held by the shared MachinesViewModel instance and saves it.
 * Both steps read and write that same report, so it must be set before the popup is built.
 */
using System;
using global::Android.Content;
using global::Android.Gms.Maps;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using Exception = System.Exception;


namespace MidaTo.Android
{
    public class NotifyUsersPopup : MobileBasePopupWithIconMessage
    {
        MidaToFieldCheckView submitterSection;
        MidaToFieldCheckView responsible1Section;
        MidaToFieldCheckView responsible2Section;
        MidaToButton okButton;

        public NotifyUsersPopup(Context context) : base(context)
        {
        }

        /// <summary>
        /// Acts as the popup's setup hook. It relies on inflater, iconPopup and content from the
        /// base class being ready.
        /// </summary>
        protected override void Initialize()
        {
            Title = "";
            iconPopup.SetSvg(
             ContentView.Context,
             Resource.Drawable.icon_bell_ringing,
             "FFDC59=78b55c;4b4c4c=ffffff");
            // Keeps the user from closing the popup by tapping outside, so the OK button is the
            // way out.
            OutsideTouchable = false;

            var view = inflater.Inflate(Resource.Layout.alert_notify_users, null);
            submitterSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.submitterSection);
            responsible1Section = view.FindViewById<MidaToFieldCheckView>(Resource.Id.responsible1Section);
            responsible2Section = view.FindViewById<MidaToFieldCheckView>(Resource.Id.responsible2Section);
            okButton = view.FindViewById<MidaToButton>(Resource.Id.okButton);

            Message = LocalizationManager.Translate("FaultReportUpdated") + "\n" + LocalizationManager.Translate("SMSUsersUpdate");
            responsible1Section.LabelText = LocalizationManager.Translate("Responsible") + " " + LocalizationManager.Translate("NumberShort") + " 1";
            responsible2Section.LabelText = LocalizationManager.Translate("Responsible") +" "+ LocalizationManager.Translate("NumberShort") + " 2";

            okButton.Click += OnOkButton_Click;

            // Each responsible row appears only when that many responsible users exist. With one
            // user, row 1 shows and row 2 is gone; with two or more, both show; a null list hides
            // both rows.
            responsible1Section.GoneIfFalse(MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers != null && MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers.Count > 0);
            responsible1Section.Value = MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.SendSmsToResponsible1;

            responsible2Section.GoneIfFalse(MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers != null && MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers.Count > 1);
            responsible2Section.Value = MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.SendSmsToResponsible2;

            content.AddView(view);
        }

        /// <summary>
        /// The save is awaited, and an error alert is shown when the status is not OK. The progress
        /// indicator is ended and the popup dismissed in both cases.
        /// </summary>
        private async void OnOkButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // The values are written back before saving so the saved report carries the latest
            // checkbox states.
            MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.SendSmsToResponsible1 = responsible1Section.Value;
            MidaTo.Shared.ViewModels.MachinesViewModel.Instance.CurrentFaultReport.SendSmsToResponsible2 = responsible2Section.Value;

            var saveResult = await MidaTo.Shared.ViewModels.MachinesViewModel.Instance.SaveCurrentFaultReportAsync();

            if (saveResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(saveResult.Title, saveResult.Error, LocalizationManager.Translate("Ok"), null);
            }

            ProgressManager.End();
            Dismiss();
        }
    }
}
