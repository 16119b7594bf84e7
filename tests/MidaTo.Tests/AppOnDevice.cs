namespace MidaTo.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Loader;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    /// <summary>
    /// The app on the device stand-in, started as a phone starts it: in a fresh process image of its own
    /// (a load context of its own, so no static state of an earlier start is seen), over its own data folder.
    /// It is driven through the device's typed commands and read through its screen.
    /// </summary>
    public sealed class AppOnDevice : IDisposable
    {
        private static readonly string[] Shared = { "System.", "Microsoft.", "netstandard", "mscorlib", "xunit" };
        private readonly DeviceContext context;
        private readonly Type runner;

        private AppOnDevice(string dataFolder, string serverUrl, string screen)
        {
            DataFolder = dataFolder;
            context = new DeviceContext(AppContext.BaseDirectory);
            var device = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "MidaTo.Device.dll"));
            runner = device.GetType("MidaTo.Device.DeviceRunner", true);
            Call("Start", dataFolder, serverUrl, screen);
        }

        /// <summary>
        /// The app's data folder (files, preferences, databases).
        /// </summary>
        public string DataFolder { get; }

        /// <summary>
        /// Starts the app over <paramref name="dataFolder"/> with its server setting pointed at <paramref name="serverUrl"/>,
        /// on a phone or on a screen of the given pixels (the device's --screen, e.g. "2560x1600" for a tablet).
        /// </summary>
        public static AppOnDevice Start(string dataFolder, string serverUrl, string screen = null)
        {
            return new AppOnDevice(dataFolder, serverUrl, screen);
        }

        /// <summary>
        /// The text the app shows for a string key: its resource in Resources/values/strings.xml, or the key itself
        /// where there is none (as LocalizationManager.Translate answers).
        /// </summary>
        public static string Text(string key)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "MidaTo", "Resources", "values", "strings.xml")))
            {
                dir = dir.Parent;
            }

            var strings = XDocument.Load(Path.Combine(dir.FullName, "MidaTo", "Resources", "values", "strings.xml"));
            var text = strings.Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == key)?.Value;
            return text == null ? key : text.Replace("\\'", "'").Replace("\\\"", "\"");
        }

        /// <summary>
        /// The visible screen as the device prints it.
        /// </summary>
        public string Screen()
        {
            return (string)Call("Screen");
        }

        /// <summary>
        /// Runs a typed command (tap, type, back).
        /// </summary>
        public string Execute(string line)
        {
            return (string)Call("Execute", line);
        }

        /// <summary>
        /// The number of the row of a list on screen whose text is <paramref name="text"/>.
        /// </summary>
        public int RowOf(string list, string text)
        {
            var lines = Screen().Split('\n');
            var start = Array.FindIndex(lines, l => Regex.IsMatch(l, "#" + list + "\\s*$"));
            Xunit.Assert.True(start >= 0, list + " is not on screen");
            var indent = lines[start].Length - lines[start].TrimStart().Length;
            var row = -1;
            for (int i = start + 1; i < lines.Length && lines[i].Length - lines[i].TrimStart().Length > indent; i++)
            {
                var number = Regex.Match(lines[i], "^\\s*\\[(\\d+)\\]");
                if (number.Success)
                {
                    row = int.Parse(number.Groups[1].Value);
                }

                if (lines[i].Contains("\"" + text + "\""))
                {
                    return row;
                }
            }

            throw new Xunit.Sdk.XunitException("no row \"" + text + "\" in " + list);
        }

        /// <summary>
        /// The name of the activity on top.
        /// </summary>
        public string Activity()
        {
            return Screen().Split('\n')[0].Replace("activity", string.Empty).Trim();
        }

        /// <summary>
        /// Whether a visible view has the given id name.
        /// </summary>
        public bool Shows(string id)
        {
            return Regex.IsMatch(Screen(), "#" + Regex.Escape(id) + "(\\s|$)", RegexOptions.Multiline);
        }

        /// <summary>
        /// Switches the device's network on or off.
        /// </summary>
        public void SetOnline(bool online)
        {
            Call("SetOnline", online ? "true" : "false");
        }

        /// <summary>
        /// Ends the app and unloads it; the data folder stays.
        /// </summary>
        public void Dispose()
        {
            Call("Stop");

            // On a phone the app's process ends with it; here its image lives on, so the cache's three-minute
            // refresh timer is stopped as the app stops it on log off (else it fires into a stopped device).
            var cache = context.Assemblies.FirstOrDefault(a => a.GetName().Name == "MidaTo")?.GetType("MidaTo.Shared.LocalCache.CollectionCache");
            var instance = cache?.GetField("instnace", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            instance?.GetType().GetMethod("StopPulsing").Invoke(instance, null);
            context.Unload();
        }

        private object Call(string name, params object[] arguments)
        {
            try
            {
                return runner.GetMethod(name, arguments.Select(a => typeof(string)).ToArray()).Invoke(null, arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private sealed class DeviceContext : AssemblyLoadContext
        {
            private readonly string folder;

            public DeviceContext(string folder)
                : base("device", isCollectible: true)
            {
                this.folder = folder;
            }

            protected override Assembly Load(AssemblyName name)
            {
                if (Shared.Any(p => name.Name.StartsWith(p, StringComparison.Ordinal)))
                {
                    return null;
                }

                var path = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
