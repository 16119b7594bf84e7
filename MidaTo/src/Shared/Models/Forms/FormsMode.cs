/*
 * Forms modes: None -1, ProjectMode 1, Machine 2; zero has no name.
 */
namespace MidaTo.Shared.Models.Forms
{
	public enum FormsMode
	{
		None = -1,
		ProjectMode = 1,
        Machine = 2
	}
}
