/*
 * A form control of type Description that adds nothing to its base; its Init does nothing.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class DescriptionFormControl: FormControlBase
    {
        public DescriptionFormControl(FormControlBase elem): base(elem) 
        {
            
        }
        public override FormControlType ControlType 
        {
            get 
            {
                return FormControlType.Description;
            }
        }

        public override void Init() 
        {}
    }
}
