/*
 * Serializes an ObservationSuggestion with its title, description, project, optional sub-project,
 * its type as an enum number, and the entries of ImagesToAttach under SaveImageUrls.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MidaTo.Shared.Models.IAS;

namespace MidaTo.Shared.EntityWriters
{
	public class ObservationSuggestionWriter : EntityWriterBase
	{
		ObservationSuggestion item;

		public ObservationSuggestionWriter(ObservationSuggestion item)
		{
			this.item = item;
		}

		public override string Write(ref StringBuilder stringBuilder)
		{
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "Title");
			writer.WriteValue(ref sb, item.Title);
			writer.WritePropertyName(ref sb, "Description");
			writer.WriteValue(ref sb, item.Description);
			writer.WritePropertyName(ref sb, "ProjectId");
			writer.WriteValue(ref sb, item.Project.Id);
			// SubProjectId is omitted rather than written as null when no sub-project is set.
			if (item.SubProject != null)
			{
				writer.WritePropertyName(ref sb, "SubProjectId");
				writer.WriteValue(ref sb, item.SubProject.Id);
			}
			writer.WritePropertyName(ref sb, "Type");
			// The IASType.Type enum is cast to its integer value, unlike IASWriter, which sends
			// IASType.Id.
			writer.WriteValue(ref sb, (int)item.IASType.Type);
			writer.WritePropertyName(ref sb, "SaveImageUrls");
			writer.StartArray(ref sb);
			// A null ImagesToAttach still yields an empty SaveImageUrls array.
			if (item.ImagesToAttach != null)
			{
				foreach (var image in item.ImagesToAttach)
				{
					writer.WriteValue(ref sb, image);
				}
			}
			writer.EndArray(ref sb);
			writer.EndObject(ref sb);
			var response = sb.ToString();

			return response;
		}
	}
}
