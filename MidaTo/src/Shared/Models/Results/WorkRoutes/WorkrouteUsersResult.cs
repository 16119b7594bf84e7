/*
 * Holds two list results for work routes: one for WorkrouteActivity items and one for Workroute
 * items. Each constructor starts its list empty, so Items is non-null until reassigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkRoutes;

namespace MidaTo.Shared.Models.Results.WorkRoutes
{
    public class WorkroutesActivityResult : BaseResult
    {
        public List<WorkrouteActivity> Items { get; set; }

        public WorkroutesActivityResult()
        {
            Items = new List<WorkrouteActivity>();
        }
    }

    
    public class WorkroutesResult : BaseResult
    {
        public List<Workroute> Items { get; set; }

        public WorkroutesResult()
        {
            Items = new List<Workroute>();
        }
    }
}
