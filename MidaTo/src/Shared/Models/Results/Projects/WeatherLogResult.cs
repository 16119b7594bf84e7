/*
 * Reports a weather log save: a Message, BaseINamed items read from the JSON key Result, and an Id
 * code read as WeatherLogErrorType.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class WeatherLogResult : BaseResult
    {
        public int Id { get; set; }
        public string Message { get; set; }

        [JsonProperty("Result")]
        public List<BaseINamed> Items { get; set; }

        /// <summary>
        /// Undefined Id codes become None.
        /// </summary>
        public WeatherLogErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(WeatherLogErrorType), Id) ? ((WeatherLogErrorType)Id) : WeatherLogErrorType.None;
            }
        }

        public WeatherLogResult()
        {
            Items = new List<BaseINamed>();
        }
    }
}
