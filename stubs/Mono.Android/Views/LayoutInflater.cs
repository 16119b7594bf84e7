// Stand-in for the Android platform (Xamarin.Android binding): android.view.LayoutInflater.
// Builds views from the app's layout XML files (Resources/layout/NAME.xml, NAME found from the
// number by Resource.Layout): framework tags give the stand-in widgets (Android.Widget.*,
// Android.Views.*, Android.Webkit.*), a dotted tag gives the class of that full name (the app's own
// views, or AndroidX/Material ones: "androidx.recyclerview.widget.RecyclerView" is matched without
// regard to case, "com." dropped), made through its (Context, IAttributeSet) constructor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Makes view trees from layout XML files.
    /// </summary>
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly object gate = new object();
        static Dictionary<string, Type> viewTypes;
        static int loadedAssemblyCount;

        /// <summary>
        /// Creates an inflater for a context.
        /// </summary>
        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The inflater of a context.
        /// </summary>
        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        /// <summary>
        /// The inflater of a context.
        /// </summary>
        public static LayoutInflater FromContext(Context context)
        {
            return From(context);
        }

        /// <summary>
        /// The context that the views are made in.
        /// </summary>
        public virtual Context Context { get; }

        /// <summary>
        /// Builds the views of a layout; they are added to <paramref name="root"/> when it is given.
        /// </summary>
        public virtual View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>
        /// Builds the views of a layout, adding them to <paramref name="root"/> when <paramref name="attachToRoot"/>.
        /// </summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XElement element = LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(element, root);
                return root;
            }
            var attrs = new LayoutAttributeSet(element);
            View view = CreateView(element, attrs);
            ViewGroup.LayoutParams parameters = null;
            if (root != null)
            {
                parameters = root.GenerateLayoutParams(attrs);
                if (!attachToRoot)
                {
                    view.LayoutParameters = parameters;
                }
            }
            InflateChildren(element, view);
            if (root != null && attachToRoot)
            {
                root.AddView(view, parameters);
                return root;
            }
            return view;
        }

        /// <summary>
        /// The root element of a layout file.
        /// </summary>
        static XElement LoadLayout(int resource)
        {
            string name = ResourceTable.GetName(resource, "layout");
            if (name == null)
            {
                throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
            }
            string path = ResourceTable.FindFile("layout", name);
            if (path == null)
            {
                throw new Resources.NotFoundException("Layout file of Resource.Layout." + name + " not found");
            }
            return ResourceTable.LoadXml(path);
        }

        /// <summary>
        /// Builds the children of an element into <paramref name="parent"/>, then tells the parent.
        /// </summary>
        void InflateChildren(XElement element, View parent)
        {
            var group = parent as ViewGroup;
            View focusRequest = null;
            foreach (var child in element.Elements())
            {
                string tag = child.Name.LocalName;
                if (tag == "requestFocus")
                {
                    focusRequest = parent;
                    continue;
                }
                if (group == null)
                {
                    throw new InflateException("Binary XML: " + parent.GetType().Name + " cannot hold the child <" + tag + ">");
                }
                if (tag == "include")
                {
                    Include(child, group);
                    continue;
                }
                if (tag == "merge")
                {
                    throw new InflateException("<merge /> must be the root element");
                }
                var attrs = new LayoutAttributeSet(child);
                View view = CreateView(child, attrs);
                var parameters = group.GenerateLayoutParams(attrs);
                InflateChildren(child, view);
                group.AddView(view, parameters);
            }
            parent.DispatchFinishInflate();
            focusRequest?.RequestFocus();
        }

        /// <summary>
        /// Builds an &lt;include layout="@layout/x"/&gt; into <paramref name="parent"/>.
        /// </summary>
        void Include(XElement include, ViewGroup parent)
        {
            var includeAttrs = new LayoutAttributeSet(include);
            string layout = includeAttrs.GetValue("layout");
            int resource = ResourceTable.GetReferenceId(layout);
            if (resource == 0)
            {
                throw new InflateException("You must specify a valid layout reference. The layout ID " + layout + " is not valid.");
            }
            XElement element = LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                InflateChildren(element, parent);
                return;
            }
            var attrs = new LayoutAttributeSet(element);
            View view = CreateView(element, attrs);
            ViewGroup.LayoutParams parameters;
            if (includeAttrs.GetValue("android:layout_width") != null && includeAttrs.GetValue("android:layout_height") != null)
            {
                parameters = parent.GenerateLayoutParams(includeAttrs);
            }
            else
            {
                parameters = parent.GenerateLayoutParams(attrs);
            }
            string id = includeAttrs.GetValue("android:id");
            if (id != null)
            {
                view.Id = ResourceTable.GetReferenceId(id);
            }
            int visibility;
            if (FrameworkAttributeValues.TryGet("visibility", includeAttrs.GetValue("android:visibility"), out visibility))
            {
                view.Visibility = (ViewStates)visibility;
            }
            InflateChildren(element, view);
            parent.AddView(view, parameters);
        }

        /// <summary>
        /// Makes the view of one element through its (Context, IAttributeSet) constructor.
        /// </summary>
        View CreateView(XElement element, LayoutAttributeSet attrs)
        {
            string tag = element.Name.LocalName;
            if (tag == "view")
            {
                tag = attrs.GetValue("class") ?? tag;
            }
            Type type = FindViewType(tag);
            if (type == null)
            {
                throw new InflateException("Binary XML: Error inflating class " + tag + ": no such view class");
            }
            View view;
            try
            {
                var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                if (constructor != null)
                {
                    view = (View)constructor.Invoke(new object[] { Context, attrs });
                }
                else
                {
                    constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null);
                    if (constructor == null)
                    {
                        throw new InflateException("Binary XML: Error inflating class " + tag + ": no (Context, IAttributeSet) constructor");
                    }
                    view = (View)constructor.Invoke(new object[] { Context });
                }
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Binary XML: Error inflating class " + tag, e.InnerException);
            }
            string id = attrs.GetValue("android:id");
            if (id != null && view.Id == -1)
            {
                view.Id = ResourceTable.GetReferenceId(id);
            }
            return view;
        }

        /// <summary>
        /// The view class of a tag: a framework widget for a plain name, the class of that full name for a dotted one.
        /// </summary>
        internal static Type FindViewType(string tag)
        {
            var types = ViewTypes();
            if (tag.IndexOf('.') < 0)
            {
                foreach (var prefix in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                {
                    if (types.TryGetValue((prefix + tag).ToLowerInvariant(), out var framework))
                    {
                        return framework;
                    }
                }
                return null;
            }
            string key = tag.Replace('$', '.').ToLowerInvariant();
            if (types.TryGetValue(key, out var type))
            {
                return type;
            }
            if (key.StartsWith("com.", StringComparison.Ordinal) && types.TryGetValue(key.Substring(4), out type))
            {
                return type;
            }
            return null;
        }

        /// <summary>
        /// Every view class of the loaded assemblies, by lower-case full name and by registered Java name.
        /// </summary>
        static Dictionary<string, Type> ViewTypes()
        {
            lock (gate)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (viewTypes != null && assemblies.Length == loadedAssemblyCount)
                {
                    return viewTypes;
                }
                var map = new Dictionary<string, Type>();
                foreach (var assembly in assemblies)
                {
                    if (assembly.IsDynamic)
                    {
                        continue;
                    }
                    Type[] exported;
                    try
                    {
                        exported = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        exported = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (var type in exported)
                    {
                        if (!typeof(View).IsAssignableFrom(type) || type.IsAbstract || type.FullName == null)
                        {
                            continue;
                        }
                        string fullName = type.FullName.Replace('+', '.').ToLowerInvariant();
                        if (!map.ContainsKey(fullName))
                        {
                            map[fullName] = type;
                        }
                        var register = type.GetCustomAttributes(typeof(RegisterAttribute), false).OfType<RegisterAttribute>().FirstOrDefault();
                        if (register?.Name != null)
                        {
                            string javaName = register.Name.Replace('/', '.').Replace('$', '.').ToLowerInvariant();
                            if (!map.ContainsKey(javaName))
                            {
                                map[javaName] = type;
                            }
                        }
                    }
                }
                viewTypes = map;
                loadedAssemblyCount = assemblies.Length;
                return map;
            }
        }
    }

    /// <summary>
    /// Thrown when a layout cannot be built.
    /// </summary>
    public partial class InflateException : Java.Lang.RuntimeException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public InflateException(string detailMessage)
            : base(detailMessage)
        {
        }

        /// <summary>
        /// Creates the exception with a message and its cause.
        /// </summary>
        public InflateException(string detailMessage, Exception cause)
            : base(detailMessage + (cause == null ? string.Empty : ": " + cause))
        {
        }
    }
}
