/*
 * Describes one API environment: a name, the mobile API, web and BFF addresses read from JSON, and
 * an integer Id that is the only thing used to compare and order endpoints. Two lazily built
 * static endpoints cover the fixed production environments. For a non-predefined endpoint whose
 * type matches the last used type in Settings, the reported name includes the custom endpoint
 * stored in Settings.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models
{

    public class APIEndPoint: BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
    {
        /// <summary>
        /// Leaves EndPointType at the enum's default value; the static production endpoints are
        /// built through this constructor.
        /// </summary>
        public APIEndPoint()
        {

        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, so this one runs only
        /// when the flag is passed explicitly.
        /// </summary>
        public APIEndPoint(bool isCustom = false)
        {
            this.isCustom = isCustom;
            EndPointType = (isCustom) ? EndPointType.Custom : EndPointType.Predifined;
        }

		/// <summary>
		/// Derives IsCustom from the type, so that the two always agree.
		/// </summary>
		public APIEndPoint(EndPointType type)
		{
			EndPointType = type;
			isCustom = EndPointType == EndPointType.Custom;
		}
		/// <summary>
		/// Getter-only, so it can be set only in a constructor.
		/// </summary>
		public EndPointType EndPointType { get; }

        bool isCustom;
        string name;
        public bool IsCustom
        {
            get { return isCustom; }
        }

        [JsonProperty(PropertyName = "name")]
        public string Name
        {
            get
            {
				// The label changes only for a non-predefined endpoint of the type last used. For
				// example, name "Test" with CustomEndpoint "abc" reads "Test (abc)". In every
				// other case the stored name is returned.
				if (EndPointType != EndPointType.Predifined && EndPointType == MidaTo.Shared.Settings.Instance.LastUsedEndpointType)
                //Is custom based endpoints
                {
					return $"{name} ({MidaTo.Shared.Settings.Instance.CustomEndpoint})";
				}
                return name;
            }
            set
            {
                // Stores the bare name; the suffix is added only when the name is read.
                name = value;
            }
        }

        [JsonIgnore]
        public string Url => Urls?.Url;

        [JsonProperty(PropertyName = "urls")]
        public UrlsCollection Urls { get; set; }

        //INamed
        public int CompareTo(INamed other)
        {
            // A null argument sorts before this endpoint.
            if (other == null)
            {
                return 1;
            }
            // Orders by Id alone; names and addresses play no part.
            return Id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }
            return Id.Equals(other.Id);
        }

        public int Id { get; set; }
        public string AlternativeId { get; set; }

        public bool LogicAttributeIsSelected { get; set; }
        public long LongId { get; set; }

		static APIEndPoint productionNorway;
		/// <summary>
		/// Created lazily on first read and then reused, so every caller gets the same instance,
		/// and Id 0 stays reserved for it. Its addresses are the settings ProductionNorwayUrl,
		/// ProductionNorwayWebUrl and ProductionNorwayBffUrl (Sweden likewise), the fixed ones
		/// their defaults.
		/// </summary>
		public static APIEndPoint ProductionNorway
		{
			get
			{
                if (productionNorway == null)
                {
                    productionNorway = new APIEndPoint() { Name = "Production Norway", Id = 0,
                        Urls = new UrlsCollection() { Url = MidaTo.Shared.Settings.Instance.GetValue("ProductionNorwayUrl", "https://mobileapi.north.example"),
                            WebUrl = MidaTo.Shared.Settings.Instance.GetValue("ProductionNorwayWebUrl", "https://web.north.example"),
                            BffUrl = MidaTo.Shared.Settings.Instance.GetValue("ProductionNorwayBffUrl", "https://bff2.north.example")
                        }
                    };
                }
                return productionNorway;
			}
		}

		static APIEndPoint productionSweden;
		/// <summary>
		/// Created on first read with Id 1, so it compares unequal to ProductionNorway (Id 0).
		/// </summary>
		public static APIEndPoint ProductionSweden
		{
			get
			{
				if (productionSweden == null)
				{
					productionSweden = new APIEndPoint() { Name = "Production Sweden", Id = 1, 
                        Urls = new UrlsCollection() { 
                            Url = MidaTo.Shared.Settings.Instance.GetValue("ProductionSwedenUrl", "https://mobileapi.east.example"),
                            WebUrl = MidaTo.Shared.Settings.Instance.GetValue("ProductionSwedenWebUrl", "https://web.east.example"),
							BffUrl = MidaTo.Shared.Settings.Instance.GetValue("ProductionSwedenBffUrl", "https://bff2.east.example")
						}
					};

				}
				return productionSweden;
			}
		}
    }

    /// <summary>
    /// The JSON keys mobileApi, web and bff map to Url, WebUrl and BffUrl.
    /// </summary>
    public class UrlsCollection
    {
		[JsonProperty(PropertyName = "mobileApi")]
		public string Url { get; set; }
		[JsonProperty(PropertyName = "web")]
		public string WebUrl { get; set; }
		[JsonProperty(PropertyName = "bff")]
		public string BffUrl { get; set; }
    }
}
