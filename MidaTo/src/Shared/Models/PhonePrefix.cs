/*
 * Bindable phone prefix entry. Each setter raises change notification through SetProperty.
 */
namespace MidaTo.Shared.Models
{
	public class PhonePrefix : BindableBase
	{
		public int Id { get => id; set => SetProperty(ref id, value); }
		public string Prefix { get => prefix; set => SetProperty(ref prefix, value); }
		public string CountryName { get => countryName; set => SetProperty(ref countryName, value); }

		int id;
		string prefix;
		string countryName;
	}
}
