/*
 * Serializes an ExternalApprover into a JSON object, sending the country's mobile prefix as a
 * number instead of text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.EntityWriters
{
	public class ExternalApproverWriter : EntityWriterBase
	{
		ExternalApprover item;

		public ExternalApproverWriter(ref ExternalApprover approver)
		{
			this.item = approver;
		}

		public override string Write(ref StringBuilder stringBuilder)
		{
			writer.StartObject(ref sb);
			// Id is written only when positive, so an approver without one goes out with no Id
			// property.
			if (item.Id > 0)
			{
				writer.WritePropertyName(ref sb, "Id");
				writer.WriteValue(ref sb, item.Id);
			}
			writer.WritePropertyName(ref sb, "VerificationCodeId");
			writer.WriteValue(ref sb, item.VerificationCodeId);
			writer.WritePropertyName(ref sb, "VerificationCode");
			writer.WriteValue(ref sb, item.VerificationCode);
			writer.WritePropertyName(ref sb, "Name");
			writer.WriteValue(ref sb, item.Name);
			writer.WritePropertyName(ref sb, "CompanyName");
			writer.WriteValue(ref sb, item.Company);
			writer.WritePropertyName(ref sb, "Email");
			writer.WriteValue(ref sb, item.Email);

			string prefix = item.Country.MobilePrefix;
			// Strips every leading plus, so "+46" becomes "46" and then 46. A null prefix throws
			// here, and an empty or non-numeric remainder makes Convert.ToInt32 throw a
			// FormatException.
			while (prefix.StartsWith("+"))
			{
				prefix = prefix.Substring(1, prefix.Length - 1);
			}

			writer.WritePropertyName(ref sb, "Prefix");
			writer.WriteValue(ref sb, Convert.ToInt32(prefix));
			writer.WritePropertyName(ref sb, "Mobile");
			writer.WriteValue(ref sb, item.MobileNumber);
			writer.WritePropertyName(ref sb, "ProjectId");
			writer.WriteValue(ref sb, item.ProjectId);
			writer.EndObject(ref sb);
			var response = sb.ToString();

			return response;
		}
    }
}
