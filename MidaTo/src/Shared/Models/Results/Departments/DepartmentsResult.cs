/*
 * Returns Department items alongside the BaseResult fields; Items has no default and starts as
 * null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Departments;

namespace MidaTo.Shared.Models.Results.Departments
{
    public class DepartmentsResult : BaseResult 
    {
        public List<Department> Items { get; set; }
    }
}
