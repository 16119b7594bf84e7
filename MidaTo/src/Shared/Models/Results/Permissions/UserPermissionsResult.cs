/*
 * Returns UserPermission items with the BaseResult fields; Items is null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Permissions
{
    public class UserPermissionsResult : BaseResult
    {
        public List<UserPermission> Items { get; set; }
    }
}
