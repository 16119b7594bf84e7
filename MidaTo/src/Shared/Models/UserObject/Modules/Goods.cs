/*
 * Serializable goods-module settings that group the consumption, production and transportation
 * switch sets plus a Dci flag; any nested object may be null.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Goods
    {
        public Consumption Consumption { get; set; }
        public Production Production { get; set; }
        public Transportation Transportation { get; set; }
        public bool Dci { get; set; }
    }
}
