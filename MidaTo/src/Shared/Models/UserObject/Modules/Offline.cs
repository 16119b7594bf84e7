/*
 * Serializable offline settings: flags for forms and goods offline use, plus an int day count.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Offline
    {
        public bool FormsOffline { get; set; }
        public bool GoodsOffline { get; set; }
        public int NumberOfDaysOffline { get; set; }
    }
}
