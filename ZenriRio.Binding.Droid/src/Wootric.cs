/*
 * Exposes the Java class com/wootric/androidsdk/Wootric to C# by marshalling each call across JNI.
 * A C# call fills a stackalloc argument array, turns strings and maps into JNI local references,
 * invokes the Java method through the shared _members table by its "name.signature" key, and
 * deletes those references in a finally block. Calls from Java into a C# subclass enter through
 * the n_ methods, which the Get…Handler connectors named in each Register attribute wrap as cached
 * delegates; each n_ method wraps its borrowed handles and forwards to the matching virtual C#
 * method. The only constructor is protected and takes a raw handle, so C# code obtains instances
 * from Init or Get.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/Wootric", DoNotGenerateAcw=true)]
	public class Wootric : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the Java class com/wootric/androidsdk/Wootric. It is read through
		/// _members on every access, so it stays valid for as long as the peer-members table
		/// exists. It hides the base class_ref so that code in this type resolves this class, not
		/// java.lang.Object.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// The runtime asks a peer for its JniPeerMembers when it needs this class's Java type and
		/// cached method IDs, for instance when a call must be made non-virtually on a subclass;
		/// returning the one static table keeps every instance on the same cache.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding sits in the hierarchy. When an
		/// object's runtime type is a C# subclass rather than this type, binding calls go
		/// non-virtually to this Java class's implementation, so a C# override that calls base
		/// reaches Java instead of being dispatched back into itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Read from _members, so it is always typeof(Wootric), the type handed to the table's
		/// initialiser at the end of the class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime needs a C# wrapper around a Java object that already exists, as
		/// the GetObject calls below do; transfer says whether the wrapper takes over the JNI
		/// reference, as with TransferLocalRef, or only borrows it, as with DoNotTransfer. Being
		/// protected, it is reachable only from this class and its subclasses.
		/// </summary>
		protected Wootric (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached delegate for the Java-to-C# path of get; it stays null until GetGetHandler first
		/// runs and is then handed out on later calls.
		/// </summary>
		static Delegate cb_get;
		/// <summary>
		/// Connector named as the third argument of the Register attribute on Get. The runtime
		/// finds it by that name when a C# subclass that overrides Get is registered with Java, and
		/// binds the returned delegate as the native body of get. JNINativeWrapper.CreateDelegate
		/// wraps n_Get so that a managed exception is caught and raised on the Java side instead of
		/// unwinding through the JNI frame.
		/// </summary>
		static Delegate GetGetHandler ()
		{
			if (cb_get == null)
				cb_get = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Get);
			return cb_get;
		}

		/// <summary>
		/// Runs when Java calls get on an object whose C# type overrides Get. native__this belongs
		/// to the JNI call frame, so it is wrapped with DoNotTransfer; the C# result is turned into
		/// a fresh local reference by ToLocalJniHandle, which Java receives as the return value,
		/// and a null result becomes IntPtr.Zero, a Java null.
		/// </summary>
		static IntPtr n_Get (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Get ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='get' and count(parameter)=0]"
		[Register ("get", "()Lcom/wootric/androidsdk/Wootric;", "GetGetHandler")]
		public virtual unsafe global::Com.Wootric.Androidsdk.Wootric Get ()
		{
			// The key joins the Java name and its JNI signature with a dot:
			// "()Lcom/wootric/androidsdk/Wootric;" reads as no parameters, returning an object of
			// this class. _members resolves the method ID from this key on first use and caches it
			// for later calls.
			const string __id = "get.()Lcom/wootric/androidsdk/Wootric;";
			// null stands for an empty argument list. The Java call returns a local reference;
			// GetObject with TransferLocalRef takes ownership of it, so nothing is deleted here,
			// and it returns the C# peer already bound to that Java object or a new wrapper, with
			// a Java null giving a C# null.
			return global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Wootric> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register ("init", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)Lcom/wootric/androidsdk/Wootric;", "")]
		public static unsafe global::Com.Wootric.Androidsdk.Wootric Init (global::Android.App.Activity activity, string clientId, string accountToken)
		{
			// NewString makes a Java string as a local reference, and a null C# string gives
			// IntPtr.Zero, which Java sees as null. Both strings exist before the try, and the
			// finally below deletes each of them once the call is over.
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			IntPtr native_accountToken = JNIEnv.NewString (accountToken);
			// Resolved through StaticMethods rather than InstanceMethods, since init is called on
			// the class, not on an object. The Register attribute gives no connector (an empty
			// third argument) because a static method cannot be overridden, so init has no n_
			// path. The signature lists Activity, String, String, matching slots 0, 1 and 2 below.
			const string __id = "init.(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)Lcom/wootric/androidsdk/Wootric;";
			try {
				// stackalloc puts the three argument slots on the stack, so they need no freeing
				// and are gone once Init returns; no pointer to them may be kept past the call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// A null activity goes to Java as IntPtr.Zero, a null reference. Otherwise the
				// activity's existing Handle is borrowed for the call and stays owned by its C#
				// peer, which is why the finally deletes only the two strings.
				__args [0] = new JniArgumentValue (((global::Java.Lang.Object) activity) == null ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				__args [1] = new JniArgumentValue (native_clientId);
				__args [2] = new JniArgumentValue (native_accountToken);
				// A Java exception thrown by init surfaces here as a managed exception, and the
				// finally still runs before it leaves the method.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Ownership of the returned local reference passes to GetObject through
				// TransferLocalRef; a null return from Java yields a null Wootric.
				return global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Wootric> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deleting in finally keeps local references from piling up in the caller's JNI
				// frame, whose local-reference table is limited, whether init returns normally or
				// throws.
				JNIEnv.DeleteLocalRef (native_clientId);
				JNIEnv.DeleteLocalRef (native_accountToken);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='notifySurveyFinished' and count(parameter)=3 and parameter[1][@type='boolean'] and parameter[2][@type='boolean'] and parameter[3][@type='java.lang.Integer']]"
		[Register ("notifySurveyFinished", "(ZZLjava/lang/Integer;)V", "")]
		public static unsafe void NotifySurveyFinished (bool surveyShown, bool responseSent, global::Java.Lang.Integer resurvey_days)
		{
			// Worked signature: "(ZZLjava/lang/Integer;)V" means boolean, boolean,
			// java.lang.Integer, returning void, so the array below has three slots in exactly
			// that order; the two bool arguments are told apart only by their position.
			const string __id = "notifySurveyFinished.(ZZLjava/lang/Integer;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			// JniArgumentValue(bool) stores a JNI boolean, matching the primitive Z slots, so no
			// boxing or object reference is involved for the first two arguments.
			__args [0] = new JniArgumentValue (surveyShown);
			__args [1] = new JniArgumentValue (responseSent);
			// resurvey_days is a boxed Java.Lang.Integer, so it may be null, which reaches Java as
			// a null reference. A caller with a count of 30 passes new Java.Lang.Integer(30); its
			// Handle is borrowed for the call and no local reference is made or deleted.
			__args [2] = new JniArgumentValue (((global::Java.Lang.Object) resurvey_days) == null ? IntPtr.Zero : ((global::Java.Lang.Object) resurvey_days).Handle);
			// Invoked on the class itself, so no instance from Init or Get has to exist before
			// calling this.
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		/// <summary>
		/// Cached wrapper for the Java-to-C# path of setCustomMessage; null until the connector
		/// below first runs.
		/// </summary>
		static Delegate cb_setCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_;
#pragma warning disable 0169
		/// <summary>
		/// Connector named by the Register attribute on SetCustomMessage, used when a C# subclass
		/// overrides that method and Java must reach the override. The cast picks
		/// _JniMarshal_PPL_V, the native shape of the n_ method below: JNIEnv pointer, this, one
		/// object reference, void return.
		/// </summary>
		static Delegate GetSetCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_Handler ()
		{
			if (cb_setCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ == null)
				cb_setCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_);
			return cb_setCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_;
		}

		/// <summary>
		/// Java's entry into an overriding SetCustomMessage. Both incoming handles belong to the
		/// JNI call frame, so both are wrapped with DoNotTransfer; the message becomes its existing
		/// C# peer or a new wrapper, a Java null becomes null, and the virtual C# call then runs
		/// the subclass override.
		/// </summary>
		static void n_SetCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_customMessage)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage customMessage = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (native_customMessage, JniHandleOwnership.DoNotTransfer);
			__this.SetCustomMessage (customMessage);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setCustomMessage' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.objects.WootricCustomMessage']]"
		[Register ("setCustomMessage", "(Lcom/wootric/androidsdk/objects/WootricCustomMessage;)V", "GetSetCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_Handler")]
		public virtual unsafe void SetCustomMessage (global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage customMessage)
		{
			// The JNI type in the signature must be the full class path
			// com/wootric/androidsdk/objects/WootricCustomMessage. A mismatch surfaces only as a
			// lookup failure at run time.
			const string __id = "setCustomMessage.(Lcom/wootric/androidsdk/objects/WootricCustomMessage;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null message is sent as Java null; otherwise its existing Handle is borrowed and
			// stays owned by its C# peer, so unlike the string setters this method creates nothing
			// that a finally would have to release.
			__args [0] = new JniArgumentValue (((global::Java.Lang.Object) customMessage) == null ? IntPtr.Zero : ((global::Java.Lang.Object) customMessage).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Cached native wrapper for setCustomThankYou, created on demand by the connector below.
		/// </summary>
		static Delegate cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
#pragma warning disable 0169
		/// <summary>
		/// Same delegate shape as the custom-message connector, _JniMarshal_PPL_V, since both Java
		/// methods take one object and return void; only the target n_ method differs.
		/// </summary>
		static Delegate GetSetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler ()
		{
			if (cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ == null)
				cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_);
			return cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
		}

		/// <summary>
		/// Mirrors the custom-message entry point: both handles are borrowed from the JNI frame,
		/// the thank-you object is wrapped with DoNotTransfer, and a Java null is passed on to the
		/// override as null.
		/// </summary>
		static void n_SetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ (IntPtr jnienv, IntPtr native__this, IntPtr native_customThankYou)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.WootricCustomThankYou customThankYou = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomThankYou> (native_customThankYou, JniHandleOwnership.DoNotTransfer);
			__this.SetCustomThankYou (customThankYou);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setCustomThankYou' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.objects.WootricCustomThankYou']]"
		[Register ("setCustomThankYou", "(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", "GetSetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler")]
		public virtual unsafe void SetCustomThankYou (global::Com.Wootric.Androidsdk.Objects.WootricCustomThankYou customThankYou)
		{
			// The parameter type sits in the com/wootric/androidsdk/objects package, unlike the
			// callback interface further down, which sits directly in com/wootric/androidsdk; the
			// signature must name the exact package.
			const string __id = "setCustomThankYou.(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Same null rule as the custom message: null becomes IntPtr.Zero, and any other value
			// lends its existing Handle without creating a reference that would need deleting.
			__args [0] = new JniArgumentValue (((global::Java.Lang.Object) customThankYou) == null ? IntPtr.Zero : ((global::Java.Lang.Object) customThankYou).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Cached native wrapper for setCustomTimeDelay, built by the connector below on first
		/// request.
		/// </summary>
		static Delegate cb_setCustomTimeDelay_I;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPI_V is the shape for one int parameter and a void return, matching
		/// n_SetCustomTimeDelay_I; the int arrives by value, so no handle conversion is involved.
		/// </summary>
		static Delegate GetSetCustomTimeDelay_IHandler ()
		{
			if (cb_setCustomTimeDelay_I == null)
				cb_setCustomTimeDelay_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetCustomTimeDelay_I);
			return cb_setCustomTimeDelay_I;
		}

		/// <summary>
		/// Java's entry into an overriding SetCustomTimeDelay. Only native__this needs wrapping;
		/// the int comes straight from Java and is passed on unchanged.
		/// </summary>
		static void n_SetCustomTimeDelay_I (IntPtr jnienv, IntPtr native__this, int customTimeDelay)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCustomTimeDelay (customTimeDelay);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setCustomTimeDelay' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setCustomTimeDelay", "(I)V", "GetSetCustomTimeDelay_IHandler")]
		public virtual unsafe void SetCustomTimeDelay (int customTimeDelay)
		{
			// "(I)V" means one Java int and a void return. The argument is copied into the slot by
			// value, and this side checks no range, so zero or a negative value reaches Java
			// exactly as given.
			const string __id = "setCustomTimeDelay.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (customTimeDelay);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setDailyResponseCap_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetDailyResponseCap; it reuses the int-parameter delegate
		/// shape, _JniMarshal_PPI_V.
		/// </summary>
		static Delegate GetSetDailyResponseCap_IHandler ()
		{
			if (cb_setDailyResponseCap_I == null)
				cb_setDailyResponseCap_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetDailyResponseCap_I);
			return cb_setDailyResponseCap_I;
		}

		/// <summary>
		/// Forwards Java's int argument unchanged to the virtual C# setter after wrapping the
		/// borrowed this handle.
		/// </summary>
		static void n_SetDailyResponseCap_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDailyResponseCap (value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setDailyResponseCap' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setDailyResponseCap", "(I)V", "GetSetDailyResponseCap_IHandler")]
		public virtual unsafe void SetDailyResponseCap (int value)
		{
			const string __id = "setDailyResponseCap.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A C# int and a Java int are both 32-bit signed, so every value from int.MinValue to
			// int.MaxValue crosses without conversion or clamping.
			__args [0] = new JniArgumentValue (value);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Cached native wrapper for setEndUserCreatedAt, the one setter in this class whose Java
		/// parameter is a long.
		/// </summary>
		static Delegate cb_setEndUserCreatedAt_J;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPJ_V is the shape for a single long, JNI letter J, and a void return.
		/// </summary>
		static Delegate GetSetEndUserCreatedAt_JHandler ()
		{
			if (cb_setEndUserCreatedAt_J == null)
				cb_setEndUserCreatedAt_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_SetEndUserCreatedAt_J);
			return cb_setEndUserCreatedAt_J;
		}

		/// <summary>
		/// Java's entry into an overriding SetEndUserCreatedAt; the 64-bit value arrives by value
		/// and is forwarded unchanged.
		/// </summary>
		static void n_SetEndUserCreatedAt_J (IntPtr jnienv, IntPtr native__this, long createdAt)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetEndUserCreatedAt (createdAt);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setEndUserCreatedAt' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("setEndUserCreatedAt", "(J)V", "GetSetEndUserCreatedAt_JHandler")]
		public virtual unsafe void SetEndUserCreatedAt (long createdAt)
		{
			// J in "(J)V" is a 64-bit Java long, so the full C# long passes without narrowing.
			const string __id = "setEndUserCreatedAt.(J)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// JniArgumentValue(long) fills the slot as a jlong; the C# type of createdAt must stay
			// long, because an int overload would fill a jint and no longer match the J in the
			// signature.
			__args [0] = new JniArgumentValue (createdAt);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Cached native wrapper for setEndUserEmail, the first of several setters that take a
		/// java.lang.String.
		/// </summary>
		static Delegate cb_setEndUserEmail_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPL_V again: a Java String arrives as an object reference, just like the
		/// custom-message object.
		/// </summary>
		static Delegate GetSetEndUserEmail_Ljava_lang_String_Handler ()
		{
			if (cb_setEndUserEmail_Ljava_lang_String_ == null)
				cb_setEndUserEmail_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEndUserEmail_Ljava_lang_String_);
			return cb_setEndUserEmail_Ljava_lang_String_;
		}

		/// <summary>
		/// Java's entry into an overriding SetEndUserEmail. GetString reads native_email, borrowed
		/// through DoNotTransfer, into a C# string, and a Java null becomes a C# null, so the
		/// override has to accept null.
		/// </summary>
		static void n_SetEndUserEmail_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_email)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string email = JNIEnv.GetString (native_email, JniHandleOwnership.DoNotTransfer);
			__this.SetEndUserEmail (email);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setEndUserEmail' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setEndUserEmail", "(Ljava/lang/String;)V", "GetSetEndUserEmail_Ljava_lang_String_Handler")]
		public virtual unsafe void SetEndUserEmail (string email)
		{
			const string __id = "setEndUserEmail.(Ljava/lang/String;)V";
			// NewString creates a new Java string holding email's text as a local reference; a
			// null email gives IntPtr.Zero and so a Java null. The reference is created before the
			// try so that the finally always has it to delete.
			IntPtr native_email = JNIEnv.NewString (email);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_email);
				// If the Java method throws, the finally below still runs before the managed
				// exception leaves this method.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Each NewString here is paired with exactly one DeleteLocalRef; without this line
				// every call would leave one more local reference in the caller's frame.
				JNIEnv.DeleteLocalRef (native_email);
			}
		}

		static Delegate cb_setEndUserExternalId_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetEndUserExternalId; its string parameter makes it share
		/// the PPL_V delegate shape.
		/// </summary>
		static Delegate GetSetEndUserExternalId_Ljava_lang_String_Handler ()
		{
			if (cb_setEndUserExternalId_Ljava_lang_String_ == null)
				cb_setEndUserExternalId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEndUserExternalId_Ljava_lang_String_);
			return cb_setEndUserExternalId_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the borrowed Java string to a C# string, with null staying null, and forwards
		/// it to the virtual setter.
		/// </summary>
		static void n_SetEndUserExternalId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_externalId)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string externalId = JNIEnv.GetString (native_externalId, JniHandleOwnership.DoNotTransfer);
			__this.SetEndUserExternalId (externalId);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setEndUserExternalId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setEndUserExternalId", "(Ljava/lang/String;)V", "GetSetEndUserExternalId_Ljava_lang_String_Handler")]
		public virtual unsafe void SetEndUserExternalId (string externalId)
		{
			const string __id = "setEndUserExternalId.(Ljava/lang/String;)V";
			// Same create-then-delete pattern as SetEndUserEmail: one local reference is made here
			// and released in the finally, whatever Java does.
			IntPtr native_externalId = JNIEnv.NewString (externalId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_externalId);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_externalId);
			}
		}

		static Delegate cb_setEndUserPhoneNumber_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetEndUserPhoneNumber, with the same string-parameter shape.
		/// </summary>
		static Delegate GetSetEndUserPhoneNumber_Ljava_lang_String_Handler ()
		{
			if (cb_setEndUserPhoneNumber_Ljava_lang_String_ == null)
				cb_setEndUserPhoneNumber_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEndUserPhoneNumber_Ljava_lang_String_);
			return cb_setEndUserPhoneNumber_Ljava_lang_String_;
		}

		/// <summary>
		/// The phone number arrives as a Java String reference; GetString turns it into a C# string
		/// with no format check on this side.
		/// </summary>
		static void n_SetEndUserPhoneNumber_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_phoneNumber)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string phoneNumber = JNIEnv.GetString (native_phoneNumber, JniHandleOwnership.DoNotTransfer);
			__this.SetEndUserPhoneNumber (phoneNumber);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setEndUserPhoneNumber' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setEndUserPhoneNumber", "(Ljava/lang/String;)V", "GetSetEndUserPhoneNumber_Ljava_lang_String_Handler")]
		public virtual unsafe void SetEndUserPhoneNumber (string phoneNumber)
		{
			const string __id = "setEndUserPhoneNumber.(Ljava/lang/String;)V";
			// The text goes to Java exactly as given; nothing here trims or validates it first.
			IntPtr native_phoneNumber = JNIEnv.NewString (phoneNumber);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_phoneNumber);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_phoneNumber);
			}
		}

		static Delegate cb_setFacebookPageId_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an override of this page setter; the string parameter gives it the PPL_V
		/// shape.
		/// </summary>
		static Delegate GetSetFacebookPageId_Ljava_lang_String_Handler ()
		{
			if (cb_setFacebookPageId_Ljava_lang_String_ == null)
				cb_setFacebookPageId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetFacebookPageId_Ljava_lang_String_);
			return cb_setFacebookPageId_Ljava_lang_String_;
		}

		/// <summary>
		/// Wraps the borrowed this, reads the Java string into a C# string, and forwards it to the
		/// virtual setter; a Java null arrives as null.
		/// </summary>
		static void n_SetFacebookPageId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_facebookPage)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string facebookPage = JNIEnv.GetString (native_facebookPage, JniHandleOwnership.DoNotTransfer);
			__this.SetFacebookPageId (facebookPage);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setFacebookPageId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setFacebookPageId", "(Ljava/lang/String;)V", "GetSetFacebookPageId_Ljava_lang_String_Handler")]
		public virtual unsafe void SetFacebookPageId (string facebookPage)
		{
			const string __id = "setFacebookPageId.(Ljava/lang/String;)V";
			// Local reference for the string, deleted in the finally; a null value is sent as a
			// Java null.
			IntPtr native_facebookPage = JNIEnv.NewString (facebookPage);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_facebookPage);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_facebookPage);
			}
		}

		static Delegate cb_setFirstSurveyDelay_I;
#pragma warning disable 0169
		/// <summary>
		/// Int-parameter connector with the same _JniMarshal_PPI_V shape as the other (I)V setters.
		/// </summary>
		static Delegate GetSetFirstSurveyDelay_IHandler ()
		{
			if (cb_setFirstSurveyDelay_I == null)
				cb_setFirstSurveyDelay_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetFirstSurveyDelay_I);
			return cb_setFirstSurveyDelay_I;
		}

		/// <summary>
		/// Forwards Java's int unchanged after wrapping the borrowed this.
		/// </summary>
		static void n_SetFirstSurveyDelay_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetFirstSurveyDelay (value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setFirstSurveyDelay' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setFirstSurveyDelay", "(I)V", "GetSetFirstSurveyDelay_IHandler")]
		public virtual unsafe void SetFirstSurveyDelay (int value)
		{
			const string __id = "setFirstSurveyDelay.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// No conversion or range check happens here; the int goes to Java as given.
			__args [0] = new JniArgumentValue (value);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setLanguageCode_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// String-parameter connector sharing _JniMarshal_PPL_V with the other string setters.
		/// </summary>
		static Delegate GetSetLanguageCode_Ljava_lang_String_Handler ()
		{
			if (cb_setLanguageCode_Ljava_lang_String_ == null)
				cb_setLanguageCode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLanguageCode_Ljava_lang_String_);
			return cb_setLanguageCode_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the borrowed Java string into C# and forwards it; a Java null becomes null.
		/// </summary>
		static void n_SetLanguageCode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_languageCode)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string languageCode = JNIEnv.GetString (native_languageCode, JniHandleOwnership.DoNotTransfer);
			__this.SetLanguageCode (languageCode);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setLanguageCode' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setLanguageCode", "(Ljava/lang/String;)V", "GetSetLanguageCode_Ljava_lang_String_Handler")]
		public virtual unsafe void SetLanguageCode (string languageCode)
		{
			const string __id = "setLanguageCode.(Ljava/lang/String;)V";
			// The code is sent as written, with no case or format normalisation on this side; the
			// local reference from NewString is released in the finally.
			IntPtr native_languageCode = JNIEnv.NewString (languageCode);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_languageCode);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_languageCode);
			}
		}

		static Delegate cb_setProductName_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetProductName, resolved by name from its Register
		/// attribute.
		/// </summary>
		static Delegate GetSetProductName_Ljava_lang_String_Handler ()
		{
			if (cb_setProductName_Ljava_lang_String_ == null)
				cb_setProductName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetProductName_Ljava_lang_String_);
			return cb_setProductName_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards the product name from Java as a C# string, or null for a Java null.
		/// </summary>
		static void n_SetProductName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_productName)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string productName = JNIEnv.GetString (native_productName, JniHandleOwnership.DoNotTransfer);
			__this.SetProductName (productName);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setProductName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setProductName", "(Ljava/lang/String;)V", "GetSetProductName_Ljava_lang_String_Handler")]
		public virtual unsafe void SetProductName (string productName)
		{
			const string __id = "setProductName.(Ljava/lang/String;)V";
			// Local reference for the name, created before the try and released in the finally
			// even when Java throws.
			IntPtr native_productName = JNIEnv.NewString (productName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_productName);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_productName);
			}
		}

		/// <summary>
		/// Cached native wrapper for setProperties, the only setter in this class whose Java
		/// parameter is a map.
		/// </summary>
		static Delegate cb_setProperties_Ljava_util_HashMap_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetProperties; the map arrives as an object reference, so
		/// the shape is _JniMarshal_PPL_V.
		/// </summary>
		static Delegate GetSetProperties_Ljava_util_HashMap_Handler ()
		{
			if (cb_setProperties_Ljava_util_HashMap_ == null)
				cb_setProperties_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetProperties_Ljava_util_HashMap_);
			return cb_setProperties_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Java's entry into an overriding SetProperties. JavaDictionary&lt;string,
		/// string&gt;.FromJniHandle presents the borrowed java.util.HashMap as an
		/// IDictionary&lt;string, string&gt;, with DoNotTransfer because the handle belongs to the
		/// JNI frame.
		/// </summary>
		static void n_SetProperties_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_properties)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, string> properties = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_properties, JniHandleOwnership.DoNotTransfer);
			__this.SetProperties (properties);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setProperties' and count(parameter)=1 and parameter[1][@type='java.util.HashMap']]"
		[Register ("setProperties", "(Ljava/util/HashMap;)V", "GetSetProperties_Ljava_util_HashMap_Handler")]
		public virtual unsafe void SetProperties (global::System.Collections.Generic.IDictionary<string, string> properties)
		{
			// The Java parameter type is the concrete java.util.HashMap, and both keys and values
			// are fixed as string on the C# side.
			const string __id = "setProperties.(Ljava/util/HashMap;)V";
			// ToLocalJniHandle produces a local reference to a Java map for properties; that
			// reference belongs to this method, hence the finally that deletes it.
			IntPtr native_properties = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (properties);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_properties);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Releases the map reference even if Java throws, the same pattern the string
				// setters follow.
				JNIEnv.DeleteLocalRef (native_properties);
			}
		}

		static Delegate cb_setRecommendTarget_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetRecommendTarget, again with the string-parameter shape.
		/// </summary>
		static Delegate GetSetRecommendTarget_Ljava_lang_String_Handler ()
		{
			if (cb_setRecommendTarget_Ljava_lang_String_ == null)
				cb_setRecommendTarget_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetRecommendTarget_Ljava_lang_String_);
			return cb_setRecommendTarget_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the borrowed Java string into C# and forwards it to the virtual setter.
		/// </summary>
		static void n_SetRecommendTarget_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_recommendTarget)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string recommendTarget = JNIEnv.GetString (native_recommendTarget, JniHandleOwnership.DoNotTransfer);
			__this.SetRecommendTarget (recommendTarget);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setRecommendTarget' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setRecommendTarget", "(Ljava/lang/String;)V", "GetSetRecommendTarget_Ljava_lang_String_Handler")]
		public virtual unsafe void SetRecommendTarget (string recommendTarget)
		{
			const string __id = "setRecommendTarget.(Ljava/lang/String;)V";
			// A null target goes to Java as null; otherwise a new local reference is made here and
			// deleted in the finally.
			IntPtr native_recommendTarget = JNIEnv.NewString (recommendTarget);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_recommendTarget);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_recommendTarget);
			}
		}

		static Delegate cb_setRegisteredPercent_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetRegisteredPercent, using the int-parameter shape.
		/// </summary>
		static Delegate GetSetRegisteredPercent_IHandler ()
		{
			if (cb_setRegisteredPercent_I == null)
				cb_setRegisteredPercent_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetRegisteredPercent_I);
			return cb_setRegisteredPercent_I;
		}

		/// <summary>
		/// Passes Java's int through unchanged after wrapping this.
		/// </summary>
		static void n_SetRegisteredPercent_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetRegisteredPercent (value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setRegisteredPercent' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setRegisteredPercent", "(I)V", "GetSetRegisteredPercent_IHandler")]
		public virtual unsafe void SetRegisteredPercent (int value)
		{
			const string __id = "setRegisteredPercent.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// No clamping happens on this side: a value such as 150 or -5 is passed to Java
			// unchanged.
			__args [0] = new JniArgumentValue (value);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setResurveyThrottle_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetResurveyThrottle, with the same _JniMarshal_PPI_V shape.
		/// </summary>
		static Delegate GetSetResurveyThrottle_IHandler ()
		{
			if (cb_setResurveyThrottle_I == null)
				cb_setResurveyThrottle_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetResurveyThrottle_I);
			return cb_setResurveyThrottle_I;
		}

		/// <summary>
		/// Wraps the borrowed this and forwards the int as received.
		/// </summary>
		static void n_SetResurveyThrottle_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetResurveyThrottle (value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setResurveyThrottle' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setResurveyThrottle", "(I)V", "GetSetResurveyThrottle_IHandler")]
		public virtual unsafe void SetResurveyThrottle (int value)
		{
			const string __id = "setResurveyThrottle.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The int is copied into the slot by value; nothing here converts or bounds it.
			__args [0] = new JniArgumentValue (value);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setScoreColor_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetScoreColor; the colour travels as a plain int.
		/// </summary>
		static Delegate GetSetScoreColor_IHandler ()
		{
			if (cb_setScoreColor_I == null)
				cb_setScoreColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetScoreColor_I);
			return cb_setScoreColor_I;
		}

		/// <summary>
		/// Forwards the colour int from Java to the override unchanged.
		/// </summary>
		static void n_SetScoreColor_I (IntPtr jnienv, IntPtr native__this, int scoreColor)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetScoreColor (scoreColor);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setScoreColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setScoreColor", "(I)V", "GetSetScoreColor_IHandler")]
		public virtual unsafe void SetScoreColor (int scoreColor)
		{
			const string __id = "setScoreColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The colour is a plain int; a caller holding a uint must cast it explicitly, for
			// example unchecked((int)value), since C# does not convert uint to int implicitly.
			__args [0] = new JniArgumentValue (scoreColor);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setShowOptOut_Z;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPZ_V is the shape for a single boolean, JNI letter Z, and a void return.
		/// </summary>
		static Delegate GetSetShowOptOut_ZHandler ()
		{
			if (cb_setShowOptOut_Z == null)
				cb_setShowOptOut_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetShowOptOut_Z);
			return cb_setShowOptOut_Z;
		}

		/// <summary>
		/// Java's entry into an overriding SetShowOptOut; the boolean arrives by value and is
		/// forwarded unchanged.
		/// </summary>
		static void n_SetShowOptOut_Z (IntPtr jnienv, IntPtr native__this, bool showOptOut)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetShowOptOut (showOptOut);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setShowOptOut' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setShowOptOut", "(Z)V", "GetSetShowOptOut_ZHandler")]
		public virtual unsafe void SetShowOptOut (bool showOptOut)
		{
			const string __id = "setShowOptOut.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The bool is stored as a JNI boolean in the single slot of "(Z)V".
			__args [0] = new JniArgumentValue (showOptOut);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSocialSharingColor_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetSocialSharingColor, using the int-parameter shape.
		/// </summary>
		static Delegate GetSetSocialSharingColor_IHandler ()
		{
			if (cb_setSocialSharingColor_I == null)
				cb_setSocialSharingColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetSocialSharingColor_I);
			return cb_setSocialSharingColor_I;
		}

		/// <summary>
		/// Forwards the colour int unchanged after wrapping this.
		/// </summary>
		static void n_SetSocialSharingColor_I (IntPtr jnienv, IntPtr native__this, int socialSharingColor)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSocialSharingColor (socialSharingColor);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setSocialSharingColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setSocialSharingColor", "(I)V", "GetSetSocialSharingColor_IHandler")]
		public virtual unsafe void SetSocialSharingColor (int socialSharingColor)
		{
			const string __id = "setSocialSharingColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Same plain-int rule as SetScoreColor: the value goes to Java as given.
			__args [0] = new JniArgumentValue (socialSharingColor);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetSurveyCallback; an interface reference still arrives as
		/// one object handle, so the shape is _JniMarshal_PPL_V.
		/// </summary>
		static Delegate GetSetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_Handler ()
		{
			if (cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_ == null)
				cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_);
			return cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_;
		}

		/// <summary>
		/// The callback arrives as an interface. GetObject wraps the borrowed Java reference as
		/// IWootricSurveyCallback, and a Java null becomes a C# null.
		/// </summary>
		static void n_SetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_surveyCallback)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.IWootricSurveyCallback surveyCallback = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.IWootricSurveyCallback> (native_surveyCallback, JniHandleOwnership.DoNotTransfer);
			// The override receives the interface-typed wrapper and can pass it on to base to
			// reach Java's setSurveyCallback.
			__this.SetSurveyCallback (surveyCallback);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setSurveyCallback' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.WootricSurveyCallback']]"
		[Register ("setSurveyCallback", "(Lcom/wootric/androidsdk/WootricSurveyCallback;)V", "GetSetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_Handler")]
		public virtual unsafe void SetSurveyCallback (global::Com.Wootric.Androidsdk.IWootricSurveyCallback surveyCallback)
		{
			// The JNI type is the interface com/wootric/androidsdk/WootricSurveyCallback, which
			// the C# side exposes as IWootricSurveyCallback.
			const string __id = "setSurveyCallback.(Lcom/wootric/androidsdk/WootricSurveyCallback;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Here the null test is on the interface itself, and a non-null value is then cast to
			// Java.Lang.Object to read its Handle; an implementation that does not derive from
			// Java.Lang.Object fails that cast with InvalidCastException. The Handle is borrowed,
			// so nothing is released afterwards.
			__args [0] = new JniArgumentValue (surveyCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) surveyCallback).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSurveyColor_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetSurveyColor, using the int-parameter shape.
		/// </summary>
		static Delegate GetSetSurveyColor_IHandler ()
		{
			if (cb_setSurveyColor_I == null)
				cb_setSurveyColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetSurveyColor_I);
			return cb_setSurveyColor_I;
		}

		/// <summary>
		/// Forwards the colour int from Java unchanged.
		/// </summary>
		static void n_SetSurveyColor_I (IntPtr jnienv, IntPtr native__this, int surveyColor)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSurveyColor (surveyColor);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setSurveyColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setSurveyColor", "(I)V", "GetSetSurveyColor_IHandler")]
		public virtual unsafe void SetSurveyColor (int surveyColor)
		{
			const string __id = "setSurveyColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// One int slot for "(I)V", copied by value with no conversion.
			__args [0] = new JniArgumentValue (surveyColor);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSurveyImmediately_Z;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetSurveyImmediately, using the boolean-parameter shape
		/// _JniMarshal_PPZ_V.
		/// </summary>
		static Delegate GetSetSurveyImmediately_ZHandler ()
		{
			if (cb_setSurveyImmediately_Z == null)
				cb_setSurveyImmediately_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetSurveyImmediately_Z);
			return cb_setSurveyImmediately_Z;
		}

		/// <summary>
		/// Forwards the boolean from Java to the override as received.
		/// </summary>
		static void n_SetSurveyImmediately_Z (IntPtr jnienv, IntPtr native__this, bool surveyImmediately)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSurveyImmediately (surveyImmediately);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setSurveyImmediately' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setSurveyImmediately", "(Z)V", "GetSetSurveyImmediately_ZHandler")]
		public virtual unsafe void SetSurveyImmediately (bool surveyImmediately)
		{
			const string __id = "setSurveyImmediately.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The bool fills the single Z slot as a JNI boolean.
			__args [0] = new JniArgumentValue (surveyImmediately);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSurveyTypeScale_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetSurveyTypeScale, using the int-parameter shape.
		/// </summary>
		static Delegate GetSetSurveyTypeScale_IHandler ()
		{
			if (cb_setSurveyTypeScale_I == null)
				cb_setSurveyTypeScale_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetSurveyTypeScale_I);
			return cb_setSurveyTypeScale_I;
		}

		/// <summary>
		/// Wraps this and forwards the int unchanged.
		/// </summary>
		static void n_SetSurveyTypeScale_I (IntPtr jnienv, IntPtr native__this, int surveyTypeScale)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSurveyTypeScale (surveyTypeScale);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setSurveyTypeScale' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setSurveyTypeScale", "(I)V", "GetSetSurveyTypeScale_IHandler")]
		public virtual unsafe void SetSurveyTypeScale (int surveyTypeScale)
		{
			const string __id = "setSurveyTypeScale.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The int is handed to Java as given; this side accepts any int value.
			__args [0] = new JniArgumentValue (surveyTypeScale);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setThankYouButtonBackgroundColor_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetThankYouButtonBackgroundColor, using the int-parameter
		/// shape.
		/// </summary>
		static Delegate GetSetThankYouButtonBackgroundColor_IHandler ()
		{
			if (cb_setThankYouButtonBackgroundColor_I == null)
				cb_setThankYouButtonBackgroundColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetThankYouButtonBackgroundColor_I);
			return cb_setThankYouButtonBackgroundColor_I;
		}

		/// <summary>
		/// Forwards the colour int unchanged after wrapping the borrowed this.
		/// </summary>
		static void n_SetThankYouButtonBackgroundColor_I (IntPtr jnienv, IntPtr native__this, int thankYouButtonBackgroundColor)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetThankYouButtonBackgroundColor (thankYouButtonBackgroundColor);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setThankYouButtonBackgroundColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setThankYouButtonBackgroundColor", "(I)V", "GetSetThankYouButtonBackgroundColor_IHandler")]
		public virtual unsafe void SetThankYouButtonBackgroundColor (int thankYouButtonBackgroundColor)
		{
			const string __id = "setThankYouButtonBackgroundColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Plain int by value, as with the other colour setters; no conversion is made here.
			__args [0] = new JniArgumentValue (thankYouButtonBackgroundColor);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setTwitterPage_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an override of this page setter, with the string-parameter shape.
		/// </summary>
		static Delegate GetSetTwitterPage_Ljava_lang_String_Handler ()
		{
			if (cb_setTwitterPage_Ljava_lang_String_ == null)
				cb_setTwitterPage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetTwitterPage_Ljava_lang_String_);
			return cb_setTwitterPage_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the borrowed Java string into a C# string and forwards it; a Java null becomes
		/// null.
		/// </summary>
		static void n_SetTwitterPage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_twitterPage)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string twitterPage = JNIEnv.GetString (native_twitterPage, JniHandleOwnership.DoNotTransfer);
			__this.SetTwitterPage (twitterPage);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setTwitterPage' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setTwitterPage", "(Ljava/lang/String;)V", "GetSetTwitterPage_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTwitterPage (string twitterPage)
		{
			const string __id = "setTwitterPage.(Ljava/lang/String;)V";
			// A null page goes to Java as null; any other value gets a local reference that the
			// finally deletes.
			IntPtr native_twitterPage = JNIEnv.NewString (twitterPage);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_twitterPage);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_twitterPage);
			}
		}

		static Delegate cb_setVisitorPercent_I;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SetVisitorPercent, using the int-parameter shape.
		/// </summary>
		static Delegate GetSetVisitorPercent_IHandler ()
		{
			if (cb_setVisitorPercent_I == null)
				cb_setVisitorPercent_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetVisitorPercent_I);
			return cb_setVisitorPercent_I;
		}

		/// <summary>
		/// Passes Java's int through unchanged after wrapping this.
		/// </summary>
		static void n_SetVisitorPercent_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetVisitorPercent (value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='setVisitorPercent' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setVisitorPercent", "(I)V", "GetSetVisitorPercent_IHandler")]
		public virtual unsafe void SetVisitorPercent (int value)
		{
			const string __id = "setVisitorPercent.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// As with SetRegisteredPercent, no range check or clamping happens before the value
			// reaches Java.
			__args [0] = new JniArgumentValue (value);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_shouldSkipFollowupScreenForPromoters_Z;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding ShouldSkipFollowupScreenForPromoters; despite the name, it
		/// is a void setter with one boolean, so it shares _JniMarshal_PPZ_V.
		/// </summary>
		static Delegate GetShouldSkipFollowupScreenForPromoters_ZHandler ()
		{
			if (cb_shouldSkipFollowupScreenForPromoters_Z == null)
				cb_shouldSkipFollowupScreenForPromoters_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_ShouldSkipFollowupScreenForPromoters_Z);
			return cb_shouldSkipFollowupScreenForPromoters_Z;
		}

		/// <summary>
		/// Forwards the boolean from Java to the override as received.
		/// </summary>
		static void n_ShouldSkipFollowupScreenForPromoters_Z (IntPtr jnienv, IntPtr native__this, bool shouldSkipFollowupScreenForPromoters)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShouldSkipFollowupScreenForPromoters (shouldSkipFollowupScreenForPromoters);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='shouldSkipFollowupScreenForPromoters' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("shouldSkipFollowupScreenForPromoters", "(Z)V", "GetShouldSkipFollowupScreenForPromoters_ZHandler")]
		public virtual unsafe void ShouldSkipFollowupScreenForPromoters (bool shouldSkipFollowupScreenForPromoters)
		{
			const string __id = "shouldSkipFollowupScreenForPromoters.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The flag fills the single Z slot; the V in the signature means nothing comes back.
			__args [0] = new JniArgumentValue (shouldSkipFollowupScreenForPromoters);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_showSurveyInActivity_Landroid_app_Activity_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding ShowSurveyInActivity; the activity arrives as an object
		/// handle, so the shape is _JniMarshal_PPL_V.
		/// </summary>
		static Delegate GetShowSurveyInActivity_Landroid_app_Activity_Handler ()
		{
			if (cb_showSurveyInActivity_Landroid_app_Activity_ == null)
				cb_showSurveyInActivity_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ShowSurveyInActivity_Landroid_app_Activity_);
			return cb_showSurveyInActivity_Landroid_app_Activity_;
		}

		/// <summary>
		/// Wraps both borrowed handles; the activity becomes its existing C# Activity peer if one
		/// is bound, or a new wrapper, before the override runs.
		/// </summary>
		static void n_ShowSurveyInActivity_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_activity)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_activity, JniHandleOwnership.DoNotTransfer);
			__this.ShowSurveyInActivity (activity);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='showSurveyInActivity' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("showSurveyInActivity", "(Landroid/app/Activity;)V", "GetShowSurveyInActivity_Landroid_app_Activity_Handler")]
		public virtual unsafe void ShowSurveyInActivity (global::Android.App.Activity activity)
		{
			const string __id = "showSurveyInActivity.(Landroid/app/Activity;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null activity goes to Java as null; otherwise the activity's Handle is lent for
			// this call only, so no reference is created or deleted.
			__args [0] = new JniArgumentValue (((global::Java.Lang.Object) activity) == null ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_skipFeedbackScreen_Z;
#pragma warning disable 0169
		/// <summary>
		/// Connector for an overriding SkipFeedbackScreen, using the boolean-parameter shape.
		/// </summary>
		static Delegate GetSkipFeedbackScreen_ZHandler ()
		{
			if (cb_skipFeedbackScreen_Z == null)
				cb_skipFeedbackScreen_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SkipFeedbackScreen_Z);
			return cb_skipFeedbackScreen_Z;
		}

		/// <summary>
		/// Forwards the boolean unchanged after wrapping this.
		/// </summary>
		static void n_SkipFeedbackScreen_Z (IntPtr jnienv, IntPtr native__this, bool skipFeedbackScreen)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SkipFeedbackScreen (skipFeedbackScreen);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='skipFeedbackScreen' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("skipFeedbackScreen", "(Z)V", "GetSkipFeedbackScreen_ZHandler")]
		public virtual unsafe void SkipFeedbackScreen (bool skipFeedbackScreen)
		{
			const string __id = "skipFeedbackScreen.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The bool is stored as a JNI boolean in the one slot of "(Z)V".
			__args [0] = new JniArgumentValue (skipFeedbackScreen);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_survey;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PP_V carries only JNIEnv and this, with no arguments and a void return, the
		/// smallest native shape in this class.
		/// </summary>
		static Delegate GetSurveyHandler ()
		{
			if (cb_survey == null)
				cb_survey = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Survey);
			return cb_survey;
		}

		/// <summary>
		/// Java's entry into an overriding Survey; with no arguments, the only conversion is
		/// wrapping the borrowed this.
		/// </summary>
		static void n_Survey (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Wootric __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Wootric> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Survey ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Wootric']/method[@name='survey' and count(parameter)=0]"
		[Register ("survey", "()V", "GetSurveyHandler")]
		public virtual unsafe void Survey ()
		{
			// "()V" means no parameters and no result.
			const string __id = "survey.()V";
			// A null argument pointer is how a zero-argument call is made, as in Get, so no
			// stackalloc is needed.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Single shared peer-members table for the class. It binds the JNI name
		/// com/wootric/androidsdk/Wootric to this managed type, and that name must match every
		/// Register attribute above. Static initialisers run before any member of the class is
		/// first used, so the properties and methods above always see it set.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/Wootric", typeof (Wootric));
	}
}
