/*
 * Picture reference made of an id and a URL.
 */
namespace MidaTo.Shared.Models
{
    public class Picture
    {
		public int Id { get; set; }
		public string Url { get; set; }
	}
}
