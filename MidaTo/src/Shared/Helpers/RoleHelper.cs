/*
 * Maps a numeric role from 1 to 7 to a fixed English key name through a switch.
 */
namespace MidaTo.Shared.Helpers
{
    class RoleHelper
    {
        public static string GetRoleKeyName(int role)
        {
            // Returned for any number outside 1–7, including 0 and negatives.
            string roleKeyName = "Unknown";

            switch (role)
            {
                case 1:
                    roleKeyName = "User";
                    break;
                case 2:
                    roleKeyName = "Foreman";
                    break;
                case 3:
                    roleKeyName = "ProjectAdmin";
                    break;
                case 4:
                    roleKeyName = "Administrator";
                    break;
                case 5:
                    roleKeyName = "SuperUser";
                    break;
                case 6:
                    roleKeyName = "Guest";
                    break;
                case 7:
                    roleKeyName = "Subcontractor";
                    break;
            }

            return roleKeyName;
        }
    }
}
