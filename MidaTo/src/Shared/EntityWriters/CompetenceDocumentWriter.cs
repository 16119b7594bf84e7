/*
 * Serializes a competence document as a one-property JSON object whose link is the item's
 * S3FileName, using the inherited writer and builder; the stringBuilder argument is ignored.
 */
using MidaTo.Shared.Models.CompetenceOverview;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    public class CompetenceDocumentWriter : EntityWriterBase
    {
        CompetenceDocument item;

        public CompetenceDocumentWriter(ref CompetenceDocument item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "link");
            writer.WriteValue(ref sb, item.S3FileName);

            writer.EndObject(ref sb);

            return sb.ToString();
        }

    }
}
