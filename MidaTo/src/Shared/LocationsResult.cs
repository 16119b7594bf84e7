/*
 * Result type that carries a list of Location items in Items along with the status fields
 * inherited from BaseResult.
 */
using System.Collections.Generic;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkRoutes;

namespace MidaTo.Shared
{
    public class LocationsResult : BaseResult
    {
        public List<Location> Items { get; set; }
    }
}
