/*
 * Serializes a weather log entry into a JSON object and returns sb's text. The object holds the
 * project, sub-project and weather type Ids, the minimum and maximum temperature, and the comment.
 * Write appends to the inherited writer and sb. The log itself is not null-checked, while each
 * property that can be missing becomes null.
 */
using MidaTo.Shared.Models.Projects;

using System;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    public class WeatherLogWriter : EntityWriterBase
    {
        private WeatherLog weatherLog;

        public WeatherLogWriter(ref WeatherLog weatherLog)
        {
            this.weatherLog = weatherLog;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "ProjectId");
            if (weatherLog.Project == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, weatherLog.Project.Id);

            writer.WritePropertyName(ref sb, "SubProjectId");
            // A sub-project with Id -1 counts as none, just like a null sub-project.
            if (weatherLog.SubProject == null || weatherLog.SubProject.Id == -1) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, weatherLog.SubProject.Id);

            writer.WritePropertyName(ref sb, "WeatherTypeId");
            if (weatherLog.WeatherType == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, weatherLog.WeatherType.Id);

            writer.WritePropertyName(ref sb, "TempMin");
            // Each temperature is null when unset; TempMin and TempMax are written independently,
            // with no check that one is below the other.
            if (weatherLog.TempMin.HasValue) writer.WriteValue(ref sb, weatherLog.TempMin.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "TempMax");
            if (weatherLog.TempMax.HasValue) writer.WriteValue(ref sb, weatherLog.TempMax.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Comment");
            // Empty comments become null.
            if (!String.IsNullOrEmpty(weatherLog.Comment)) writer.WriteValue(ref sb, weatherLog.Comment);
            else writer.WriteNull(ref sb);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
