/*
 * Result carrying an emergency staff list. The constructor creates an empty public Staff field and
 * sets StatusCode to OK, so a new instance reads as success.
 */
using MidaTo.Shared.Models.EmergencyStaffList;
using System.Net;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results
{
    public class StaffListResult: BaseResult
    {
        public List<Staff> Staff;

        public StaffListResult()
        {
            this.Staff = new List<Staff>();
            this.StatusCode = HttpStatusCode.OK;
        }
    }
}
