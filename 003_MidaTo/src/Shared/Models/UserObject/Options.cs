using MidaTo.Shared.Models.UserObject.Modules;
using System;

namespace MidaTo.Shared.Models.UserObject
{
    /// <summary>
    /// Module settings. Any of these may be null if the server omits them, and DocumentCenter is
    /// explicitly nullable.
    /// </summary>
    [Serializable]
    public class Options
    {
        public General General { get; set; }
        public Workhours Workhours { get; set; }
        public Forms Forms { get; set; }
        public Machines Machines { get; set; }
        public Goods Goods { get; set; }
        public Orders Orders { get; set; }
        public ResourcePlanning ResourcePlanning { get; set; }
        public Triplog Triplog { get; set; }
        public Offline Offline { get; set; }
        public SmartCard SmartCard { get; set; }
        public bool? DocumentCenter { get; set; }
    }
}
