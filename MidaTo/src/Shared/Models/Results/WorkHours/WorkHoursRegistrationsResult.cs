/*
 * Returns registrations grouped into Week objects; Weeks has an internal setter and starts null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class WorkHoursRegistrationsResult : BaseResult
    {
        public List<Week> Weeks { get; internal set; }
    }
}
