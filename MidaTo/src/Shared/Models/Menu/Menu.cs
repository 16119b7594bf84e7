/*
 * The menu as a list of top-level entries.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Menu
{
    public class Menu
    {
        public List<Instance> Instances { get; set; }
    }
}
