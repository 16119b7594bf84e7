/*
 * Serializable triplog setting with a single HasWorkDescription flag, held by Options.Triplog.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Triplog
    {
        public bool HasWorkDescription { get; set; }
    }
}
