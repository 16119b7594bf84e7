/*
 * A named document center menu entry with its item type, context and required permission level.
 */
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Shared.Models.Documents
{
	public class DCMenuItem : BaseINamed
	{
		#region Properties

		public DCMenuItemType ItemType { get; set; }

		public DCMenuContext Context { get; set; }

		public GQLPermissionLevel PermissionLevel { get; set; }

		#endregion
	}
}
