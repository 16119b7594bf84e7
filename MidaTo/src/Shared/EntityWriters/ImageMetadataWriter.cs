/*
 * Writes the metadata for an image as one JSON-style object: picture type, the ids of the items
 * the image belongs to, comment, position and offline information. The constructor copies the
 * values it needs from an ImageDTO into readonly fields, and Write reads only those fields. Later
 * changes to the DTO's properties therefore do not affect the output.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.EntityWriters
{
    public class ImageMetadataWriter : EntityWriterBase
    {
        private readonly int[] itemIds;
        private readonly int pictureType;
        private readonly double? acc;
        private readonly double? alt;
        private readonly double? lat;
        private readonly double? lon;
        private readonly bool? isNewRegistration;
        private readonly string comment;

        private readonly bool offline;
        private readonly DateTime offlineDate;
        private readonly string roadRef;
        private readonly string dateTimeTaken;

        public ImageMetadataWriter(ref int[] itemIds, ref ImageDTO dto)
        {


            pictureType = dto.PictureType;
            // The array itself is kept, not a copy of its contents, so changing its elements
            // before Write changes the Ids output.
            this.itemIds = itemIds;

            comment = dto.Comment;

            lat = dto.Latitude;

            lon = dto.Longitude;

            alt = dto.Altitude;

            acc = dto.Accuracy;

            isNewRegistration = dto.IsNewRegistration;

            offline = dto.Offline;
            offlineDate = dto.CreationTime;

            roadRef = dto.RoadReference;

            dateTimeTaken = dto.DateTimeStr;
        }


        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, pictureType);

            writer.WritePropertyName(ref sb, "Ids");
            // Ids is always an array; a null itemIds gives an empty one.
            writer.StartArray(ref sb);

            if (itemIds != null)
            {
                for (int i = 0; i < itemIds.Length; i++)
                {
                    writer.WriteValue(ref sb, itemIds[i]);
                }
     
            }
            writer.EndArray(ref sb);


            writer.WritePropertyName(ref sb, "Text");
            // A blank or whitespace-only comment becomes an empty string rather than null, unlike
            // the coordinates below.
            if (String.IsNullOrWhiteSpace(this.comment))
            {
                writer.WriteValue(ref sb, String.Empty);
            }
            else
            {
                writer.WriteValue(ref sb, this.comment);
            }

            writer.WritePropertyName(ref sb, "Lat");
            if (!this.lat.HasValue)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.lat.Value);
            }

            writer.WritePropertyName(ref sb, "Lon");
            if (!this.lon.HasValue)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.lon.Value);
            }

            writer.WritePropertyName(ref sb, "Altitude");
            if (!this.alt.HasValue)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.alt.Value);
            }

            writer.WritePropertyName(ref sb, "Accuracy");
            if (!this.acc.HasValue)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                // Accuracy is truncated toward zero to an integer, so 7.9 becomes 7.
                writer.WriteValue(ref sb, (int)this.acc.Value);
            }

            // RoadReference, Date and IsNewRegistration are left out entirely when absent instead
            // of being written as null.
            if (!String.IsNullOrEmpty(roadRef))
            {
                writer.WritePropertyName(ref sb, "RoadReference");
                writer.WriteValue(ref sb, roadRef);
            }

            if (!String.IsNullOrEmpty(dateTimeTaken))
            {
                writer.WritePropertyName(ref sb, "Date");
                writer.WriteValue(ref sb, dateTimeTaken);
            }

            if (isNewRegistration.HasValue)
            {
                writer.WritePropertyName(ref sb, "IsNewRegistration");
                writer.WriteValue(ref sb, isNewRegistration.Value);
            }

            writer.WritePropertyName(ref sb, "Offline");
            writer.WriteValue(ref sb, offline);


            // OfflineDate comes from the DTO's CreationTime and is always written, whatever the
            // offline flag says.
            writer.WritePropertyName(ref sb, "OfflineDate");
            var dateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", offlineDate.Year, offlineDate.Month, offlineDate.Day,
               offlineDate.Hour, offlineDate.Minute, offlineDate.Second);
            writer.WriteValue(ref sb, dateStr);

            writer.EndObject(ref sb);

            return sb.ToString();
        }
    }
}
