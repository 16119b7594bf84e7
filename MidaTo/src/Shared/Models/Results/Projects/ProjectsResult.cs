/*
 * Returns Project items; Projects has no default and stays null until set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class ProjectsResult : BaseResult
    {
        public List<Project> Projects { get; set; }
    }
}
