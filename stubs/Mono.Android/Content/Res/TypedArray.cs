// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.TypedArray.
// It reads the attributes that a layout XML element gives a view, for the indexes of one of the
// app's Styleable arrays (index names such as "localization_android_hint" name the attribute).
using System;
using System.Globalization;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// An array of attribute values, read by index.
    /// </summary>
    public partial class TypedArray : Java.Lang.Object
    {
        readonly Resources resources;
        readonly string[] values;
        readonly string[] attributeNames;

        /// <summary>
        /// Reads the attributes <paramref name="attrs"/> (a Styleable array) from <paramref name="set"/>.
        /// </summary>
        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            this.resources = resources ?? Resources.System;
            attributeNames = ResourceTable.GetStyleableAttributes(attrs);
            values = new string[attributeNames.Length];
            var source = set as Android.Views.LayoutAttributeSet;
            if (source == null)
            {
                return;
            }
            for (int i = 0; i < attributeNames.Length; i++)
            {
                if (attributeNames[i] != null)
                {
                    values[i] = source.GetValue(attributeNames[i]);
                }
            }
        }

        /// <summary>
        /// The number of indexes in the array.
        /// </summary>
        public int Length()
        {
            return values.Length;
        }

        /// <summary>
        /// The resources that the array reads from.
        /// </summary>
        public Resources Resources => resources;

        /// <summary>
        /// The raw value at an index, with references to values followed.
        /// </summary>
        string Resolved(int index)
        {
            if (index < 0 || index >= values.Length || values[index] == null)
            {
                return null;
            }
            return ResourceTable.Resolve(values[index]);
        }

        /// <summary>
        /// Whether the attribute at the index has a value.
        /// </summary>
        public bool HasValue(int index)
        {
            return index >= 0 && index < values.Length && values[index] != null;
        }

        /// <summary>
        /// The string at the index, or null.
        /// </summary>
        public string GetString(int index)
        {
            return Resolved(index);
        }

        /// <summary>
        /// The text at the index, or null.
        /// </summary>
        public string GetText(int index)
        {
            return Resolved(index);
        }

        /// <summary>
        /// The boolean at the index, or <paramref name="defValue"/>.
        /// </summary>
        public bool GetBoolean(int index, bool defValue)
        {
            string value = Resolved(index);
            return value == null ? defValue : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The integer at the index (an enum or flag name gives its number), or <paramref name="defValue"/>.
        /// </summary>
        public int GetInt(int index, int defValue)
        {
            string value = Resolved(index);
            if (value == null)
            {
                return defValue;
            }
            string attribute = attributeNames[index];
            int colon = attribute.IndexOf(':');
            string local = colon >= 0 ? attribute.Substring(colon + 1) : attribute;
            if (ResourceTable.TryGetAttributeValue(local, value, out int named) || FrameworkAttributeValues.TryGet(local, value, out named))
            {
                return named;
            }
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
            {
                return ResourceTable.ParseInt(value);
            }
            return defValue;
        }

        /// <summary>
        /// The integer at the index, or <paramref name="defValue"/>.
        /// </summary>
        public int GetInteger(int index, int defValue)
        {
            return GetInt(index, defValue);
        }

        /// <summary>
        /// The float at the index, or <paramref name="defValue"/>.
        /// </summary>
        public float GetFloat(int index, float defValue)
        {
            string value = Resolved(index);
            return value != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : defValue;
        }

        /// <summary>
        /// The resource number that the attribute at the index refers to, or <paramref name="defValue"/>.
        /// </summary>
        public int GetResourceId(int index, int defValue)
        {
            if (index < 0 || index >= values.Length || values[index] == null)
            {
                return defValue;
            }
            int id = ResourceTable.GetReferenceId(values[index]);
            return id != 0 ? id : defValue;
        }

        /// <summary>
        /// Gives the array back; nothing to free here.
        /// </summary>
        public void Recycle()
        {
        }
    }
}
