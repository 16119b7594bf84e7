// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.Extensions
// (JavaCast) and the attributes the bindings and the app put on their types.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Extension methods on Java objects.
    /// </summary>
    public static partial class Extensions
    {
        /// <summary>
        /// The same Java object seen as <typeparamref name="TResult"/>: the object itself when its
        /// managed type is one, otherwise null.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance)
            where TResult : class, IJavaObject
        {
            if (instance == null)
            {
                return null;
            }
            if (instance is TResult result)
            {
                return result;
            }
            throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.", instance.GetType().FullName, typeof(TResult).FullName));
        }
    }

    /// <summary>
    /// Marks an enum that the binding generator made from Java int constants.
    /// </summary>
    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Parameter | AttributeTargets.Property)]
    public partial class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>
    /// Keeps a type or member from being removed by the linker.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed partial class PreserveAttribute : Attribute
    {
        /// <summary>Keeps all members of the type.</summary>
        public bool AllMembers;

        /// <summary>Keeps the member only when its type is kept.</summary>
        public bool Conditional;
    }
}
