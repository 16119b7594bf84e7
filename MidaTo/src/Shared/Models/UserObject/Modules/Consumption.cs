/*
 * Serializable consumption switches for goods; FenvarixVvsId is an int paired with the FenvarixVvs
 * flag.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Consumption
    {
        public bool FenvarixVvs { get; set; }
        public int FenvarixVvsId { get; set; }
        public bool GoodsStorageLocation { get; set; }
    }
}
