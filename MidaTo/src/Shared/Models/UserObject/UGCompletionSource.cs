/*
 * SQLite row keyed by a string Id, with Completed stored as an int rather than a bool.
 */
using SQLite;
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class UGCompletionSource
    {
        [PrimaryKey]
        public string Id { get; set; }
        public int Completed { get; set; }
    }
}
