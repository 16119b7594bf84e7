/*
 * Pairs numeric codes with localized messages for deviation report validation. Each static ErrorN
 * property builds a fresh instance whose text is read from ViewModelBase.StringService when the
 * getter runs. InitErrors uses reflection to gather those properties into the shared Items list.
 * Items starts empty and stays empty until InitErrors is called, so StringService has to be ready
 * before that call.
 */
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaTo.Shared.Models.Projects
{
    public class DeviationReportValidationError
    {
        public int Code { get; set; }
        public string Error { get; set; }

        /// <summary>
        /// Each read returns a new object, so two reads of Error1 are never the same reference;
        /// compare errors by Code rather than by identity.
        /// </summary>
        public static DeviationReportValidationError Error1
        {
            get
            {
                return new DeviationReportValidationError() { Code = 1, Error = ViewModelBase.StringService.DeviationError1 };
            }
        }

        public static DeviationReportValidationError Error2
        {
            get
            {
                return new DeviationReportValidationError() { Code = 2, Error = ViewModelBase.StringService.DeviationError2 };
            }
        }

        public static DeviationReportValidationError Error3
        {
            get
            {
                return new DeviationReportValidationError() { Code = 3, Error = ViewModelBase.StringService.DeviationError3 };
            }
        }

        public static DeviationReportValidationError Error4
        {
            get
            {
                return new DeviationReportValidationError() { Code = 4, Error = ViewModelBase.StringService.DeviationError4 };
            }
        }

        public static DeviationReportValidationError Error5
        {
            get
            {
                return new DeviationReportValidationError() { Code = 5, Error = ViewModelBase.StringService.DeviationError5 };
            }
        }
        public static DeviationReportValidationError Error6
        {
            get
            {
                return new DeviationReportValidationError() { Code = 6, Error = ViewModelBase.StringService.DeviationError6 };
            }
        }
        public static DeviationReportValidationError Error7
        {
            get
            {
                return new DeviationReportValidationError() { Code = 7, Error = ViewModelBase.StringService.DeviationError7 };
            }
        }
        public static DeviationReportValidationError Error8
        {
            get
            {
                return new DeviationReportValidationError() { Code = 8, Error = ViewModelBase.StringService.DeviationError8 };
            }
        }

        /// <summary>
        /// Error9 keeps Code 9 but takes its text from GoodsError50 instead of a DeviationError
        /// entry.
        /// </summary>
        public static DeviationReportValidationError Error9
        {
            get
            {
                return new DeviationReportValidationError()
                {
                    Code = 9,
                    Error = ViewModelBase.StringService.GoodsError50
                };
            }
        }

        public static List<DeviationReportValidationError> Items { get; set; }

        /// <summary>
        /// The static constructor only creates the empty list; nothing is added here.
        /// </summary>
        static DeviationReportValidationError()
        {
            Items = new List<DeviationReportValidationError>();
        }

        public static void InitErrors()
        {
            // Asking only for static properties leaves out the instance Error property. Items does
            // not start with "Error", so only the ErrorN getters match. The list order follows
            // whatever order GetProperties returns, which .NET does not guarantee.
            var properties = typeof(DeviationReportValidationError)
                .GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(x => x.Name.StartsWith("Error"))
                .ToArray();

            // Every call appends, so calling InitErrors twice puts each error in Items twice. Each
            // message is captured as StringService held it at that moment.
            foreach(var prop in properties)
            {
                DeviationReportValidationError item = (DeviationReportValidationError)prop.GetValue(null, null);
                Items.Add(item);
            }
        }
    }
}
