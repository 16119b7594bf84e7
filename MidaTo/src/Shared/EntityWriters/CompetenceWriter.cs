using MidaTo.Shared.Models.CompetenceOverview;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    public class CompetenceWriter : EntityWriterBase
    {

        Competence item;

        public CompetenceWriter(ref Competence item)
        {
            this.item = item;
        }

        /// <summary>
        /// The stringBuilder argument is ignored. Category and the completion date have to be set
        /// (the rules check both); an expiry or notification date not set is written as null.
        /// </summary>
        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            // The server's "Id" is filled from AlternativeId, not from an Id property.
            writer.WriteValue(ref sb, item.AlternativeId);

            writer.WritePropertyName(ref sb, "CategoryId");
            writer.WriteValue(ref sb, item.Category.Id);

            writer.WritePropertyName(ref sb, "Comment");
            writer.WriteValue(ref sb, item.Comment);

            writer.WritePropertyName(ref sb, "CompletionDate");
            WriteDate(item.CompletionDate);

            writer.WritePropertyName(ref sb, "ExpirationDate");
            WriteDate(item.ExpiryDate);

            writer.WritePropertyName(ref sb, "NotificationDate");
            WriteDate(item.NotifyDate);

            writer.EndObject(ref sb);

            return sb.ToString();
        }

        /// <summary>
        /// A date as a JSON string (yyyy-MM-ddTHH:mm:ss), or null when it is not set.
        /// </summary>
        private void WriteDate(System.DateTime? date)
        {
            if (date.HasValue)
            {
                writer.WriteValue(ref sb, date.Value.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteNull(ref sb);
            }
        }
    }
}
