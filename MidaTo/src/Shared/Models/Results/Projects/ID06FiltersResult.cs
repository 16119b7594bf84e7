/*
 * Returns a list of integer ID06 filter values, created empty by the constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class ID06FiltersResult : BaseResult
    {
        public ID06FiltersResult()
        {
            Items = new List<Int32>();
        }
        public List<Int32> Items { get; set; }
    }
}
