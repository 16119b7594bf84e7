/*
 * Result carrying menu badges; Badges stays null because the constructor sets nothing.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Menu;

namespace MidaTo.Shared.Models.Results
{
	public class BadgesResult: BaseResult
	{
        public List<Badge> Badges { get; set; }

        public BadgesResult(): base()
        {
        }
    }
}
