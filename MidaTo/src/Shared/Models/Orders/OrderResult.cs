/*
 * Wraps a list of orders returned as "Result" in JSON, together with a numeric code and a message.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Orders;

namespace MidaTo.Shared.Models.Orders
{
    public class OrderResult: BaseResult
    {
        List<Order> items;

        public int Id { get; set; }

        public OrderValidationErrorCode InvalidMemberType
        {
            get
            {
                // Maps Id to the enum only when that value is defined; any other Id gives None.
                return Enum.IsDefined(typeof(OrderValidationErrorCode), Id) ? (OrderValidationErrorCode)Id : OrderValidationErrorCode.None;
            }
        }

        public string Message { get; set; }

        [JsonProperty("Result")]
        public List<Order> Items
        {
            get
            {
                if (items == null)
                {
                    items = new List<Order>();
                }
                return items;
            }
            // Null assignments are ignored, and the getter creates a list when needed, so Items is
            // never null.
            set { if (value != null) { items = value; } }
        }

        public int SubsequentOptionsCount { get; set; }

        public OrderResult()
        {
            items = new List<Order>();
            SubsequentOptionsCount = 0;
        }
    }
}
