/*
 * Extends a goods item with a work hour type and three flags: price work, deviation and change.
 * SetType turns a type id into a matching flag set. GetIdForWorkHourType turns the flags back into
 * an id. Setting Type or DccNumber compares the item with the base class's _backup and reports the
 * result through Track. The flag setters only raise property changes and do not call Track.
 * Equality with the backup looks only at the DCC number and the type id.
 */
using Newtonsoft.Json;
using System;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Goods
{
    public class GoodItemWithWorkHourType : GoodsItemBase
    {
        [JsonIgnore]
        public bool ShowType { get; set; }

        protected WorkHourType type;
        [JsonIgnore]
        public WorkHourType Type
        {
            get
            {
                return type;
            }
            set
            {
                // Track runs after the new value is stored, so the comparison with the backup
                // already sees the new type.
                SetProperty(ref type, value, "DciType", true);
                bool eq = Equals();
                Track(ref eq);
            }
        }

        protected bool priceWork;
        public bool PriceWork
        {
            get
            {
                return priceWork;
            }
            set
            {
                SetProperty(ref priceWork, value);
            }
        }

        protected bool deviation;
        public bool Deviation
        {
            get
            {
                return deviation;
            }
            set
            {
                SetProperty(ref deviation, value);
            }
        }

        protected bool change;
        public bool Change
        {
            get
            {
                return change;
            }
            set
            {
                SetProperty(ref change, value);
            }
        }
       
        /// <summary>
        /// This is true exactly when GetIdForWorkHourType would return 0.
        /// </summary>
        [JsonIgnore]
        public bool Ordinary
        {
            get
            {
                if (!PriceWork && !Deviation && !Change)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Later checks overwrite earlier ones, so PriceWork wins over Change, and Change wins over
        /// Deviation. For example, Deviation and Change both true gives 2, and adding PriceWork
        /// gives 3.
        /// </summary>
        public int GetIdForWorkHourType()
        {
            var result = 0;
            if(Deviation)
                result = 1;
            if (Change)
                result = 2;
            if (PriceWork)
                result = 3;
            return result;
        }
        

        
        protected string dccNumber;
        public string DccNumber
        {
            get
            {
                return dccNumber;
            }
            set
            {
                SetProperty(ref dccNumber, value);
                bool eq = Equals();
                Track(ref eq);
            }
        }

        /// <summary>
        /// Type is assigned first, so its tracking runs before the flags change. A null type is
        /// stored and then throws when its Id is read. An id outside 0 to 3 leaves the flags and
        /// DccNumber unchanged.
        /// </summary>
        public void SetType(WorkHourType type)
        {              
            Type = type;
                switch (type.Id)
                {
                    case 0:
                        // Each known id clears the DCC number. That setter tracks again, so the
                        // edit state is recomputed with the cleared number.
                        DccNumber = null;
                        Deviation = false;
                        Change = false;
                        PriceWork = false;
                        break;
                    case 1:
                        DccNumber = null;
                        Deviation = true;
                        Change = false;
                        PriceWork = false;
                        break;
                    case 2:
                        DccNumber = null;
                        Deviation = false;
                        Change = true;
                        PriceWork = false;
                        break;
                    case 3:
                        DccNumber = null;
                        Deviation = false;
                        Change = false;
                        PriceWork = true;
                        break;
                }          
        }

        /// <summary>
        /// Compares against the backup held by the base class, cast to this type.
        /// </summary>
        public override bool Equals()
        {
            return Equals(_backup as GoodItemWithWorkHourType);
        }

        /// <summary>
        /// This returns false when either the DCC number (compared case-insensitively) or the
        /// type id differs. A null other throws when
        /// its fields are read.
        /// </summary>
        public bool Equals(GoodItemWithWorkHourType other)
        {
            if(dccNumber != null && other.dccNumber == null || dccNumber == null && other.dccNumber != null ||
                dccNumber != null && other.dccNumber != null && string.Compare(dccNumber, other.dccNumber, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            if(type == null && other.type != null || type != null && other.type == null ||
                type != null && other.type != null && type.Id != other.type.Id)
            {
                return false;
            }
            return true;
        }

    }
}
