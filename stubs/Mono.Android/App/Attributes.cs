// Stand-in for the Android platform (Xamarin.Android binding): the manifest attributes of Android.App
// (ActivityAttribute, ApplicationAttribute, ServiceAttribute, IntentFilterAttribute, MetaDataAttribute).
// The device reads MainLauncher, LaunchMode, NoHistory and ScreenOrientation of activities and the
// intent filters of activities, services and receivers.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// Declares an activity in the app's manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ActivityAttribute : Attribute
    {
        /// <summary>Declares the activity.</summary>
        public ActivityAttribute()
        {
        }

        /// <summary>Whether the activity is the one the launcher starts.</summary>
        public bool MainLauncher { get; set; }

        /// <summary>The label.</summary>
        public string Label { get; set; }

        /// <summary>The icon.</summary>
        public string Icon { get; set; }

        /// <summary>The theme.</summary>
        public string Theme { get; set; }

        /// <summary>The Java name.</summary>
        public string Name { get; set; }

        /// <summary>How the activity is launched.</summary>
        public LaunchMode LaunchMode { get; set; }

        /// <summary>Whether the activity is finished once it is left.</summary>
        public bool NoHistory { get; set; }

        /// <summary>The orientation.</summary>
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;

        /// <summary>The configuration changes the activity handles itself.</summary>
        public ConfigChanges ConfigurationChanges { get; set; }

        /// <summary>The parent activity.</summary>
        public Type ParentActivity { get; set; }

        /// <summary>Whether other apps may start the activity.</summary>
        public bool Exported { get; set; }

        /// <summary>Whether the activity is excluded from the recent tasks.</summary>
        public bool ExcludeFromRecents { get; set; }

    }

    /// <summary>
    /// Declares the application class in the app's manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        /// <summary>Declares the application.</summary>
        public ApplicationAttribute()
        {
        }

        /// <summary>The label.</summary>
        public string Label { get; set; }

        /// <summary>The icon.</summary>
        public string Icon { get; set; }

        /// <summary>The theme.</summary>
        public string Theme { get; set; }

    }

    /// <summary>
    /// Declares a service in the app's manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ServiceAttribute : Attribute
    {
        /// <summary>Declares the service.</summary>
        public ServiceAttribute()
        {
        }

        /// <summary>Whether other apps may use the service.</summary>
        public bool Exported { get; set; }

        /// <summary>The Java name.</summary>
        public string Name { get; set; }

        /// <summary>The permission a client needs.</summary>
        public string Permission { get; set; }

        /// <summary>The kind of foreground service.</summary>
        public ForegroundService ForegroundServiceType { get; set; }

        /// <summary>The label.</summary>
        public string Label { get; set; }

        /// <summary>The process the service runs in.</summary>
        public string Process { get; set; }

        /// <summary>Whether the service is enabled.</summary>
        public bool Enabled { get; set; } = true;
    }

    /// <summary>
    /// Declares the intents a component accepts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        /// <summary>Declares the actions accepted.</summary>
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        /// <summary>The actions.</summary>
        public string[] Actions { get; }

        /// <summary>The categories.</summary>
        public string[] Categories { get; set; }

        /// <summary>The priority.</summary>
        public int Priority { get; set; }

        /// <summary>The label.</summary>
        public string Label { get; set; }
    }

    /// <summary>
    /// A name-value pair in the app's manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed partial class MetaDataAttribute : Attribute
    {
        /// <summary>Declares the meta-data <paramref name="name"/>.</summary>
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        /// <summary>The name.</summary>
        public string Name { get; }

        /// <summary>The value.</summary>
        public string Value { get; set; }

        /// <summary>A resource as the value.</summary>
        public string Resource { get; set; }
    }

    /// <summary>
    /// The result of an activity.
    /// </summary>
    public enum Result
    {
        /// <summary>Cancelled.</summary>
        Canceled = 0,
        /// <summary>The first user code.</summary>
        FirstUser = 1,
        /// <summary>OK.</summary>
        Ok = -1,
    }
}
