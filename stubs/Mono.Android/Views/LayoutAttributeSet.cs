// Stand-in for the Android platform (Xamarin.Android binding): the attribute set that the layout
// inflater hands to a view's (Context, IAttributeSet) constructor, over one element of a layout XML file.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// The attributes of one layout XML element, by name ("android:text", "labelText").
    /// </summary>
    internal partial class LayoutAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Reads the attributes of a layout XML element.
        /// </summary>
        public LayoutAttributeSet(XElement element)
        {
            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    continue;
                }
                string ns = attribute.Name.NamespaceName;
                string name = attribute.Name.LocalName;
                if (ns == ResourceTable.AndroidNamespace)
                {
                    name = "android:" + name;
                }
                attributes.Add(new KeyValuePair<string, string>(name, attribute.Value));
            }
        }

        /// <summary>
        /// The number of attributes.
        /// </summary>
        public int AttributeCount => attributes.Count;

        /// <summary>
        /// The name of the attribute at an index.
        /// </summary>
        public string GetAttributeName(int index)
        {
            return attributes[index].Key;
        }

        /// <summary>
        /// The value of the attribute at an index.
        /// </summary>
        public string GetAttributeValue(int index)
        {
            return attributes[index].Value;
        }

        /// <summary>
        /// The raw value of an attribute ("android:hint" for the framework's, the plain name for the app's), or null.
        /// </summary>
        public string GetValue(string name)
        {
            foreach (var attribute in attributes)
            {
                if (attribute.Key == name)
                {
                    return attribute.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// The text of an attribute with "@string/x" references followed, or null.
        /// </summary>
        public string GetText(string name)
        {
            string value = GetValue(name);
            return value == null ? null : ResourceTable.Resolve(value);
        }

        /// <summary>
        /// A dimension attribute in pixels, or <paramref name="defValue"/>.
        /// </summary>
        public int GetDimensionPixels(string name, int defValue)
        {
            string value = GetText(name);
            if (value == null)
            {
                return defValue;
            }
            return (int)Math.Round(ResourceTable.ParseDimension(value, Resources.Density, Resources.ScaledDensity));
        }

        /// <summary>
        /// An integer attribute (a framework word gives its number), or <paramref name="defValue"/>.
        /// </summary>
        public int GetInt(string name, int defValue)
        {
            string value = GetText(name);
            if (value == null)
            {
                return defValue;
            }
            string local = name.StartsWith("android:", StringComparison.Ordinal) ? name.Substring("android:".Length) : name;
            if (FrameworkAttributeValues.TryGet(local, value, out int number) || ResourceTable.TryGetAttributeValue(local, value, out number))
            {
                return number;
            }
            return value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || int.TryParse(value, out _) ? ResourceTable.ParseInt(value) : defValue;
        }

        /// <summary>
        /// A boolean attribute, or <paramref name="defValue"/>.
        /// </summary>
        public bool GetBoolean(string name, bool defValue)
        {
            string value = GetText(name);
            return value == null ? defValue : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
