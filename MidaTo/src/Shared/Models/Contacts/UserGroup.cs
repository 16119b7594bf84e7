/*
 * A named user group that adds only an active flag.
 */
namespace MidaTo.Shared.Models.Contacts
{
	public class UserGroup : BaseINamed
	{
		#region Properties

		public bool IsActive
		{
			get;
			set;
		}

		#endregion

	}
}
