/*
 * Serializable company-wide feature flags held by Options.General; each is a plain boolean that
 * stays false when absent from deserialized data.
 */
using System;
namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class General
    {
        public bool SubProject { get; set; }
        public bool Area { get; set; }
        public bool MandatorySubProjectSelection { get; set; }
        public bool Abax { get; set; }
        public bool ByggmakkerAccount { get; set; }
        public bool MobileOfflineSupport { get; set; }
        public bool Signature { get; set; }
        public bool CustomerModule { get; set; }
    }
}
