// Stand-in for the Android platform (Xamarin.Android binding): Java.Interop.EventHelper, which the
// generated bindings use to turn listener interfaces into C# events, and the Export attributes.
using System;

namespace Java.Interop
{
    /// <summary>
    /// Adds and removes event handlers through one shared listener implementor.
    /// </summary>
    public static partial class EventHelper
    {
        /// <summary>
        /// Adds a handler: creates the implementor and sets it as the listener on first use.
        /// </summary>
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = implementor?.Target as TImplementor;
            if (impl == null)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        /// <summary>
        /// Removes a handler: clears the listener once no handler is left.
        /// </summary>
        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = implementor?.Target as TImplementor;
            if (impl == null)
            {
                return;
            }
            remove(impl);
            if (empty(impl))
            {
                unsetListener(impl);
                impl.Dispose();
                implementor = null;
            }
        }
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Makes a managed method callable from Java under its own or the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
    public partial class ExportAttribute : Attribute
    {
        /// <summary>Exports the method under its own name.</summary>
        public ExportAttribute()
        {
        }

        /// <summary>Exports the method as <paramref name="name"/>.</summary>
        public ExportAttribute(string name)
        {
            Name = name;
        }

        /// <summary>The Java name.</summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Makes a static managed method the getter of a Java static field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public partial class ExportFieldAttribute : Attribute
    {
        /// <summary>Exports the field <paramref name="name"/>.</summary>
        public ExportFieldAttribute(string name)
        {
            Name = name;
        }

        /// <summary>The Java field name.</summary>
        public string Name { get; set; }
    }
}
