using System;
using System.Collections.Generic;
using System.Linq;
using TinyIoC;

namespace Vector.Xamarin
{
    /// <summary>
    /// The dependency container of the application, on a TinyIoC container. It is both the
    /// container that the setup registers into and the resolver behind <see cref="Resolver"/>.
    /// </summary>
    public class TinyContainer : IDependencyContainer, IResolver
    {
        private readonly TinyIoCContainer container;

        /// <summary>
        /// Wraps the given TinyIoC container.
        /// </summary>
        public TinyContainer(TinyIoCContainer container)
        {
            this.container = container;
        }

        #region IDependencyContainer

        /// <summary>
        /// Return the resolver for this container.
        /// </summary>
        public IResolver GetResolver()
        {
            return this;
        }

        /// <summary>
        /// Register an instance as a Singleton
        /// </summary>
        public IDependencyContainer Register<T>(T instance) where T : class
        {
            container.Register(typeof(T), instance);
            return this;
        }

        /// <summary>
        /// Register an interface/abstract type to a concrete implementation.
        /// </summary>
        public IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T
        {
            container.Register(typeof(T), typeof(TImpl));
            return this;
        }

        /// <summary>
        /// Register an interface/abstract type to a concrete type that is created as a SINGLE instance.
        /// </summary>
        public IDependencyContainer RegisterAsSingleton<T, TImpl>() where T : class where TImpl : class, T
        {
            return RegisterAsSingleton(typeof(T), typeof(TImpl));
        }

        /// <summary>
        /// Register an interface/abstract type to a concrete type that is created as a SINGLE instance.
        /// </summary>
        public IDependencyContainer RegisterAsSingleton(Type type, Type impl)
        {
            container.Register(type, impl).AsSingleton();
            return this;
        }

        /// <summary>
        /// Register an interface/abstract type to a concrete type as a multi-instance registration.
        /// </summary>
        public IDependencyContainer RegisterAsMultiInstance(Type type, Type impl)
        {
            container.Register(type, impl).AsMultiInstance();
            return this;
        }

        /// <summary>
        /// Register an interface/abstract type to a delegate that will provide an instance.
        /// </summary>
        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            container.Register(typeof(T), c => func(this));
            return this;
        }

        #endregion

        #region IResolver

        /// <summary>
        /// Locate a dependency by type; null when it cannot be resolved.
        /// </summary>
        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary>
        /// Locate a dependency by Type; null when it cannot be resolved.
        /// </summary>
        public object Resolve(Type type)
        {
            return container.CanResolve(type) ? container.Resolve(type) : null;
        }

        /// <summary>
        /// Locate multiple dependencies for a given type.
        /// </summary>
        public IEnumerable<T> ResolveAll<T>() where T : class
        {
            return container.ResolveAll(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Locate multiple dependencies for a given type.
        /// </summary>
        public IEnumerable<object> ResolveAll(Type type)
        {
            return container.ResolveAll(type);
        }

        /// <summary>
        /// Create a dependency and take care of dependency injection to that dependency
        /// </summary>
        public object Construct(Type type)
        {
            return container.Construct(type);
        }

        #endregion
    }
}
