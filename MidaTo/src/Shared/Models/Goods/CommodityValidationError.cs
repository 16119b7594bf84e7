/*
 * Defines the commodity validation errors, each pairing a numeric code with a message taken from
 * ViewModelBase.StringService. Every ErrorN property returns a new instance on each read, so its
 * message reflects the string service at that moment. InitErrors uses reflection to gather the
 * instances into the shared Items list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Goods
{
    public class CommodityValidationError
    {
        public int Code { get; set; }
        public string Error { get; set; }

        public static CommodityValidationError Error0 => new CommodityValidationError() { Code = 0, Error = ViewModelBase.StringService.CommodityError0 };
        public static CommodityValidationError Error1 => new CommodityValidationError() { Code = 1, Error = ViewModelBase.StringService.CommodityError1 };
        public static CommodityValidationError Error2 => new CommodityValidationError() { Code = 2, Error = ViewModelBase.StringService.CommodityError2 };
        public static CommodityValidationError Error3 => new CommodityValidationError() { Code = 3, Error = ViewModelBase.StringService.CommodityError3 };
        public static CommodityValidationError Error4 => new CommodityValidationError() { Code = 4, Error = ViewModelBase.StringService.CommodityError4 };
        public static CommodityValidationError Error5 => new CommodityValidationError() { Code = 5, Error = ViewModelBase.StringService.CommodityError5 };
        public static CommodityValidationError Error6 => new CommodityValidationError() { Code = 6, Error = ViewModelBase.StringService.CommodityError6 };

        /// <summary>
        /// Only InitErrors fills this list, and it appends without clearing, so a second call lists
        /// each code twice.
        /// </summary>
        public static List<CommodityValidationError> Items { get; set; } = new List<CommodityValidationError>();

        public static void InitErrors()
        {
            // Only public static properties declared on this class match, so the instance Error
            // property is skipped even though its name starts with "Error". Items therefore gets
            // one entry for each code from 0 to 6, in whatever order reflection returns them.
            foreach (var p in typeof(CommodityValidationError).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly).Where(x => x.Name.StartsWith("Error")).ToArray())
            {
                var e = (CommodityValidationError)p.GetValue(null);
                Items.Add(e);
            }
        }
    }
}
