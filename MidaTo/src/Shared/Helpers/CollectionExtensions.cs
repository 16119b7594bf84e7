/*
 * Extension helpers for walking FormCategory trees and finding an item's position in a sequence.
 * Flatten and Traverse both visit every category below the starting point, but in different
 * orders. Both read ChildFormCategories, which must be non-null on every node they reach.
 */
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Helpers
{
    public static class CollectionExtensions
    {
        public static void Write<T>(this List<T> data)
        {
            var count = 0;
            foreach (var item in data)
            {
                count++;
            }
        }

        /// <summary>
        /// Works recursively and lazily, listing each level's descendants before the level itself.
        /// Roots R with children A (child A1) and B give A1, A, B, R. The sequence e is enumerated
        /// twice, once by SelectMany and once by Concat.
        /// </summary>
        public static IEnumerable<FormCategory> Flatten(this IEnumerable<FormCategory> e)
        {
            return e
              .SelectMany(c => c.ChildFormCategories.Flatten())
              .Concat(e);
        }

        /// <summary>
        /// Pre-order walk on an explicit stack. Children pop in reverse list order, so R with
        /// [A(A1), B] yields R, B, A, A1.
        /// </summary>
        public static IEnumerable<FormCategory> Traverse(this FormCategory root)
        {
            var stack = new Stack<FormCategory>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                yield return current;
                foreach (var child in current.ChildFormCategories)
                {
                    stack.Push(child);
                }
            }
        }

        /// <summary>
        /// Position of the first item equal to value, counted in enumeration order; -1 when there is
        /// none.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> e, T value)
        {
            int index = 0;
            foreach (var item in e)
            {
                // Uses EqualityComparer<T>.Default, so a null value matches the first null item.
                if (EqualityComparer<T>.Default.Equals(item, value))
                {
                    return index;
                }
                index++;
            }

            return -1;
        }
    }
}
