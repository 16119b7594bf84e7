/*
 * Contact collection contexts; None is zero and so the default.
 */
namespace MidaTo.Shared.Models.Contacts
{
	public enum ContactsCollectionContext
	{
		None = 0,
		Department = 1,
        Group = 2,
        Role = 3
	}
}
