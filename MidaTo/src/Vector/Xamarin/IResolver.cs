using System;
using System.Collections.Generic;

namespace Vector.Xamarin
{
    /// <summary>
    /// IResolver is the dependency injection resolver.
    /// </summary>
    public interface IResolver
    {
        /// <summary>
        /// Locate a dependency by type.
        /// </summary>
        T Resolve<T>() where T : class;

        /// <summary>
        /// Locate a dependency by Type.
        /// </summary>
        object Resolve(Type type);

        /// <summary>
        /// Locate multiple dependencies for a given type.
        /// </summary>
        IEnumerable<T> ResolveAll<T>() where T : class;
        
        /// <summary>
        /// Locate multiple dependencies for a given type.
        /// </summary>
        IEnumerable<object> ResolveAll(Type type);

        /// <summary>
        /// Create a dependency and take care of dependency injection to that dependency
        /// </summary>
        object Construct(Type type);
    }
}
