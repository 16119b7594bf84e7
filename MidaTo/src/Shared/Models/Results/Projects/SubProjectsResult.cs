/*
 * Returns SubProject items; the setter is internal, so only this assembly can assign the list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class SubProjectsResult : BaseResult
    {

        public List<SubProject> SubProjects { get;  internal set; }
    }
}
