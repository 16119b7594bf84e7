// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.JavaDictionary and
// JavaDictionary<K,V>, a java.util.HashMap seen as a managed dictionary. There is no Java side:
// the map lives in managed memory, and its handle finds it again.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    /// <summary>
    /// A <c>java.util.HashMap</c> as an <see cref="IDictionary"/>.
    /// </summary>
    [Register("java/util/HashMap", DoNotGenerateAcw = true)]
    public partial class JavaDictionary : Java.Lang.Object, IDictionary
    {
        readonly Hashtable items = new Hashtable();

        /// <summary>An empty map.</summary>
        public JavaDictionary()
        {
        }

        /// <summary>A map holding the entries of <paramref name="dictionary"/>.</summary>
        public JavaDictionary(IDictionary dictionary)
        {
            foreach (DictionaryEntry entry in dictionary)
            {
                items[entry.Key] = entry.Value;
            }
        }

        /// <summary>The map of <paramref name="handle"/>, or null.</summary>
        public static IDictionary FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return PeerTable.Find(handle) as IDictionary;
        }

        /// <summary>A local reference to a Java map holding the entries of <paramref name="dictionary"/>.</summary>
        public static IntPtr ToLocalJniHandle(IDictionary dictionary)
        {
            if (dictionary == null)
            {
                return IntPtr.Zero;
            }
            return JNIEnv.HoldLocalRef(dictionary as JavaDictionary ?? new JavaDictionary(dictionary));
        }

        #region IDictionary

        /// <inheritdoc/>
        public object this[object key] { get => items[key]; set => items[key] = value; }

        /// <inheritdoc/>
        public ICollection Keys => items.Keys;

        /// <inheritdoc/>
        public ICollection Values => items.Values;

        /// <inheritdoc/>
        public bool IsReadOnly => false;

        /// <inheritdoc/>
        public bool IsFixedSize => false;

        /// <inheritdoc/>
        public int Count => items.Count;

        /// <inheritdoc/>
        public object SyncRoot => items.SyncRoot;

        /// <inheritdoc/>
        public bool IsSynchronized => false;

        /// <inheritdoc/>
        public void Add(object key, object value) => items.Add(key, value);

        /// <inheritdoc/>
        public void Clear() => items.Clear();

        /// <inheritdoc/>
        public bool Contains(object key) => items.Contains(key);

        /// <inheritdoc/>
        public IDictionaryEnumerator GetEnumerator() => items.GetEnumerator();

        /// <inheritdoc/>
        public void Remove(object key) => items.Remove(key);

        /// <inheritdoc/>
        public void CopyTo(Array array, int index) => items.CopyTo(array, index);

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        #endregion
    }

    /// <summary>
    /// A <c>java.util.HashMap</c> as an <see cref="IDictionary{K, V}"/>.
    /// </summary>
    [Register("java/util/HashMap", DoNotGenerateAcw = true)]
    public partial class JavaDictionary<K, V> : JavaDictionary, IDictionary<K, V>
    {
        /// <summary>An empty map.</summary>
        public JavaDictionary()
        {
        }

        /// <summary>A map holding the entries of <paramref name="dictionary"/>.</summary>
        public JavaDictionary(IDictionary<K, V> dictionary)
        {
            foreach (var pair in dictionary)
            {
                base[pair.Key] = pair.Value;
            }
        }

        /// <summary>The map of <paramref name="handle"/>, or null.</summary>
        public static new IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            var peer = PeerTable.Find(handle);
            if (peer is IDictionary<K, V> typed)
            {
                return typed;
            }
            if (peer is JavaDictionary untyped)
            {
                var copy = new JavaDictionary<K, V>();
                foreach (DictionaryEntry entry in untyped)
                {
                    copy.Add((K)entry.Key, (V)entry.Value);
                }
                return copy;
            }
            return null;
        }

        /// <summary>A local reference to a Java map holding the entries of <paramref name="dictionary"/>.</summary>
        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary)
        {
            if (dictionary == null)
            {
                return IntPtr.Zero;
            }
            return JNIEnv.HoldLocalRef(dictionary as JavaDictionary<K, V> ?? new JavaDictionary<K, V>(dictionary));
        }

        #region IDictionary<K, V>

        /// <inheritdoc/>
        public V this[K key]
        {
            get => base[key] is V value ? value : throw new KeyNotFoundException();
            set => base[key] = value;
        }

        /// <inheritdoc/>
        public new ICollection<K> Keys => new List<K>(Cast<K>(base.Keys));

        /// <inheritdoc/>
        public new ICollection<V> Values => new List<V>(Cast<V>(base.Values));

        /// <inheritdoc/>
        public void Add(K key, V value) => base.Add(key, value);

        /// <inheritdoc/>
        public void Add(KeyValuePair<K, V> item) => base.Add(item.Key, item.Value);

        /// <inheritdoc/>
        public bool ContainsKey(K key) => Contains(key);

        /// <inheritdoc/>
        public bool Contains(KeyValuePair<K, V> item) => Contains(item.Key) && Equals(base[item.Key], item.Value);

        /// <inheritdoc/>
        public bool Remove(K key)
        {
            bool found = Contains(key);
            base.Remove(key);
            return found;
        }

        /// <inheritdoc/>
        public bool Remove(KeyValuePair<K, V> item) => Contains(item) && Remove(item.Key);

        /// <inheritdoc/>
        public bool TryGetValue(K key, out V value)
        {
            if (Contains(key))
            {
                value = (V)base[key];
                return true;
            }
            value = default;
            return false;
        }

        /// <inheritdoc/>
        public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
        {
            foreach (var pair in (IEnumerable<KeyValuePair<K, V>>)this)
            {
                array[arrayIndex++] = pair;
            }
        }

        IEnumerator<KeyValuePair<K, V>> IEnumerable<KeyValuePair<K, V>>.GetEnumerator()
        {
            foreach (DictionaryEntry entry in (IDictionary)this)
            {
                yield return new KeyValuePair<K, V>((K)entry.Key, (V)entry.Value);
            }
        }

        static IEnumerable<T> Cast<T>(ICollection items)
        {
            foreach (var item in items)
            {
                yield return (T)item;
            }
        }

        #endregion
    }
}
