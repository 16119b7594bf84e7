// Stand-in for the Android platform(Xamarin.Android binding): Android.Runtime.RegisterAttribute.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Names the Java type or member that a managed type or member binds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed partial class RegisterAttribute : Attribute
    {
        /// <summary>
        /// Binds the Java type or member <paramref name="name"/>.
        /// </summary>
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Binds the Java member <paramref name="name"/> with its JNI signature and connector.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector)
            : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        /// <summary>The Java name.</summary>
        public string Name { get; set; }

        /// <summary>The JNI signature.</summary>
        public string Signature { get; set; }

        /// <summary>The method that gives the native callback.</summary>
        public string Connector { get; set; }

        /// <summary>True when no Java callable wrapper is generated for the type.</summary>
        public bool DoNotGenerateAcw { get; set; }

        /// <summary>The API level the member was added in.</summary>
        public int ApiSince { get; set; }
    }
}
