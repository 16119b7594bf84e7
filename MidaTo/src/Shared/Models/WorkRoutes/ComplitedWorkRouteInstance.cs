/*
 * Records one completed work route instance: its Id, when it was done, which user did it, and the
 * activity done.
 */
using MidaTo.Shared.Models.Projects;
using System;

namespace MidaTo.Shared.Models.WorkRoutes
{
    public class ComplitedWorkRouteInstance
    {
        public int Id { get; set; }

        public DateTime DoneDate { get; set; }

        public UserPermission DoneByUser { get; set; }

        public string DoneActivity { get; set; }
    }
}
