/*
 * A bindable named user entry whose identity is the string AlternativeId, not the numeric Id. In
 * JSON, AlternativeId is written as "Id" and the numeric Id is ignored. Equality, ordering and
 * hashing all use alternativeId, so they agree with each other. It can be built from a
 * UserPermissionDTO or copied with Clone.
 */
using System;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Projects
{
    public class UserPermission : BaseINamed, IEquatable<UserPermission>, ICloneable
    {
        [Newtonsoft.Json.JsonIgnore()]
        public override int Id { get { return id; } set { SetProperty(ref id, value, "Id"); } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Id")]
        public override string AlternativeId { get { return alternativeId; } set { SetProperty(ref alternativeId, value, "AlternativeId"); } }

        public override string Name { get { return name; } set { SetProperty(ref name, value, "Name"); } }

        /// <summary>
        /// Fields are written directly, so no change notifications fire while copying. userName and
        /// the selection flag are not copied. The copy's Id comes from the constructor's -10.
        /// </summary>
        public virtual object Clone()
        {
            return new UserPermission()
            {
                alternativeId = this.alternativeId,
                name = this.name,
                companyName = this.companyName,
                departmentId = this.departmentId,
                Role = this.Role,
                Inactive = this.Inactive
            };
        }

        protected string userName;
        public virtual string UserName { get { return userName; } set { SetProperty(ref userName, value, "UserName"); } }

        protected string companyName;
        public virtual string CompanyName { get { return companyName; } set { SetProperty(ref companyName, value, "CompanyName"); } }

        protected int? departmentId;
        public int? DepartmentId { get { return departmentId; } set { SetProperty(ref departmentId, value, "DepartmentId"); } }

        public bool Inactive { get; set; }

        [Newtonsoft.Json.JsonIgnore()]
        public override bool LogicAttributeIsSelected { get { return logicSelected; } set { this.SetProperty(ref logicSelected, value, "LogicAttributeIsSelected"); } }

        public int Role { get; set; }

        public UserPermission() : base()
        {
            // The numeric Id defaults to -10 and the DTO constructor does not replace it.
            this.id = -10;
        }

        public UserPermission(UserPermissionDTO dto) : this()
        {
            this.AlternativeId = dto.AlternativeId;
            this.Name = dto.Name;
            this.UserName = dto.UserName;
            this.CompanyName = dto.CompanyName;
            this.DepartmentId = dto.DepartmentId;
            this.Role = dto.Role;
            this.Inactive = dto.Inactive;
        }

        /// <summary>
        /// Both other and this instance's alternativeId must be non-null, otherwise the call
        /// throws.
        /// </summary>
        public bool Equals(UserPermission other)
        {
            return this.alternativeId.Equals(other.AlternativeId);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// String == accepts null on either side, so two null AlternativeIds are equal. other
        /// itself must not be null.
        /// </summary>
        public override bool Equals(INamed other)
        {
            return alternativeId == other.AlternativeId;
        }

        /// <summary>
        /// Uses culture-sensitive string comparison. alternativeId must be non-null; if other's
        /// AlternativeId is null, the result is 1.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            return alternativeId.CompareTo(other.AlternativeId);

        }

        /// <summary>
        /// Returns 0 for a null alternativeId, which matches the equality rule that treats two
        /// nulls as equal.
        /// </summary>
        public override int GetHashCode()
        {
            if (alternativeId == null)
                return 0;
            else
                return alternativeId.GetHashCode();
        }
    }
}
