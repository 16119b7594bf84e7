/*
 * Copies an observation type's id, name and Type value into a new object, while Id and Name only
 * forward to the base class.
 */
using System;
namespace MidaTo.Shared.Models.IAS
{
    /// <summary>
    /// A named observation type wrapping the enum value. Comparisons use only its Id.
    /// </summary>
    public class IASType : BaseINamed, ICloneable
    {
        public IASEType Type { get; set; }

        public override int Id
        {
            get
            {
                return base.Id;
            }

            set
            {
                base.Id = value;
            }
        }

        public override string Name
		{
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
		}

        /// <summary>
        /// Sets the base class's id and name fields directly instead of going through the Id and
        /// Name overrides, and copies Type as it is.
        /// </summary>
        public object Clone()
        {
            return new IASType()
            {
                id = this.id,
                name = this.name,
                Type = this.Type
            };
        }
    }
}
