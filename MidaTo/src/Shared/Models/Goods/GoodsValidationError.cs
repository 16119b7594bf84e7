/*
 * Defines the goods validation errors, each pairing a numeric code with a message from
 * ViewModelBase.StringService. Every ErrorN property builds a new instance whenever it is read, so
 * its message follows the string service at that moment, and two reads never return the same
 * object. Codes run from 0 to 48 and from 50 to 53, with no property for 49. InitErrors collects
 * all of them into the shared Items list through reflection, and that list is the only place the
 * instances are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Goods
{
    /// <summary>
    /// Instances carry no behaviour; an error is identified by Code, and its message text is fixed
    /// when the instance is built.
    /// </summary>
    public class GoodsValidationError
    {
        /// <summary>
        /// Matches the number in the property name; for example, Error12 has Code 12.
        /// </summary>
        public int Code { get; set; }
        /// <summary>
        /// The message is read from the string service when the instance is created, and later
        /// changes to the service do not update it.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Reading any of these properties does not touch Items; only InitErrors adds to that list.
        /// </summary>
        public static GoodsValidationError Error0 => new GoodsValidationError() { Code = 0, Error = ViewModelBase.StringService.GoodsError0 };
        public static GoodsValidationError Error1 => new GoodsValidationError() { Code = 1, Error = ViewModelBase.StringService.GoodsError1 };
        public static GoodsValidationError Error2 => new GoodsValidationError() { Code = 2, Error = ViewModelBase.StringService.GoodsError2 };
        public static GoodsValidationError Error3 => new GoodsValidationError() { Code = 3, Error = ViewModelBase.StringService.GoodsError3 };
        public static GoodsValidationError Error4 => new GoodsValidationError() { Code = 4, Error = ViewModelBase.StringService.GoodsError4 };
        public static GoodsValidationError Error5 => new GoodsValidationError() { Code = 5, Error = ViewModelBase.StringService.GoodsError5 };
        public static GoodsValidationError Error6 => new GoodsValidationError() { Code = 6, Error = ViewModelBase.StringService.GoodsError6 };
        public static GoodsValidationError Error7 => new GoodsValidationError() { Code = 7, Error = ViewModelBase.StringService.GoodsError7 };
        public static GoodsValidationError Error8 => new GoodsValidationError() { Code = 8, Error = ViewModelBase.StringService.GoodsError8 };
        public static GoodsValidationError Error9 => new GoodsValidationError() { Code = 9, Error = ViewModelBase.StringService.GoodsError9 };
        public static GoodsValidationError Error10 => new GoodsValidationError() { Code = 10, Error = ViewModelBase.StringService.GoodsError10 };
        public static GoodsValidationError Error11 => new GoodsValidationError() { Code = 11, Error = ViewModelBase.StringService.GoodsError11 };
        public static GoodsValidationError Error12 => new GoodsValidationError() { Code = 12, Error = ViewModelBase.StringService.GoodsError12 };
        public static GoodsValidationError Error13 => new GoodsValidationError() { Code = 13, Error = ViewModelBase.StringService.GoodsError13 };
        public static GoodsValidationError Error14 => new GoodsValidationError() { Code = 14, Error = ViewModelBase.StringService.GoodsError14 };
        public static GoodsValidationError Error15 => new GoodsValidationError() { Code = 15, Error = ViewModelBase.StringService.GoodsError15 };
        public static GoodsValidationError Error16 => new GoodsValidationError() { Code = 16, Error = ViewModelBase.StringService.GoodsError16 };
        public static GoodsValidationError Error17 => new GoodsValidationError() { Code = 17, Error = ViewModelBase.StringService.GoodsError17 };
        public static GoodsValidationError Error18 => new GoodsValidationError() { Code = 18, Error = ViewModelBase.StringService.GoodsError18 };
        public static GoodsValidationError Error19 => new GoodsValidationError() { Code = 19, Error = ViewModelBase.StringService.GoodsError19 };
        public static GoodsValidationError Error20 => new GoodsValidationError() { Code = 20, Error = ViewModelBase.StringService.GoodsError20 };
        public static GoodsValidationError Error21 => new GoodsValidationError() { Code = 21, Error = ViewModelBase.StringService.GoodsError21 };
        public static GoodsValidationError Error22 => new GoodsValidationError() { Code = 22, Error = ViewModelBase.StringService.GoodsError22 };
        public static GoodsValidationError Error23 => new GoodsValidationError() { Code = 23, Error = ViewModelBase.StringService.GoodsError23 };
        public static GoodsValidationError Error24 => new GoodsValidationError() { Code = 24, Error = ViewModelBase.StringService.GoodsError24 };
        public static GoodsValidationError Error25 => new GoodsValidationError() { Code = 25, Error = ViewModelBase.StringService.GoodsError25 };
        public static GoodsValidationError Error26 => new GoodsValidationError() { Code = 26, Error = ViewModelBase.StringService.GoodsError26 };
        public static GoodsValidationError Error27 => new GoodsValidationError() { Code = 27, Error = ViewModelBase.StringService.GoodsError27 };
        public static GoodsValidationError Error28 => new GoodsValidationError() { Code = 28, Error = ViewModelBase.StringService.GoodsError28 };
        public static GoodsValidationError Error29 => new GoodsValidationError() { Code = 29, Error = ViewModelBase.StringService.GoodsError29 };
        public static GoodsValidationError Error30 => new GoodsValidationError() { Code = 30, Error = ViewModelBase.StringService.GoodsError30 };
        public static GoodsValidationError Error31 => new GoodsValidationError() { Code = 31, Error = ViewModelBase.StringService.GoodsError31 };
        public static GoodsValidationError Error32 => new GoodsValidationError() { Code = 32, Error = ViewModelBase.StringService.GoodsError32 };
        public static GoodsValidationError Error33 => new GoodsValidationError() { Code = 33, Error = ViewModelBase.StringService.GoodsError33 };
        public static GoodsValidationError Error34 => new GoodsValidationError() { Code = 34, Error = ViewModelBase.StringService.GoodsError34 };
        public static GoodsValidationError Error35 => new GoodsValidationError() { Code = 35, Error = ViewModelBase.StringService.GoodsError35 };
        public static GoodsValidationError Error36 => new GoodsValidationError() { Code = 36, Error = ViewModelBase.StringService.GoodsError36 };
        public static GoodsValidationError Error37 => new GoodsValidationError() { Code = 37, Error = ViewModelBase.StringService.GoodsError37 };
        public static GoodsValidationError Error38 => new GoodsValidationError() { Code = 38, Error = ViewModelBase.StringService.GoodsError38 };
        public static GoodsValidationError Error39 => new GoodsValidationError() { Code = 39, Error = ViewModelBase.StringService.GoodsError39 };
        public static GoodsValidationError Error40 => new GoodsValidationError() { Code = 40, Error = ViewModelBase.StringService.GoodsError40 };
        public static GoodsValidationError Error41 => new GoodsValidationError() { Code = 41, Error = ViewModelBase.StringService.GoodsError41 };
        public static GoodsValidationError Error42 => new GoodsValidationError() { Code = 42, Error = ViewModelBase.StringService.GoodsError42 };
        public static GoodsValidationError Error43 => new GoodsValidationError() { Code = 43, Error = ViewModelBase.StringService.GoodsError43 };
        public static GoodsValidationError Error44 => new GoodsValidationError() { Code = 44, Error = ViewModelBase.StringService.GoodsError44 };
        public static GoodsValidationError Error45 => new GoodsValidationError() { Code = 45, Error = ViewModelBase.StringService.GoodsError45 };
        public static GoodsValidationError Error46 => new GoodsValidationError() { Code = 46, Error = ViewModelBase.StringService.GoodsError46 };
        public static GoodsValidationError Error47 => new GoodsValidationError() { Code = 47, Error = ViewModelBase.StringService.GoodsError47 };
        public static GoodsValidationError Error48 => new GoodsValidationError() { Code = 48, Error = ViewModelBase.StringService.GoodsError48 };
        /// <summary>
        /// Numbering skips from 48 to 50 here, so a search of Items for code 49 finds no entry.
        /// </summary>
        public static GoodsValidationError Error50 => new GoodsValidationError() { Code = 50, Error = ViewModelBase.StringService.GoodsError50 };
        public static GoodsValidationError Error51 => new GoodsValidationError() { Code = 51, Error = ViewModelBase.StringService.GoodsError51 };
        public static GoodsValidationError Error52 => new GoodsValidationError() { Code = 52, Error = ViewModelBase.StringService.GoodsError52 };
        public static GoodsValidationError Error53 => new GoodsValidationError() { Code = 53, Error = ViewModelBase.StringService.GoodsError53 };

        /// <summary>
        /// Starts empty and stays empty until InitErrors runs. It is public and settable, so other
        /// code can also replace or edit it.
        /// </summary>
        public static List<GoodsValidationError> Items { get; set; } = new List<GoodsValidationError>();

        /// <summary>
        /// Appends without clearing first, so calling it twice lists each code twice, giving 106
        /// entries instead of 53.
        /// </summary>
        public static void InitErrors()
        {
            // The binding flags limit the search to public static properties declared on this
            // class. The instance Error property is therefore skipped even though its name starts
            // with "Error", and Items gets exactly the 53 ErrorN entries. Their order is whatever
            // reflection returns, so look entries up by Code, not by position.
            foreach (var p in typeof(GoodsValidationError).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly).Where(x => x.Name.StartsWith("Error")).ToArray())
            {
                // A static property is read by passing null as the target, and this call runs the
                // getter, which builds a new instance.
                var e = (GoodsValidationError)p.GetValue(null);
                // Each stored entry is its own object, so comparing it by reference with a fresh
                // ErrorN read always fails; compare Code instead.
                Items.Add(e);
            }
        }
    }
}
