/*
 * SQLite row for a user's permission data, filled field by field from a UserPermission. Its
 * auto-incremented Id is separate from the source object.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.DTO
{
    public class UserPermissionDTO
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        public string AlternativeId { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }

        public string CompanyName { get; set; }

        public int? DepartmentId { get; set; }

        public int Role { get; set; }

        public bool Inactive { get; set; }

        public UserPermissionDTO()
        {
        }

        /// <summary>
        /// The constructor copies no Id, so Id stays 0 and the auto-increment key is given on
        /// insert.
        /// </summary>
        public UserPermissionDTO(UserPermission user)
        {
            this.AlternativeId = user.AlternativeId;
            this.Name = user.Name;
            this.UserName = user.UserName;
            this.CompanyName = user.CompanyName;
            this.DepartmentId = user.DepartmentId;
            this.Role = user.Role;
            this.Inactive = user.Inactive;
        }
    }
}
