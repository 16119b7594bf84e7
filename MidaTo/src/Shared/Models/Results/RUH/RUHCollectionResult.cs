/*
 * Groups the result types for RUH list items, report comments, single reports, report lists and
 * saves, all built on BaseResult. The list results create their lists in their constructors so
 * they start empty, not null. RUHSaveResult renames fields for JSON through Newtonsoft attributes,
 * including an override of the inherited Error property.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.Models.Results.RUH
{
    public class RUHCollectionResult : BaseResult
    {

        public List<RUHListItem> Items { get; set; }

        public RUHCollectionResult()
        {
            Items = new List<RUHListItem>();
        }
    }


    public class RUHMessagesResult : BaseResult
    {
        public List<RUHReportComment> Items { get; set; }

        public RUHMessagesResult()
        {
            Items = new List<RUHReportComment>();
        }
    }


    public class RUHReportResult : BaseResult
    {
        /// <summary>
        /// The setter is internal, so only code in the same assembly can assign the report.
        /// </summary>
        public RUHReport Report { get; internal set; }
    }


    public class RUHReportsResult : BaseResult
    {

        public List<RUHReport> Items { get; set; }

        public RUHReportsResult()
        {
            Items = new List<RUHReport>();
        }
    }


    /// <summary>
    /// Save outcome whose JSON names differ from its property names: "Value" fills SavedId and
    /// "Message" fills Error.
    /// </summary>
    public class RUHSaveResult : BaseResult
    {
        [Newtonsoft.Json.JsonProperty("Value")]
        public int SavedId { get; set; }

        public int Result { get; set; }

        public int ChatId { get; set; }

        public int AttachmentId { get; set; }

        /// <summary>
        /// Overrides the inherited Error only to attach the JSON name "Message"; reads and writes
        /// go straight through to the base property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Message")]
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
    }
}
