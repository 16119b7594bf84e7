/*
 * Returns user groups as a BaseResult; Items starts as an empty list so callers can enumerate it
 * before any assignment.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Contacts;

namespace MidaTo.Shared.Models.Results.Contacts
{
    public class GroupsResult : BaseResult
    {
        public GroupsResult()
        {
            Items = new List<UserGroup>();
        }

        public List<UserGroup> Items { get; set; }
    }
}
