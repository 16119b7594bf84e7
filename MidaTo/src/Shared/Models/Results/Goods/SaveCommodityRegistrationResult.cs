/*
 * Reports a commodity registration save: a Message, the saved GoodsProxy items read from the JSON
 * key Result, and an Id code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.Models.Results.Goods
{
    public class SaveCommodityRegistrationResult : BaseResult
    {
		public int Id { get; set; }
		public string Message { get; set; }
		[JsonProperty("Result")]
        public List<GoodsProxy> Items { get; set; }

		/// <summary>
		/// An Id outside the defined CommodityValidationErrorCode values yields None.
		/// </summary>
		public CommodityValidationErrorCode InvalidMemberType
		{
			get
			{
                return Enum.IsDefined(typeof(CommodityValidationErrorCode), Id) ? ((CommodityValidationErrorCode) Id) : CommodityValidationErrorCode.None;
			}
		}

        public SaveCommodityRegistrationResult()
        {
            Items = new List<GoodsProxy>();
        }
    }
}
