// Stand-in for the Android platform (Xamarin.Android binding): android.view.ViewTreeObserver.
// Global layout listeners are called when the device lays out a tree (DispatchOnGlobalLayout).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// Listeners of changes of a whole view tree.
    /// </summary>
    public sealed partial class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> globalLayoutListeners = new List<IOnGlobalLayoutListener>();
        readonly List<IOnPreDrawListener> preDrawListeners = new List<IOnPreDrawListener>();
        EventHandler globalLayoutHandlers;

        /// <summary>
        /// Creates an observer.
        /// </summary>
        internal ViewTreeObserver()
        {
        }

        /// <summary>
        /// Adds a listener of global layouts.
        /// </summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            globalLayoutListeners.Add(listener);
        }

        /// <summary>
        /// Removes a listener of global layouts.
        /// </summary>
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim)
        {
            globalLayoutListeners.Remove(victim);
        }

        /// <summary>
        /// Calls the global layout listeners; the device calls it when it has laid out the tree.
        /// </summary>
        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in globalLayoutListeners.ToArray())
            {
                listener.OnGlobalLayout();
            }
            globalLayoutHandlers?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes over the listeners of the observer of a tree that joined this one.
        /// </summary>
        internal void Merge(ViewTreeObserver other)
        {
            globalLayoutListeners.AddRange(other.globalLayoutListeners);
            preDrawListeners.AddRange(other.preDrawListeners);
            globalLayoutHandlers += other.globalLayoutHandlers;
        }

        /// <summary>
        /// Listener of global layouts.
        /// </summary>
        public partial interface IOnGlobalLayoutListener : IJavaObject
        {
            /// <summary>
            /// Called when the tree was laid out.
            /// </summary>
            void OnGlobalLayout();
        }

        /// <summary>
        /// Listener called before drawing.
        /// </summary>
        public partial interface IOnPreDrawListener : IJavaObject
        {
        }
    }
}
