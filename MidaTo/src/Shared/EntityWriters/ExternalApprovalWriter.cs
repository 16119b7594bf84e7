/*
 * Serializes an external hours attestation as a JSON object naming the approver, the optional
 * device, and the ids of only the work-hour registrations marked as selected.
 */
using System.Text;
using Newtonsoft.Json;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.EntityWriters
{
	public class ExternalApprovalWriter : EntityWriterBase
	{
		ExternalHoursAttestation item;
		string device;

		public ExternalApprovalWriter(ExternalHoursAttestation item, string device)
		{
			this.item = item;
			this.device = device;
		}

		public override string Write(ref StringBuilder stringBuilder)
		{
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "ExternalApproverId");
			writer.WriteValue(ref sb, item.Approver.Id);
			// An empty or null device omits DeviceName entirely rather than writing null.
			if (!string.IsNullOrEmpty(device))
			{
				writer.WritePropertyName(ref sb, "DeviceName");
				writer.WriteValue(ref sb, device);
			}
			writer.WritePropertyName(ref sb, "WorkhourIds");
			writer.StartArray(ref sb);
			// With no selected registrations this still writes an empty array.
			for (int i = 0; i < item.SelectedWHRegistrations.Count; i++)
			{
				WHItem whItem = item.SelectedWHRegistrations[i];
				if (whItem.IsSelected)
				{
					writer.WriteValue(ref sb, whItem.Id);
				}
			}
			writer.EndArray(ref sb);
			writer.EndObject(ref sb);

			return sb.ToString();
		}
	
	}
}
