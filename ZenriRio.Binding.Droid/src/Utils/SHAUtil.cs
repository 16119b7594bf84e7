/*
 * Exposes two static Java methods to C#. BuildUniqueLink sends three strings and a long and
 * returns the string built in Java, and RandomString returns a string produced in Java. The class
 * is sealed and its constructor is internal and only adopts an existing handle, so C# callers use
 * the static methods rather than creating instances. Each call converts its string arguments to
 * local Java references, invokes the method by name and signature, and frees those references in a
 * finally block.
 */
using System;

using Android.Runtime;
using Com.Wootric.Androidsdk.Utils;
using Java.IO;
using Java.Lang;
using Java.Net;
using Java.Security;
using Java.Util;
using Javax.Crypto;
using Javax.Crypto.Spec;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SHAUtil']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/SHAUtil", DoNotGenerateAcw=true)]
	public sealed partial class SHAUtil : global::Java.Lang.Object {
		/// <summary>
		/// Peer-member table for this Java class. Both static calls resolve their methods through
		/// it by the "name.signature" key.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/wootric/androidsdk/utils/SHAUtil", typeof (global::Com.Wootric.Androidsdk.Utils.SHAUtil));

		internal new static global::System.IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Lets the runtime wrap a Java reference it already holds. transfer decides who owns that
		/// reference.
		/// </summary>
		internal SHAUtil (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SHAUtil']/method[@name='buildUniqueLink' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='long'] and parameter[4][@type='java.lang.String']]"
		[Register ("buildUniqueLink", "(Ljava/lang/String;Ljava/lang/String;JLjava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string BuildUniqueLink (string accountToken, string endUserEmail, long date, string randomString)
		{
			// Each string becomes a local Java reference owned by this method. The finally block
			// deletes all three after the call.
			IntPtr native_accountToken = JNIEnv.NewString (accountToken);
			IntPtr native_endUserEmail = JNIEnv.NewString (endUserEmail);
			IntPtr native_randomString = JNIEnv.NewString (randomString);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [4];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_accountToken);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_endUserEmail);
				// date is a primitive long ("J" in the signature) and goes by value, so it needs
				// no cleanup.
				__args [2] = new global::Java.Interop.JniArgumentValue (date);
				__args [3] = new global::Java.Interop.JniArgumentValue (native_randomString);
				// This is a static call, so no instance is passed; only the four argument slots
				// are sent, in signature order.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("buildUniqueLink.(Ljava/lang/String;Ljava/lang/String;JLjava/lang/String;)Ljava/lang/String;", __args);
				// GetString takes over the returned reference. The finally block still runs after
				// this return and frees the argument references.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_accountToken);
				JNIEnv.DeleteLocalRef (native_endUserEmail);
				JNIEnv.DeleteLocalRef (native_randomString);
			}
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SHAUtil']/method[@name='randomString' and count(parameter)=0]"
		[Register ("randomString", "()Ljava/lang/String;", "")]
		public static unsafe string RandomString ()
		{
			// No arguments, so null is passed. The returned reference is converted and released by
			// GetString.
			return JNIEnv.GetString (_members.StaticMethods.InvokeObjectMethod ("randomString.()Ljava/lang/String;", null).Handle, JniHandleOwnership.TransferLocalRef);
		}
	}
}
