/*
 * Serializes one goods-production record into a JSON object and returns sb's full text. Output
 * goes through the writer and sb members inherited from EntityWriterBase. The constructor only
 * stores the record, and Write emits the properties in a fixed order. The Id decides the shape: an
 * Id of 0 sends the whole commodity list under Goods, and any other Id sends only the first
 * commodity as Product, together with the record's Amount. References to projects, sub-projects
 * and machines are reduced to their Id or null.
 */
using System;
using System.Text;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.EntityWriters
{
    public class GoodsProductionsWriter : EntityWriterBase
    {
        private GoodsProduction item;

        /// <summary>
        /// Only the reference is kept, so changes made to the object's properties before Write are
        /// still picked up.
        /// </summary>
        public GoodsProductionsWriter(ref GoodsProduction item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // A missing record fails here, before anything is appended to sb.
            if (this.item == null)
            {
                throw new NullReferenceException();
            }

            writer.StartObject(ref sb);
            
            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, this.item.Id);

            writer.WritePropertyName(ref sb, "Date");
            var date = this.item.Date;
            // Each part is zero-padded, so year 987, month 3 and hour 7 give "0987-03-..T07:..".
            // There are no fractional seconds and no time-zone suffix.
            writer.WriteValue(ref sb, String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second));

            writer.WritePropertyName(ref sb, "Project");
            if (this.item.Project == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.Project.Id);

            writer.WritePropertyName(ref sb, "SubProject");
            if (this.item.SubProject == null) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, this.item.SubProject.Id);

            // Id 0 takes the list branch. Both branches write Goods, Product and Amount, so the
            // object has the same keys either way, and the unused ones are written through the
            // string overload.
            if (this.item.Id == 0)
            {
                writer.WritePropertyName(ref sb, "Goods");
                // A null list writes null, while an empty list writes [].
                if (this.item.Commodity == null)
                {
                    writer.WriteNull(ref sb);
                }
                else
                {
                    writer.StartArray(ref sb);
                    foreach (GoodsItem goodsItem in this.item.Commodity)
                    {
                        writer.StartObject(ref sb);

                        writer.WritePropertyName(ref sb, "Id");
                        writer.WriteValue(ref sb, goodsItem.Id);
                        writer.WritePropertyName(ref sb, "Amount");
                        writer.WriteValue(ref sb, goodsItem.Amount);

                        writer.EndObject(ref sb);
                    }
                    writer.EndArray(ref sb);
                }

                writer.WritePropertyName(ref sb, "Product");
                writer.WriteValue(ref sb, (string)null);

                writer.WritePropertyName(ref sb, "Amount");
                writer.WriteValue(ref sb, (string)null);
            }
            else
            {
                writer.WritePropertyName(ref sb, "Product");
                // Only the first commodity counts here: with commodities whose Ids are 5 and 8,
                // Product is 5.
                if (this.item.Commodity == null || this.item.Commodity.Count == 0) writer.WriteNull(ref sb);
                else writer.WriteValue(ref sb, this.item.Commodity[0].Id);

                writer.WritePropertyName(ref sb, "Amount");
                writer.WriteValue(ref sb, this.item.Amount);

                writer.WritePropertyName(ref sb, "Goods");
                writer.WriteValue(ref sb, (string)null);
            }

            writer.WritePropertyName(ref sb, "FuelConsumption");
            if (this.item.FuelConsumption.HasValue) writer.WriteValue(ref sb, this.item.FuelConsumption.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Duration");
            if (this.item.Duration.HasValue) writer.WriteValue(ref sb, this.item.Duration.Value);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Machine");
            // A machine whose Id is int.MinValue is treated the same as no machine.
            if (this.item.Machine == null || this.item.Machine.Id == int.MinValue) writer.WriteNull(ref sb); 
            else writer.WriteValue(ref sb, this.item.Machine.Id);

            writer.WritePropertyName(ref sb, "Comment");
            writer.WriteValue(ref sb, this.item.Comment);

            writer.WritePropertyName(ref sb, "Offline");
            writer.WriteValue(ref sb, this.item.Offline);

            writer.WritePropertyName(ref sb, "OfflineRegisteredDate");
            DateTime registredDate = this.item.OfflineRegisteredDate;
            // Uses the same zero-padded layout as Date, applied to the offline registration time.
            string stringRegistredDate = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", registredDate.Year, registredDate.Month, registredDate.Day, registredDate.Hour, registredDate.Minute, registredDate.Second);
            writer.WriteValue(ref sb, stringRegistredDate);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
