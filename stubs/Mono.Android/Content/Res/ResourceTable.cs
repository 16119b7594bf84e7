// Stand-in for the Android platform (Xamarin.Android binding): the resource table that aapt compiles
// into the package. Here it is read at run time from the app's Resources folder (values/*.xml,
// layout/*.xml) and from the app's generated Resource class, whose nested classes (Layout, Id,
// String, Color, Dimension, Drawable, Styleable, ...) give each resource its number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Content.Res
{
    /// <summary>
    /// Maps resource numbers to names and values, from the Resource class and the resource files.
    /// </summary>
    internal static partial class ResourceTable
    {
        /// <summary>The XML namespace of the android: attributes.</summary>
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        static readonly object gate = new object();
        static Type loadedType;
        static string loadedFolder;
        static Dictionary<int, KeyValuePair<string, string>> names;
        static Dictionary<string, Dictionary<int, string>> namesByKind;
        static Dictionary<string, int> ids;
        static Dictionary<string, string> values;
        static Dictionary<string, List<string>> arrays;
        static Dictionary<string, Dictionary<string, int>> attributeValues;
        static Dictionary<int[], string> styleables;
        static Dictionary<string, FieldInfo[]> styleableIndexes;
        static Dictionary<string, Dictionary<string, string>> files;
        static Dictionary<string, XElement> documents;

        /// <summary>The class name in the Resource class of each resource kind.</summary>
        static readonly Dictionary<string, string> classOfKind = new Dictionary<string, string>
        {
            { "layout", "Layout" }, { "id", "Id" }, { "string", "String" }, { "color", "Color" },
            { "dimen", "Dimension" }, { "drawable", "Drawable" }, { "mipmap", "Mipmap" },
            { "anim", "Animation" }, { "animator", "Animator" }, { "integer", "Integer" },
            { "bool", "Boolean" }, { "array", "Array" }, { "style", "Style" }, { "attr", "Attribute" },
            { "raw", "Raw" }, { "xml", "Xml" }, { "font", "Font" }, { "menu", "Menu" }, { "plurals", "Plurals" },
        };

        /// <summary>
        /// Reads the Resource class and the values files again if the configuration changed.
        /// </summary>
        static void EnsureLoaded()
        {
            lock (gate)
            {
                if (names != null && loadedType == Resources.ResourceClass && loadedFolder == Resources.ResourcesFolder)
                {
                    return;
                }
                loadedType = Resources.ResourceClass;
                loadedFolder = Resources.ResourcesFolder;
                names = new Dictionary<int, KeyValuePair<string, string>>();
                namesByKind = new Dictionary<string, Dictionary<int, string>>();
                ids = new Dictionary<string, int>();
                values = new Dictionary<string, string>();
                arrays = new Dictionary<string, List<string>>();
                attributeValues = new Dictionary<string, Dictionary<string, int>>();
                styleables = new Dictionary<int[], string>(ReferenceComparer.Instance);
                styleableIndexes = new Dictionary<string, FieldInfo[]>();
                files = new Dictionary<string, Dictionary<string, string>>();
                documents = new Dictionary<string, XElement>();
                LoadResourceClass();
                LoadValues();
            }
        }

        static void LoadResourceClass()
        {
            if (loadedType == null)
            {
                return;
            }
            foreach (var kind in classOfKind)
            {
                var nested = loadedType.GetNestedType(kind.Value, BindingFlags.Public | BindingFlags.NonPublic);
                if (nested == null)
                {
                    continue;
                }
                var byNumber = new Dictionary<int, string>();
                namesByKind[kind.Key] = byNumber;
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }
                    int id = (int)field.GetValue(null);
                    ids[kind.Key + "/" + field.Name] = id;
                    if (!byNumber.ContainsKey(id))
                    {
                        byNumber[id] = field.Name;
                    }
                    if (!names.ContainsKey(id))
                    {
                        names[id] = new KeyValuePair<string, string>(kind.Key, field.Name);
                    }
                }
            }
            var styleable = loadedType.GetNestedType("Styleable", BindingFlags.Public | BindingFlags.NonPublic);
            if (styleable != null)
            {
                var fields = styleable.GetFields(BindingFlags.Public | BindingFlags.Static);
                foreach (var field in fields.Where(f => f.FieldType == typeof(int[])))
                {
                    if (field.GetValue(null) is int[] array && !styleables.ContainsKey(array))
                    {
                        styleables[array] = field.Name;
                    }
                    styleableIndexes[field.Name] = fields.Where(f => f.FieldType == typeof(int) && f.Name.StartsWith(field.Name + "_", StringComparison.Ordinal)).ToArray();
                }
            }
        }

        static void LoadValues()
        {
            if (loadedFolder == null)
            {
                return;
            }
            // Only the unqualified values folder is read, so folders such as values-de or
            // values-land never apply, unlike Android, which picks the best-matching qualified
            // resources for the current configuration.
            string folder = Path.Combine(loadedFolder, "values");
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                XDocument document;
                try
                {
                    document = XDocument.Load(file);
                }
                catch (System.Xml.XmlException)
                {
                    // A file that is not well-formed XML is skipped without notice, where aapt
                    // fails the build.
                    continue;
                }
                foreach (var element in document.Root.Elements())
                {
                    string name = (string)element.Attribute("name");
                    if (name == null)
                    {
                        continue;
                    }
                    string kind = element.Name.LocalName;
                    if (kind == "item")
                    {
                        kind = (string)element.Attribute("type") ?? "item";
                    }
                    switch (kind)
                    {
                        case "string-array":
                        case "integer-array":
                        case "array":
                            arrays["array/" + name] = element.Elements("item").Select(i => Unescape(i)).ToList();
                            break;
                        case "declare-styleable":
                            foreach (var attr in element.Elements("attr"))
                            {
                                ReadAttribute(attr);
                            }
                            break;
                        case "attr":
                            ReadAttribute(element);
                            break;
                        // Styles and plurals are not stored, so nothing here gives a style's items
                        // or a plural's quantities, which Android provides through themes and
                        // GetQuantityString.
                        case "style":
                        case "plurals":
                            break;
                        // A name declared twice keeps the last value read, with files taken in
                        // ordinal order, whereas aapt reports a duplicate resource as an error.
                        default:
                            // Kept under the name R gives it: aapt writes a '.' of a name ("Guide1.1Title") as '_'.
                            values[kind + "/" + name.Replace('.', '_')] = kind == "string" ? Unescape(element) : element.Value.Trim();
                            break;
                    }
                }
            }
        }

        static void ReadAttribute(XElement attr)
        {
            string name = (string)attr.Attribute("name");
            if (name == null)
            {
                return;
            }
            var map = attr.Elements().Where(e => e.Name.LocalName == "enum" || e.Name.LocalName == "flag").ToList();
            if (map.Count == 0)
            {
                return;
            }
            var dictionary = new Dictionary<string, int>();
            foreach (var item in map)
            {
                dictionary[(string)item.Attribute("name")] = ParseInt((string)item.Attribute("value"));
            }
            attributeValues[name] = dictionary;
        }

        /// <summary>
        /// The text of a string resource element, with Android's escapes undone.
        /// </summary>
        static string Unescape(XElement element)
        {
            // Child elements such as <b> or xliff:g are flattened to their text, so no styling
            // survives, unlike Android, which keeps styled spans for GetText.
            string text = string.Concat(element.Nodes().Select(n => n is XText t ? t.Value : (n as XElement)?.Value ?? string.Empty));
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    builder.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Kind and name ("string", "app_name") of a resource number, or null.
        /// </summary>
        public static KeyValuePair<string, string>? GetName(int id)
        {
            EnsureLoaded();
            return names.TryGetValue(id, out var name) ? name : (KeyValuePair<string, string>?)null;
        }

        /// <summary>
        /// The name of a resource number of the given kind ("layout"), or null.
        /// </summary>
        public static string GetName(int id, string kind)
        {
            EnsureLoaded();
            return namesByKind.TryGetValue(kind, out var byNumber) && byNumber.TryGetValue(id, out string name) ? name : null;
        }

        /// <summary>
        /// The number of a resource given by kind and name, or 0.
        /// </summary>
        public static int GetId(string kind, string name)
        {
            EnsureLoaded();
            return ids.TryGetValue(kind + "/" + name.Replace('.', '_'), out int id) ? id : 0;
        }

        /// <summary>
        /// The raw value of a values resource given by number, or null.
        /// </summary>
        public static string GetValue(int id, string kind)
        {
            string name = GetName(id, kind);
            return name == null ? null : GetValue(kind, name);
        }

        /// <summary>
        /// The raw value of a values resource given by kind and name, or null.
        /// </summary>
        public static string GetValue(string kind, string name)
        {
            EnsureLoaded();
            return values.TryGetValue(kind + "/" + name.Replace('.', '_'), out string value) ? value : null;
        }

        /// <summary>
        /// The items of an array resource, or null.
        /// </summary>
        public static List<string> GetArray(int id)
        {
            var name = GetName(id);
            if (name == null)
            {
                return null;
            }
            return arrays.TryGetValue("array/" + name.Value.Value, out var items) ? items : null;
        }

        /// <summary>
        /// Splits a reference such as "@string/x", "@+id/x", "@android:color/black" or "?attr/x".
        /// </summary>
        public static bool TryParseReference(string value, out string kind, out string name, out bool framework)
        {
            kind = null;
            name = null;
            framework = false;
            if (string.IsNullOrEmpty(value) || (value[0] != '@' && value[0] != '?'))
            {
                return false;
            }
            string rest = value.Substring(1).TrimStart('+', '*');
            if (rest.StartsWith("android:", StringComparison.Ordinal))
            {
                framework = true;
                rest = rest.Substring("android:".Length);
            }
            int slash = rest.IndexOf('/');
            if (slash < 0)
            {
                kind = value[0] == '?' ? "attr" : null;
                name = rest;
                return kind != null;
            }
            kind = rest.Substring(0, slash);
            name = rest.Substring(slash + 1);
            int colon = kind.IndexOf(':');
            if (colon >= 0)
            {
                kind = kind.Substring(colon + 1);
            }
            return true;
        }

        /// <summary>
        /// Follows "@kind/name" references among the values until a plain value is reached.
        /// </summary>
        public static string Resolve(string value)
        {
            for (int depth = 0; depth < 8; depth++)
            {
                // References to android: resources come back as written, so "@android:color/black"
                // stays unresolved, whereas Android looks them up among the framework's own
                // resources.
                if (!TryParseReference(value, out string kind, out string name, out bool framework) || framework)
                {
                    return value;
                }
                // A "?attr/x" reference looks up "attr/x" among the values, which LoadValues never
                // fills because attr elements go to ReadAttribute, so theme attributes stay
                // unresolved instead of being taken from the current theme as on Android.
                string next = GetValue(kind, name);
                if (next == null)
                {
                    return value;
                }
                value = next;
            }
            return value;
        }

        /// <summary>
        /// The number that a reference names ("@drawable/x" gives Resource.Drawable.x), or 0.
        /// </summary>
        public static int GetReferenceId(string value)
        {
            // Framework references give 0 here, while on Android "@android:drawable/x" names a
            // number in the framework's own R class.
            if (!TryParseReference(value, out string kind, out string name, out bool framework) || framework)
            {
                return 0;
            }
            return GetId(kind, name);
        }

        /// <summary>
        /// The attribute names ("hint", "android:hint") of the indexes of a styleable array.
        /// </summary>
        public static string[] GetStyleableAttributes(int[] styleable)
        {
            EnsureLoaded();
            var result = new string[styleable?.Length ?? 0];
            if (styleable == null || !styleables.TryGetValue(styleable, out string name))
            {
                return result;
            }
            foreach (var field in styleableIndexes[name])
            {
                int index = (int)field.GetValue(null);
                if (index < 0 || index >= result.Length)
                {
                    continue;
                }
                string attribute = field.Name.Substring(name.Length + 1);
                if (attribute.StartsWith("android_", StringComparison.Ordinal))
                {
                    attribute = "android:" + attribute.Substring("android_".Length);
                }
                // The longest match wins, so that "x_android_hint" is not taken for "x" + "_android_hint".
                if (result[index] == null || result[index].Length < attribute.Length)
                {
                    result[index] = attribute;
                }
            }
            return result;
        }

        /// <summary>
        /// The number that an enum or flag attribute value stands for (declared in values/attrs.xml).
        /// </summary>
        public static bool TryGetAttributeValue(string attribute, string value, out int result)
        {
            EnsureLoaded();
            result = 0;
            if (!attributeValues.TryGetValue(attribute, out var map))
            {
                return false;
            }
            bool found = false;
            foreach (var part in value.Split('|'))
            {
                if (map.TryGetValue(part.Trim(), out int number))
                {
                    result |= number;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// The full path of a file in the resources folder ("layout", "main.xml"), or null.
        /// </summary>
        public static string FindFile(string folder, string name)
        {
            EnsureLoaded();
            if (loadedFolder == null)
            {
                return null;
            }
            lock (gate)
            {
                if (!files.TryGetValue(folder, out var byName))
                {
                    byName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string directory = Path.Combine(loadedFolder, folder);
                    if (Directory.Exists(directory))
                    {
                        foreach (var file in Directory.GetFiles(directory).OrderBy(f => f, StringComparer.Ordinal))
                        {
                            string key = Path.GetFileNameWithoutExtension(file);
                            if (!byName.ContainsKey(key))
                            {
                                byName[key] = file;
                            }
                        }
                    }
                    files[folder] = byName;
                }
                return byName.TryGetValue(name, out string path) ? path : null;
            }
        }

        /// <summary>
        /// The root element of a layout file, parsed once.
        /// </summary>
        public static XElement LoadXml(string path)
        {
            lock (gate)
            {
                if (!documents.TryGetValue(path, out var root))
                {
                    root = XDocument.Load(path).Root;
                    documents[path] = root;
                }
                return root;
            }
        }

        /// <summary>
        /// Reads an integer written in decimal or as 0x hexadecimal.
        /// </summary>
        public static int ParseInt(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return unchecked((int)uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
            return value;
        }

        /// <summary>
        /// Reads a color written as #RGB, #ARGB, #RRGGBB or #AARRGGBB into an ARGB number.
        /// </summary>
        public static int ParseColor(string text)
        {
            text = (text ?? string.Empty).Trim().TrimStart('#');
            if (text.Length == 3 || text.Length == 4)
            {
                text = string.Concat(text.Select(c => new string(c, 2)));
            }
            if (!uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                // Text that is not hexadecimal gives 0, fully transparent black, with no error,
                // where aapt rejects such a color at build time.
                return 0;
            }
            if (text.Length == 6)
            {
                value |= 0xFF000000;
            }
            return unchecked((int)value);
        }

        /// <summary>
        /// Reads a dimension ("16dp", "14sp", "2px", "1in") into pixels for the given density.
        /// </summary>
        public static float ParseDimension(string text, float density, float scaledDensity)
        {
            text = (text ?? string.Empty).Trim();
            string[] units = { "dip", "dp", "sp", "px", "pt", "in", "mm" };
            foreach (var unit in units)
            {
                if (text.EndsWith(unit, StringComparison.Ordinal))
                {
                    float.TryParse(text.Substring(0, text.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
                    switch (unit)
                    {
                        case "dip":
                        case "dp":
                            return number * density;
                        case "sp":
                            return number * scaledDensity;
                        // The screen's dpi is taken as density times 160 for pt, in and mm,
                        // whereas Android's TypedValue uses the display's measured xdpi, so
                        // physical units can come out differently on a real screen.
                        case "pt":
                            return number * density * 160f / 72f;
                        case "in":
                            return number * density * 160f;
                        case "mm":
                            return number * density * 160f / 25.4f;
                        default:
                            return number;
                    }
                }
            }
            // A number with no known unit is returned as pixels, so "12" gives 12 at any density,
            // while aapt requires a unit on a dimension.
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float plain);
            return plain;
        }

        /// <summary>
        /// Compares arrays by reference, so that each styleable array finds its own name.
        /// </summary>
        sealed class ReferenceComparer : IEqualityComparer<int[]>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(int[] x, int[] y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(int[] obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
