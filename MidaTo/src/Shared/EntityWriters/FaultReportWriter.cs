/*
 * Serializes a machine FaultReport into a JSON object. Part error codes, comments and meter
 * readings are always sent. The status, feedback, repair and SMS-to-submitter fields are added
 * only for a report that already has a positive Id, and the responsible users to notify by SMS
 * close the object in both cases.
 */
using System.Text;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Machines.FaultReports;
using System;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.EntityWriters
{
	public class FaultReportWriter : EntityWriterBase
	{
		FaultReport item;

		public FaultReportWriter(ref FaultReport item)
		{
			this.item = item;
		}

		public override string Write(ref StringBuilder stringBuilder)
		{
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "CanNotBeUsed");
			writer.WriteValue(ref sb, item.CanNotBeUsed);
			writer.WritePropertyName(ref sb, "ErrorCodes");
			writer.StartArray(ref sb);

			// Each entry is a small object pairing the part's Id with its error code's Id; the
			// array may end up empty.
			for (int i = 0; i < item.ErrorParts.Count; i++)
			{
				MachinePart part = item.ErrorParts[i];

				//Do not send error if error code is null.
				if (part.ErrorCode == null)
					continue;

				writer.StartObject(ref sb);
				writer.WritePropertyName(ref sb, "PartId");
				writer.WriteValue(ref sb, part.Id);
				writer.WritePropertyName(ref sb, "ErrorTypeId");
				writer.WriteValue(ref sb, part.ErrorCode.Id);
				writer.EndObject(ref sb);
			}

			writer.EndArray(ref sb);
			writer.WritePropertyName(ref sb, "Comments");

			// Missing comments are sent as an empty string, not null, unlike the meter readings
			// below.
			if (!string.IsNullOrEmpty(item.Comments))
				writer.WriteValue(ref sb, item.Comments);
			else
				writer.WriteValue(ref sb, string.Empty);

			writer.WritePropertyName(ref sb, "Kilometers");

			if (item.Kilometers.HasValue)
				writer.WriteValue(ref sb, item.Kilometers.Value);
			else
				writer.WriteNull(ref sb);

			writer.WritePropertyName(ref sb, "Hours");
			if (item.Hours.HasValue)
				writer.WriteValue(ref sb, item.Hours.Value);
			else
				writer.WriteNull(ref sb);

			//When editing 
			if (item.Id > 0)
			{
				writer.WritePropertyName(ref sb, "MachineId");
				writer.WriteValue(ref sb, item.Machine.Id);

				// StatusType is nested as an object carrying both the status Id and its Name.
				writer.WritePropertyName(ref sb, "StatusType");
				writer.StartObject(ref sb);
				writer.WritePropertyName(ref sb, "Id");
				writer.WriteValue(ref sb, item.ReportStatus.Id);
				writer.WritePropertyName(ref sb, "Name");
				writer.WriteValue(ref sb, item.ReportStatus.Name);
				writer.EndObject(ref sb);

				writer.WritePropertyName(ref sb, "Feedback");
				// Blank or whitespace-only feedback becomes an empty string.
				if (!string.IsNullOrWhiteSpace(item.Feedback))
					writer.WriteValue(ref sb, item.Feedback);
				else
					writer.WriteValue(ref sb, string.Empty);

				writer.WritePropertyName(ref sb, "BeeingFixedBy");

				// The user fixing the report is sent by AlternativeId, or as null when nobody is
				// set.
				if (item.BeingFixedBy != null)
					writer.WriteValue(ref sb, item.BeingFixedBy.AlternativeId);
				else
					writer.WriteNull(ref sb);

				writer.WritePropertyName(ref sb, "RepairedBy");

				if (!string.IsNullOrWhiteSpace(item.FixedBy))
					writer.WriteValue(ref sb, item.FixedBy);
				else
					writer.WriteValue(ref sb, string.Empty);

				// RepairedDate is left out entirely while DateRepaired equals DateTime.MinValue.
				if (!item.DateRepaired.Equals(DateTime.MinValue))
				{
					var fixedDate = item.DateRepaired;
					writer.WritePropertyName(ref sb, "RepairedDate");
					writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", fixedDate.Year, fixedDate.Month, fixedDate.Day, fixedDate.Hour, fixedDate.Minute, fixedDate.Second));
				}

				// SmsToSubmitter is only ever written as true; when false the property is omitted.
				if(item.SendSmsToSubmitter)
				{
					writer.WritePropertyName(ref sb, "SmsToSubmitter");
					writer.WriteValue(ref sb, item.SendSmsToSubmitter);
				}	
			}

			writer.WritePropertyName(ref sb, "SmsesToResponsible");
			writer.StartArray(ref sb);
			// Only users marked as selected are listed, by AlternativeId, and this array is
			// written for new and edited reports alike.
			for (int i = 0; i < item.ResponsibleUsers.Count; i++)
			{
				var user = item.ResponsibleUsers[i];
				if (user.LogicAttributeIsSelected)
				{
					writer.WriteValue(ref sb, user.AlternativeId);
				}
			}
			writer.EndArray(ref sb);


			writer.EndObject(ref sb);
			var response = sb.ToString();

			return response;
		}
	}
}
