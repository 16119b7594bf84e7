/*
 * Reports a project save: Message, SubsequentOptionsCount, an Id code read as
 * ProjectValidationErrorCode, and saved FullProject items taken from the JSON key Projects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class SaveProjectResult : BaseResult
    {
        public SaveProjectResult()
        {
             items = new List<FullProject>();
             SubsequentOptionsCount = 0;
        }
        List<FullProject> items;

        public int Id { get; set; }

        /// <summary>
        /// An Id with no matching member becomes None.
        /// </summary>
        public ProjectValidationErrorCode InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(ProjectValidationErrorCode), Id) ? ((ProjectValidationErrorCode)Id) : ProjectValidationErrorCode.None;
            }
        }

        public string Message { get; set; }

        /// <summary>
        /// Assigning null, such as a JSON null, leaves the current list in place, and a null field
        /// is replaced with an empty list on read, so Items is never null.
        /// </summary>
        [JsonProperty("Projects")]
        public List<FullProject> Items 
        { 
            get
            {
                if (items == null)
                {
                    items = new List<FullProject>();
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
        public int SubsequentOptionsCount { get; set; }
    }
}
