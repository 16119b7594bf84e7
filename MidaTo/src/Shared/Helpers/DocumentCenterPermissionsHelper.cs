/*
 * Works out the current user's access level on a document-center node from its permission entries.
 * An Individual entry matching the user id wins outright, even if a role entry grants more. Only
 * when none matches is a MidaToRole entry matching the user's role name used, and with neither the
 * result is None. Both kinds of identifier are compared on the text after their last colon,
 * ignoring case under the current culture.
 */
using System.Linq;
using System.Collections.Generic;
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Shared.Helpers
{
    public class DocumentCenterPermissionsHelper
    {
        public static GQLPermissionLevel CheckPermissions(List<GQLNodePermission> permissions) {
            // SingleOrDefault throws InvalidOperationException if two Individual entries match the
            // user; the same holds for role entries below.
            var userPermission = permissions.SingleOrDefault(it => it.Type == GQLPermissionType.Individual && CheckUserIdentifier(it.Identifier));
            if (userPermission != null) {
                return userPermission.Level;
            }

            var userRolePermission = permissions.SingleOrDefault(it => it.Type == GQLPermissionType.MidaToRole && CheckRoleIdentifier(it.Identifier));
            return userRolePermission?.Level ?? GQLPermissionLevel.None;
        }

        private static bool CheckUserIdentifier(string identifier) {
            var userId = Settings.Instance.UserId;
            var parsedIdentifier = SplitIdentifier(identifier);
            return userId.Equals(parsedIdentifier, System.StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool CheckRoleIdentifier(string identifier) {
            var userRole = GetUserRoleName(Settings.Instance.GetCurrentUser().Role);
            var parsedIdentifier = SplitIdentifier(identifier);
            return string.Equals(userRole, parsedIdentifier, System.StringComparison.CurrentCultureIgnoreCase);
        }

        private static string SplitIdentifier(string identifier) {
            // An identifier without a colon is returned whole; "a:b:c" gives "c".
            return identifier.Split(':').Last();
        }

        /// <summary>
        /// Role codes other than the five listed give null. Null never equals a split identifier,
        /// so such users match no role entry.
        /// </summary>
        private static string GetUserRoleName(int role) {
            switch (role)
            {
                case 1:
                    return "User";
                case 2:
                    return "Foreman";
                case 3:
                    return "ProjectAdministrator";
                case 4:
                    return "Administrator";
                case 7:
                    return "Subcontractor";
                default:
                    return null;
            }
        }
    }
}
