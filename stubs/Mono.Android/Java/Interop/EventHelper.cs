// Stand-in for the Android platform (Xamarin.Android binding): Java.Interop.EventHelper, which the
// generated bindings use to turn listener interfaces into C# events.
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
