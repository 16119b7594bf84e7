// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.Resources.
// The device host tells it where the app's resources are (ResourcesFolder, AssetsFolder) and which
// generated class numbers them (ResourceClass); values are then read from Resources/values/*.xml.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Content.Res
{
    /// <summary>
    /// Gives access to the application's resources.
    /// </summary>
    public partial class Resources : Java.Lang.Object
    {
        static Resources system;

        /// <summary>
        /// The folder that holds the app's resources (layout, values, drawable, ...). Set by the device host.
        /// </summary>
        public static string ResourcesFolder { get; set; }

        /// <summary>
        /// The folder that holds the app's assets. Set by the device host.
        /// </summary>
        public static string AssetsFolder { get; set; }

        /// <summary>
        /// The app's generated Resource class (with nested Layout, Id, String, ... classes). Set by the device host.
        /// </summary>
        public static Type ResourceClass { get; set; }

        /// <summary>
        /// The resources of the device, shared by every context of the app.
        /// </summary>
        public static Resources System
        {
            get
            {
                if (system == null)
                {
                    system = new Resources(new AssetManager(), null, new Configuration());
                }
                return system;
            }
        }

        /// <summary>
        /// Creates resources over the given assets and configuration.
        /// </summary>
        public Resources(AssetManager assets, Android.Util.DisplayMetrics metrics, Configuration config)
        {
            Assets = assets;
            Configuration = config ?? new Configuration();
            InitializeMetrics(metrics);
        }

        partial void InitializeMetrics(Android.Util.DisplayMetrics metrics);

        /// <summary>
        /// The assets of the application.
        /// </summary>
        public AssetManager Assets { get; }

        /// <summary>
        /// The current configuration of the resources.
        /// </summary>
        public virtual Configuration Configuration { get; }

        /// <summary>
        /// The string resource with the given number.
        /// </summary>
        public virtual string GetString(int id)
        {
            string value = ResourceTable.GetValue(id, "string");
            if (value == null)
            {
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            }
            return ResourceTable.Resolve(value);
        }

        /// <summary>
        /// The string resource with the given number, with its %s/%d places filled from the arguments.
        /// </summary>
        public virtual string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            return FormatString(GetString(id), formatArgs);
        }

        /// <summary>
        /// The text of the string resource with the given number.
        /// </summary>
        public virtual string GetText(int id)
        {
            return GetString(id);
        }

        /// <summary>
        /// The items of the string array resource with the given number.
        /// </summary>
        public virtual string[] GetStringArray(int id)
        {
            var items = ResourceTable.GetArray(id);
            if (items == null)
            {
                throw new NotFoundException("String array resource ID #0x" + id.ToString("x"));
            }
            return items.ConvertAll(ResourceTable.Resolve).ToArray();
        }

        /// <summary>
        /// The integer resource with the given number.
        /// </summary>
        public virtual int GetInteger(int id)
        {
            return ResourceTable.ParseInt(ResourceTable.Resolve(ResourceTable.GetValue(id, "integer")));
        }

        /// <summary>
        /// The boolean resource with the given number.
        /// </summary>
        public virtual bool GetBoolean(int id)
        {
            return string.Equals(ResourceTable.Resolve(ResourceTable.GetValue(id, "bool")), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The number of the resource with the given name and kind, or 0 when there is none.
        /// </summary>
        public virtual int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name == null)
            {
                return 0;
            }
            string kind = defType;
            int colon = name.IndexOf(':');
            if (colon >= 0)
            {
                name = name.Substring(colon + 1);
            }
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                kind = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            return kind == null ? 0 : ResourceTable.GetId(kind, name);
        }

        /// <summary>
        /// The entry name ("app_name") of the resource with the given number.
        /// </summary>
        public virtual string GetResourceEntryName(int resid)
        {
            var name = ResourceTable.GetName(resid);
            if (name == null)
            {
                throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
            }
            return name.Value.Value;
        }

        /// <summary>
        /// Creates a theme that reads these resources.
        /// </summary>
        public Theme NewTheme()
        {
            return new Theme(this);
        }

        /// <summary>
        /// Fills the Java-style places (%s, %d, %1$s, %.2f) of a format string.
        /// </summary>
        internal static string FormatString(string format, object[] args)
        {
            if (args == null || args.Length == 0 || format == null)
            {
                return format;
            }
            var builder = new global::System.Text.StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length)
                {
                    builder.Append(c);
                    continue;
                }
                if (format[i + 1] == '%')
                {
                    builder.Append('%');
                    i++;
                    continue;
                }
                int end = i + 1;
                while (end < format.Length && !char.IsLetter(format[end]))
                {
                    end++;
                }
                if (end >= format.Length)
                {
                    builder.Append(c);
                    continue;
                }
                string spec = format.Substring(i + 1, end - i - 1);
                char conversion = format[end];
                int index = next++;
                int dollar = spec.IndexOf('$');
                if (dollar > 0 && int.TryParse(spec.Substring(0, dollar), out int position))
                {
                    index = position - 1;
                    spec = spec.Substring(dollar + 1);
                }
                object arg = index >= 0 && index < args.Length ? args[index] : null;
                if (conversion == 'f' && arg != null && double.TryParse(arg.ToString(), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out double number))
                {
                    int dot = spec.IndexOf('.');
                    int decimals = dot >= 0 && int.TryParse(spec.Substring(dot + 1), out int d) ? d : 6;
                    builder.Append(number.ToString("F" + decimals, global::System.Globalization.CultureInfo.CurrentCulture));
                }
                else
                {
                    builder.Append(arg?.ToString() ?? "null");
                }
                i = end;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Thrown when a resource is not found.
        /// </summary>
        public partial class NotFoundException : global::System.Exception
        {
            /// <summary>
            /// Creates the exception with a message.
            /// </summary>
            public NotFoundException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// The attribute values of a theme.
        /// </summary>
        public partial class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Creates a theme over the given resources.
            /// </summary>
            internal Theme(Resources resources)
            {
                Resources = resources;
            }

            /// <summary>
            /// The resources that the theme reads.
            /// </summary>
            public Resources Resources { get; }

            /// <summary>
            /// Reads the given attributes of an attribute set.
            /// </summary>
            public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
            {
                return new TypedArray(Resources, set, attrs);
            }
        }
    }
}
