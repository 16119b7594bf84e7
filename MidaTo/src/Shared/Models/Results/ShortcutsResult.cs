/*
 * Result carrying shortcuts; the constructor creates an empty list, so reading Shortcuts never
 * starts null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Shortcuts;

namespace MidaTo.Shared.Models.Results
{
    public class ShortcutsResult: BaseResult
    {
        public List<Shortcut> Shortcuts { get; set; }

        public ShortcutsResult() : base()
        {
            this.Shortcuts = new List<Shortcut>();
        }
    }
}
