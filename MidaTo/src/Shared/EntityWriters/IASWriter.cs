/*
 * Serializes an ObservationSuggestion into a JSON object with its own Id, the project and type by
 * Id, and the title and description; SubProject is added only when one is set.
 * ObservationSuggestionWriter writes the same model with different property names and no Id.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MidaTo.Shared.Models.IAS;

namespace MidaTo.Shared.EntityWriters
{
	public class IASWriter : EntityWriterBase
	{
		ObservationSuggestion item;

		public IASWriter(ref ObservationSuggestion item)
		{
			this.item = item;
		}

		public override string Write(ref StringBuilder stringBuilder)
		{
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "Id");
			writer.WriteValue(ref sb, item.Id);
			writer.WritePropertyName(ref sb, "Project");
			writer.WriteValue(ref sb, item.Project.Id);
			if (item.SubProject != null)
			{
				writer.WritePropertyName(ref sb, "SubProject");
				writer.WriteValue(ref sb, item.SubProject.Id);
			}
			writer.WritePropertyName(ref sb, "Type");
			// Type carries the IASType's Id, not its enum value.
			writer.WriteValue(ref sb, item.IASType.Id);
			writer.WritePropertyName(ref sb, "Title");
			writer.WriteValue(ref sb, item.Title);
			writer.WritePropertyName(ref sb, "Description");
			writer.WriteValue(ref sb, item.Description);
			writer.EndObject(ref sb);
			var response = sb.ToString();

			return response;
		}

	}
}
