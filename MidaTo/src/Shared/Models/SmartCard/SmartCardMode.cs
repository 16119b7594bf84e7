namespace MidaTo.Shared.Models.SmartCard
{
	/// <summary>
	/// Determine which mode Smart Card should be used in.
	/// </summary>
	public enum SmartCardMode
	{
		/// <summary>
		/// Used when SmartCard should not be used
		/// </summary>
		None = 0,
		/// <summary>
		/// None is zero, so an unset mode turns smart cards off.
		/// </summary>
		Byggekort = 1,
		ID06 = 2
	}
}
