/*
 * Models a contact as a UserPermission extended with department, group, phone and email details,
 * and builds display strings from its phone parts. In JSON the string AlternativeId is written
 * under the name "Id", and the numeric Id is left out. Clone first copies the base part through
 * UserPermission.Clone and the Contact(UserPermission) constructor, then copies the contact fields
 * one by one.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Contacts
{
	public class Contact : UserPermission
	{
		#region Fields

		private string phoneNumber;

		#endregion

		#region Constructor / Destructor

		public Contact()
		{
		}

		/// <summary>
		/// Copies only AlternativeId, Name, CompanyName, DepartmentId and Role; Id and every
		/// Contact-specific field stay at their defaults.
		/// </summary>
		public Contact(UserPermission userPermission)
		{
			AlternativeId = userPermission.AlternativeId;
			Name = userPermission.Name;
			CompanyName = userPermission.CompanyName;
			DepartmentId = userPermission.DepartmentId;
			Role = userPermission.Role;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Ignore Id as we use the alternative id as id
		/// </summary>
		[JsonIgnore]
		public override int Id
		{
			get => base.Id;
			set => base.Id = value;
		}

		[JsonProperty("Id")]
		public override string AlternativeId
		{
			get => base.AlternativeId;
			set => base.AlternativeId = value;
		}

		public string DepartmentName { get; set; }

		public string PhoneNumber
		{
			get { return phoneNumber; }
			set { phoneNumber = value; }
		}

		public string Prefix { get; set; }

		public string ProfileImage { get; set; }

		public string GroupName { get; set; }

		public int? GroupId { get; set; }

		public string RoleDisplayKey
		{
			get { return RoleHelper.GetRoleKeyName(Role); }
		}

		public string Email { get; set; }

		/// <summary>
		/// Returns an empty string for a blank number, and the bare number when Prefix is blank.
		/// Otherwise it adds a plus sign if Prefix lacks one and puts a space after the prefix. For
		/// prefix 46 or +46, one leading zero is removed first, so Prefix "46" with number
		/// "0701234567" gives "+46 701234567".
		/// </summary>
		public string PhoneDisplayFormatted
		{
			get
			{
				if (string.IsNullOrWhiteSpace(phoneNumber))
				{
					return string.Empty;
				}

				if (string.IsNullOrWhiteSpace(Prefix))
				{
					return phoneNumber;
				}

				if (Prefix.Equals("46") || Prefix.Equals("+46"))
				{
					if (phoneNumber.StartsWith("0"))
					{
						phoneNumber = phoneNumber.Substring(1);
					}
				}

				var plus = Prefix.StartsWith("+") ? "" : "+";

				return $"{plus}{Prefix} {phoneNumber}";
			}
		}

		/// <summary>
		/// Follows the same rules as PhoneDisplayFormatted but adds no space, so the same input
		/// gives "+46701234567".
		/// </summary>
		public string PhoneUsageFormatted
		{
			get
			{
				if (string.IsNullOrWhiteSpace(phoneNumber))
				{
					return string.Empty;
				}

				if (string.IsNullOrWhiteSpace(Prefix))
				{
					return phoneNumber;
				}

				if (Prefix.Equals("46") || Prefix.Equals("+46"))
				{
					if (phoneNumber.StartsWith("0"))
					{
						phoneNumber = phoneNumber.Substring(1);
					}
				}

				var plus = Prefix.StartsWith("+") ? "" : "+";

				return $"{plus}{Prefix}{phoneNumber}";
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Any field later added to Contact must also be copied here, because the constructor
		/// carries over only the five base fields.
		/// </summary>
		public override object Clone()
		{
			var retval = new Contact(base.Clone() as UserPermission);
			retval.DepartmentName = DepartmentName;
			retval.PhoneNumber = PhoneNumber;
			retval.Prefix = Prefix;
			retval.ProfileImage = ProfileImage;
			retval.GroupId = GroupId;
			retval.GroupName = GroupName;
			retval.ProfileImage = ProfileImage;
			retval.Email = Email;

			return retval;
		}

		#endregion
	}
}
