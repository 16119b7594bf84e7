/*
 * A named reason for a safe job analysis that may require a free-text description, with the flag
 * read from the NeedDescription JSON key. DisplayName appends a set description in parentheses,
 * e.g. name R and description D give "R (D)".
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAReason : BaseINamed, ICloneable
    {
        [JsonProperty("NeedDescription")]
        public bool DescriptionRequired { get; set; }

        public string Description { get; set; }

        public string DisplayName => string.IsNullOrEmpty(Description) ? Name : $"{Name} ({Description})";

        public new object Clone()
        {
            return new SJAReason
            {
                id = id,
                name = name,
                Description = Description,
                DescriptionRequired = DescriptionRequired
            };
        }
    }
}
