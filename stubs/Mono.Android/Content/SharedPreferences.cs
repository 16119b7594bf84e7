// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.ISharedPreferences and
// ISharedPreferencesEditor. Each preferences file is kept, as on a device, as XML in the data folder's
// shared_prefs folder, and read back when the device restarts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;

namespace Android.Content
{
    /// <summary>
    /// A file of key-value preferences.
    /// </summary>
    public partial interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        /// <summary>All preferences.</summary>
        IDictionary<string, object> All { get; }

        /// <summary>Whether a key is present.</summary>
        bool Contains(string key);

        /// <summary>An editor of the preferences.</summary>
        ISharedPreferencesEditor Edit();

        /// <summary>A bool, or <paramref name="defValue"/>.</summary>
        bool GetBoolean(string key, bool defValue);

        /// <summary>A float, or <paramref name="defValue"/>.</summary>
        float GetFloat(string key, float defValue);

        /// <summary>An int, or <paramref name="defValue"/>.</summary>
        int GetInt(string key, int defValue);

        /// <summary>A long, or <paramref name="defValue"/>.</summary>
        long GetLong(string key, long defValue);

        /// <summary>A string, or <paramref name="defValue"/>.</summary>
        string GetString(string key, string defValue);

        /// <summary>A string set, or <paramref name="defValues"/>.</summary>
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
    }

    /// <summary>
    /// Changes preferences; the changes are written by Commit or Apply.
    /// </summary>
    public partial interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        /// <summary>Writes the changes; true when written.</summary>
        bool Commit();

        /// <summary>Writes the changes.</summary>
        void Apply();

        /// <summary>Removes every preference.</summary>
        ISharedPreferencesEditor Clear();

        /// <summary>Removes a preference.</summary>
        ISharedPreferencesEditor Remove(string key);

        /// <summary>Sets a bool.</summary>
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        /// <summary>Sets a float.</summary>
        ISharedPreferencesEditor PutFloat(string key, float value);

        /// <summary>Sets an int.</summary>
        ISharedPreferencesEditor PutInt(string key, int value);

        /// <summary>Sets a long.</summary>
        ISharedPreferencesEditor PutLong(string key, long value);

        /// <summary>Sets a string (null removes it).</summary>
        ISharedPreferencesEditor PutString(string key, string value);

        /// <summary>Sets a string set (null removes it).</summary>
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
    }

    /// <summary>
    /// The preferences kept in one XML file of the data folder.
    /// </summary>
    internal sealed partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Open = new Dictionary<string, SharedPreferences>();

        private readonly object gate = new object();
        private readonly string path;
        private Dictionary<string, object> values;

        private SharedPreferences(string path)
        {
            this.path = path;
        }

        /// <summary>The preferences named <paramref name="name"/>; one instance per file.</summary>
        internal static SharedPreferences Get(string name)
        {
            string file = Path.Combine(ApplicationHost.Folder("shared_prefs"), (name ?? "null") + ".xml");
            lock (Open)
            {
                if (!Open.TryGetValue(file, out var prefs))
                {
                    prefs = new SharedPreferences(file);
                    Open[file] = prefs;
                }
                return prefs;
            }
        }

        /// <summary>Forgets the open files, so that they are read again (when the data folder changes).</summary>
        internal static void Reset()
        {
            lock (Open)
            {
                Open.Clear();
            }
        }

        private Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    // The file is read synchronously the first time any member needs the values,
                    // unlike Android, which starts loading the file on a background thread when
                    // the preferences are first obtained and makes reads wait for that load.
                    values = File.Exists(path) ? Read(path) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        /// <inheritdoc/>
        public IDictionary<string, object> All
        {
            get
            {
                lock (gate)
                {
                    return new Dictionary<string, object>(Values);
                }
            }
        }

        /// <inheritdoc/>
        public bool Contains(string key)
        {
            lock (gate)
            {
                return key != null && Values.ContainsKey(key);
            }
        }

        /// <inheritdoc/>
        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (gate)
            {
                if (key == null || !Values.TryGetValue(key, out object value) || value == null)
                {
                    return defValue;
                }
                if (value is T typed)
                {
                    return typed;
                }
                throw new InvalidCastException(value.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        /// <inheritdoc/>
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        /// <inheritdoc/>
        public float GetFloat(string key, float defValue) => Get(key, defValue);

        /// <inheritdoc/>
        public int GetInt(string key, int defValue) => Get(key, defValue);

        /// <inheritdoc/>
        public long GetLong(string key, long defValue) => Get(key, defValue);

        /// <inheritdoc/>
        public string GetString(string key, string defValue) => Get(key, defValue);

        /// <inheritdoc/>
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            var set = Get<HashSet<string>>(key, null);
            return set == null ? defValues : new HashSet<string>(set);
        }

        private void Apply(Dictionary<string, object> changes, ISet<string> removed, bool clear)
        {
            lock (gate)
            {
                if (clear)
                {
                    Values.Clear();
                }
                foreach (string key in removed)
                {
                    Values.Remove(key);
                }
                foreach (var change in changes)
                {
                    Values[change.Key] = change.Value;
                }
                Write(path, Values);
            }
        }

        private static Dictionary<string, object> Read(string file)
        {
            var result = new Dictionary<string, object>();
            XElement map;
            try
            {
                map = XDocument.Load(file).Root;
            }
            catch (System.Xml.XmlException)
            {
                return result;
            }
            foreach (var element in map.Elements())
            {
                string name = (string)element.Attribute("name");
                if (name == null)
                {
                    continue;
                }
                string value = (string)element.Attribute("value");
                switch (element.Name.LocalName)
                {
                    case "string":
                        result[name] = element.Value;
                        break;
                    case "boolean":
                        result[name] = value == "true";
                        break;
                    case "int":
                        result[name] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "long":
                        result[name] = long.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        result[name] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "set":
                        result[name] = new HashSet<string>(element.Elements("string").Select(e => e.Value));
                        break;
                }
            }
            return result;
        }

        private static void Write(string file, Dictionary<string, object> values)
        {
            var map = new XElement("map");
            foreach (var pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                var name = new XAttribute("name", pair.Key);
                switch (pair.Value)
                {
                    case string s:
                        map.Add(new XElement("string", name, s));
                        break;
                    case bool b:
                        map.Add(new XElement("boolean", name, new XAttribute("value", b ? "true" : "false")));
                        break;
                    case int i:
                        map.Add(new XElement("int", name, new XAttribute("value", i.ToString(CultureInfo.InvariantCulture))));
                        break;
                    case long l:
                        map.Add(new XElement("long", name, new XAttribute("value", l.ToString(CultureInfo.InvariantCulture))));
                        break;
                    case float f:
                        map.Add(new XElement("float", name, new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture))));
                        break;
                    case HashSet<string> set:
                        map.Add(new XElement("set", name, set.Select(v => new XElement("string", v))));
                        break;
                }
            }
            string temp = file + ".tmp";
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(temp);
            File.Move(temp, file, true);
        }

        /// <summary>
        /// Collects changes until Commit or Apply.
        /// </summary>
        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly HashSet<string> removed = new HashSet<string>();
            private bool clear;

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null)
                {
                    return Remove(key);
                }
                lock (changes)
                {
                    changes[key] = value;
                    removed.Remove(key);
                }
                return this;
            }

            /// <inheritdoc/>
            public bool Commit()
            {
                // As on Android, one editor may be used from several threads at once.
                lock (changes)
                {
                    owner.Apply(changes, removed, clear);
                    changes.Clear();
                    removed.Clear();
                    clear = false;
                }
                // Commit returns true even when nothing changed, and a failed write surfaces as an
                // exception from the save or move rather than as false, unlike Android, whose
                // commit returns false when the write to storage fails.
                return true;
            }

            /// <inheritdoc/>
            public void Apply()
            {
                // Apply here writes the file synchronously on the calling thread, unlike Android,
                // where apply updates memory at once and writes to disk in the background without
                // reporting failure.
                Commit();
            }

            /// <inheritdoc/>
            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            /// <inheritdoc/>
            public ISharedPreferencesEditor Remove(string key)
            {
                lock (changes)
                {
                    changes.Remove(key);
                    removed.Add(key);
                }
                return this;
            }

            /// <inheritdoc/>
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            /// <inheritdoc/>
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);

            /// <inheritdoc/>
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            /// <inheritdoc/>
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            /// <inheritdoc/>
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            /// <inheritdoc/>
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new HashSet<string>(values));
        }
    }
}
