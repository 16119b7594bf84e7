/*
 * Displays a description form control by marking the base view's content as disabled and handing
 * the model to SetModel. It adds no handlers of its own.
 */
using MidaTo.Shared.Models.Forms.ControlsV2;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class DescriptionFormControlView : FormControlBaseView
    {
        MidaToTextView textView;
      
        public DescriptionFormControlView(global::Android.Content.Context context, DescriptionFormControl data) : base(context)
        {
            SetSource(data);
        }

        void SetSource(DescriptionFormControl data)
        {
            this.DisableContent = true;
            this.SetModel(data);
        }
    }
}
