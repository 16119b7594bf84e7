/*
 * Provides a fixed set of machine validation errors, each pairing a numeric code with localized
 * text. Each ErrorN getter builds a new instance and reads its text from
 * ViewModelBase.StringService at that moment, so the string service must be ready before any of
 * them is read. InitErrors uses reflection to gather every public static property declared here
 * whose name starts with Error, which is Error0 to Error13, fourteen in all, and appends their
 * values to Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace  MidaTo.Shared.Models.Machines
{
    public class MachineValidationError
    {

        public int Code { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Each read returns a new object, so two reads of the same error are different instances
        /// with equal content.
        /// </summary>
        public static MachineValidationError Error0
        {
            get
            {
                return new MachineValidationError { Code = 0, Error = ViewModelBase.StringService.MachinesError0 };
            }
        }

        public static MachineValidationError Error1
        {
            get
            {
                return new MachineValidationError { Code = 1, Error = ViewModelBase.StringService.MachinesError1 };
            }
        }



        public static MachineValidationError Error2
        {
            get
            {
                return new MachineValidationError { Code = 2, Error = ViewModelBase.StringService.MachinesError2 };
            }
        }



        public static MachineValidationError Error3
        {
            get
            {
                return new MachineValidationError { Code = 3, Error = ViewModelBase.StringService.MachinesError3 };
            }
        }



        public static MachineValidationError Error4
        {
            get
            {
                return new MachineValidationError { Code = 4, Error = ViewModelBase.StringService.MachinesError4 };
            }
        }



        public static MachineValidationError Error5
        {
            get
            {
                return new MachineValidationError { Code = 5, Error = ViewModelBase.StringService.MachinesError5 };
            }
        }



        public static MachineValidationError Error6
        {
            get
            {
                return new MachineValidationError { Code = 6, Error = ViewModelBase.StringService.MachinesError6 };
            }
        }



        public static MachineValidationError Error7
        {
            get
            {
                return new MachineValidationError { Code = 7, Error = ViewModelBase.StringService.MachinesError7 };
            }
        }



        public static MachineValidationError Error8
        {
            get
            {
                return new MachineValidationError { Code = 8, Error = ViewModelBase.StringService.MachinesError8 };
            }
        }



        public static MachineValidationError Error9
        {
            get
            {
                return new MachineValidationError { Code = 9, Error = ViewModelBase.StringService.MachinesError9 };
            }
        }



        public static MachineValidationError Error10
        {
            get
            {
                return new MachineValidationError { Code = 10, Error = ViewModelBase.StringService.MachinesError10 };
            }
        }



        public static MachineValidationError Error11
        {
            get
            {
                return new MachineValidationError { Code = 11, Error = ViewModelBase.StringService.MachinesError11 };
            }
        }



        public static MachineValidationError Error12
        {
            get
            {
                return new MachineValidationError { Code = 12, Error = ViewModelBase.StringService.MachinesError12 };
            }
        }



        public static MachineValidationError Error13
        {
            get
            {
                return new MachineValidationError { Code = 13, Error = ViewModelBase.StringService.MachinesError13 };
            }
        }

        /// <summary>
        /// Created empty by the static constructor and stays empty until InitErrors runs.
        /// </summary>
        public static List<MachineValidationError> Items { get; set; }

        static MachineValidationError()
        {
            Items = new List<MachineValidationError>();
        }



        public static void InitErrors()
        {
            // Items is also static but is filtered out by the Error prefix, and the instance Error
            // property is excluded by BindingFlags.Static. Reflection does not promise declaration
            // order, so the order of Items need not follow the codes.
            foreach (var property in typeof(MachineValidationError)
                .GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Where(x => x.Name.StartsWith("Error")).ToArray())
            {
                var err = (MachineValidationError)property.GetValue(null);
                // Appends without clearing, so calling InitErrors twice leaves every error in
                // Items twice.
                Items.Add(err);
            }

        }


    }
}
