/*
 * Describes a report template read from JSON, with its Id, FirmaId, ResponsibleId, active and
 * project-assignment flags, an optional severity indicator, and its controls, which are filled
 * from the "Values" key.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using MidaTo.Shared;

namespace MidaTo.Shared.Models.RUH
{
    public class ReportTemplate
    {
        public int Id { get; set; }

        public int FirmaId { get; set; }

        public string ResponsibleId { get; set; }

        public bool IsActive { get; set; }

        public bool IsProjectAssignments { get; set; }

        public SeverityType? SeverityIndicator { get; set; }

        [JsonProperty("Values")]
        public List<ControlPrototype> TemplateControls { get; set; }
    }
}
