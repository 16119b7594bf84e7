/*
 * The full-width variant of the text question control. Its answer string is never null, because
 * the Value setter maps null to an empty string. Init reads the input type from metadata through
 * FormsInputTypeProxy when metadata is present. InitData copies the base's TextBoxValue into the
 * answer, and Valid needs that answer to be non-empty.
 */
using System;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class QuestionFullWidthFormControl: FormControlBase
    {
        private FormsInputType inputType;
        public FormsInputType InputType
        {
            get 
            {
                return this.inputType;
            }
        }

        public string Value { 
            get 
            { 
                return innerValue; 
            } 
            set 
            { 
                // Storing null as an empty string means Valid and Equals never meet a null answer.
                this.innerValue = value == null ? string.Empty : value;  
            } 
        } 
        
        protected string innerValue = string.Empty;
        

        public QuestionFullWidthFormControl(FormControlBase elem): base(elem) 
        {
            
        }
        
        public override FormControlType ControlType 
        {
            get 
            {
                return FormControlType.QuestionFullWidth;
            }
        }

        public override void Init() 
        {
            if(this.metaData != null) {
                // If metadata is null, the input type is left at its default.
                this.inputType = FormsInputTypeProxy.GetInputType(this.metaData.InputTypeProxy);
            }
        }

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);

            // Copied after base.InitData has loaded the data; a null TextBoxValue becomes an empty
            // answer.
            this.Value = this.TextBoxValue;
        }
        
        public override bool Valid() 
        {
            return !string.IsNullOrEmpty(this.Value); 
        }

        public override FormControlBase Clone()
        {
            return new QuestionFullWidthFormControl(this) {
                Value = this.Value,
                isParentSubmitted = this.isParentSubmitted
            };
        }

        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                QuestionFullWidthFormControl controlOther = other as QuestionFullWidthFormControl;

                // Answers are compared by string contents; InputType takes no part.
                if(this.Value != controlOther.Value) {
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
