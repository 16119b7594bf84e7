using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// Options for a resolution: what happens when the type is not registered, and when a name
    /// is given but not registered.
    /// </summary>
    public sealed class ResolveOptions
    {
        /// <summary>
        /// The options used when none are given: unregistered concrete types are constructed, and an
        /// unknown name falls back to the unnamed registration.
        /// </summary>
        public static ResolveOptions Default
        {
            get { return new ResolveOptions(); }
        }

        /// <summary>
        /// Action taken when the requested type has no registration.
        /// </summary>
        public UnregisteredResolutionActions UnregisteredResolutionAction { get; set; } = UnregisteredResolutionActions.AttemptResolve;

        /// <summary>
        /// Action taken when the requested name has no registration.
        /// </summary>
        public NamedResolutionFailureActions NamedResolutionFailureAction { get; set; } = NamedResolutionFailureActions.AttemptUnnamedResolution;
    }

    /// <summary>
    /// Thrown when a type cannot be resolved.
    /// </summary>
    public class TinyIoCResolutionException : Exception
    {
        /// <summary>
        /// Creates the exception for the type that could not be resolved.
        /// </summary>
        public TinyIoCResolutionException(Type type, Exception innerException = null)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }

    /// <summary>
    /// A small dependency container: types, instances, singletons and factories are registered
    /// against a type (and an optional name) and resolved with constructor injection.
    /// </summary>
    public sealed class TinyIoCContainer
    {
        #region Registration types

        /// <summary>
        /// Lets a type registration be made a singleton or a multi-instance one.
        /// </summary>
        public sealed class RegisterOptions
        {
            private readonly TinyIoCContainer container;
            private readonly Tuple<Type, string> key;
            private readonly Type implementation;

            internal RegisterOptions(TinyIoCContainer container, Tuple<Type, string> key, Type implementation)
            {
                this.container = container;
                this.key = key;
                this.implementation = implementation;
            }

            /// <summary>
            /// One instance is created on the first resolution and returned from then on.
            /// </summary>
            public RegisterOptions AsSingleton()
            {
                object instance = null;
                var gate = new object();
                container.registrations[key] = (c, options) =>
                {
                    lock (gate)
                    {
                        return instance ?? (instance = c.Construct(implementation, options));
                    }
                };
                return this;
            }

            /// <summary>
            /// A new instance is created on every resolution.
            /// </summary>
            public RegisterOptions AsMultiInstance()
            {
                container.registrations[key] = (c, options) => c.Construct(implementation, options);
                return this;
            }
        }

        #endregion

        private readonly Dictionary<Tuple<Type, string>, Func<TinyIoCContainer, ResolveOptions, object>> registrations = new Dictionary<Tuple<Type, string>, Func<TinyIoCContainer, ResolveOptions, object>>();

        #region Register

        /// <summary>
        /// Registers an implementation type for a type; multi-instance unless changed through the
        /// returned options.
        /// </summary>
        public RegisterOptions Register(Type registerType, Type registerImplementation, string name = "")
        {
            var options = new RegisterOptions(this, Key(registerType, name), registerImplementation);
            return options.AsMultiInstance();
        }

        /// <summary>
        /// Registers an instance that is returned on every resolution of the type.
        /// </summary>
        public void Register(Type registerType, object instance, string name = "")
        {
            registrations[Key(registerType, name)] = (c, options) => instance;
        }

        /// <summary>
        /// Registers a factory that provides the instance on every resolution of the type.
        /// </summary>
        public void Register(Type registerType, Func<TinyIoCContainer, object> factory, string name = "")
        {
            registrations[Key(registerType, name)] = (c, options) => factory(c);
        }

        #endregion

        #region Resolve

        /// <summary>
        /// Whether the type has a registration or can be constructed under the given options.
        /// </summary>
        public bool CanResolve(Type resolveType, string name = "", ResolveOptions options = null)
        {
            options = options ?? ResolveOptions.Default;
            if (registrations.ContainsKey(Key(resolveType, name)))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(name) && options.NamedResolutionFailureAction == NamedResolutionFailureActions.Fail)
            {
                return false;
            }
            if (registrations.ContainsKey(Key(resolveType, "")))
            {
                return true;
            }
            return CanConstructUnregistered(resolveType, options);
        }

        /// <summary>
        /// Returns the registered instance of the type, or constructs it when the options allow.
        /// </summary>
        public object Resolve(Type resolveType, string name = "", ResolveOptions options = null)
        {
            options = options ?? ResolveOptions.Default;
            Func<TinyIoCContainer, ResolveOptions, object> factory;
            if (registrations.TryGetValue(Key(resolveType, name), out factory))
            {
                return factory(this, options);
            }
            if (!string.IsNullOrEmpty(name) && options.NamedResolutionFailureAction == NamedResolutionFailureActions.Fail)
            {
                throw new TinyIoCResolutionException(resolveType);
            }
            if (registrations.TryGetValue(Key(resolveType, ""), out factory))
            {
                return factory(this, options);
            }
            if (!CanConstructUnregistered(resolveType, options))
            {
                throw new TinyIoCResolutionException(resolveType);
            }
            return Construct(resolveType, options);
        }

        /// <summary>
        /// Returns one instance for every registration (named or not) of the type.
        /// </summary>
        public IEnumerable<object> ResolveAll(Type resolveType)
        {
            var keys = registrations.Keys.Where(k => k.Item1 == resolveType).ToList();
            return keys.Select(k => registrations[k](this, ResolveOptions.Default)).ToList();
        }

        /// <summary>
        /// Creates the type through its public constructor with the most parameters that can all
        /// be resolved, resolving those parameters from the container.
        /// </summary>
        public object Construct(Type implementationType, ResolveOptions options = null)
        {
            options = options ?? ResolveOptions.Default;
            var constructors = implementationType.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType, "", options)))
                {
                    try
                    {
                        var args = parameters.Select(p => Resolve(p.ParameterType, "", options)).ToArray();
                        return constructor.Invoke(args);
                    }
                    catch (Exception ex)
                    {
                        throw new TinyIoCResolutionException(implementationType, ex);
                    }
                }
            }
            throw new TinyIoCResolutionException(implementationType);
        }

        #endregion

        private static Tuple<Type, string> Key(Type type, string name)
        {
            return Tuple.Create(type, name ?? "");
        }

        private static bool CanConstructUnregistered(Type type, ResolveOptions options)
        {
            if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string) || type.IsValueType)
            {
                return false;
            }
            switch (options.UnregisteredResolutionAction)
            {
                case UnregisteredResolutionActions.AttemptResolve:
                    return true;
                case UnregisteredResolutionActions.GenericsOnly:
                    return type.IsGenericType;
                default:
                    return false;
            }
        }
    }
}
