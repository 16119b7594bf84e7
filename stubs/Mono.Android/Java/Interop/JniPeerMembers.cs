// Stand-in for the Android platform (Xamarin.Android binding): Java.Interop.JniPeerMembers, the
// table through which the generated bindings reach Java members, with JniType and the method and
// field tables. There is no Java side here: a call does nothing and returns the default value
// (null reference, 0, false); creating an instance gives a fresh handle.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
    /// <summary>
    /// The Java members of one bound type.
    /// </summary>
    public partial class JniPeerMembers
    {
        /// <summary>
        /// The members of the Java type <paramref name="jniPeerTypeName"/>, bound by <paramref name="managedPeerType"/>.
        /// </summary>
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = JniType.Get(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        /// <summary>The JNI name of the Java type.</summary>
        public string JniPeerTypeName { get; }

        /// <summary>The managed type that binds it.</summary>
        public Type ManagedPeerType { get; }

        /// <summary>The Java type.</summary>
        public JniType JniPeerType { get; }

        /// <summary>The instance methods.</summary>
        public JniInstanceMethods InstanceMethods { get; }

        /// <summary>The static methods.</summary>
        public JniStaticMethods StaticMethods { get; }

        /// <summary>The instance fields.</summary>
        public JniInstanceFields InstanceFields { get; }

        /// <summary>The static fields.</summary>
        public JniStaticFields StaticFields { get; }
    }

    /// <summary>
    /// A Java type, known by its JNI name.
    /// </summary>
    public partial class JniType
    {
        static readonly Dictionary<string, JniType> types = new Dictionary<string, JniType>();

        JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(PeerTable.NewHandle());
        }

        /// <summary>The JNI name.</summary>
        public string Name { get; }

        /// <summary>The reference to the Java class.</summary>
        public JniObjectReference PeerReference { get; }

        /// <summary>The one JniType of <paramref name="name"/>.</summary>
        internal static JniType Get(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out var type))
                {
                    type = new JniType(name);
                    types.Add(name, type);
                }
                return type;
            }
        }
    }

    /// <summary>
    /// The instance methods of a Java type; the calls do nothing and return defaults.
    /// </summary>
    public unsafe partial class JniInstanceMethods
    {
        readonly JniPeerMembers members;

        internal JniInstanceMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        /// <summary>Starts creating a Java instance: gives it a fresh handle.</summary>
        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
        {
            return new JniObjectReference(PeerTable.NewHandle());
        }

        /// <summary>Runs the Java constructor: nothing to run here.</summary>
        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }

        /// <summary>Calls a void method.</summary>
        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }

        /// <summary>Calls an abstract void method.</summary>
        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }

        /// <summary>Calls a boolean method: false.</summary>
        public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { return false; }

        /// <summary>Calls an int method: 0.</summary>
        public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { return 0; }

        /// <summary>Calls a long method: 0.</summary>
        public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { return 0; }

        /// <summary>Calls an object method: a null reference.</summary>
        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { return default; }

        /// <summary>Calls an abstract object method: a null reference.</summary>
        public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { return default; }
    }

    /// <summary>
    /// The static methods of a Java type; the calls do nothing and return defaults.
    /// </summary>
    public unsafe partial class JniStaticMethods
    {
        readonly JniPeerMembers members;

        internal JniStaticMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        /// <summary>Calls a void method.</summary>
        public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) { }

        /// <summary>Calls an int method: 0.</summary>
        public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) { return 0; }

        /// <summary>Calls a float method: 0.</summary>
        public float InvokeSingleMethod(string encodedMember, JniArgumentValue* parameters) { return 0; }

        /// <summary>Calls an object method: a null reference.</summary>
        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) { return default; }
    }

    /// <summary>
    /// The instance fields of a Java type; reads give defaults, writes are dropped.
    /// </summary>
    public partial class JniInstanceFields
    {
        readonly JniPeerMembers members;

        internal JniInstanceFields(JniPeerMembers members)
        {
            this.members = members;
        }

        /// <summary>Reads an object field: a null reference.</summary>
        public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) { return default; }

        /// <summary>Writes an object field.</summary>
        public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) { }
    }

    /// <summary>
    /// The static fields of a Java type; reads give defaults, writes are dropped.
    /// </summary>
    public partial class JniStaticFields
    {
        readonly JniPeerMembers members;

        internal JniStaticFields(JniPeerMembers members)
        {
            this.members = members;
        }

        /// <summary>Reads an object field: a null reference.</summary>
        public JniObjectReference GetObjectValue(string encodedMember) { return default; }
    }
}
