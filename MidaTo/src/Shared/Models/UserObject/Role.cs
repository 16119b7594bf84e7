/*
 * Integer role codes 1 to 7 as constants; User.Role stores one of these as a plain int.
 */
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class Role
    {
        public const int User = 1;
        public const int Foreman = 2;
        public const int ProjectAdministrator = 3;
        public const int Administrator = 4;
        public const int Super = 5;
        public const int Guest = 6;
        public const int Subcontractor = 7;
    }
}
