/*
 * Serializes a trip log into a JSON object and returns sb's text. The object holds the date and
 * start time, project, sub-project, work description and rate by Id, the original and current
 * distance, and the trip flags and text. It ends with arrays of additions and waypoints. Write
 * appends to the inherited writer and sb, and the log itself is not null-checked. Additions and
 * Waypoints may each be null, which writes null instead of an array.
 */
using System;
using System.Text;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Triplog;

namespace MidaTo.Shared.EntityWriters
{
    public class TriplogWriter : EntityWriterBase
    {
        private Triplog item;

        public TriplogWriter(ref Triplog item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "Date");
            DateTime date = item.Date;
            // Seconds are forced to 0, so a time of 08:15:42 is sent as "T08:15:00"; the other
            // parts are zero-padded.
            string sDate = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
            writer.WriteValue(ref sb, sDate);

            writer.WritePropertyName(ref sb, "StartTime");
            // Written in the "c" constant format, for example 07:30:00 for a TimeSpan of seven and
            // a half hours.
            writer.WriteValue(ref sb, this.item.StartTime.ToString("c"));

            writer.WritePropertyName(ref sb, "ProjectId");
            if (item.Project != null) writer.WriteValue(ref sb, item.Project.Id);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "SubProjectId");
            if (item.SubProject != null) writer.WriteValue(ref sb, item.SubProject.Id);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "WorkDescriptionId");
            if (item.WorkDescription != null) writer.WriteValue(ref sb, item.WorkDescription.Id);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "RateId");
            if (item.Rate != null) writer.WriteValue(ref sb, item.Rate.Id);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "DistanceOriginal");
            // Both the original and the current distance are sent, each as null when unset.
            if (item.DistanceOriginal.HasValue) writer.WriteValue(ref sb, item.DistanceOriginal.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Distance");
            if (item.Distance.HasValue) writer.WriteValue(ref sb, item.Distance.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Comment");
            // Empty Comment and Purpose values both become null.
            if (!String.IsNullOrEmpty(item.Comment)) writer.WriteValue(ref sb, item.Comment);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "RoundTrip");
            // The key is RoundTrip, filled from IsRoundTrip.
            writer.WriteValue(ref sb, item.IsRoundTrip);

            writer.WritePropertyName(ref sb, "Purpose");
            if (!String.IsNullOrEmpty(item.Purpose)) writer.WriteValue(ref sb, item.Purpose);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Additions");
            if (item.Additions == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.StartArray(ref sb);
                for (int i = 0; i < item.Additions.Count; i++)
                {
                    writer.StartObject(ref sb);
                    writer.WritePropertyName(ref sb, "Id");
                    writer.WriteValue(ref sb, item.Additions[i].Id);

                    writer.WritePropertyName(ref sb, "Comment");
                    // An addition's comment is sent only when the addition requires one; otherwise
                    // null is written even if text is present.
                    if (item.Additions[i].IsCommentRequired) writer.WriteValue(ref sb, item.Additions[i].Comment);
                    else writer.WriteNull(ref sb);

                    // The Amount key appears only for additions with HasAmount, so objects in the
                    // same array can have different keys.
                    if (item.Additions[i].HasAmount)
                    {
                        writer.WritePropertyName(ref sb, "Amount");
                        writer.WriteValue(ref sb, item.Additions[i].Amount);
                    }

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);
            }

            writer.WritePropertyName(ref sb, "Waypoints");
            if (item.Waypoints == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.StartArray(ref sb);
                for (int i = 0; i < item.Waypoints.Count; i++)
                {
                    writer.StartObject(ref sb);
                    writer.WritePropertyName(ref sb, "Name");
                    writer.WriteValue(ref sb, item.Waypoints[i].Name);

                    writer.WritePropertyName(ref sb, "Latitude");
                    // Lat and Lon are read through .Value with no HasValue check, so every
                    // waypoint must have both coordinates.
                    writer.WriteValue(ref sb, item.Waypoints[i].Lat.Value);

                    writer.WritePropertyName(ref sb, "Longitude");
                    writer.WriteValue(ref sb, item.Waypoints[i].Lon.Value);

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);
            }

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
