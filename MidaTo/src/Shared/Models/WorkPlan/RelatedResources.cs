/*
 * Groups the permitted users and the machines related to something in the work plan, with change
 * notification when either list is replaced.
 */
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using System.Collections.Generic;
namespace MidaTo.Shared.Models.WorkPlan
{
    public class RelatedResources : BindableBase
    {
        /// <summary>
        /// Both lists start empty so callers can add without null checks; assigning a new list
        /// raises a notification, but adding to the existing List does not.
        /// </summary>
        public RelatedResources()
        {
            users = new List<UserPermission>();
            machines = new List<Machine>();
        }
        private List<UserPermission> users;
        private List<Shared.Models.Machines.Machine> machines;

        /// <summary>
        /// Related users
        /// </summary>
        public List<UserPermission> Users
        {
            get { return users; }
            set
            {
                SetProperty(ref users, value);
            }
        }
        /// <summary>
        /// Related machines
        /// </summary>
        public List<Shared.Models.Machines.Machine> Machines
        {
            get { return machines; }
            set
            {
                SetProperty(ref machines, value);
            }
        }


    }
}
