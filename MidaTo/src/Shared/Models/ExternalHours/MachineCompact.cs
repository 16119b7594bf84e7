/*
 * Records one machine's usage within an hour registration, mapping JSON MachineName to Name and
 * Hours to MachineTime.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.ExternalHours
{
    public class MachineCompact : BaseINamed
    {
        [JsonProperty("MachineName")]
        public override string Name { get => base.Name; set => base.Name = value; }

        [JsonProperty("Hours")]
        public TimeSpan MachineTime { get; set; }
    }
}
