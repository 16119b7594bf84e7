/*
 * Country with an optional phone prefix, read from the JSON key PhonePrefix. Its ToString output
 * is shown to users.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models
{
	public class Country
	{
		public int Id { get => id; set => id = value; }
		public string Name { get; set; }
		[JsonProperty("PhonePrefix")]
		public int? Prefix { get; set; }

		int id;

		public override string ToString()
		{
			// For example, Name "Norway" with Prefix 47 gives "Norway (+47)"; with no prefix it
			// gives just the name.
			string p = Prefix.HasValue ? $" (+{Prefix.Value})" : string.Empty;
			return $"{Name}{p}";
		}
	}
}
