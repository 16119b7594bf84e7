/*
 * Result of saving an order: the server Id, a message and the saved Order list, with Id also read
 * as a validation code.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.Orders;

namespace MidaTo.Shared.Models.Results.Orders
{
    public class SaveOrderResult : BaseResult
    {
        public int Id { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Newtonsoft maps the JSON key "Result" onto Items.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Result")]
        public List<Order> Items { get; set; }


        /// <summary>
        /// Returns the OrderValidationErrorCode equal to Id when that value is defined, otherwise
        /// None.
        /// </summary>
        public OrderValidationErrorCode InvalidMemberType
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(OrderValidationErrorCode), Id))
                    return OrderValidationErrorCode.None;
                return (OrderValidationErrorCode)Id;
            }
        }

        /// <summary>
        /// Items starts as an empty list, so it is non-null unless a later assignment sets it to
        /// null.
        /// </summary>
        public SaveOrderResult()
        {
            Items = new List<Order>();
        }
    }
}
