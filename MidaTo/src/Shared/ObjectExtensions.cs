namespace MidaTo.Shared
{
    /// <summary>
    /// Null checks written as calls, e.g. node.IsNotNull().
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the reference is null.
        /// </summary>
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        /// <summary>
        /// True when the reference is not null.
        /// </summary>
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }
    }
}
