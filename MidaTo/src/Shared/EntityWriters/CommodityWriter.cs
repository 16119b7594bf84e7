/*
 * Turns one GoodsItem into a single object of nine named properties, appending name/value pairs to
 * sb through writer between StartObject and EndObject. It then returns sb's whole text, so
 * anything already in sb comes back with it. The item is stored by the constructor and read only
 * inside Write.
 */
using System.Text;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.EntityWriters
{
    public class CommodityWriter : EntityWriterBase
    {
        private GoodsItem item;

        public CommodityWriter(ref GoodsItem item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);
            writer.WritePropertyName(ref sb, "CategoryId");
            // Category and Unit are read without null checks, so both must be set on the item
            // before Write is called.
            writer.WriteValue(ref sb, item.Category.Id);
            writer.WritePropertyName(ref sb, "UnitId");
            writer.WriteValue(ref sb, item.Unit.Id);
            writer.WritePropertyName(ref sb, "Price");
            writer.WriteValue(ref sb, item.Price);
            writer.WritePropertyName(ref sb, "Amount");
            writer.WriteValue(ref sb, item.Amount);
            writer.WritePropertyName(ref sb, "Number");
            writer.WriteValue(ref sb, item.Number);
            writer.WritePropertyName(ref sb, "Name");
            // The "Name" property is filled from UntetheredName.
            writer.WriteValue(ref sb, item.UntetheredName);
            writer.WritePropertyName(ref sb, "Production");
            writer.WriteValue(ref sb, item.IsProduction);
            writer.WritePropertyName(ref sb, "Active");
            writer.WriteValue(ref sb, item.Active);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
