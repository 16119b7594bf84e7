/*
 * Serializable smart-card settings with two independent booleans, Byggekort and ID06, held by
 * Options.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class SmartCard
    {
        public bool Byggekort { get; set; }
        public bool ID06 { get; set; }
    }
}
