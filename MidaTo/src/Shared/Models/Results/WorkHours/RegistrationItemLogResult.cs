/*
 * Returns the change log of a registration as WorkhourChangeLog entries; ChangeLog starts null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class RegistrationItemLogResult : BaseResult
    {
        public List<WorkhourChangeLog> ChangeLog { get; set; }
    }
}
