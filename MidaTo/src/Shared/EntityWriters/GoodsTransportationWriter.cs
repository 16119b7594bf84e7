/*
 * Turns one goods-transportation record into a JSON object and returns sb's text. Properties are
 * written in a fixed order through the inherited writer and sb. Related entities (vehicle,
 * trailer, project, sub-project, product, pickup and delivery locations) go out as their Id or
 * null, and nullable values as the value or null. Clock-like values are written as text in the "c"
 * format. DccNumber is the one property whose key appears only for non-ordinary records.
 */
using System;
using System.Text;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.EntityWriters
{
    public class GoodsTransportationWriter : EntityWriterBase
    {
        private GoodsTransportation item;

        /// <summary>
        /// Only the reference is kept, so property changes made before Write show up in the output.
        /// </summary>
        public GoodsTransportationWriter(ref GoodsTransportation item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // Fails before sb is touched when no record was given.
            if (this.item == null)
            {
                throw new NullReferenceException();
            }

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, this.item.Id);

            writer.WritePropertyName(ref sb, "Date");
            var date = this.item.Date;
            // Zero-padded to a yyyy-MM-ddTHH:mm:ss layout: hour 7, minute 5, second 0 becomes
            // "T07:05:00". There is no fractional part and no zone suffix.
            writer.WriteValue(ref sb, String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second));

            writer.WritePropertyName(ref sb, "Vehicle");
            // A vehicle whose Id is int.MinValue counts as absent; Trailer has no such check.
            if (this.item.Vehicle == null || this.item.Vehicle.Id == int.MinValue) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.Vehicle.Id);

            writer.WritePropertyName(ref sb, "Trailer");
            if (this.item.Trailer == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.Trailer.Id);

            writer.WritePropertyName(ref sb, "Project");
            if (this.item.Project == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.Project.Id);

            writer.WritePropertyName(ref sb, "SubProject");
            if (this.item.SubProject == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.SubProject.Id);

            writer.WritePropertyName(ref sb, "Product");
            if (this.item.Product == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.Product.Id);

            writer.WritePropertyName(ref sb, "NumberOfLoads");
            if (this.item.NumberOfLoads.HasValue) writer.WriteValue(ref sb, this.item.NumberOfLoads.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Amount");
            // Amount is written as is and is never null, unlike AmountTrailer below.
            writer.WriteValue(ref sb, this.item.Amount);

            writer.WritePropertyName(ref sb, "AmountTrailer");
            if (this.item.AmountTrailer.HasValue) writer.WriteValue(ref sb, this.item.AmountTrailer.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "PickedUpAt");
            // Each location is sent twice: as the Id of a chosen location, and separately as free
            // text under PickedUpAtString.
            if (this.item.PickedUpLocation == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.PickedUpLocation.Id);

            writer.WritePropertyName(ref sb, "PickedUpAtString");
            writer.WriteValue(ref sb, this.item.PickedUpLocationString);

            writer.WritePropertyName(ref sb, "PickedUpClock");
            if (!this.item.PickedUpClock.HasValue) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.PickedUpClock.Value.ToString("c"));

            writer.WritePropertyName(ref sb, "DeliveredTo");
            if (this.item.DeliveredLocation == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.DeliveredLocation.Id);

            writer.WritePropertyName(ref sb, "DeliveredToString");
            writer.WriteValue(ref sb, this.item.DeliveredLocationString);

            writer.WritePropertyName(ref sb, "DeliveredClock");
            if (!this.item.DeliveredClock.HasValue) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.DeliveredClock.Value.ToString("c"));

            writer.WritePropertyName(ref sb, "Latency");
            if (!this.item.Latency.HasValue) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.Latency.Value.ToString("c"));

            writer.WritePropertyName(ref sb, "WorkingHours");
            if (!this.item.WorkingHours.HasValue) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.WorkingHours.Value.ToString("c"));

            writer.WritePropertyName(ref sb, "Kilometre");
            if (this.item.Kilometre.HasValue) writer.WriteValue(ref sb, this.item.Kilometre.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "AgreedCost");
            if (this.item.AgreedCost.HasValue) writer.WriteValue(ref sb, this.item.AgreedCost.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "PriceWork");
            writer.WriteValue(ref sb, this.item.PriceWork);

            writer.WritePropertyName(ref sb, "Deviation");
            writer.WriteValue(ref sb, this.item.Deviation);

            writer.WritePropertyName(ref sb, "Change");
            writer.WriteValue(ref sb, this.item.Change);

            // Ordinary records leave the DccNumber key out entirely instead of writing null.
            if (!this.item.Ordinary)
            {
                writer.WritePropertyName(ref sb, "DccNumber");
                writer.WriteValue(ref sb, this.item.DccNumber);
            }

            writer.WritePropertyName(ref sb, "Comment");
            writer.WriteValue(ref sb, this.item.Comment);

            writer.WritePropertyName(ref sb, "Offline");
            writer.WriteValue(ref sb, this.item.Offline);

            writer.WritePropertyName(ref sb, "OfflineRegisteredDate");
            DateTime registredDate = this.item.OfflineRegisteredDate;
            // Uses the same zero-padded layout as Date, for the offline registration time.
            string stringRegistredDate = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", registredDate.Year, registredDate.Month, registredDate.Day, registredDate.Hour, registredDate.Minute, registredDate.Second);
            writer.WriteValue(ref sb, stringRegistredDate);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
