/*
 * Holds a geometry as well-known text plus its SRID, marked serializable; Clone copies both values
 * into a new, independent Geometry instance.
 */
using System;

using Newtonsoft.Json;

namespace MidaTo.Shared.Models
{
    [Serializable]
    public class Geometry : ICloneable
    {        
        public string wkt { get; set; }

        public int srid { get; set; }

        public Geometry() { }

        public object Clone()
        {
            return new Geometry()
            {
                wkt = this.wkt,
                srid = this.srid
            };
        }
    }
}
