/*
 * Serializable user profile; Role holds an int code matching a Role constant, Language is a
 * string, and LastLogin and DepartmentId are nullable.
 */
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class User
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public int Role { get; set; }
        public string PictureUrl { get; set; }
        public string Language { get; set; }
        public DateTime? LastLogin { get; set; }
        public string Email { get; set; }
        public int? DepartmentId { get; set; }
    }
}
