/*
 * Reports a deviation report save: a Message, an Id code read as
 * DeviationReportValidationErrorCode, and the saved BaseINamed items taken from the JSON key
 * Result.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class SaveDeviationResult : BaseResult
    {
        public SaveDeviationResult()
        {
            items = new List<BaseINamed>();
        }
        List<BaseINamed> items;

        public int Id { get; set; }

        /// <summary>
        /// An Id that matches no defined member yields None.
        /// </summary>
        public DeviationReportValidationErrorCode InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(DeviationReportValidationErrorCode), Id) ? ((DeviationReportValidationErrorCode)Id) : DeviationReportValidationErrorCode.None;
            }
        }

        public string Message { get; set; }

        /// <summary>
        /// The getter rebuilds an empty list if the field is null and the setter drops null, so
        /// Items never returns null.
        /// </summary>
        [JsonProperty("Result")]
        public List<BaseINamed> Items 
        { 
            get
            {
                if (items == null)
                {
                    items = new List<BaseINamed>();
                }
                return items;
            }
            set
            {
                if (value != null)
                {
                    items = value;
                }
            }
        }
    }
}
