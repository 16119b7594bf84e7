/*
 * Serializes a completed WorkrouteInstance into a JSON object in the shared EntityWriterBase
 * builder. The free text is sent only when Other is set, the activity only when it exists with a
 * positive id, and the document link only when present; otherwise these are JSON null. Start and
 * End are always formatted as zero-padded date-time strings.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.WorkRoutes;

namespace MidaTo.Shared.EntityWriters
{
	public class DoneWorkrouteInstanceWriter : EntityWriterBase
	{
		WorkrouteInstance item;

		public DoneWorkrouteInstanceWriter(ref WorkrouteInstance item)
		{
			this.item = item;
		}

		public override string Write(ref StringBuilder stringBuilder)
		{
			// This check runs before anything is appended, so a missing item leaves the builder
			// empty.
			if (item == null)
			{
				throw new NullReferenceException();
			}
				
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "WorkrouteDoneId");
			writer.WriteValue(ref sb, item.WorkrouteDoneId);
			writer.WritePropertyName(ref sb, "WorkrouteInstanceId");
			writer.WriteValue(ref sb, item.Id);
			writer.WritePropertyName(ref sb, "Factor");
			writer.WriteValue(ref sb, item.Factor);
			writer.WritePropertyName(ref sb, "Other");
			// Specify is sent under "Other" only when Other is true; otherwise the property is
			// null even if Specify holds text.
			if (item.Other)
				writer.WriteValue(ref sb, item.Specify);
			else
				writer.WriteNull(ref sb);
			writer.WritePropertyName(ref sb, "WorkrouteActivityId");
			if (item.Activity != null && item.Activity.Id > 0)
				writer.WriteValue(ref sb, item.Activity.Id);
			else
				writer.WriteNull(ref sb);
			writer.WritePropertyName(ref sb, "Comments");
			writer.WriteValue(ref sb, item.Comment);
			writer.WritePropertyName(ref sb, "Done");
			writer.WriteValue(ref sb, item.Done);
			writer.WritePropertyName(ref sb, "Start");
			writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.Start.Year, item.Start.Month, item.Start.Day, item.Start.Hour, item.Start.Minute, item.Start.Second));
			writer.WritePropertyName(ref sb, "End");
			writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.End.Year, item.End.Month, item.End.Day, item.End.Hour, item.End.Minute, item.End.Second));
			writer.WritePropertyName(ref sb, "LinkToDocuments");
			if (item.LinkToDocuments == null)
				writer.WriteNull(ref sb);
			else
				writer.WriteValue(ref sb, item.LinkToDocuments);
			writer.EndObject(ref sb);

			return sb.ToString();
		}
	}
}
