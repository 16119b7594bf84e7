/*
 * Result carrying an observable collection of breaks, null until set.
 */
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Results
{
    public class BreaksResult : BaseResult
    {
        public ObservableCollection<WorkhourDayBreak> Breaks { get; set; }
    }
}
