/*
 * Returns contacts as a BaseResult; Items starts as an empty list so callers can enumerate it
 * before any assignment.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Contacts;

namespace MidaTo.Shared.Models.Results.Contacts
{
    public class ContactsResult : BaseResult
    {
        public ContactsResult()
        {
            Items = new List<Contact>();
        }

        public List<Contact> Items { get; set; }
    }
}
