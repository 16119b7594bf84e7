/*
 * Serializable root of a company's feature settings, with one object per module; any nested object
 * may be null when absent from deserialized data.
 */
using MidaTo.Shared.Models.UserObject.Modules;
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class Options
    {
        public General General { get; set; }
        public Workhours Workhours { get; set; }
        public Modules.Forms Forms { get; set; }
        public Modules.Machines Machines { get; set; }
        public Modules.Goods Goods { get; set; }
        public Modules.Orders Orders { get; set; }
        public ResourcePlanning ResourcePlanning { get; set; }
        public Modules.Triplog Triplog { get; set; }
        public Offline Offline { get; set; }
        public Modules.SmartCard SmartCard { get; set; }
        /// <summary>
        /// DocumentCenter is nullable, so null means unset, which is distinct from false.
        /// </summary>
        public bool? DocumentCenter { get; set; }
    }
}
