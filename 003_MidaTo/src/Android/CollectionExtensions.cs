using System;
using System.Collections.Generic;

namespace MidaTo.Android
{
    /// <summary>
    /// Helpers that the pages call on sequences and strings.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Runs the action on every item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Whether the string is null or empty.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
