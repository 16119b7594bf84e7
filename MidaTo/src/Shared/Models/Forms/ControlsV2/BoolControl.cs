/*
 * A bindable pair of a label and a checked flag. Both setters go through SetProperty from
 * BindableBase, so that base class handles what happens when either value is assigned.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class BoolControl: BindableBase
    {
        private string label;
        public string Label 
        { 
            get 
            {
                return this.label;
            } 
            set 
            {
                this.SetProperty(ref this.label, value);
            }
        }

        private bool isChecked;
        public bool IsChecked { 
            get 
            {
                return this.isChecked;
            } 
            set 
            {
                this.SetProperty(ref this.isChecked, value);
            }
        }

        public BoolControl() 
        {
            
        }
    }
}
