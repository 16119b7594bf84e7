/*
 * Defines eight subtask error kinds with codes 1 to 8. Each static property builds a new instance
 * whose message is read from ViewModelBase.StringService at the moment of access. InitErrors
 * reflects over the public static properties declared on this class, keeps those whose names start
 * with "Error", and adds a fresh instance of each to the shared Items list; the name filter leaves
 * out the Items property itself. Because the class does not override Equals, two reads of the same
 * error are different objects, and Code is the value to compare.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJASubtaskError
    {
        /// <summary>
        /// Code and Error have private setters, so only the object initializers in this class can
        /// set them.
        /// </summary>
        public int Code { get; private set; }
        public string Error { get; private set; }

        public static SJASubtaskError Error1
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.SubtaskError1
                };
            }
        }

        public static SJASubtaskError Error2
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 2,
                    Error = ViewModelBase.StringService.SubtaskError2
                };
            }
        }

        public static SJASubtaskError Error3
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 3,
                    Error = ViewModelBase.StringService.SubtaskError3
                };
            }
        }

        public static SJASubtaskError Error4
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 4,
                    Error = ViewModelBase.StringService.SubtaskError4
                };
            }
        }

        public static SJASubtaskError Error5
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 5,
                    Error = ViewModelBase.StringService.SubtaskError5
                };
            }
        }

        public static SJASubtaskError Error6
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 6,
                    Error = ViewModelBase.StringService.SubtaskError6
                };
            }
        }

        public static SJASubtaskError Error7
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 7,
                    Error = ViewModelBase.StringService.SubtaskError7
                };
            }
        }

        /// <summary>
        /// Code 8 takes its text from SJAError24, the same string that SJAValidationError uses for
        /// its code 24, so both show the same message.
        /// </summary>
        public static SJASubtaskError Error8
        {
            get
            {
                return new SJASubtaskError
                {
                    Code = 8,
                    Error = ViewModelBase.StringService.SJAError24
                };
            }
        }

        /// <summary>
        /// Empty until InitErrors runs. This class never clears it, so calling InitErrors twice
        /// leaves two entries for each code.
        /// </summary>
        public static List<SJASubtaskError> Items { get; } = new List<SJASubtaskError>();

        /// <summary>
        /// Messages are captured during this call; later changes to the StringService text do not
        /// reach Items, although the Error properties read it again each time.
        /// </summary>
        public static void InitErrors()
        {
            PropertyInfo[] infos = typeof(SJASubtaskError).GetProperties((BindingFlags.Static |
                                                                          BindingFlags.Public |
                                                                          BindingFlags.DeclaredOnly)).Where(
                x => x.Name.StartsWith("Error")).
                ToArray();
            foreach (var info in infos)
            {
                // The cast holds because every property that passes the filter returns
                // SJAValidationError's sibling type declared here, and GetValue takes null as the
                // target for a static property.
                var value = (SJASubtaskError)info.GetValue(null, null);
                Items.Add(value);
            }
        }
    }
}
