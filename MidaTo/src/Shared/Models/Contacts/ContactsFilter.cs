/*
 * Holds optional department, user group and role criteria for contacts; Reset sets all three back
 * to null together.
 */
using MidaTo.Shared.Models.Departments;

namespace MidaTo.Shared.Models.Contacts
{
	public class ContactsFilter
	{
		#region Properties

		public Department Department
		{
			get;
			set;
		}

		public UserGroup Group
		{
			get;
			set;
		}

		public int? Role
		{
			get;
			set;
		}

		#endregion

		#region Methods

		public void Reset()
		{
			Role = null;
			Department = null;
			Group = null;
		}

		#endregion
	}
}
