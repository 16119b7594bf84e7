/*
 * Defines four participant error kinds with codes 1 to 4. Each static property builds a new
 * instance on every access, reading its message from ViewModelBase.StringService at that moment.
 * InitErrors uses reflection to find the public static properties declared here whose names start
 * with "Error", and adds one instance of each to the shared Items list so callers can look errors
 * up by Code. Two reads of the same property give different objects, and Equals is not overridden,
 * so errors should be compared by Code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAParticipantError
    {
        public int Code { get; private set; }
        public string Error { get; private set; }

        public static SJAParticipantError Error1
        {
            get
            {
                return new SJAParticipantError
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.ExternParticipantkError1
                };
            }
        }

        public static SJAParticipantError Error2
        {
            get
            {
                return new SJAParticipantError
                {
                    Code = 2,
                    Error = ViewModelBase.StringService.ExternParticipantkError2
                };
            }
        }

        public static SJAParticipantError Error3
        {
            get
            {
                return new SJAParticipantError
                {
                    Code = 3,
                    Error = ViewModelBase.StringService.ExternParticipantkError3
                };
            }
        }

        public static SJAParticipantError Error4
        {
            get
            {
                return new SJAParticipantError
                {
                    Code = 4,
                    Error = ViewModelBase.StringService.ExternParticipantkError4
                };
            }
        }

        /// <summary>
        /// Filled only by InitErrors, and empty until it runs.
        /// </summary>
        public static List<SJAParticipantError> Items { get; } = new List<SJAParticipantError>();

        /// <summary>
        /// Items is never cleared here, so each further call appends another four entries. The name
        /// filter keeps Error1 to Error4 and skips Items, and the messages stay as they were read
        /// during this call.
        /// </summary>
        public static void InitErrors()
        {
            PropertyInfo[] infos = typeof(SJAParticipantError).GetProperties((BindingFlags.Static |
                                                                              BindingFlags.Public |
                                                                              BindingFlags.DeclaredOnly)).Where(
                x => x.Name.StartsWith("Error")).
                ToArray();
            foreach (var info in infos)
            {
                var value = (SJAParticipantError)info.GetValue(null, null);
                Items.Add(value);
            }
        }
    }
}
