/*
 * Serializes a GoodsConsumption into one JSON-style object through the inherited writer and sb,
 * and returns the builder's text. Related entities (project, sub-project, flow and location) are
 * written as their ids, or null when absent. The goods part depends on whether the consumption is
 * new. An Id of 0 writes every commodity into a Goods array, while any other Id writes only the
 * first commodity's id together with the item's own Amount.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Goods.Consumption;

namespace MidaTo.Shared.EntityWriters
{
    public class GoodsConsumptionsWriter : EntityWriterBase
    {
        private GoodsConsumption item;
        
        /// <summary>
        /// Stores the reference only; the null check happens in Write.
        /// </summary>
        public GoodsConsumptionsWriter(ref GoodsConsumption item)
        {
            this.item = item;
            
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // Checked before StartObject, so a null item throws without leaving a half-written
            // object in the builder.
            if (item == null)
            {
                throw new NullReferenceException();
            }
            
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");

            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "Date");


            // Zero-padded local timestamp with no fraction or offset; for example, 8 hours 5
            // minutes 0 seconds gives T08:05:00.
            var dateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.Date.Year, item.Date.Month, item.Date.Day,
               item.Date.Hour, item.Date.Minute, item.Date.Second);

            writer.WriteValue(ref sb, dateStr);


            writer.WritePropertyName(ref sb, "Project");

            if (item.Project == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, item.Project.Id);
            }            
            

           
                
            // Project and SubProject are written independently, so a SubProject id can appear next
            // to a null Project.
            writer.WritePropertyName(ref sb, "SubProject");

            if (item.SubProject == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, item.SubProject.Id);
            }
                 
           
            writer.WritePropertyName(ref sb, "FlowId");

            if (item.Flow == null)
            {

                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, item.Flow.Id);
            }
                 

            writer.WritePropertyName(ref sb, "LocationId");

            if (item.Location == null)
            {
                writer.WriteNull(ref sb);

            }
            else
            {
                writer.WriteValue(ref sb, item.Location.Id);
            }
            

            writer.WritePropertyName(ref sb, "PriceWork");

            writer.WriteValue(ref sb, item.PriceWork);


            writer.WritePropertyName(ref sb, "Deviation");
            writer.WriteValue(ref sb, item.Deviation);

            writer.WritePropertyName(ref sb, "Change");
            writer.WriteValue(ref sb, item.Change);


            // DccNumber is written only for non-ordinary consumptions; for ordinary ones the key
            // is left out rather than written as null.
            if (!item.Ordinary)
            {
                writer.WritePropertyName(ref sb, "DccNumber");
                writer.WriteValue(ref sb, item.DccNumber);
            }
      
            writer.WritePropertyName(ref sb, "Comment");
            writer.WriteValue(ref sb, item.Comment);


            
            // Both branches write the same three keys, Goods, Commodity and Amount, in a different
            // order, and set the unused ones to null.
            if (item.Id == 0)
            {
                writer.WritePropertyName(ref sb, "Goods");

                if (item.Commodity == null)
                {
                    writer.WriteNull(ref sb);
                }
                else
                {
                    writer.StartArray(ref sb);

                    // Each commodity becomes one object carrying its own Id, Amount and Source; an
                    // empty list gives an empty array, not null.
                    foreach (var goodsItem in item.Commodity)
                    {
                        writer.StartObject(ref sb);

                        writer.WritePropertyName(ref sb, "Id");
                        writer.WriteValue(ref sb, goodsItem.Id);

                        writer.WritePropertyName(ref sb, "Amount");
                        writer.WriteValue(ref sb, goodsItem.Amount);

                        writer.WritePropertyName(ref sb, "Source");
                        writer.WriteValue(ref sb, goodsItem.Source);

                        writer.EndObject(ref sb);
                        
                    }
                    
                    writer.EndArray(ref sb);
                    
                }
                
                writer.WritePropertyName(ref sb, "Commodity");
                writer.WriteValue(ref sb, (string)null);

                writer.WritePropertyName(ref sb, "Amount");
                writer.WriteValue(ref sb, (string)null);
            }
            else
            {
                // edit
                writer.WritePropertyName(ref sb, "Commodity");

                // Only the first commodity is sent for an existing consumption: a list with ids 4,
                // 7 and 9 writes just 4. Per-commodity amounts are not used here; item.Amount is
                // written instead.
                if (item.Commodity == null || item.Commodity.Count == 0)
                {
                    writer.WriteNull(ref sb);

                }
                else
                {
                    writer.WriteValue(ref sb, item.Commodity[0].Id);    
                }
                
                writer.WritePropertyName(ref sb, "Amount");
                writer.WriteValue(ref sb, item.Amount);

                
                writer.WritePropertyName(ref sb, "Goods");
                writer.WriteValue(ref sb, (string) null);
            }

            writer.WritePropertyName(ref sb, "Offline");
            writer.WriteValue(ref sb, item.Offline);


            // Always written, even for online consumptions, in the same format as Date.
            writer.WritePropertyName(ref sb, "OfflineRegisteredDate");
            var offlineDateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.OfflineRegisteredDate.Year, item.OfflineRegisteredDate.Month, item.OfflineRegisteredDate.Day,
               item.OfflineRegisteredDate.Hour, item.OfflineRegisteredDate.Minute, item.OfflineRegisteredDate.Second);
            writer.WriteValue(ref sb, offlineDateStr);

            writer.EndObject(ref sb);

            return sb.ToString();
        }
    }
}
