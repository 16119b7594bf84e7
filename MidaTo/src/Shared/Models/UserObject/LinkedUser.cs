/*
 * Serializable reference to another user account.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class LinkedUser
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }

        public string CompanyName { get; set; }

        /// <summary>
        /// Formats as "CompanyName / Name (UserName)"; for example X, Y and z give "X / Y (z)".
        /// </summary>
        public override string ToString()
        {
            return $"{CompanyName} / {Name} ({UserName})";
        }
    }

}
