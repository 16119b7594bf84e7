/*
 * Returns roads from the RoadRefV3 models; Roads starts as an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.RoadRefV3;

namespace MidaTo.Shared.Models.Results.RoadRef
{
    public class RoadsResult : BaseResult
    {
        public RoadsResult()
        {
            Roads = new List<Road>();
        }

        public List<Road> Roads { get; set; }
    }
}
