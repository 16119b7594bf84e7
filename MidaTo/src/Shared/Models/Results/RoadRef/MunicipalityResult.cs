/*
 * Returns municipalities from the RoadRefV3 models, with the list created empty by the
 * constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.RoadRefV3;

namespace MidaTo.Shared.Models.Results.RoadRef
{
    public class MunicipalityResult : BaseResult
    {
        public MunicipalityResult()
        {
            Municipalities = new List<Municipality>();
        }

        public List<Municipality> Municipalities { get; set; }
    }
}
