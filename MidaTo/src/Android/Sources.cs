namespace MidaTo.Android
{
    /// <summary>
    /// Where a commodity line's product came from; these are the values that the goods view model
    /// writes to a line's Source.
    /// </summary>
    public static class Sources
    {
        /// <summary>
        /// The product was picked from the product list.
        /// </summary>
        public const int Equipment = 600;

        /// <summary>
        /// The product was found straight from its number (a scanned code).
        /// </summary>
        public const int Straight = 601;
    }
}
