/*
 * Column width settings read from JSON.
 */
using Newtonsoft.Json;


namespace MidaTo.Shared.Models
{
    public class TableColumnSizeInfo : BaseINamed
    {
        [JsonProperty("ColumnWidthType")]
        public string Name { get; set; }

        [JsonProperty("ColumnWidthSize")]
        public float Coef { get; set; }

        [JsonProperty("ColumnMaxLength")]
        public int MaxCount { get; set; }

        /// <summary>
        /// Separate from the inherited Id.
        /// </summary>
        public int ID { get; set; }
    }
    /// <summary>
    /// Named option that carries a width type string.
    /// </summary>
    public class ColumnSizeOptionInfo:BaseINamed
    {
       
        
        public string WidthType { get; set; }
    }
}
