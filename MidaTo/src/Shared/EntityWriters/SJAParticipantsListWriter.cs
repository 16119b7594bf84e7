/*
 * Serializes a list of participants as an array of objects through the inherited writer. Each
 * object holds the participant's Id, UntetheredName written as Name, CompanyName written as
 * Company, and the linked user's AlternativeId as UserId, or null when no user is linked. Returns
 * the string form of sb after the array closes.
 */
using System.Text;
using MidaTo.Shared.Models.SafeJobAnalysis;
using System.Collections.Generic;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    public class SJAParticipantsListWriter : EntityWriterBase
    {
        private IList<SJAParticipant> items;


        public SJAParticipantsListWriter(ref IList<SJAParticipant> items)
        {
            this.items = items;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartArray(ref sb);

            // items must be non-null because Count is read directly; an empty list writes an empty
            // array.
            for (int i = 0; i < items.Count; i++)
            {
                writer.StartObject(ref sb);

                // Each participant must be non-null because its fields are read without checks.
                SJAParticipant participant = items[i];

                writer.WritePropertyName(ref sb, "Id");
                writer.WriteValue(ref sb, participant.Id);

                writer.WritePropertyName(ref sb, "Name");
                writer.WriteValue(ref sb, participant.UntetheredName);

                writer.WritePropertyName(ref sb, "Company");
                writer.WriteValue(ref sb, participant.CompanyName);

                writer.WritePropertyName(ref sb, "UserId");
                if (participant.User != null)
                    writer.WriteValue(ref sb, participant.User.AlternativeId);
                else
                    writer.WriteNull(ref sb);

                writer.EndObject(ref sb);
            }

            writer.EndArray(ref sb);

            return sb.ToString();
        }
    }
}
