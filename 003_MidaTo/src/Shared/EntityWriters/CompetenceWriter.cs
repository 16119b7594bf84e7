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
        /// The stringBuilder argument is ignored. Category and all three dates have to be set,
        /// because a null Category or date throws here.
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
            // DateTime values go through the writer's overload, which writes them in the invariant
            // culture without quotes, so the result is not a JSON string.
            writer.WriteValue(ref sb, item.CompletionDate.Value);

            writer.WritePropertyName(ref sb, "ExpirationDate");
            writer.WriteValue(ref sb, item.ExpiryDate.Value);

            writer.WritePropertyName(ref sb, "NotificationDate");
            writer.WriteValue(ref sb, item.NotifyDate.Value);

            writer.EndObject(ref sb);

            return sb.ToString();
        }
    }
}
