// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.Bundle, a map from string keys to
// values, and BaseBundle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    /// <summary>
    /// A mapping from string keys to values.
    /// </summary>
    public partial class BaseBundle : Java.Lang.Object
    {
        /// <summary>The values by key.</summary>
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>Creates an empty bundle.</summary>
        internal BaseBundle()
        {
        }

        /// <summary>The number of keys.</summary>
        public int Size()
        {
            return Values.Count;
        }

        /// <summary>Whether there are no keys.</summary>
        public bool IsEmpty => Values.Count == 0;

        /// <summary>The keys.</summary>
        public ICollection<string> KeySet()
        {
            return Values.Keys.ToList();
        }

        /// <summary>Whether <paramref name="key"/> is present.</summary>
        public bool ContainsKey(string key)
        {
            return key != null && Values.ContainsKey(key);
        }

        /// <summary>Removes <paramref name="key"/>.</summary>
        public void Remove(string key)
        {
            if (key != null)
            {
                Values.Remove(key);
            }
        }

        /// <summary>Removes every key.</summary>
        public void Clear()
        {
            Values.Clear();
        }

        /// <summary>The value of <paramref name="key"/> when it has type <typeparamref name="T"/>, else <paramref name="defaultValue"/>.</summary>
        internal T Read<T>(string key, T defaultValue)
        {
            if (key != null && Values.TryGetValue(key, out object value) && value is T typed)
            {
                return typed;
            }
            return defaultValue;
        }

        /// <summary>Sets a value.</summary>
        internal void Write(string key, object value)
        {
            Values[key ?? string.Empty] = value;
        }

        /// <summary>Sets a string.</summary>
        public void PutString(string key, string value) => Write(key, value);

        /// <summary>A string, or null.</summary>
        public string GetString(string key) => Read<string>(key, null);

        /// <summary>A string, or <paramref name="defaultValue"/>.</summary>
        public string GetString(string key, string defaultValue) => Read<string>(key, null) ?? defaultValue;

        /// <summary>Sets an int.</summary>
        public void PutInt(string key, int value) => Write(key, value);

        /// <summary>An int, or 0.</summary>
        public int GetInt(string key) => Read(key, 0);

        /// <summary>An int, or <paramref name="defaultValue"/>.</summary>
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);

        /// <summary>Sets a long.</summary>
        public void PutLong(string key, long value) => Write(key, value);

        /// <summary>A long, or 0.</summary>
        public long GetLong(string key) => Read(key, 0L);

        /// <summary>A long, or <paramref name="defaultValue"/>.</summary>
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);

        /// <summary>A double, or 0.</summary>
        public double GetDouble(string key) => Read(key, 0d);

        /// <summary>A double, or <paramref name="defaultValue"/>.</summary>
        public double GetDouble(string key, double defaultValue) => Read(key, defaultValue);

        /// <summary>Sets a bool.</summary>
        public void PutBoolean(string key, bool value) => Write(key, value);

        /// <summary>A bool, or false.</summary>
        public bool GetBoolean(string key) => Read(key, false);

        /// <summary>A bool, or <paramref name="defaultValue"/>.</summary>
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);

        /// <summary>Sets an int array.</summary>
        public void PutIntArray(string key, int[] value) => Write(key, value);

        /// <summary>An int array, or null.</summary>
        public int[] GetIntArray(string key) => Read<int[]>(key, null);

        /// <summary>A string array, or null.</summary>
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
    }

    /// <summary>
    /// A mapping from string keys to values, passed between activities and saved with their state.
    /// </summary>
    public sealed partial class Bundle : BaseBundle, IParcelable
    {
        /// <summary>Creates an empty bundle.</summary>
        public Bundle()
        {
        }

        /// <summary>Creates a copy of <paramref name="b"/>.</summary>
        public Bundle(Bundle b)
        {
            PutAll(b);
        }

        /// <summary>An empty bundle that nobody changes.</summary>
        public static Bundle Empty { get; } = new Bundle();

        /// <summary>Copies every key of <paramref name="bundle"/>.</summary>
        public void PutAll(Bundle bundle)
        {
            if (bundle == null)
            {
                return;
            }
            foreach (var pair in bundle.Values)
            {
                Values[pair.Key] = pair.Value;
            }
        }

        /// <summary>Sets a float.</summary>
        public void PutFloat(string key, float value) => Write(key, value);

        /// <summary>A float, or 0.</summary>
        public float GetFloat(string key) => Read(key, 0f);

        /// <summary>A float, or <paramref name="defaultValue"/>.</summary>
        public float GetFloat(string key, float defaultValue) => Read(key, defaultValue);

        /// <summary>Sets a list of parcelables.</summary>
        public void PutParcelableArrayList(string key, IList<IParcelable> value) => Write(key, value == null ? null : new List<IParcelable>(value));

        /// <summary>A list of parcelables, or null.</summary>
        public System.Collections.IList GetParcelableArrayList(string key) => Read<List<IParcelable>>(key, null);

        /// <summary>Sets a string list.</summary>
        public void PutStringArrayList(string key, IList<string> value) => Write(key, value == null ? null : new List<string>(value));

        /// <summary>A string list, or null.</summary>
        public IList<string> GetStringArrayList(string key) => Read<List<string>>(key, null);

        /// <summary>The value of a key, or null.</summary>
        public Java.Lang.Object Get(string key)
        {
            if (key == null || !Values.TryGetValue(key, out object value) || value == null)
            {
                return null;
            }
            return value as Java.Lang.Object ?? ToJava(value);
        }

        private static Java.Lang.Object ToJava(object value)
        {
            switch (value)
            {
                case string s: return s;
                case int i: return i;
                case long l: return l;
                case bool b: return b;
                case float f: return f;
                case double d: return d;
                default: return null;
            }
        }

        /// <inheritdoc/>
        public int DescribeContents()
        {
            return 0;
        }

        /// <inheritdoc/>
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteBundle(this);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "Bundle[{" + string.Join(", ", Values.Select(p => p.Key + "=" + p.Value)) + "}]";
        }
    }
}
