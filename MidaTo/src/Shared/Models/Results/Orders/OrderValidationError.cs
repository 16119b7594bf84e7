/*
 * Builds numbered order validation errors and gathers them into a static catalogue. Each ErrorN
 * getter returns a new instance that pairs a fixed Code, from 0 to 15, with text read from
 * ViewModelBase.StringService at that moment. The static constructor starts Items empty, and
 * InitErrors fills it by calling every static ErrorN getter through reflection. StringService must
 * be set before any getter or InitErrors runs, or the property access throws
 * NullReferenceException.
 */
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaTo.Shared.Models.Results.Orders
{
    /// <summary>
    /// Pairs a numeric Code with display text. The static members and Items act as a catalogue
    /// shared by all code in the process.
    /// </summary>
    public class OrderValidationError
    {
        public int Code { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// Every read makes a new instance and fetches the current text, so the same instance is
        /// never returned twice.
        /// </summary>
        public static OrderValidationError Error0
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 0,
                    Error =
                        ViewModelBase.StringService.OrderError0
                };
            }
        }

        public static OrderValidationError Error1
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.OrderError1
                };
            }
        }

        public static OrderValidationError Error2
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 2,
                    Error = ViewModelBase.StringService.OrderError2
                };
            }
        }

        public static OrderValidationError Error3
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 3,
                    Error = ViewModelBase.StringService.OrderError3
                };
            }
        }

        public static OrderValidationError Error4
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 4,
                    Error = ViewModelBase.StringService.OrderError4
                };
            }
        }

        public static OrderValidationError Error5
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 5,
                    Error = ViewModelBase.StringService.OrderError5
                };
            }
        }

        public static OrderValidationError Error6
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 6,
                    Error = ViewModelBase.StringService.OrderError6
                };
            }
        }

        public static OrderValidationError Error7
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 7,
                    Error = ViewModelBase.StringService.OrderError7
                };
            }
        }

        public static OrderValidationError Error8
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 8,
                    Error = ViewModelBase.StringService.OrderError8
                };
            }
        }

        public static OrderValidationError Error9
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 9,
                    Error = ViewModelBase.StringService.OrderError9
                };
            }
        }

        public static OrderValidationError Error10
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 10,
                    Error = ViewModelBase.StringService.OrderError10
                };
            }
        }
        
        public static OrderValidationError Error11
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 11,
                    Error = ViewModelBase.StringService.OrderError11
                };
            }
        }
        
        public static OrderValidationError Error12
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 12,
                    Error = ViewModelBase.StringService.OrderError12
                };
            }
        }
        
        public static OrderValidationError Error13
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 13,
                    Error = ViewModelBase.StringService.OrderError13
                };
            }
        }

        public static OrderValidationError Error14
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 14,
                    Error = ViewModelBase.StringService.OrderError14
                };
            }
        }

        public static OrderValidationError Error15
        {
            get
            {
                return new OrderValidationError()
                {
                    Code = 15,
                    Error = ViewModelBase.StringService.OrderError15
                };
            }
        }


        /// <summary>
        /// Catalogue that InitErrors fills. Its public setter lets any code replace the list
        /// outright.
        /// </summary>
        public static List<OrderValidationError> Items { get; set; }

        /// <summary>
        /// The static constructor runs before any static member is first used, so Items is an empty
        /// list, not null, before InitErrors.
        /// </summary>
        static OrderValidationError()
        {
            Items = new List<OrderValidationError>();
        }

        /// <summary>
        /// Finds each static property whose name starts with "Error" (Error0 to Error15, so 16 of
        /// them; the instance property Error is left out by the Static flag) and appends a fresh
        /// instance of each to Items. Items is never cleared, so calling this twice leaves 32
        /// entries.
        /// </summary>
        public static void InitErrors()
        {
            // The order follows GetProperties, which reflection does not promise to match
            // declaration order, so look entries up by Code rather than by index.
            var fields = typeof(OrderValidationError).GetProperties(BindingFlags.NonPublic |
                                                                       BindingFlags.Public | BindingFlags.Static)
                .Where(x => x.Name.StartsWith("Error")).ToArray();

            foreach (var fieldInfo in fields)
            {
                // GetValue(null) runs the static getter, so each entry keeps the StringService
                // text of this moment and does not follow later changes.
                var error = (OrderValidationError) fieldInfo.GetValue(null);

                OrderValidationError.Items.Add(error);
            }
        }
    }
}
