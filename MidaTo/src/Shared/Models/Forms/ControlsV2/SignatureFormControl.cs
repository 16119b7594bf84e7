/*
 * A signature control holding a signer name, an image Url and a signature id. InitData fills them
 * from metadata when metadata exists, and SetData and ClearData change them directly. Valid needs
 * both the name and the Url to contain visible text. Equals compares name and Url, handling null
 * on both sides, and the signature id takes no part in it.
 */
using System;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class SignatureFormControl: FormControlBase
    {
        private string name;
        public string Name
        {
            get 
            {
                return this.name;
            }
            set 
            {
                this.name = value; 
            }
        }

        private string url;
        public string Url 
        {
            get 
            {
                return url;
            }
            private set 
            {
                url = value;
            }
        }

        private int signatureId;
        public int SignatureId 
        {
            get 
            {
                return signatureId;
            }
            private set 
            {
                signatureId = value;
            }
        }


        /// <summary>
        /// True only when neither Name nor Url is null, empty or all whitespace. The
        /// non-short-circuit &amp; and | evaluate every part. For a Name of two spaces with any
        /// Url, the middle term is false, so the result is false.
        /// </summary>
        public bool IsFilled 
        { 
            get 
            { 
                return 
                    !(string.IsNullOrEmpty(this.Name)) & 
                    !(string.IsNullOrWhiteSpace(this.Name) | string.IsNullOrEmpty(this.Url)) & 
                    !(string.IsNullOrWhiteSpace(this.Url)); 
            } 
        }

        public SignatureFormControl(FormControlBase elem): base(elem) 
        {
            
        }
        
        public override FormControlType ControlType 
        {
            get 
            {
                return FormControlType.Signature;
            }
        }

        public override void Init() {}

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);

            // Without metadata, the three fields keep their current values.
            if(data.MetaData != null) {
                this.Name = data.MetaData.Name;
                this.Url = data.MetaData.Url;
                this.signatureId = data.MetaData.SignatureId;
            }
        }

        public override bool Valid() 
        {
            return this.IsFilled; 
        }

        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                SignatureFormControl controlOther = other as SignatureFormControl;

                // A null name equals only another null name. Otherwise the strings are compared
                // with string.Equals, which is ordinal and case-sensitive; the same scheme is then
                // applied to url.
                if(name == null && controlOther.name != null) {
                    return false; 
                }

                if(name != null && controlOther.name == null) {
                    return false; 
                }

                if(name != null && controlOther.name != null && !name.Equals(controlOther.name)) {
                    return false; 
                }

                if(url == null && controlOther.url != null) {
                    return false; 
                }

                if(url != null && controlOther.url == null) {
                    return false; 
                }

                if(url != null && controlOther.url != null && !url.Equals(controlOther.url)) {
                    return false; 
                }
            }
            else {
                return false; 
            }

            return true;
        }

        public override FormControlBase Clone()
        {
            // Required is copied here alongside the signature fields and the submitted flag.
            return new SignatureFormControl(this) {
                Required = this.Required,
                name = this.name,
                url = this.url,
                signatureId = this.signatureId,
                isParentSubmitted = this.isParentSubmitted
            };
        }

        /// <summary>
        /// Resets all three fields directly, which makes IsFilled false.
        /// </summary>
        public void ClearData() 
        {
            this.name = null;
            this.signatureId = 0;
            this.url = null;
        }

        /// <summary>
        /// Stores a name and Url and resets signatureId to 0, so apart from Clone only InitData
        /// leaves a nonzero id.
        /// </summary>
        public void SetData(string signName, string signUrl) 
        {
            this.name = signName;
            this.signatureId = 0;
            this.url = signUrl;
        }
    }
}
