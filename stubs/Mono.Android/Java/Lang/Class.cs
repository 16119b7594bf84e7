// Stand-in for the Android platform (Xamarin.Android binding): java.lang.Class.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.Class</c>: here the managed type that the Java class stands for.
    /// </summary>
    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed partial class Class : Object
    {
        readonly Type type;

        Class(Type type)
        {
            this.type = type;
        }

        /// <summary>The managed type of this class.</summary>
        internal Type Type
        {
            get { return type; }
        }

        /// <summary>The Java class of <paramref name="type"/>.</summary>
        public static Class FromType(Type type)
        {
            return new Class(type);
        }

        /// <summary>The full name of the class.</summary>
        public string Name
        {
            get { return type.FullName; }
        }

        /// <summary>The name of the class without its package.</summary>
        public string SimpleName
        {
            get { return type.Name; }
        }

        /// <summary>The full name of the class as the language writes it.</summary>
        public string CanonicalName
        {
            get { return type.FullName?.Replace('+', '.'); }
        }

        /// <summary>
        /// The public method <paramref name="name"/> of the class. A Java getter name ("getToken")
        /// also finds the managed property ("Token") that the binding made of it.
        /// </summary>
        public Java.Lang.Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase;
            int count = parameterTypes?.Length ?? 0;
            foreach (var method in type.GetMethods(flags))
            {
                if (string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase) && method.GetParameters().Length == count)
                {
                    return new Java.Lang.Reflect.Method(method);
                }
            }
            if (count == 0)
            {
                foreach (string prefix in new[] { "get", "is" })
                {
                    if (name.StartsWith(prefix, StringComparison.Ordinal) && name.Length > prefix.Length)
                    {
                        var property = type.GetProperty(name.Substring(prefix.Length), flags);
                        if (property?.GetMethod != null)
                        {
                            return new Java.Lang.Reflect.Method(property.GetMethod);
                        }
                    }
                }
            }
            throw new NoSuchMethodException(name);
        }

        /// <summary>Equal when both stand for the same type.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Class other && other.type == type;
        }

        /// <summary>The hash of the type.</summary>
        public override int GetHashCode()
        {
            return type.GetHashCode();
        }

        /// <summary>"class " and the name, as Java writes it.</summary>
        public override string ToString()
        {
            return "class " + Name;
        }
    }
}

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.NoSuchMethodException</c>.
    /// </summary>
    [Register("java/lang/NoSuchMethodException", DoNotGenerateAcw = true)]
    public partial class NoSuchMethodException : Exception
    {
        /// <summary>An exception with <paramref name="message"/>.</summary>
        public NoSuchMethodException(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>
    /// <c>java.lang.reflect.Method</c>: here a managed method of the class.
    /// </summary>
    [Register("java/lang/reflect/Method", DoNotGenerateAcw = true)]
    public sealed partial class Method : Java.Lang.Object
    {
        readonly System.Reflection.MethodInfo method;

        internal Method(System.Reflection.MethodInfo method)
        {
            this.method = method;
        }

        /// <summary>
        /// Calls the method on <paramref name="receiver"/> and gives its result as a Java object
        /// (a string or number boxed the way Java boxes it).
        /// </summary>
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            object result = method.Invoke(method.IsStatic ? null : receiver, args);
            switch (result)
            {
                case null:
                    return null;
                case Java.Lang.Object value:
                    return value;
                case string text:
                    return text;
                case bool flag:
                    return flag;
                case int number:
                    return number;
                case long number:
                    return number;
                case float number:
                    return number;
                case double number:
                    return number;
            }
            return result.ToString();
        }
    }
}
