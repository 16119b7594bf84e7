/*
 * Result carrying one Menu, null until set.
 */
using MidaTo.Shared.Models.Menu;

namespace MidaTo.Shared.Models.Results
{
    public class MenuResult : BaseResult
    {
        public Menu.Menu Menu { get; set; }
    }
}
