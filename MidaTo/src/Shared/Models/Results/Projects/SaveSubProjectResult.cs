/*
 * Reports a subproject save in the same shape as SaveProjectResult: Message,
 * SubsequentOptionsCount, an Id code read as SubProjectValidationErrorCode, and FullSubProject
 * items taken from the JSON key SubProjects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.SubProjects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class SaveSubProjectResult : BaseResult
    {
        public SaveSubProjectResult()
        {
             items = new List<FullSubProject>();
             // Zero is already the int default, so this assignment only states the starting count.
             SubsequentOptionsCount = 0;
        }
        List<FullSubProject> items;

        public int Id { get; set; }

        public SubProjectValidationErrorCode InvalidMemberType
        {
            get
            {
                // Checks the code against SubProjectValidationErrorCode, then casts to
                // SubProjectValidationErrorCode; a code not defined in the subproject enum
                // becomes None.
                return Enum.IsDefined(typeof(SubProjectValidationErrorCode), Id) ? ((SubProjectValidationErrorCode)Id) : SubProjectValidationErrorCode.None;
            }
        }

        public string Message { get; set; }

        /// <summary>
        /// Null-guarded both ways: reading a null field yields a fresh empty list and assigning
        /// null is ignored, so callers can enumerate Items without a null check.
        /// </summary>
        [JsonProperty("SubProjects")]
        public List<FullSubProject> Items 
        { 
            get
            {
                if (items == null)
                {
                    items = new List<FullSubProject>();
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
