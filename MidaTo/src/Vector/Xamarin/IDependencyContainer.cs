using System;

namespace Vector.Xamarin
{
    /// <summary>
    /// Every Register call returns the container, so registrations can be chained.
    /// </summary>
    public interface IDependencyContainer
    {
        /// <summary>
        /// Return the resolver for this container.
        /// </summary>
        IResolver GetResolver();
        
        /// <summary>
        /// Register an instance as a Singleton
        /// </summary>
        IDependencyContainer Register<T>(T instance)
            where T : class;
        
        /// <summary>
        /// Register an interface/abstract type to a concrete implementation.
        /// </summary>
        IDependencyContainer Register<T, TImpl>()
            where T : class
            where TImpl : class, T;
        
        /// <summary>
        /// Register an interface/abstract type to a concrete type that is created as a SINGLE instance.
        /// </summary>
        IDependencyContainer RegisterAsSingleton<T, TImpl>()
            where T : class
            where TImpl : class, T;
        
        /// <summary>
        /// Register an interface/abstract type to a concrete type that is created as a SINGLE instance. This non-
        /// generic implementation allows you to specify the concrete type to bind to the interface/abstract type.
        /// </summary>
        IDependencyContainer RegisterAsSingleton(Type type, Type impl);
        
        /// <summary>
        /// Register an interface/abstract type to a concrete type as a multi-instance registration. This non-
        /// generic implementation allows you to specify the concrete type to bind to the interface/abstract type.
        /// </summary>
        IDependencyContainer RegisterAsMultiInstance(Type type, Type impl);
        
        /// <summary>
        /// Register an interface/abstract type to a delegate that will provide an instance.
        /// </summary>
        IDependencyContainer Register<T>(Func<IResolver, T> func)
            where T : class;
    }
}
