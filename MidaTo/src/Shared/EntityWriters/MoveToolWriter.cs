/*
 * Serializes one tool move (the ids of the tools moved, the destination location's id, a comment
 * and a date) as an object through the inherited writer. It returns the string form of sb once the
 * object is closed.
 */
using System;
using System.Text;
using System.Globalization;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    public class MoveToolWriter : EntityWriterBase
    {
        private Models.Tools.MoveTools item;


        public MoveToolWriter(ref Models.Tools.MoveTools item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // A null item fails before anything is written.
            if (item == null)
            {
                throw new NullReferenceException();
            }

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "ToolIds");
            writer.StartArray(ref sb);
            // A null ToolsCollection still yields an empty ToolIds array, so the property is never
            // null.
            if (item.ToolsCollection != null)
            {
                for (int i = 0; i < item.ToolsCollection.Count; i++)
                {
                    writer.WriteValue(ref sb, item.ToolsCollection[i].Id);
                }
            }
            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "LocationId");
            if (item.Location != null)
                writer.WriteValue(ref sb, item.Location.Id);
            else
                writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Comments");
            writer.WriteValue(ref sb, item.Comment);

            writer.WritePropertyName(ref sb, "Date");
            // Invariant culture keeps the date text independent of the device's regional settings,
            // unlike the hand-built zero-padded pattern the other writers use.
            writer.WriteValue(ref sb, item.Date.ToString(CultureInfo.InvariantCulture));

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
