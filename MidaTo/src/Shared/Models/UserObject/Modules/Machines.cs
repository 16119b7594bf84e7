/*
 * Serializable machines-module settings with one VehicleCategory flag, held by Options.Machines.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Machines
    {
        public bool VehicleCategory { get; set; }
    }
}
