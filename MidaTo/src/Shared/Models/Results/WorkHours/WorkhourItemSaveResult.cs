/*
 * Result of saving a work-hour item. It holds a server Id that is also read as a validation code,
 * a message, the saved items, a count of subsequent options and an optional ProjectParam. Items
 * uses a guarded list: the getter never returns null and a null assignment is ignored. The
 * constructor sets an empty list, a count of 0 and a null ProjectParam.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class WorkhourItemSaveResult : BaseResult
    {
        public int Id { get; set; }

        private List<WorkhourItem> items;

        /// <summary>
        /// Returns the ValidationErrorCode equal to Id when Id is a defined value, and None for any
        /// other number.
        /// </summary>
        public ValidationErrorCode InvalidMemberType
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(ValidationErrorCode), Id))
                    return ValidationErrorCode.None;
                return (ValidationErrorCode)Id;
            }
        }

        public string Message { get; set; }

        /// <summary>
        /// Newtonsoft maps the JSON key "WorkHour" onto Items. Setting null, whether in code or
        /// from deserialization, keeps the current list.
        /// </summary>
        [JsonProperty("WorkHour")]
        public List<WorkhourItem> Items
        {
            get
            {
                // If the field is null, an empty list is created and stored, so repeated reads
                // return the same list.
                if (items == null)
                {
                    items = new List<WorkhourItem>();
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

        public ProjectParam ProjectParam { get; set; }

        public WorkhourItemSaveResult()
        {
            items = new List<WorkhourItem>();
            SubsequentOptionsCount = 0;
            ProjectParam = null;
        }
    }
}
