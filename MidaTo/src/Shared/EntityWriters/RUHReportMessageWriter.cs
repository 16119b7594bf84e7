/*
 * Writes a message as an object with the given numeric id under ReportId and the text under
 * Message, returning the string form of sb.
 */
using System.Text;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    public class RUHReportMessageWriter : EntityWriterBase
    {
        private int _id;
        private string _message;


        public RUHReportMessageWriter(int id, string message)
        {
            _id = id;
            _message = message;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "ReportId");
            // This has the same shape as QDReportMessageWriter except for this property name; the
            // message is likewise written unchecked.
            writer.WriteValue(ref sb, _id);

            writer.WritePropertyName(ref sb, "Message");
			writer.WriteValue(ref sb, _message);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
