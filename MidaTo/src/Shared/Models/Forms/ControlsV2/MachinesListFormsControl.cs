/*
 * A form control for picking a single machine. InitData reads the stored machine id from metadata,
 * while the Machine object is assigned from outside. Valid checks the object, not the id.
 */
using System;

using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class MachinesListFormsControl : FormControlBase
    {
        public override FormControlType ControlType 
            { 
                get 
                { 
                    return FormControlType.MachinesList; 
                } 
            }

        public string MachinesLabel { get; private set; }


        public Machine Machine { get; set; }

        private int machineId;
        public int MachineId { 
            get 
            { 
                return machineId; 
            } 
        }

        public MachinesListFormsControl(FormControlBase elem): base(elem) 
        {

        }

        public override void Init() {
            this.MachinesLabel = this.metaData.MachinesLabel;
        }

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);

            this.machineId = 0;

            // int.TryParse writes 0 when the string is missing or not a whole number, so MachineId
            // is 0 in that case.
            int.TryParse(data.MetaData.SelectedMachineId, out this.machineId);
        }

        public override bool Valid() 
        {
            return this.Machine != null;
        }

        public override FormControlBase Clone()
        {
            // Copies Machine and the id across as they are, together with the submitted flag.
            return new MachinesListFormsControl(this) {
                Machine = this.Machine,
                machineId = this.machineId,
                isParentSubmitted = this.isParentSubmitted
            };
        }

        /// <summary>
        /// Beyond the base, only Machine is compared; MachineId is ignored.
        /// </summary>
        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                MachinesListFormsControl controlOther = other as MachinesListFormsControl;

                if (this.Machine != controlOther.Machine) {
                    return false;
                }

            }
            else {
                return false; 
            }

            return true;
        }
    }
}
