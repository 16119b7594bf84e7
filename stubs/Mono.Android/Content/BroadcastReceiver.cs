// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.BroadcastReceiver, IntentFilter,
// BroadcastReceiverAttribute and IServiceConnection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    /// <summary>
    /// Receives the intents sent by SendBroadcast.
    /// </summary>
    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        /// <summary>Creates a receiver.</summary>
        protected BroadcastReceiver()
        {
        }

        /// <summary>Creates a receiver for a Java reference.</summary>
        protected BroadcastReceiver(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Called on the UI thread with each matching broadcast.</summary>
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>The result code of an ordered broadcast.</summary>
        public int ResultCode { get; set; }

        /// <summary>The result data of an ordered broadcast.</summary>
        public string ResultData { get; set; }
    }

    /// <summary>
    /// The actions, categories and data schemes that a receiver or activity accepts.
    /// </summary>
    public partial class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();
        private readonly List<string> categories = new List<string>();
        private readonly List<string> schemes = new List<string>();

        /// <summary>Creates an empty filter.</summary>
        public IntentFilter()
        {
        }

        /// <summary>Creates a filter of one action.</summary>
        public IntentFilter(string action)
        {
            AddAction(action);
        }

        /// <summary>The priority.</summary>
        public int Priority { get; set; }

        /// <summary>Adds an action.</summary>
        public void AddAction(string action)
        {
            if (action != null && !actions.Contains(action))
            {
                actions.Add(action);
            }
        }

        /// <summary>Adds a category.</summary>
        public void AddCategory(string category)
        {
            if (category != null && !categories.Contains(category))
            {
                categories.Add(category);
            }
        }

        /// <summary>Whether the filter has an action.</summary>
        public bool HasAction(string action)
        {
            return action != null && actions.Contains(action);
        }

        /// <summary>Whether an intent matches the action, the categories and the data scheme.</summary>
        internal bool Matches(Intent intent)
        {
            if (!HasAction(intent.Action))
            {
                return false;
            }
            if (intent.Categories != null && intent.Categories.Any(c => !categories.Contains(c)))
            {
                return false;
            }
            if (schemes.Count > 0 && (intent.Data == null || !schemes.Contains(intent.Data.Scheme)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Declares a broadcast receiver in the app's manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class BroadcastReceiverAttribute : Attribute
    {
        /// <summary>Declares the receiver.</summary>
        public BroadcastReceiverAttribute()
        {
        }

        /// <summary>Whether the receiver is enabled.</summary>
        public bool Enabled { get; set; } = true;

        /// <summary>Whether other apps may send to the receiver.</summary>
        public bool Exported { get; set; }

        /// <summary>The Java name of the receiver.</summary>
        public string Name { get; set; }

        /// <summary>The label.</summary>
        public string Label { get; set; }

        /// <summary>The permission a sender needs.</summary>
        public string Permission { get; set; }

        /// <summary>The process the receiver runs in.</summary>
        public string Process { get; set; }
    }

    /// <summary>
    /// Told when a bound service connects and disconnects.
    /// </summary>
    public partial interface IServiceConnection : Android.Runtime.IJavaObject
    {
        /// <summary>The service is bound.</summary>
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);

        /// <summary>The service is gone.</summary>
        void OnServiceDisconnected(ComponentName name);
    }
}
