namespace MidaTo.Shared
{
    /// <summary>
    /// Fixed numbers the app's rules rest on.
    /// </summary>
    public static class ConstantData
    {
        /// <summary>
        /// A work-hour suggestion holds one day for each day of the week.
        /// </summary>
        public const int NumberOfDaysInWeek = 7;
    }
}
