/*
 * Integer codes for kinds of picture, plus a mapping from each goods mode to the first three
 * codes.
 */
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared
{
    public static class PictureType
    {
        public const int GoodsTransportation = 0;
        public const int GoodsConsumption = 1;
        public const int GoodsProduction = 2;
        public const int Order = 3;
        public const int MachineFault = 4;
        public const int Form = 5;

        public const int FormDefinitons2 = 6;
        public const int FormDefinitons3 = 7;
        public const int FormDefinitons4= 8;
        public const int FormDefinitons5 = 9;
        public const int FormDefinitons6 = 10;
        public const int FormDefinitons7 = 11;
        public const int FormDefinitons8 = 12;
        public const int FormDefinitons9 = 13;
        /// <summary>
        /// FormDefinitons10 and FormControl both hold 19, so a stored 19 cannot be mapped back to a
        /// single name.
        /// </summary>
        public const int FormDefinitons10 = 19;


        public const int WorkRouteInstance = 14;
        public const int Deviation = 15;
        public const int Project = 16;
        public const int SubProject = 17;
        public const int Machine = 18;

        public const int FormControl = 19;
        public const int Tool = 20;

        public const int RUH = 21;

        /// <summary>
        /// Marks a signature whose upload failed, in the StatusDTO kept for the retry.
        /// </summary>
        public const int Signature = 22;

        public const int QD = 23;

        public const int SJAParticipant = 24;

        public const int Competence = 25;

        public const int ObservationsSuggestions = 26;

        /// <summary>
        /// Returns 0, 1 or 2 for transportation, consumption and production mode. Any other
        /// GoodsMode value falls through the switch and yields -1, so callers must handle that
        /// value.
        /// </summary>
        public static int FromGoodsMode(GoodsMode mode)
        {
            int result = -1;
            switch (mode)
            {
                case GoodsMode.TransportationMode:
                    result = GoodsTransportation;
                    break;
                case GoodsMode.ConsumptionMode:
                    result = GoodsConsumption;
                    break;
                case GoodsMode.ProductionMode: 
                    result = GoodsProduction;
                    break;
            }

            return result;
        }
    }
}
