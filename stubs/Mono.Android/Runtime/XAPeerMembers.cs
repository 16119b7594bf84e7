// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.XAPeerMembers.
using System;
using Java.Interop;

namespace Android.Runtime
{
    /// <summary>
    /// The member table Xamarin.Android's generated bindings make for each bound type.
    /// </summary>
    public partial class XAPeerMembers : JniPeerMembers
    {
        /// <summary>
        /// The members of the Java type <paramref name="jniPeerTypeName"/>, bound by <paramref name="managedPeerType"/>.
        /// </summary>
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType)
            : base(jniPeerTypeName, managedPeerType)
        {
        }

        /// <summary>
        /// The members of a Java type; <paramref name="isInterface"/> is kept for the binding's shape.
        /// </summary>
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface)
            : base(jniPeerTypeName, managedPeerType)
        {
        }
    }
}
