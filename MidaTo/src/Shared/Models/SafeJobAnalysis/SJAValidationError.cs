/*
 * Defines twenty-five safe job analysis validation error kinds with codes 0 to 24. Each ErrorN
 * property pairs Code N with StringService.SJAErrorN and builds a new instance on every access, so
 * the message reflects the string service's text at that moment. InitErrors collects one instance
 * of each into the shared Items list through reflection over the public static properties declared
 * on this class whose names start with "Error". Callers can then find an error by Code in Items or
 * read a single property directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAValidationError
    {
        /// <summary>
        /// Code and Error have private setters, so instances can only be built through the
        /// properties of this class.
        /// </summary>
        public int Code { get; private set; }
        public string Error { get; private set; }

        /// <summary>
        /// Numbering starts at 0 here, while the participant and subtask error classes start at 1.
        /// </summary>
        public static SJAValidationError Error0
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 0,
                    Error = ViewModelBase.StringService.SJAError0
                };
            }
        }

        /// <summary>
        /// Every read returns a new object, and the class has no Equals override, so Error1 ==
        /// Error1 is false; compare by Code instead.
        /// </summary>
        public static SJAValidationError Error1
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.SJAError1
                };
            }
        }

        public static SJAValidationError Error2
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 2,
                    Error = ViewModelBase.StringService.SJAError2
                };
            }
        }

        public static SJAValidationError Error3
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 3,
                    Error = ViewModelBase.StringService.SJAError3
                };
            }
        }

        public static SJAValidationError Error4
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 4,
                    Error = ViewModelBase.StringService.SJAError4
                };
            }
        }

        public static SJAValidationError Error5
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 5,
                    Error = ViewModelBase.StringService.SJAError5
                };
            }
        }

        public static SJAValidationError Error6
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 6,
                    Error = ViewModelBase.StringService.SJAError6
                };
            }
        }

        public static SJAValidationError Error7
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 7,
                    Error = ViewModelBase.StringService.SJAError7
                };
            }
        }

        public static SJAValidationError Error8
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 8,
                    Error = ViewModelBase.StringService.SJAError8
                };
            }
        }

        public static SJAValidationError Error9
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 9,
                    Error = ViewModelBase.StringService.SJAError9
                };
            }
        }

        public static SJAValidationError Error10
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 10,
                    Error = ViewModelBase.StringService.SJAError10
                };
            }
        }

        public static SJAValidationError Error11
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 11,
                    Error = ViewModelBase.StringService.SJAError11
                };
            }
        }

        public static SJAValidationError Error12
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 12,
                    Error = ViewModelBase.StringService.SJAError12
                };
            }
        }

        public static SJAValidationError Error13
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 13,
                    Error = ViewModelBase.StringService.SJAError13
                };
            }
        }

        public static SJAValidationError Error14
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 14,
                    Error = ViewModelBase.StringService.SJAError14
                };
            }
        }

        public static SJAValidationError Error15
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 15,
                    Error = ViewModelBase.StringService.SJAError15
                };
            }
        }

        public static SJAValidationError Error16
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 16,
                    Error = ViewModelBase.StringService.SJAError16
                };
            }
        }

        public static SJAValidationError Error17
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 17,
                    Error = ViewModelBase.StringService.SJAError17
                };
            }
        }

        public static SJAValidationError Error18
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 18,
                    Error = ViewModelBase.StringService.SJAError18
                };
            }
        }

        public static SJAValidationError Error19
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 19,
                    Error = ViewModelBase.StringService.SJAError19
                };
            }
        }

        public static SJAValidationError Error20
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 20,
                    Error = ViewModelBase.StringService.SJAError20
                };
            }
        }

        public static SJAValidationError Error21
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 21,
                    Error = ViewModelBase.StringService.SJAError21
                };
            }
        }

        public static SJAValidationError Error22
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 22,
                    Error = ViewModelBase.StringService.SJAError22
                };
            }
        }

        public static SJAValidationError Error23
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 23,
                    Error = ViewModelBase.StringService.SJAError23
                };
            }
        }

        /// <summary>
        /// SJASubtaskError.Error8 reads this same SJAError24 string, so that class's code 8 and
        /// this code 24 show identical text.
        /// </summary>
        public static SJAValidationError Error24
        {
            get
            {
                return new SJAValidationError
                {
                    Code = 24,
                    Error = ViewModelBase.StringService.SJAError24
                };
            }
        }

        /// <summary>
        /// Empty until InitErrors runs; nothing in this class clears it.
        /// </summary>
        public static List<SJAValidationError> Items { get; } = new List<SJAValidationError>();

        /// <summary>
        /// Each call appends all twenty-five entries again. The filter skips Items, whose name does
        /// not start with "Error", and the messages stay as read during this call.
        /// </summary>
        public static void InitErrors()
        {
            PropertyInfo[] infos = typeof(SJAValidationError).GetProperties((BindingFlags.Static |
                                                                             BindingFlags.Public |
                                                                             BindingFlags.DeclaredOnly)).Where(
                x => x.Name.StartsWith("Error")).
                ToArray();
            foreach (var info in infos)
            {
                // GetValue takes null as the target because the properties are static; every
                // matched property returns this type, so the cast holds.
                var value = (SJAValidationError)info.GetValue(null, null);
                Items.Add(value);
            }
        }
    }
}
