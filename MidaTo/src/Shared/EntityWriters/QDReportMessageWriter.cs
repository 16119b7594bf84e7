/*
 * Writes a message as an object with the given numeric id under ChatId and the text under Message,
 * returning the string form of sb.
 */
using System.Text;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    public class QDReportMessageWriter : EntityWriterBase
    {
        private int _id;
        private string _message;


        public QDReportMessageWriter(int id, string message)
        {
            _id = id;
            _message = message;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "ChatId");
            writer.WriteValue(ref sb, _id);

            writer.WritePropertyName(ref sb, "Message");
			// The message is passed through without any null or empty check.
			writer.WriteValue(ref sb, _message);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
