/*
 * A form control for a machine's hours and kilometers, stored as two doubles, with double.MinValue
 * marking a value not yet entered. Init sets the labels and puts both values at that sentinel.
 * InitData overwrites each value only when its metadata string parses as a number. Valid needs
 * both values to differ from the sentinel.
 */
using System;

using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class MachineTimeDistanceFormControl : FormControlBase
    {
        public string LabelTime { get; set; }
        public string LabelDistance { get; set; }

        public double ValueTime { get; set; }
        public double ValueDistance { get; set; }

        public override FormControlType ControlType 
        { 
            get 
            { 
                return FormControlType.Machine; 
            } 
        }

        public MachineTimeDistanceFormControl(FormControlBase elem): base(elem) 
        {
            // The control's label comes from the shared string service, not from metadata.
            this.Label = ViewModelBase.StringService.UpdateHoursAndKilometers;
        }

        public override void Init() {
            this.LabelTime = this.metaData.LabelHours;
            this.LabelDistance = this.metaData.LabelKilometers;

            // Set value to min
            this.ValueDistance = this.ValueTime = double.MinValue; 
        }

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);

            double distance;
            // A missing or non-numeric Kilometers string leaves ValueDistance unchanged; after
            // Init that is double.MinValue, which keeps Valid false.
            if (double.TryParse(data.MetaData.Kilometers, out distance)) {
                this.ValueDistance = distance; 
            }

            // The same holds for Hours and ValueTime.
            double time = 0;
            if (double.TryParse(data.MetaData.Hours, out time)) {
                this.ValueTime = time; 
            }
        }

        public override FormControlBase Clone()
        {
            return new MachineTimeDistanceFormControl(this) {
                LabelTime = this.LabelTime,
                LabelDistance = this.LabelDistance,
                ValueTime = this.ValueTime,
                ValueDistance = this.ValueDistance
            };
        }

        /// <summary>
        /// Equal when the base matches and both values match exactly; the labels are not compared.
        /// </summary>
        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                MachineTimeDistanceFormControl controlOther = other as MachineTimeDistanceFormControl;

                if(this.ValueTime != controlOther.ValueTime) {
                    return false; 
                }

                if(this.ValueDistance != controlOther.ValueDistance) {
                    return false; 
                }
            }
            else {
                return false; 
            }

            return true;
        }

        public override bool Valid() 
        {
            return this.ValueTime != double.MinValue && this.ValueDistance != double.MinValue;
        }
    }
}
