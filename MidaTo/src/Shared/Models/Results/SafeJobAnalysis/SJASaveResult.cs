/*
 * Reports a safe job analysis save: the SJA id, optional ids of the subtask or participant at
 * fault, a Value, Message, IsSuccess flag, the saved SJAnalysis and a Result code read as
 * SJAErrorType. StatusCode and Error forward straight to BaseResult.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class SJASaveResult : BaseResult
    {
        /// <summary>
        /// Starts at -1, so without a Result the lookup returns None unless -1 is a defined
        /// SJAErrorType member.
        /// </summary>
        private int result = -1;
        public int SJAId { get; set; }
        public int? SubtaskWithErrorId { get; set; }
        public int? ParticipantWithErrorId { get; set; }
        public int Value { get; set; }

        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        [JsonIgnore]
        public SJAErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(SJAErrorType), Result) ? ((SJAErrorType) Result) : SJAErrorType.None;
            }
        }

        public string Message { get; set; }

        public bool IsSuccess { get; set; }

        /// <summary>
        /// JsonIgnore keeps the status code out of this type's JSON, while the value itself is
        /// still held by the base.
        /// </summary>
        [JsonIgnore]
        public override HttpStatusCode StatusCode
        {
            get
            {
                return base.StatusCode;
            }
            set
            {
                base.StatusCode = value;
            }
        }

        public override string Error
        {
            get
            {
                return base.Error;
            }
            set
            {
                base.Error = value;
            }
        }

        public SJAnalysis Item { get; set; }
    }

    
}
