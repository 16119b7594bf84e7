/*
 * Describes one control of a report template as read from JSON. The "Type" key goes through a
 * write-only setter into ControlType, while "ValueType" fills Type.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

using MidaTo.Shared;

namespace MidaTo.Shared.Models.RUH
{
    public class ControlPrototype
    {
        [JsonProperty("Type")]
        public RUHControlType CompatType { set => this.ControlType = value; }

        public RUHControlType ControlType { get; set; }

        [JsonProperty("ValueType")]
        public RUHValueType? Type { get; set; }

        public ControlStatusType Status { get; set; }

        public List<int> Values { get; set; }

        public int Order { get; set; }
    }
}
