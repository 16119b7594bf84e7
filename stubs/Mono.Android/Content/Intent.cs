// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.Intent, ActivityFlags and
// ComponentName. An explicit intent names its component by the .NET type, which the device creates.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Flags of an intent that starts an activity.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        /// <summary>Grant read access to the data URI.</summary>
        GrantReadUriPermission = 0x1,
        /// <summary>Grant write access to the data URI.</summary>
        GrantWriteUriPermission = 0x2,
        /// <summary>Clear the task before starting.</summary>
        ClearTask = 0x8000,
        /// <summary>No transition animation.</summary>
        NoAnimation = 0x10000,
        /// <summary>Bring an existing instance to the front.</summary>
        ReorderToFront = 0x20000,
        /// <summary>Reset the task when relaunched.</summary>
        ClearWhenTaskReset = 0x80000,
        /// <summary>Launched from the recent tasks.</summary>
        LaunchedFromHistory = 0x100000,
        /// <summary>Brought to the front.</summary>
        BroughtToFront = 0x400000,
        /// <summary>Not shown in the recent tasks.</summary>
        ExcludeFromRecents = 0x800000,
        /// <summary>Finish the activities above an existing instance.</summary>
        ClearTop = 0x4000000,
        /// <summary>Start a new task even if one exists.</summary>
        MultipleTask = 0x8000000,
        /// <summary>Start in a new task.</summary>
        NewTask = 0x10000000,
        /// <summary>Reuse the top instance when it is of the same class.</summary>
        SingleTop = 0x20000000,
        /// <summary>The activity is finished once it is left.</summary>
        NoHistory = 0x40000000,
    }

    /// <summary>
    /// Names an application component: a package and a class.
    /// </summary>
    public sealed partial class ComponentName : Java.Lang.Object
    {
        /// <summary>Creates a name from a package and a class name.</summary>
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        /// <summary>Creates a name for a class of the app.</summary>
        public ComponentName(Context pkg, Type cls)
        {
            PackageName = pkg?.PackageName;
            ClassName = cls.FullName;
            ComponentType = cls;
        }

        /// <summary>Creates a name for a class of the app.</summary>
        public ComponentName(Context pkg, string cls)
        {
            PackageName = pkg?.PackageName;
            ClassName = cls;
        }

        /// <summary>The package.</summary>
        public string PackageName { get; }

        /// <summary>The class name.</summary>
        public string ClassName { get; }

        /// <summary>The .NET type of the component, when known.</summary>
        internal Type ComponentType { get; }

        /// <summary>"package/class".</summary>
        public string FlattenToString()
        {
            return PackageName + "/" + ClassName;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "ComponentInfo{" + FlattenToString() + "}";
        }
    }

    /// <summary>
    /// A description of an operation to be performed: an action, data, a component and extras.
    /// </summary>
    public partial class Intent : Java.Lang.Object, IParcelable
    {
        /// <summary>Display data to the user.</summary>
        public const string ActionView = "android.intent.action.VIEW";
        /// <summary>Dial a number.</summary>
        public const string ActionDial = "android.intent.action.DIAL";
        /// <summary>Send a message to the data's address.</summary>
        public const string ActionSendto = "android.intent.action.SENDTO";
        /// <summary>The main entry point.</summary>
        public const string ActionMain = "android.intent.action.MAIN";
        /// <summary>Open a document.</summary>
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        /// <summary>Choose an activity.</summary>
        public const string ActionChooser = "android.intent.action.CHOOSER";
        /// <summary>The device finished booting.</summary>
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        /// <summary>The battery state changed.</summary>
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        /// <summary>System dialogs should close.</summary>
        public const string ActionCloseSystemDialogs = "android.intent.action.CLOSE_SYSTEM_DIALOGS";
        /// <summary>The launcher category.</summary>
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        /// <summary>Openable data only.</summary>
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        /// <summary>E-mail addresses to send to.</summary>
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        /// <summary>A text.</summary>
        public const string ExtraText = "android.intent.extra.TEXT";
        /// <summary>A title.</summary>
        public const string ExtraTitle = "android.intent.extra.TITLE";
        /// <summary>An intent inside a chooser.</summary>
        public const string ExtraIntent = "android.intent.extra.INTENT";

        private Bundle extras;
        private readonly List<string> categories = new List<string>();

        /// <summary>Creates an empty intent.</summary>
        public Intent()
        {
        }

        /// <summary>Creates an intent with an action.</summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>Creates an intent with an action and data.</summary>
        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>Creates an intent for a component of the app.</summary>
        public Intent(Context packageContext, Type type)
        {
            SetClass(packageContext, type);
        }

        /// <summary>Creates an intent with an action and data for a component of the app.</summary>
        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type)
        {
            Action = action;
            Data = uri;
            SetClass(packageContext, type);
        }

        /// <summary>Creates a copy of <paramref name="o"/>.</summary>
        public Intent(Intent o)
        {
            if (o == null)
            {
                return;
            }
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Flags = o.Flags;
            Component = o.Component;
            Package = o.Package;
            categories.AddRange(o.categories);
            if (o.extras != null)
            {
                extras = new Bundle(o.extras);
            }
        }

        /// <summary>The action.</summary>
        public virtual string Action { get; set; }

        /// <summary>The data URI.</summary>
        public virtual Android.Net.Uri Data { get; set; }

        /// <summary>The MIME type.</summary>
        public virtual string Type { get; set; }

        /// <summary>The flags.</summary>
        public virtual ActivityFlags Flags { get; set; }

        /// <summary>The component, for an explicit intent.</summary>
        public virtual ComponentName Component { get; set; }

        /// <summary>The package that may handle the intent.</summary>
        public virtual string Package { get; set; }

        /// <summary>The categories.</summary>
        public ICollection<string> Categories => categories.Count == 0 ? null : categories;

        /// <summary>The .NET type of the component, for an explicit intent of the app.</summary>
        internal System.Type ComponentType => Component?.ComponentType ?? ResolveType(Component?.ClassName);

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        private Bundle Ensure()
        {
            return extras ?? (extras = new Bundle());
        }

        private static System.Type ResolveType(string className)
        {
            if (string.IsNullOrEmpty(className))
            {
                return null;
            }
            System.Type found = System.Type.GetType(className);
            if (found != null)
            {
                return found;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = assembly.GetType(className);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Sets the action.</summary>
        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>Sets the data and clears the type.</summary>
        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        /// <summary>Sets the type and clears the data.</summary>
        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        /// <summary>Replaces the flags.</summary>
        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        /// <summary>Adds flags.</summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>Adds a category.</summary>
        public Intent AddCategory(string category)
        {
            if (!categories.Contains(category))
            {
                categories.Add(category);
            }
            return this;
        }

        /// <summary>Names a component of the app by its .NET type.</summary>
        public Intent SetClass(Context packageContext, System.Type cls)
        {
            Component = new ComponentName(packageContext, cls);
            return this;
        }

        /// <summary>
        /// The activity that would handle the intent: its component when explicit; for an implicit
        /// intent the device answers with a stand-in component of its own.
        /// </summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm)
        {
            return Component ?? new ComponentName("android", "android.intent.ExternalActivity");
        }

        /// <summary>An intent that lets the user choose the activity for <paramref name="target"/>.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        /// <summary>Adds a string extra.</summary>
        public Intent PutExtra(string name, string value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds an int extra.</summary>
        public Intent PutExtra(string name, int value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a long extra.</summary>
        public Intent PutExtra(string name, long value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a bool extra.</summary>
        public Intent PutExtra(string name, bool value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a double extra.</summary>
        public Intent PutExtra(string name, double value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a float extra.</summary>
        public Intent PutExtra(string name, float value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a bundle extra.</summary>
        public Intent PutExtra(string name, Bundle value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a parcelable extra.</summary>
        public Intent PutExtra(string name, IParcelable value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds an int array extra.</summary>
        public Intent PutExtra(string name, int[] value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a long array extra.</summary>
        public Intent PutExtra(string name, long[] value) { Ensure().Write(name, value); return this; }

        /// <summary>Adds a string array extra.</summary>
        public Intent PutExtra(string name, string[] value) { Ensure().Write(name, value); return this; }

        /// <summary>A string extra, or null.</summary>
        public string GetStringExtra(string name) => extras?.Read<string>(name, null);

        /// <summary>An int extra, or <paramref name="defaultValue"/>.</summary>
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);

        /// <summary>A long extra, or <paramref name="defaultValue"/>.</summary>
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);

        /// <summary>A bool extra, or <paramref name="defaultValue"/>.</summary>
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);

        /// <summary>A bundle extra, or null.</summary>
        public Bundle GetBundleExtra(string name) => extras?.Read<Bundle>(name, null);

        /// <inheritdoc/>
        public int DescribeContents()
        {
            return 0;
        }

        /// <inheritdoc/>
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteString(Action);
            dest.WriteBundle(extras);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "Intent { act=" + Action + " dat=" + Data + " cmp=" + Component?.ClassName + " flg=" + Flags + " }";
        }
    }
}
