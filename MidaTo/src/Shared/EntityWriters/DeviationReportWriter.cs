/*
 * Serializes one DeviationReport into a JSON object with a fixed property order, appends it to the
 * builder inherited from EntityWriterBase and returns that builder's text. Text fields that are
 * null or empty go out as JSON null, and the nullable cost goes out as null when unset. Both
 * timestamps become zero-padded "yyyy-MM-ddTHH:mm:ss" strings built field by field, with no time
 * zone and no fractional seconds.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MidaTo.Shared.Models.Projects;


namespace MidaTo.Shared.EntityWriters
{
	public class DeviationReportWriter : EntityWriterBase
	{
		DeviationReport item;

		public DeviationReportWriter (ref DeviationReport currentItem)
		{
			item = currentItem;
		}

		/// <summary>
		/// Reads only the item captured at construction. Each call appends to the same inherited
		/// builder, so the returned text covers everything written to it so far.
		/// </summary>
		public override string Write (ref StringBuilder stringBuilder)
		{
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "ProjectId");
			writer.WriteValue(ref sb, item.Project.Id);
			writer.WritePropertyName(ref sb, "Date");
			// Date is nullable and read through Value, so it must be set before Write is called; a
			// month of 3 is padded to "03".
			writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.Date.Value.Year, item.Date.Value.Month, item.Date.Value.Day, item.Date.Value.Hour, item.Date.Value.Minute, item.Date.Value.Second));
			writer.WritePropertyName(ref sb, "ReportedBy");
			if (string.IsNullOrEmpty(item.ReportedBy))
				writer.WriteNull(ref sb);
			else
				writer.WriteValue(ref sb, item.ReportedBy);
			writer.WritePropertyName(ref sb, "ReasonId");
			writer.WriteValue(ref sb, item.ReasonId);
			writer.WritePropertyName(ref sb, "RelationId");
			writer.WriteValue(ref sb, item.RelationId);
			writer.WritePropertyName(ref sb, "Topic");
			if (string.IsNullOrEmpty(item.Topic))
				writer.WriteNull(ref sb);
			else
				writer.WriteValue(ref sb, item.Topic);
			writer.WritePropertyName(ref sb, "Description");
			if (string.IsNullOrEmpty(item.Description))
				writer.WriteNull(ref sb);
			else
				writer.WriteValue(ref sb, item.Description);
			writer.WritePropertyName(ref sb, "Actions");
			if (string.IsNullOrEmpty(item.Actions))
				writer.WriteNull(ref sb);
			else
				writer.WriteValue(ref sb, item.Actions);
			writer.WritePropertyName(ref sb, "EstimatedCost");
			if (item.EstimatedCost.HasValue)
				writer.WriteValue(ref sb, item.EstimatedCost.Value);
			else
				writer.WriteNull(ref sb);
			writer.WritePropertyName(ref sb, "SeverityId");
			writer.WriteValue(ref sb, item.SeverityId);
			writer.WritePropertyName(ref sb, "SendEmailToProjectManager");
			writer.WriteValue(ref sb, item.SendEmailToProjectManager);
			writer.WritePropertyName(ref sb, "SendEmailToClient");
			writer.WriteValue(ref sb, item.SendEmailToClient);
			writer.WritePropertyName(ref sb, "Offline");
			writer.WriteValue(ref sb, item.Offline);
			writer.WritePropertyName(ref sb, "OfflineDate");
			// A value equal to DateTime.MinValue, which is also default(DateTime), is written as
			// this fixed string instead of being formatted.
			if (item.OfflineDate.Equals(DateTime.MinValue))
			{
				string invalidDate = "0001-01-01T00:00:00";
				writer.WriteValue(ref sb, invalidDate);
			}
			else
			{
				string offlintDate = string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.OfflineDate.Year, item.OfflineDate.Month, item.OfflineDate.Day, item.OfflineDate.Hour, item.OfflineDate.Minute, item.OfflineDate.Second);
				writer.WriteValue(ref sb, offlintDate);
			}
			writer.EndObject(ref sb);
			var response = sb.ToString();

			return response;
		}
	}
}
