/*
 * Serializable resource-planning setting with a single IsAvailable flag, held by
 * Options.ResourcePlanning.
 */
using System;

namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class ResourcePlanning
    {
        public bool IsAvailable { get; set; }
    }
}
