/*
 * Maps SJA items to drawable resources for status markers; the items are passed by ref but not
 * modified.
 */
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    class SJAResourceHelper
    {
        /// <summary>
        /// Severity 1 gives red, 2 grey and 3 green; any other value, including 0 or a negative,
        /// keeps the orange default.
        /// </summary>
        public static int GetSubtaskSeverityResource(ref Subtask item)
        {
            var orangeResource = Resource.Drawable.sja_subtask_severity_level_orange;
            switch (item.Severity)
            {
                case 1:
                    orangeResource = Resource.Drawable.sja_subtask_severity_level_red;
                    break;
                case 2:
                    orangeResource = Resource.Drawable.sja_subtask_severity_level_grey;
                    break;
                case 3:
                    orangeResource = Resource.Drawable.sja_subtask_severity_level_green;
                    break;
            }
            return orangeResource;
        }

        /// <summary>
        /// A participant without a signature gets the orange marker; any signature object, ready or
        /// not, gets red.
        /// </summary>
        public static int GetParticipantSignatureStatusResource(ref SJAParticipant item)
        {
            if (item.Signature == null)
                return Resource.Drawable.sja_subtask_severity_level_orange;
            return Resource.Drawable.sja_subtask_severity_level_red;
        }
    }
}
