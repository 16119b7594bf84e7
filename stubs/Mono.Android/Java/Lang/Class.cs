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
