/*
 * Extends Customer with address and contact fields and maps it to JSON. Name goes out as
 * "CustomerName", several inherited flags and ids are not written, and other fields carry wire
 * names such as "ZipCode". A caller can attach a backup copy with SetBackup, then call the
 * parameterless Equals to learn whether any compared field differs from it. Clone produces such a
 * copy from the same fields.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Shared.Models.Customers
{
	public class CustomerEx : Customer, IEquatable<CustomerEx>, IEquatable<Customer>, ICloneable
	{
		#region Fields

		private CustomerEx backup;

		#endregion

		#region Properties

		/// <summary>
		/// This is a magic workaround for the different casing expected in the api and SD
		/// </summary>
		[JsonProperty("Id")]
		public override int Id
		{
			get => base.Id;
			set => base.Id = value;
		}

		[JsonProperty("CustomerName")]
		public override string Name
		{
			get => base.Name;
			set => base.Name = value;
		}

		[JsonIgnore]
		public override string AlternativeId
		{
			get => base.AlternativeId;
			set => base.AlternativeId = value;
		}

		[JsonIgnore]
		public override bool LogicAttributeIsSelected
		{
			get => base.LogicAttributeIsSelected;
			set => base.LogicAttributeIsSelected = value;
		}

		[JsonIgnore]
		public override bool IsTemporary
		{
			get => base.IsTemporary;
			set => base.IsTemporary = value;
		}

		[JsonIgnore]
		public override long LongId
		{
			get => base.LongId;
			set => base.LongId = value;
		}

		[JsonIgnore]
		public override bool Active
		{
			get => base.Active;
			set => base.Active = value;
		}

		[JsonProperty("Address")]
		public string Address { get; set; }

		[JsonProperty("ZipCode")]
		public string PostalCode { get; set; }

		[JsonProperty("City")]
		public string City { get; set; }

		[JsonProperty("OrganizationNumber")]
		public string OrgNumber { get; set; }

		[JsonProperty("Email")]
		public string Email { get; set; }

		[JsonProperty("MobileNumber")]
		public string Mobile { get; set; }

		[JsonProperty("PhoneNumber")]
		public string Phone { get; set; }

		[JsonProperty("Comment")]
		public string Comment { get; set; }

		[JsonProperty("CustomerNumber")]
		public string CustomerNumber { get; set; }

		[JsonIgnore]
		public CustomerEx Backup
		{
			get { return backup; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Copies the base id and name fields plus AlternativeId and the nine contact fields; the
		/// backup reference and ignored flags such as Active stay at their defaults.
		/// </summary>
		public object Clone()
		{
			return new CustomerEx()
			{
				id = id,
				name = name,
				Address = Address,
				AlternativeId = AlternativeId,
				PostalCode = PostalCode,
				City = City,
				OrgNumber = OrgNumber,
				Email = Email,
				Mobile = Mobile,
				Phone = Phone,
				Comment = Comment,
				CustomerNumber = CustomerNumber,
			};
		}

		/// <summary>
		/// Compares id, name and the nine contact fields with string equality, so null and an empty
		/// string count as different; AlternativeId is not compared.
		/// </summary>
		public new bool Equals(CustomerEx other)
		{
			if (other == null)
				return false;

			if (other.id != this.id)
				return false;

			if (other.name != this.name)
				return false;

			if (other.Address != this.Address)
				return false;

			if(other.PostalCode != this.PostalCode)
				return false;

			if(other.City != this.City)
				return false;

			if(other.OrgNumber != this.OrgNumber)
				return false;

			if(other.Email != this.Email)
				return false;

			if(other.Mobile != this.Mobile)
				return false;

			if(other.Phone != this.Phone)
				return false;

			if(other.Comment != this.Comment)
				return false;

			if(other.CustomerNumber != this.CustomerNumber)
				return false;

			return true;
		}

		/// <summary>
		/// Returns false when no backup was set, because the comparison then receives null.
		/// </summary>
		public bool Equals()
		{
			return Equals(backup);
		}

		/// <summary>
		/// Matches on Id alone, so a plain Customer and a CustomerEx are equal whenever their ids
		/// agree.
		/// </summary>
		public bool Equals(Customer other)
		{
			if (other == null)
				return false;

			if (other.Id != this.id)
				return false;

			return true;
		}

		/// <summary>
		/// Stores the reference, not a copy, so later changes to that object are seen by Equals().
		/// </summary>
		public void SetBackup(ref CustomerEx backup)
		{
			this.backup = backup;
		}

		#endregion
	}
}
