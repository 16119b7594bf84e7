using System;

using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
    /// <summary>
    /// Description: Model of WorkHourType
    /// </summary>
    public class WorkHourType : BaseINamed, ITemporary
    {
        #region property Name
        /// <summary>
        /// Work-hour type picked for a registration; identity, order and equality come from Id
        /// alone.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetProperty(ref this.name, value);
            }
        }
        #endregion

        #region property AlternativeId
        public override string AlternativeId
        {
            get
            {
                return this.alternativeId;
            }

            set
            {
                this.SetProperty(ref this.alternativeId, value);
            }
        }
        #endregion

        #region property LogicAttributeIsSelected
        public override bool LogicAttributeIsSelected
        {
            get
            {
                return this.logicSelected;
            }
            set
            {
                this.SetProperty(ref this.logicSelected, value);
            }
        }
        #endregion

        #region property Id
        public override int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.SetProperty(ref this.id, value);
            }
        }
        #endregion

        #region property IsTemporary
        /// <summary>
        /// A temporary type stays in the list but is not offered for selection or reporting.
        /// </summary>
        public bool IsTemporary { get; set; } //temporary means timereg type not avaliable for selection / reporting
        #endregion

        public WorkHourType()
        {

        }

        /// <summary>
        /// Only Id and Name come from the DTO; AlternativeId, selection and IsTemporary keep their
        /// defaults.
        /// </summary>
        public WorkHourType(WorkHourTypeDTO dto)
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
        }

        /// <summary>
        /// Description: Check if an object of the Element type are equals by property Id.
        /// </summary>
        /// <param name="other">Argument of Element type.</param>
        /// <returns>value of the int type</returns>
        public override int CompareTo(INamed other)
        {
            // Sorts by Id, not by Name; a null other throws.
            return this.id.CompareTo(other.Id);
        }

        /// <summary>
        /// Description: Check if an object of the INamed interface are equals by property Id.
        /// </summary>
        /// <param name="other">Argument of INamed interface.</param>
        /// <returns>True if objects are equal or false</returns>
        public override bool Equals(INamed other)
        {
            // Two types with the same Id are equal whatever their names; a null other throws.
            return this.id == other.Id;
        }

        /// <summary>
        /// Description: returns a string representation of the object.
        /// </summary>
        /// <returns>This instance.Name</returns>
        public override string ToString()
        {
            // Returns the name so list controls show it as the label; null when no name is set.
            return this.name;
        }

    }
}
