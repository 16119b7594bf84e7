/*
 * Returns counties from the RoadRefV3 models, with the list created empty by the constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.RoadRefV3;

namespace MidaTo.Shared.Models.Results.RoadRef
{
    public class CountiesResult : BaseResult
    {
        public CountiesResult()
        {
            Counties = new List<County>();
        }

        public List<County> Counties { get; set; }
    }
}
