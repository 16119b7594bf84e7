/*
 * Shows a HeadlineFormControl as a header row. It sets DisableContent before handing the model to
 * the base SetModel, then applies the shared content background and 8 dp of top padding.
 */
using global::Android.Content;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Controls.Filters;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class HeadlineFormControlView : FormControlBaseView
    {
        public HeadlineFormControlView(Context context, HeadlineFormControl data) : base(context)
        {
            this.SetSource(data);
        }

        void SetSource(HeadlineFormControl data)
        {
            this.DisableContent = true;
            base.SetModel(data);
            this.SetBackgroundResource(Resource.Color.machinetimienoodometer_content_background);
            // DpToPx turns 8 dp into pixels for the display. MachineTimeDistanceFormControlView
            // uses the same background and padding on its title section.
            this.SetPadding(0, ValueConverterManager.DpToPx(8), 0, 0);
        }
    }
}
