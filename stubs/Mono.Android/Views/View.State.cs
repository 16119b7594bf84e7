// Stand-in for the Android platform (Xamarin.Android binding): android.view.View, the members about
// the window token, saved instance state (kept in a SparseArray by view id) and configuration changes.
using System;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public partial class View
    {
        /// <summary>
        /// The token of the window the view is attached to, or null.
        /// </summary>
        public virtual IBinder WindowToken => IsAttachedToWindow ? DeviceWindowToken.Instance : null;

        /// <summary>
        /// The token of the application window the view is attached to, or null.
        /// </summary>
        public virtual IBinder ApplicationWindowToken => WindowToken;

        /// <summary>
        /// The state of the view to save; nothing by default.
        /// </summary>
        protected virtual IParcelable OnSaveInstanceState()
        {
            return null;
        }

        /// <summary>
        /// Restores the state of the view.
        /// </summary>
        protected virtual void OnRestoreInstanceState(IParcelable state)
        {
        }

        /// <summary>
        /// Saves the state of the view and its descendants by id.
        /// </summary>
        public virtual void SaveHierarchyState(SparseArray container)
        {
            DispatchSaveInstanceState(container);
        }

        /// <summary>
        /// Restores the state of the view and its descendants by id.
        /// </summary>
        public virtual void RestoreHierarchyState(SparseArray container)
        {
            DispatchRestoreInstanceState(container);
        }

        /// <summary>
        /// Saves the state of the view under its id.
        /// </summary>
        protected virtual void DispatchSaveInstanceState(SparseArray container)
        {
            if (Id != -1 && SaveEnabled)
            {
                var state = OnSaveInstanceState();
                if (state != null)
                {
                    SavedStates(container)[Id] = state;
                }
            }
        }

        /// <summary>
        /// Restores the state of the view from its id.
        /// </summary>
        protected virtual void DispatchRestoreInstanceState(SparseArray container)
        {
            if (Id != -1 && SavedStates(container).TryGetValue(Id, out var state))
            {
                OnRestoreInstanceState(state);
            }
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<SparseArray, System.Collections.Generic.Dictionary<int, IParcelable>> savedStates = new System.Runtime.CompilerServices.ConditionalWeakTable<SparseArray, System.Collections.Generic.Dictionary<int, IParcelable>>();

        /// <summary>
        /// The view states kept in a container, by view id.
        /// </summary>
        static System.Collections.Generic.Dictionary<int, IParcelable> SavedStates(SparseArray container)
        {
            return savedStates.GetOrCreateValue(container);
        }

        /// <summary>
        /// Called when the device configuration changes.
        /// </summary>
        protected virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }
    }

    public abstract partial class ViewGroup
    {
        /// <summary>
        /// Saves the state of the group and its children.
        /// </summary>
        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            base.DispatchSaveInstanceState(container);
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.SaveFromParentEnabled)
                {
                    child.SaveHierarchyState(container);
                }
            }
        }

        /// <summary>
        /// Restores the state of the group and its children.
        /// </summary>
        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            base.DispatchRestoreInstanceState(container);
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.SaveFromParentEnabled)
                {
                    child.RestoreHierarchyState(container);
                }
            }
        }
    }

    /// <summary>
    /// The token of the device's window.
    /// </summary>
    internal sealed class DeviceWindowToken : Java.Lang.Object, IBinder
    {
        public static readonly DeviceWindowToken Instance = new DeviceWindowToken();
    }
}
