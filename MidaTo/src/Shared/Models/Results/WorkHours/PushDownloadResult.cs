using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    /// <summary>
    /// Holds the work hour registrations a push notification names, as downloaded again.
    /// </summary>
    public class PushDownloadResult : BaseResult
    {
        public List<WorkhourItem> Items { get; set; }
    }
}
