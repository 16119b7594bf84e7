/*
 * Bindable road location: coordinates, accuracy, street, municipality, county, two names and UTM
 * values. ToString builds a multi-line address, and Clear blanks the location.
 */
using System.Text;

namespace MidaTo.Shared.Models
{
    public class RoadReference : BindableBase
    {
        private double latitude;
        private double longitude;
        private double accuracy;
        private string county;
        private string municipality;
        private string quantName1;
        private string quantName2;
        private string streetName;
        public double Latitude { get => latitude; set => SetProperty(ref latitude, value); }
        public double Longitude { get => longitude; set => SetProperty(ref longitude, value); }
        public double Accuracy { get => accuracy; set => SetProperty(ref accuracy, value); }
        public string StreetName { get => streetName; set => SetProperty(ref streetName, value); }
        public string County { get => county; set => SetProperty(ref county, value); }
        public string Municipality { get => municipality; set => SetProperty(ref municipality, value); }
        public string QuantifiedName1 { get => quantName1; set => SetProperty(ref quantName1, value); }
        public string QuantifiedName2 { get => quantName2; set => SetProperty(ref quantName2, value); }
        public string UTM { get; set; }

        public int NorthingVal { get; set; }
        public int EastingVal { get; set; }

        /// <summary>
        /// For example, NorthingVal 6650000 shows as "N = 6650000".
        /// </summary>
        public string NorthingDisplay { get => $"N = {NorthingVal}"; }
        public string EastingDsiplay { get => $"Ø = {EastingVal}"; }

        /// <summary>
        /// Writes one line each for street, municipality, county and the two names, in that order;
        /// a null field gives an empty line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(streetName);
            stringBuilder.AppendLine(municipality);
            stringBuilder.AppendLine(county);
            stringBuilder.AppendLine(quantName1);
            stringBuilder.AppendLine(quantName2);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes the fields directly, so no change notifications are raised; bound views keep old
        /// values until they refresh. UTM is not cleared.
        /// </summary>
        public void Clear()
        {
            latitude = 0;
            longitude = 0;
            accuracy = 0;
            county = string.Empty;
            municipality = string.Empty;
            quantName1 = string.Empty;
            quantName2 = string.Empty;
            streetName = string.Empty;
            NorthingVal = 0;
            EastingVal = 0;
        }
    }
}
