/*
 * Models a form's title element, which holds only the base definition fields. Two titles are equal
 * when definitionId and dataId match, and Clone copies the six base fields into a new instance.
 */
using System;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDTitle: DefinitionBase, IEquatable<SDTitle>
    {
        public SDTitle() { }

        /// <summary>
        /// Uses as, so a DefinitionBase that is not an SDTitle becomes null and compares unequal.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null) {
                return false;
            }
            else {
                return Equals(other as SDTitle);
            }
        }

        public bool Equals(SDTitle other)
        {
            if (other == null) {
                return false;
            }

            if(!this.definitionId.Equals(other.definitionId)) {
                return false; 
            }      
            
            if(!this.dataId.Equals(other.dataId)) {
                return false; 
            }

            return true; 
        }

        public SDTitle Clone()
        {
            SDTitle title = new SDTitle {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
            };

            return title;
        }
    }
}
