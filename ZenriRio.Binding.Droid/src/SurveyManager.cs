/*
 * Exposes the Java class com/wootric/androidsdk/SurveyManager to C# and carries its API-callback
 * methods across JNI in both directions. Each callback has a public virtual method that calls the
 * Java method by name and signature through the shared _members table. It also has a static n_
 * method that Java reaches to run the managed method, so a C# subclass can override the callback.
 * A Get...Handler method, named in each Register attribute, builds and caches the delegate for its
 * n_ method. Instances only come from wrapping an existing Java object, since the sole constructor
 * takes a raw handle.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='SurveyManager']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/SurveyManager", DoNotGenerateAcw=true)]
	public class SurveyManager : global::Java.Lang.Object, global::Com.Wootric.Androidsdk.Network.IWootricApiCallback {
		/// <summary>
		/// Binds this wrapper to the Java class "com/wootric/androidsdk/SurveyManager"; every call
		/// below resolves its Java method through these members, so the string must match the Java
		/// class name exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/SurveyManager", typeof (SurveyManager));

		/// <summary>
		/// Raw JNI handle of the Java class, taken from the shared peer members, so every access
		/// yields the same class reference that the method lookups use.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning the shared table makes the base class resolve Java members against
		/// SurveyManager rather than against java/lang/Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Both threshold members report this binding's own Java class and managed type, the pair
		/// the base Java.Lang.Object uses as the boundary for this binding type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer states whether
		/// this wrapper takes over the passed reference or leaves it with the caller.
		/// </summary>
		protected SurveyManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate? cb_onApiError_Ljava_lang_Exception_;
		static Delegate GetOnApiError_Ljava_lang_Exception_Handler ()
		{
			// The delegate is made on first request and then kept, so later requests reuse the
			// same instance; the runtime asks for it through the handler name in the Register
			// attribute when a managed subclass has its native methods registered.
			if (cb_onApiError_Ljava_lang_Exception_ is null)
				cb_onApiError_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnApiError_Ljava_lang_Exception_);
			return cb_onApiError_Ljava_lang_Exception_;
		}

		static void n_OnApiError_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_error)
		{
			// Entry point from Java: the raw this and argument handles are wrapped with
			// DoNotTransfer because the references stay owned by the calling JNI frame. Then the
			// virtual method runs, so a C# override receives the callback.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var error = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_error, JniHandleOwnership.DoNotTransfer)!;
			__this.OnApiError (error);
		}

		[global::Android.Runtime.Register ("onApiError", "(Ljava/lang/Exception;)V", "GetOnApiError_Ljava_lang_Exception_Handler")]
		public virtual unsafe void OnApiError (global::Java.Lang.Exception? error)
		{
			// The id joins the Java method name and its JNI signature; the member table uses it to
			// look up the method ID.
			const string __id = "onApiError.(Ljava/lang/Exception;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null error is sent as a zero handle, which Java sees as null; the cast is only
			// there to reach Handle on the Throwable base.
			__args [0] = new JniArgumentValue ((error == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) error).Handle);
			// For a plain wrapper this is an ordinary virtual Java call; when this is a managed
			// subclass the call goes non-virtually to the Java SurveyManager method, so an
			// override that calls base does not loop back into itself.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate? cb_onAuthenticateSuccess_Ljava_lang_String_;
		static Delegate GetOnAuthenticateSuccess_Ljava_lang_String_Handler ()
		{
			if (cb_onAuthenticateSuccess_Ljava_lang_String_ is null)
				cb_onAuthenticateSuccess_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnAuthenticateSuccess_Ljava_lang_String_);
			return cb_onAuthenticateSuccess_Ljava_lang_String_;
		}

		static void n_OnAuthenticateSuccess_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_accessToken)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The Java string is copied into a managed string, and the caller keeps ownership of
			// its local reference.
			var accessToken = global::Android.Runtime.JNIEnv.GetString (native_accessToken, JniHandleOwnership.DoNotTransfer)!;
			__this.OnAuthenticateSuccess (accessToken);
		}

		[global::Android.Runtime.Register ("onAuthenticateSuccess", "(Ljava/lang/String;)V", "GetOnAuthenticateSuccess_Ljava_lang_String_Handler")]
		public virtual unsafe void OnAuthenticateSuccess (string? accessToken)
		{
			const string __id = "onAuthenticateSuccess.(Ljava/lang/String;)V";
			// NewString makes a JNI local reference holding a Java copy of the string; the finally
			// block deletes it even if the Java call throws, so repeated calls do not fill the
			// local reference table.
			var native_accessToken = JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_accessToken);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		static Delegate? cb_onCreateEndUserSuccess_J;
		static Delegate GetOnCreateEndUserSuccess_JHandler ()
		{
			if (cb_onCreateEndUserSuccess_J is null)
				cb_onCreateEndUserSuccess_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_OnCreateEndUserSuccess_J);
			return cb_onCreateEndUserSuccess_J;
		}

		static void n_OnCreateEndUserSuccess_J (IntPtr jnienv, IntPtr native__this, long endUserId)
		{
			// A primitive long needs no wrapping, so only the receiver is turned into a managed
			// object before the call.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnCreateEndUserSuccess (endUserId);
		}

		[global::Android.Runtime.Register ("onCreateEndUserSuccess", "(J)V", "GetOnCreateEndUserSuccess_JHandler")]
		public virtual unsafe void OnCreateEndUserSuccess (long endUserId)
		{
			const string __id = "onCreateEndUserSuccess.(J)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The long goes across unchanged as a Java long, matching the J in the (J)V signature.
			__args [0] = new JniArgumentValue (endUserId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate? cb_onEndUserNotFound;
		static Delegate GetOnEndUserNotFoundHandler ()
		{
			if (cb_onEndUserNotFound is null)
				cb_onEndUserNotFound = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnEndUserNotFound);
			return cb_onEndUserNotFound;
		}

		static void n_OnEndUserNotFound (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnEndUserNotFound ();
		}

		[global::Android.Runtime.Register ("onEndUserNotFound", "()V", "GetOnEndUserNotFoundHandler")]
		public virtual unsafe void OnEndUserNotFound ()
		{
			const string __id = "onEndUserNotFound.()V";
			// The ()V signature takes no parameters, so null is passed in place of an argument
			// array.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate? cb_onGetEndUserIdSuccess_J;
		static Delegate GetOnGetEndUserIdSuccess_JHandler ()
		{
			if (cb_onGetEndUserIdSuccess_J is null)
				cb_onGetEndUserIdSuccess_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_OnGetEndUserIdSuccess_J);
			return cb_onGetEndUserIdSuccess_J;
		}

		static void n_OnGetEndUserIdSuccess_J (IntPtr jnienv, IntPtr native__this, long endUserId)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnGetEndUserIdSuccess (endUserId);
		}

		[global::Android.Runtime.Register ("onGetEndUserIdSuccess", "(J)V", "GetOnGetEndUserIdSuccess_JHandler")]
		public virtual unsafe void OnGetEndUserIdSuccess (long endUserId)
		{
			const string __id = "onGetEndUserIdSuccess.(J)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (endUserId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate? cb_onSurveyNotNeeded;
		static Delegate GetOnSurveyNotNeededHandler ()
		{
			if (cb_onSurveyNotNeeded is null)
				cb_onSurveyNotNeeded = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnSurveyNotNeeded);
			return cb_onSurveyNotNeeded;
		}

		static void n_OnSurveyNotNeeded (IntPtr jnienv, IntPtr native__this)
		{
			// Same pattern as the other parameterless handler: wrap the receiver without taking
			// ownership, then run the virtual method.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnSurveyNotNeeded ();
		}

		[global::Android.Runtime.Register ("onSurveyNotNeeded", "()V", "GetOnSurveyNotNeededHandler")]
		public virtual unsafe void OnSurveyNotNeeded ()
		{
			const string __id = "onSurveyNotNeeded.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate? cb_onSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_;
		static Delegate GetOnSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_Handler ()
		{
			if (cb_onSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_ is null)
				cb_onSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_);
			return cb_onSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_;
		}

		static void n_OnSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_surveyServerSettings)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null Settings handle from Java arrives here as null, and OnSurveyValidated accepts
			// a null argument.
			var surveyServerSettings = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.Settings> (native_surveyServerSettings, JniHandleOwnership.DoNotTransfer);
			__this.OnSurveyValidated (surveyServerSettings);
		}

		[global::Android.Runtime.Register ("onSurveyValidated", "(Lcom/wootric/androidsdk/objects/Settings;)V", "GetOnSurveyValidated_Lcom_wootric_androidsdk_objects_Settings_Handler")]
		public virtual unsafe void OnSurveyValidated (global::Com.Wootric.Androidsdk.Objects.Settings? surveyServerSettings)
		{
			const string __id = "onSurveyValidated.(Lcom/wootric/androidsdk/objects/Settings;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null settings object becomes a zero handle, which the Java method receives as
			// null.
			__args [0] = new JniArgumentValue ((surveyServerSettings == null) ? IntPtr.Zero : surveyServerSettings.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
