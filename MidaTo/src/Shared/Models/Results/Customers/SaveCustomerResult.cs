/*
 * Reports a customer save: the saved CustomerEx and an integer Result code, which
 * InvalidMemberType reads as a CustomerExErrorType.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Customers;

namespace MidaTo.Shared.Models.Results.Customers
{
    public class SaveCustomerResult : BaseResult
    {
        int result;
        public CustomerEx Customer { get; set; }
        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Kept out of JSON because it is derived from Result; a Result that is not a defined
        /// CustomerExErrorType value yields None.
        /// </summary>
        [JsonIgnore]
        public CustomerExErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(CustomerExErrorType), Result) ? ((CustomerExErrorType)Result) : CustomerExErrorType.None;
            }
        }
    }
}
