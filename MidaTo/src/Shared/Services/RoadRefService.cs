using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results.RoadRef;
using MidaTo.Shared.Models.RoadRefV3;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Services
{
    /// <summary>
    /// Road references from the national road registry: the reference at a position for the road
    /// reference page, and the roads near the camera's position, one of which can be pinned, for
    /// the photo stamp.
    /// </summary>
    public class RoadRefService : BindableBase
    {
        private readonly List<Road> roads = new List<Road>();
        private readonly RoadReference roadReference = new RoadReference();
        private Road trackableRoad;
        private List<Municipality> municipalities;
        private List<County> counties;

        public RoadRefService()
        {
            // Row 0 is the automatic choice: the nearest road.
            roads.Add(new Road(true) { IsSelected = true });
        }

        /// <summary>
        /// The reference loaded by the last GetRoadReferenceAsync.
        /// </summary>
        public RoadReference RoadReference
        {
            get
            {
                return roadReference;
            }
        }

        /// <summary>
        /// The roads near the last position, nearest first, after the automatic row at index 0.
        /// </summary>
        public List<Road> Roads
        {
            get
            {
                return roads;
            }
        }

        /// <summary>
        /// The road the photo stamp shows: the pinned one, or the nearest while none is pinned.
        /// </summary>
        public Road TrackableRoad
        {
            get
            {
                return trackableRoad;
            }
        }

        /// <summary>
        /// Pins the road at position in Roads; position 0 (the automatic row) unpins and follows
        /// the nearest road again.
        /// </summary>
        public void SetPinnedRoad(int position)
        {
            for (int i = 0; i < roads.Count; i++)
            {
                roads[i].IsPinned = false;
                roads[i].IsSelected = false;
            }

            if (position > 0 && position < roads.Count)
            {
                trackableRoad = roads[position];
                trackableRoad.IsPinned = true;
                trackableRoad.IsSelected = true;
            }
            else
            {
                // Until a road is found, the automatic row itself stands as the choice.
                roads[0].IsSelected = true;
                trackableRoad = roads.Count > 1 ? roads[1] : roads[0];
            }
            OnPropertyChanged(nameof(TrackableRoad));
        }

        /// <summary>
        /// Loads the roads near point. A pinned road stays pinned while it is still among them.
        /// </summary>
        public async Task<RoadsResult> GetRoadsAsync(LocationPoint point)
        {
            RoadsResult result = await ViewModelBase.DataManager.GetRoadsListResult(point);
            if (result.StatusCode != HttpStatusCode.OK || result.Roads == null)
            {
                return result;
            }

            Road pinned = trackableRoad != null && trackableRoad.IsPinned ? trackableRoad : null;

            // The registry may list one road once per link; each road is kept once, nearest first.
            List<Road> found = new List<Road>();
            foreach (Road road in result.Roads.OrderBy(x => x.Distance))
            {
                if (!found.Any(x => x.Equals(road)))
                {
                    road.AttachmentPoint = point;
                    found.Add(road);
                }
            }

            roads.RemoveRange(1, roads.Count - 1);
            roads.AddRange(found);

            int position = 0;
            if (pinned != null)
            {
                position = roads.FindIndex(1, x => x.Equals(pinned));
            }
            SetPinnedRoad(position);

            return result;
        }

        /// <summary>
        /// Loads the reference at point: street, municipality and county, the road with its
        /// section and metre, and the UTM coordinates of the road point.
        /// </summary>
        public async Task<RoadsResult> GetRoadReferenceAsync(LocationPoint point)
        {
            roadReference.Clear();

            if (point == null)
            {
                return new RoadsResult() { StatusCode = HttpStatusCode.NoContent };
            }

            roadReference.Latitude = point.Lat;
            roadReference.Longitude = point.Lon;
            roadReference.Accuracy = point.Accuracy;

            GoogleGeoCodeResult geoCodeResult = await ViewModelBase.DataManager.GetStreetNameResult(point.Lat, point.Lon);
            if (geoCodeResult.StatusCode == HttpStatusCode.OK && geoCodeResult.Items != null && geoCodeResult.Items.Count > 0 && geoCodeResult.Items[0].Items != null)
            {
                List<GoogleAddreesComponent> components = geoCodeResult.Items[0].Items;
                GoogleAddreesComponent route = components.FirstOrDefault(x => x.GeocodeItemTypes != null && x.GeocodeItemTypes.Contains(GoogleAddreesComponent.RouteComponent));
                GoogleAddreesComponent number = components.FirstOrDefault(x => x.GeocodeItemTypes != null && x.GeocodeItemTypes.Contains(GoogleAddreesComponent.StreetNumberComponent));
                if (route != null)
                {
                    roadReference.StreetName = number != null ? $"{route.LongName} {number.LongName}" : route.LongName;
                }
            }

            RoadsResult result = await ViewModelBase.DataManager.GetRoadLinkAsync(point.Lat, point.Lon);
            if (result.StatusCode != HttpStatusCode.OK || result.Roads == null || result.Roads.Count == 0)
            {
                return result;
            }

            Road road = result.Roads.OrderBy(x => x.Distance).First();

            // The short form reads like "EV6 S78D1 m11203": the road, then its section and metre.
            string shortForm = road.RoadSystemReference?.ShortForm;
            if (!string.IsNullOrEmpty(shortForm))
            {
                int space = shortForm.IndexOf(' ');
                roadReference.QuantifiedName1 = space > 0 ? shortForm.Substring(0, space) : shortForm;
                roadReference.QuantifiedName2 = space > 0 ? shortForm.Substring(space + 1) : string.Empty;
            }

            await SetMunicipalityAndCountyAsync(road.Municipality);
            SetUtm(road.Geometry);

            return result;
        }

        /// <summary>
        /// Names the municipality by its number, and its county; both lists are loaded once.
        /// </summary>
        private async Task SetMunicipalityAndCountyAsync(int municipalityNumber)
        {
            if (municipalities == null)
            {
                MunicipalityResult municipalityResult = await ViewModelBase.DataManager.GetMunicipalities();
                if (municipalityResult.StatusCode == HttpStatusCode.OK)
                {
                    municipalities = municipalityResult.Municipalities;
                }
            }
            if (counties == null)
            {
                CountiesResult countiesResult = await ViewModelBase.DataManager.GetCounties();
                if (countiesResult.StatusCode == HttpStatusCode.OK)
                {
                    counties = countiesResult.Counties;
                }
            }

            Municipality municipality = municipalities?.FirstOrDefault(x => x.Number == municipalityNumber);
            if (municipality != null)
            {
                roadReference.Municipality = municipality.Name;
                roadReference.County = counties?.FirstOrDefault(x => x.Number == municipality.County)?.Name;
            }
        }

        /// <summary>
        /// Reads easting and northing from the road point's WKT, e.g. "POINT Z(262608.2 6649733.7
        /// 45.2)", and the UTM zone from its SRID (5972-5975 and 25832-25835 are zones 32-35).
        /// </summary>
        private void SetUtm(Geometry geometry)
        {
            if (geometry == null || string.IsNullOrEmpty(geometry.wkt))
            {
                return;
            }

            int start = geometry.wkt.IndexOf('(');
            int end = geometry.wkt.IndexOf(')');
            if (start < 0 || end <= start)
            {
                return;
            }

            string[] values = geometry.wkt.Substring(start + 1, end - start - 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length >= 2
                && double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double easting)
                && double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double northing))
            {
                roadReference.EastingVal = (int)Math.Round(easting);
                roadReference.NorthingVal = (int)Math.Round(northing);
            }

            int zone = geometry.srid >= 5972 && geometry.srid <= 5975 ? geometry.srid - 5940 : geometry.srid % 100;
            roadReference.UTM = $"UTM {zone}";
        }
    }
}
