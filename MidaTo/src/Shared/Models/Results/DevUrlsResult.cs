/*
 * Result listing API endpoints; the constructor creates an empty list, so adding needs no null
 * check.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results
{
    public class DevUrlsResult : BaseResult
    {
        public List<APIEndPoint> EndPoints { get; set; }

        public DevUrlsResult() : base()
        {
            EndPoints = new List<APIEndPoint>();
        }
    }
}
