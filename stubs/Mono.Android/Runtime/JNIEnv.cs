// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.JNIEnv and
// JNINativeWrapper. There is no Java VM: Java calls do nothing and return defaults
// (null handle, 0, false). Strings and peers keep their handles, so a string given to
// NewString comes back from GetString until its local reference is deleted.
using System;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
    /// <summary>
    /// The JNI functions the generated bindings call.
    /// </summary>
    public static unsafe partial class JNIEnv
    {
        static readonly Dictionary<IntPtr, IJavaObject> localRefs = new Dictionary<IntPtr, IJavaObject>();
        static readonly IntPtr methodId = new IntPtr(1);

        #region Strings

        /// <summary>A handle for <paramref name="text"/>, held until its local reference is deleted.</summary>
        public static IntPtr NewString(string text)
        {
            return text == null ? IntPtr.Zero : HoldLocalRef(new Java.Lang.String(text));
        }

        /// <summary>The text of the Java string <paramref name="value"/>, or null.</summary>
        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var peer = PeerTable.Find(value);
            if ((transfer & JniHandleOwnership.TransferLocalRef) != 0)
            {
                DeleteLocalRef(value);
            }
            return peer?.ToString();
        }

        #endregion

        #region References

        /// <summary>A local reference to <paramref name="value"/>: its handle.</summary>
        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            return value == null ? IntPtr.Zero : value.Handle;
        }

        /// <summary>
        /// Keeps <paramref name="value"/> alive as a local reference until <see cref="DeleteLocalRef"/>, and gives its handle.
        /// </summary>
        internal static IntPtr HoldLocalRef(IJavaObject value)
        {
            lock (localRefs)
            {
                localRefs[value.Handle] = value;
            }
            return value.Handle;
        }

        /// <summary>A global reference to <paramref name="jobject"/>: the same handle.</summary>
        public static IntPtr NewGlobalRef(IntPtr jobject)
        {
            return jobject;
        }

        /// <summary>Deletes a global reference.</summary>
        public static void DeleteGlobalRef(IntPtr jobject)
        {
        }

        /// <summary>Deletes a local reference; a string made by <see cref="NewString"/> is let go.</summary>
        public static void DeleteLocalRef(IntPtr jobject)
        {
            lock (localRefs)
            {
                localRefs.Remove(jobject);
            }
        }

        /// <summary>The class of <paramref name="jobject"/>.</summary>
        public static IntPtr GetObjectClass(IntPtr jobject)
        {
            var peer = PeerTable.Find(jobject) as IJavaPeerable;
            return peer == null ? IntPtr.Zero : peer.JniPeerMembers.JniPeerType.PeerReference.Handle;
        }

        /// <summary>Whether <paramref name="obj"/> is an instance of <paramref name="clazz"/>: taken as true.</summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
        {
            return true;
        }

        /// <summary>The class name of <paramref name="jobject"/>.</summary>
        public static string GetClassNameFromInstance(IntPtr jobject)
        {
            var peer = PeerTable.Find(jobject) as IJavaPeerable;
            return peer == null ? "java/lang/Object" : peer.JniPeerMembers.JniPeerTypeName;
        }

        #endregion

        #region Creating instances

        /// <summary>Starts creating an instance of <paramref name="jniClassName"/>: a fresh handle.</summary>
        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters)
        {
            return PeerTable.NewHandle();
        }

        /// <summary>Starts creating an instance of <paramref name="type"/>: a fresh handle.</summary>
        public static IntPtr StartCreateInstance(Type type, string signature, params JValue[] constructorParameters)
        {
            return PeerTable.NewHandle();
        }

        /// <summary>Runs the Java constructor: nothing to run here.</summary>
        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters)
        {
        }

        #endregion

        #region Calls

        /// <summary>The id of a method: a non-zero number.</summary>
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            return methodId;
        }

        /// <summary>Calls a void method.</summary>
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }

        /// <summary>Calls a void method.</summary>
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }

        /// <summary>Calls a void method.</summary>
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }

        /// <summary>Calls an int method: 0.</summary>
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) { return 0; }

        /// <summary>Calls an int method: 0.</summary>
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return 0; }

        /// <summary>Calls an object method: a null handle.</summary>
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) { return IntPtr.Zero; }

        /// <summary>Calls an object method: a null handle.</summary>
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }

        #endregion

        #region Arrays

        /// <summary>A Java array of <paramref name="array"/>: no Java side, so a null handle.</summary>
        public static IntPtr NewArray<T>(T[] array)
        {
            return IntPtr.Zero;
        }

        /// <summary>Copies a Java array into <paramref name="dest"/>: nothing to copy here.</summary>
        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
        }

        /// <summary>Copies <paramref name="src"/> into a Java array: nothing to copy here.</summary>
        public static void CopyArray<T>(T[] src, IntPtr dest)
        {
        }

        /// <summary>The managed array of a Java array: null, as no Java array exists.</summary>
        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Wraps the native callbacks of the generated bindings.
    /// </summary>
    public static partial class JNINativeWrapper
    {
        /// <summary>The callback as it is: nothing on the Java side calls it here.</summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }
}
