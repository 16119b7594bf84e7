/*
 * Reports a goods registration save: Message, ProjectParam, a SubsequentOptionsCount and the saved
 * GoodsProxy items, which JSON supplies under the key Result.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using MidaTo.Shared.Models.Goods;
using Formatting = Newtonsoft.Json.Formatting;

namespace MidaTo.Shared.Models.Results.Goods
{
    public class SaveGoodsRegistrationResult : BaseResult
    {

        public int Id { get; set; }
        public String Message { get; set; }

        [JsonProperty("Result")]
        public List<GoodsProxy> Items { get; set; }

        /// <summary>
        /// Reads Id as a GoodsValidationErrorCode; an Id with no matching enum member becomes None.
        /// </summary>
        public GoodsValidationErrorCode InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(GoodsValidationErrorCode), Id) ? ((GoodsValidationErrorCode) Id) : GoodsValidationErrorCode.None;
            }
        }
        public ProjectParam ProjectParam { get; set; }
        public int SubsequentOptionsCount { get; set; }

        /// <summary>
        /// Only Items gets a default, an empty list; ProjectParam stays null.
        /// </summary>
        public SaveGoodsRegistrationResult()
        {
            Items = new List<GoodsProxy>();
        }
    }
}
