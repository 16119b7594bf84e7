/*
 * Reports a save with a Value and an integer Result code read as IASErrorType.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.IAS;

namespace MidaTo.Shared.Models.Results.IAS
{
    public class IASSaveResult : BaseResult
    {
        /// <summary>
        /// Starts at -1, so with no Result in the reply InvalidMemberType looks up -1 and returns
        /// None unless -1 is a defined member.
        /// </summary>
        private int result = -1;
        public int Value { get; set; }

        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        [JsonIgnore]
        public IASErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(IASErrorType), Result) ? ((IASErrorType) Result) : IASErrorType.None;
            }
        }
    }
}
