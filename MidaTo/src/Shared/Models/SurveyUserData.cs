/*
 * Survey details about the user: client, operating system, role and country. Each is serialized as
 * its enum name, not its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaTo.Shared.Models
{
    public class SurveyUserData
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public Client Client { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public OperationSystem OS { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public SurveyRole Role { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public SurveyCountry Country { get; set; }
	}
}
