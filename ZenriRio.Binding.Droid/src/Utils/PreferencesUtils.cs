/*
 * Wraps a Java class so C# code can call its members: each getter or method packs its arguments
 * into JNI values, invokes the Java member by its "name.signature" key through the shared _members
 * table, and converts the result back. The public constructor creates the Java object from a weak
 * reference to a context, and the protected handle constructor adopts an existing Java object
 * instead. Every virtual member is paired with a static connector and an n_ callback, so a managed
 * subclass that overrides it also receives calls that start in Java. The members read two strings,
 * a long and two booleans, and send two strings, a boolean with an Integer, or nothing to the Java
 * side.
 */
using System;

using Android.Runtime;
using Com.Wootric.Androidsdk.Utils;
using Java.IO;
using Java.Lang;
using Java.Net;
using Java.Nio.Charset;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/PreferencesUtils", DoNotGenerateAcw=true)]
	public partial class PreferencesUtils : global::Java.Lang.Object {
		/// <summary>
		/// One peer-member table per Java class; every call below looks up methods on
		/// "com/wootric/androidsdk/utils/PreferencesUtils" by name and JNI signature, so a renamed
		/// Java member breaks only at run time.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/wootric/androidsdk/utils/PreferencesUtils", typeof (global::Com.Wootric.Androidsdk.Utils.PreferencesUtils));

		/// <summary>
		/// Raw JNI class handle for the Java class, taken from the peer type held in _members.
		/// Other binding code in the assembly can use it when it needs the jclass.
		/// </summary>
		internal new static global::System.IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the runtime this class's own peer-member table, so member lookups resolve against
		/// this Java class and not against a base class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding sits in the hierarchy. The
		/// runtime compares them with the instance's actual type when it chooses how to dispatch
		/// calls on subclasses.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists. transfer says whether this wrapper takes over
		/// the given JNI reference or leaves it with the caller.
		/// </summary>
		protected PreferencesUtils (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Lazily built delegates, one per overridable Java member and shared by all instances.
		/// Each stays null until its Get...Handler connector is first asked for it.
		/// </summary>
		static Delegate cb_getDecline;
		static Delegate cb_isLastSeenSet;
		static Delegate cb_getLastSeen;
		static Delegate cb_getResponse;
		static Delegate cb_putDecline_Ljava_lang_String_;
		static Delegate cb_putResponse_Ljava_lang_String_;
		static Delegate cb_touchLastSeen;
		static Delegate cb_touchLastSurveyed_ZLjava_lang_Integer_;
		static Delegate cb_wasRecentlySurveyed;

// Metadata.xml XPath constructor reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/constructor[@name='PreferencesUtils' and count(parameter)=1 and parameter[1][@type='java.lang.ref.WeakReference&lt;android.content.Context&gt;']]"
		[Register (".ctor", "(Ljava/lang/ref/WeakReference;)V", "")]
		public unsafe PreferencesUtils (global::Java.Lang.Ref.WeakReference weakContext)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the wrapper is already bound to a Java object, for example
			// when the Java side created it first, so no second Java instance may be created.
			if (Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null weakContext is sent as a null Java reference rather than causing a failure
			// here.
			__args [0] = new global::Java.Interop.JniArgumentValue (weakContext == null ? IntPtr.Zero : ((global::Java.Lang.Object) weakContext).Handle);
			// Creation is split into three steps. StartCreateInstance allocates the Java object
			// for the runtime type from GetType, so a subclass gets its own Java type. SetHandle
			// then adopts that local reference, and FinishCreateInstance runs the constructor with
			// __args.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/ref/WeakReference;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/ref/WeakReference;)V", this, __args);
		}

		static Delegate GetGetDeclineHandler ()
		{
			// The delegate is created on the first request and reused after that. The cast fixes
			// its JNI shape: the env and this pointers go in, and an object reference comes out.
			if (cb_getDecline == null)
				cb_getDecline = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDecline);
			return cb_getDecline;
		}

		/// <summary>
		/// Entry point when Java calls getDecline on an object whose managed type overrides
		/// Decline. It finds the wrapper for native__this without taking ownership of the caller's
		/// reference, then returns the C# string as a new Java string reference.
		/// </summary>
		static IntPtr n_GetDecline (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Decline);
		}

		// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='getDecline' and count(parameter)=0]"
		public virtual unsafe string Decline {
			[Register ("getDecline", "()Ljava/lang/String;", "GetGetDeclineHandler")]
			get {
				// TransferLocalRef lets GetString take over and release the local reference Java
				// returned, so repeated reads do not pile up local references.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDecline.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetIsLastSeenSetHandler ()
		{
			if (cb_isLastSeenSet == null)
				cb_isLastSeenSet = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsLastSeenSet);
			return cb_isLastSeenSet;
		}

		/// <summary>
		/// Returns the managed property value directly. A C# bool maps to the JNI boolean "Z", so
		/// there is no reference to manage.
		/// </summary>
		static bool n_IsLastSeenSet (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsLastSeenSet;
		}

		// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='isLastSeenSet' and count(parameter)=0]"
		public virtual unsafe bool IsLastSeenSet {
			[Register ("isLastSeenSet", "()Z", "GetIsLastSeenSetHandler")]
			get {
				// The boolean result comes back as a plain value, so unlike the string getters
				// there is nothing to release.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isLastSeenSet.()Z", this, null);
			}
		}

		static Delegate GetGetLastSeenHandler ()
		{
			if (cb_getLastSeen == null)
				cb_getLastSeen = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetLastSeen);
			return cb_getLastSeen;
		}

		static long n_GetLastSeen (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LastSeen;
		}

		// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='getLastSeen' and count(parameter)=0]"
		public virtual unsafe long LastSeen {
			[Register ("getLastSeen", "()J", "GetGetLastSeenHandler")]
			get {
				// The "J" in the signature is a Java long, read as a 64-bit value through
				// InvokeVirtualInt64Method.
				return _members.InstanceMethods.InvokeVirtualInt64Method ("getLastSeen.()J", this, null);
			}
		}

		static Delegate GetGetResponseHandler ()
		{
			if (cb_getResponse == null)
				cb_getResponse = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetResponse);
			return cb_getResponse;
		}

		static IntPtr n_GetResponse (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Response);
		}

		// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='getResponse' and count(parameter)=0]"
		public virtual unsafe string Response {
			[Register ("getResponse", "()Ljava/lang/String;", "GetGetResponseHandler")]
			get {
				// Same ownership rule as Decline: the returned local reference goes to GetString,
				// which converts it and then frees it.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getResponse.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetPutDecline_Ljava_lang_String_Handler ()
		{
			if (cb_putDecline_Ljava_lang_String_ == null)
				cb_putDecline_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_PutDecline_Ljava_lang_String_);
			return cb_putDecline_Ljava_lang_String_;
		}

		static void n_PutDecline_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_decline)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument reference belongs to the Java caller, so DoNotTransfer converts it
			// without deleting it.
			string decline = JNIEnv.GetString (native_decline, JniHandleOwnership.DoNotTransfer);
			__this.PutDecline (decline);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='putDecline' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("putDecline", "(Ljava/lang/String;)V", "GetPutDecline_Ljava_lang_String_Handler")]
		public virtual unsafe void PutDecline (string decline)
		{
			// Converts the C# string into a new local Java string reference, which this method
			// owns until the finally block.
			IntPtr native_decline = JNIEnv.NewString (decline);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_decline);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("putDecline.(Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even when the Java call throws, so the local reference created above is
				// released in every case.
				JNIEnv.DeleteLocalRef (native_decline);
			}
		}

		static Delegate GetPutResponse_Ljava_lang_String_Handler ()
		{
			if (cb_putResponse_Ljava_lang_String_ == null)
				cb_putResponse_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_PutResponse_Ljava_lang_String_);
			return cb_putResponse_Ljava_lang_String_;
		}

		static void n_PutResponse_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_response)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string response = JNIEnv.GetString (native_response, JniHandleOwnership.DoNotTransfer);
			__this.PutResponse (response);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='putResponse' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("putResponse", "(Ljava/lang/String;)V", "GetPutResponse_Ljava_lang_String_Handler")]
		public virtual unsafe void PutResponse (string response)
		{
			// Same pattern as PutDecline: the Java string is created, passed in slot 0, and
			// deleted in finally.
			IntPtr native_response = JNIEnv.NewString (response);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_response);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("putResponse.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_response);
			}
		}

		static Delegate GetTouchLastSeenHandler ()
		{
			if (cb_touchLastSeen == null)
				cb_touchLastSeen = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_TouchLastSeen);
			return cb_touchLastSeen;
		}

		static void n_TouchLastSeen (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards to the managed override. Apart from the target object, nothing crosses the
			// boundary in either direction.
			__this.TouchLastSeen ();
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='touchLastSeen' and count(parameter)=0]"
		[Register ("touchLastSeen", "()V", "GetTouchLastSeenHandler")]
		public virtual unsafe void TouchLastSeen ()
		{
			// Passes null for the argument array because the Java method takes no parameters.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("touchLastSeen.()V", this, null);
		}

		static Delegate GetTouchLastSurveyed_ZLjava_lang_Integer_Handler ()
		{
			if (cb_touchLastSurveyed_ZLjava_lang_Integer_ == null)
				cb_touchLastSurveyed_ZLjava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZL_V) n_TouchLastSurveyed_ZLjava_lang_Integer_);
			return cb_touchLastSurveyed_ZLjava_lang_Integer_;
		}

		static void n_TouchLastSurveyed_ZLjava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, bool responseSent, IntPtr native_resurvey_days)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java Integer arrives as an object reference and is wrapped without taking
			// ownership. responseSent already arrives as a C# bool.
			global::Java.Lang.Integer resurvey_days = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_resurvey_days, JniHandleOwnership.DoNotTransfer);
			__this.TouchLastSurveyed (responseSent, resurvey_days);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='touchLastSurveyed' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='java.lang.Integer']]"
		[Register ("touchLastSurveyed", "(ZLjava/lang/Integer;)V", "GetTouchLastSurveyed_ZLjava_lang_Integer_Handler")]
		public virtual unsafe void TouchLastSurveyed (bool responseSent, global::Java.Lang.Integer resurvey_days)
		{
			// The id joins the Java method name and its JNI signature. "Z" is the boolean and
			// "Ljava/lang/Integer;" is the boxed Integer.
			const string __id = "touchLastSurveyed.(ZLjava/lang/Integer;)V";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (responseSent);
			// resurvey_days is a boxed Java Integer, so a caller may pass null to send a null
			// reference. The boolean goes by value in the first slot.
			__args [1] = new global::Java.Interop.JniArgumentValue (resurvey_days == null ? IntPtr.Zero : ((global::Java.Lang.Object) resurvey_days).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetWasRecentlySurveyedHandler ()
		{
			if (cb_wasRecentlySurveyed == null)
				cb_wasRecentlySurveyed = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_WasRecentlySurveyed);
			return cb_wasRecentlySurveyed;
		}

		static bool n_WasRecentlySurveyed (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.WasRecentlySurveyed ();
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='PreferencesUtils']/method[@name='wasRecentlySurveyed' and count(parameter)=0]"
		[Register ("wasRecentlySurveyed", "()Z", "GetWasRecentlySurveyedHandler")]
		public virtual unsafe bool WasRecentlySurveyed ()
		{
			// The result is computed entirely on the Java side. This wrapper passes no arguments
			// and returns the boolean as it comes back.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("wasRecentlySurveyed.()Z", this, null);
		}

	}
}
