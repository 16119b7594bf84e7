/*
 * Exposes an abstract Java request task, built on the Android AsyncTask binding, to managed code.
 * Subclasses must supply RequestUrl and BuildParams; the other members forward to Java unless they
 * are overridden. Each virtual method comes with a static n_ callback and a Get...Handler that
 * creates and caches the delegate for it. The method carries managed calls into Java, and the n_
 * callback carries Java calls back into the managed override. Strings, arrays and streams become
 * JNI local references before each call and are deleted in finally blocks, so they are released
 * even when the Java side throws. WootricRemoteRequestTaskInvoker wraps Java instances that have
 * no managed subclass and forwards the abstract methods to Java.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Network.Tasks
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/network/tasks/WootricRemoteRequestTask", DoNotGenerateAcw=true)]
	public abstract partial class WootricRemoteRequestTask : global::Android.OS.AsyncTask
	{
		/// <summary>
		/// Keyed to the Java class and this abstract type; all field and method lookups below go
		/// through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/network/tasks/WootricRemoteRequestTask", typeof (WootricRemoteRequestTask));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Used when a Java instance already exists and only needs a managed wrapper; it creates no
		/// Java object.
		/// </summary>
		protected WootricRemoteRequestTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/constructor[@name='WootricRemoteRequestTask' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.wootric.androidsdk.network.WootricApiCallback']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V", "")]
		public unsafe WootricRemoteRequestTask (string requestType, string accessToken, global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Two String parameters, then the callback interface, then V because a constructor
			// returns nothing. It must match the Java constructor or the lookup fails.
			const string __id = "(Ljava/lang/String;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V";

			// Peer activation has already attached a Java object, so building another would orphan
			// it.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// These local references are created before the try so the finally can always delete
			// them, whether construction succeeds or throws.
			IntPtr native_requestType = JNIEnv.NewString (requestType);
			IntPtr native_accessToken = JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_requestType);
				__args [1] = new JniArgumentValue (native_accessToken);
				// The callback must be a Java.Lang.Object at runtime, or this cast throws
				// InvalidCastException; a null callback is passed as a null reference.
				__args [2] = new JniArgumentValue ((wootricApiCallback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wootricApiCallback).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The handle must be adopted before FinishCreateInstance, so Java code called
				// during construction can map back to this managed object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_requestType);
				JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='API_ENDPOINT']"
		[Register ("API_ENDPOINT")]
		protected const string ApiEndpoint = (string) "https://api.wootric.com";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='ELIGIBLE_URL']"
		[Register ("ELIGIBLE_URL")]
		protected const string EligibleUrl = (string) "https://survey.wootric.com/eligible.json";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='END_USERS_URL']"
		[Register ("END_USERS_URL")]
		protected const string EndUsersUrl = (string) "https://api.wootric.com/v1/end_users";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='OAUTH_URL']"
		[Register ("OAUTH_URL")]
		protected const string OauthUrl = (string) "https://api.wootric.com/oauth/token";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='SURVEY_ENDPOINT']"
		[Register ("SURVEY_ENDPOINT")]
		protected const string SurveyEndpoint = (string) "https://survey.wootric.com";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='paramsMap']"
		[Register ("paramsMap")]
		protected global::System.Collections.IDictionary ParamsMap {
			// Reads the Java HashMap field on every access and wraps it in a new JavaDictionary;
			// nothing is cached on the managed side.
			get {
				const string __id = "paramsMap.Ljava/util/HashMap;";
				try {
					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					return global::Android.Runtime.JavaDictionary.FromJniHandle (__v.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
			set {
				const string __id = "paramsMap.Ljava/util/HashMap;";
				// Turns the managed dictionary into a Java map reference, stores it in the field,
				// and then deletes the temporary local reference. The field keeps its own
				// reference.
				IntPtr native_value = global::Android.Runtime.JavaDictionary.ToLocalJniHandle (value);		try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
			} finally {
				JNIEnv.DeleteLocalRef (native_value);
			}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/field[@name='wootricApiCallback']"
		[Register ("wootricApiCallback")]
		protected global::Com.Wootric.Androidsdk.Network.IWootricApiCallback WootricApiCallback {
			get {
				const string __id = "wootricApiCallback.Lcom/wootric/androidsdk/network/WootricApiCallback;";
				try {
					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					// A null field gives null. Otherwise the returned wrapper takes over the local
					// reference from GetObjectValue.
					return global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.IWootricApiCallback> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "wootricApiCallback.Lcom/wootric/androidsdk/network/WootricApiCallback;";
				// Like the ParamsMap setter, the local reference is needed only for SetValue and
				// is deleted right after it.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);		try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate cb_addOptionalParam_Ljava_lang_String_Ljava_lang_Object_;
#pragma warning disable 0169
		/// <summary>
		/// Check-then-assign with no lock; if two threads race, each gets a working delegate and
		/// the cached one is whichever was stored last.
		/// </summary>
		static Delegate GetAddOptionalParam_Ljava_lang_String_Ljava_lang_Object_Handler ()
		{
			if (cb_addOptionalParam_Ljava_lang_String_Ljava_lang_Object_ == null)
				cb_addOptionalParam_Ljava_lang_String_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddOptionalParam_Ljava_lang_String_Ljava_lang_Object_);
			return cb_addOptionalParam_Ljava_lang_String_Ljava_lang_Object_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Entry point from Java for addOptionalParam on an instance with a managed override. Both
		/// arguments stay owned by JNI, so key is read as a copy and param is wrapped without
		/// transfer.
		/// </summary>
		static void n_AddOptionalParam_Ljava_lang_String_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_param)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object param = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_param, JniHandleOwnership.DoNotTransfer);
			__this.AddOptionalParam (key, param);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='addOptionalParam' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[Register ("addOptionalParam", "(Ljava/lang/String;Ljava/lang/Object;)V", "GetAddOptionalParam_Ljava_lang_String_Ljava_lang_Object_Handler")]
		public virtual unsafe void AddOptionalParam (string key, global::Java.Lang.Object param)
		{
			// The key becomes a Java string only for the length of this call; a null param goes to
			// Java as a null reference.
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue ((object) param == null ? IntPtr.Zero : ((global::Java.Lang.Object) param).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("addOptionalParam.(Ljava/lang/String;Ljava/lang/Object;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		static Delegate cb_buildParams;
#pragma warning disable 0169
		static Delegate GetBuildParamsHandler ()
		{
			if (cb_buildParams == null)
				cb_buildParams = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_BuildParams);
			return cb_buildParams;
		}

		/// <summary>
		/// Lets the Java side's call to buildParams run the managed subclass's override; the
		/// managed class must implement it because it is abstract.
		/// </summary>
		static void n_BuildParams (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BuildParams ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='buildParams' and count(parameter)=0]"
		[Register ("buildParams", "()V", "GetBuildParamsHandler")]
		protected abstract void BuildParams ();

		static Delegate cb_doInBackground_arrayLjava_lang_Void_;
#pragma warning disable 0169
		static Delegate GetDoInBackground_arrayLjava_lang_Void_Handler ()
		{
			if (cb_doInBackground_arrayLjava_lang_Void_ == null)
				cb_doInBackground_arrayLjava_lang_Void_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_DoInBackground_arrayLjava_lang_Void_);
			return cb_doInBackground_arrayLjava_lang_Void_;
		}

		static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native__params)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java Void array is copied into a managed array for the override. If it is not
			// null, it is copied back afterward, so changes made by the override reach Java.
			global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native__params, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
			string __ret = __this.DoInBackground (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native__params);
			// The managed result string is returned to Java as a new local reference.
			return JNIEnv.NewString (__ret);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='doInBackground' and count(parameter)=1 and parameter[1][@type='java.lang.Void...']]"
		[Register ("doInBackground", "([Ljava/lang/Void;)Ljava/lang/String;", "GetDoInBackground_arrayLjava_lang_Void_Handler")]
		protected virtual unsafe string DoInBackground (params global::Java.Lang.Void[] @params)
		{
			// Builds a Java array from params, makes the call, and reads the returned string,
			// releasing its local reference.
			IntPtr native_params = JNIEnv.NewArray (@params);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_params);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("doInBackground.([Ljava/lang/Void;)Ljava/lang/String;", this, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Copy-back and deletion happen only for non-null params; then the managed array
				// reflects any changes the Java method made.
				if (@params != null) {
					JNIEnv.CopyArray (native_params, @params);
					JNIEnv.DeleteLocalRef (native_params);
				}
			}
		}

		static Delegate cb_onError_Ljava_lang_Exception_;
#pragma warning disable 0169
		static Delegate GetOnError_Ljava_lang_Exception_Handler ()
		{
			if (cb_onError_Ljava_lang_Exception_ == null)
				cb_onError_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnError_Ljava_lang_Exception_);
			return cb_onError_Ljava_lang_Exception_;
		}

		/// <summary>
		/// Forwards onError from Java to a managed override; the exception is wrapped without
		/// taking ownership of JNI's reference.
		/// </summary>
		static void n_OnError_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_e)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception e = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_e, JniHandleOwnership.DoNotTransfer);
			__this.OnError (e);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='java.lang.Exception']]"
		[Register ("onError", "(Ljava/lang/Exception;)V", "GetOnError_Ljava_lang_Exception_Handler")]
		protected virtual unsafe void OnError (global::Java.Lang.Exception e)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null exception reaches Java as a null reference.
			__args [0] = new JniArgumentValue (e == null ? IntPtr.Zero : e.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onError.(Ljava/lang/Exception;)V", this, __args);
		}

		static Delegate cb_onInvalidResponse_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnInvalidResponse_Ljava_lang_String_Handler ()
		{
			if (cb_onInvalidResponse_Ljava_lang_String_ == null)
				cb_onInvalidResponse_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnInvalidResponse_Ljava_lang_String_);
			return cb_onInvalidResponse_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java message to a managed string before calling the override of
		/// OnInvalidResponse.
		/// </summary>
		static void n_OnInvalidResponse_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_message)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string message = JNIEnv.GetString (native_message, JniHandleOwnership.DoNotTransfer);
			__this.OnInvalidResponse (message);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='onInvalidResponse' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onInvalidResponse", "(Ljava/lang/String;)V", "GetOnInvalidResponse_Ljava_lang_String_Handler")]
		protected virtual unsafe void OnInvalidResponse (string message)
		{
			// Converts the message to a temporary Java string, which the finally deletes once Java
			// returns.
			IntPtr native_message = JNIEnv.NewString (message);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_message);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onInvalidResponse.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_message);
			}
		}

		static Delegate cb_onPostExecute_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPostExecute_Ljava_lang_String_Handler ()
		{
			if (cb_onPostExecute_Ljava_lang_String_ == null)
				cb_onPostExecute_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPostExecute_Ljava_lang_String_);
			return cb_onPostExecute_Ljava_lang_String_;
		}

		/// <summary>
		/// Gives a managed override of OnPostExecute the response as a managed string copy.
		/// </summary>
		static void n_OnPostExecute_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_response)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string response = JNIEnv.GetString (native_response, JniHandleOwnership.DoNotTransfer);
			__this.OnPostExecute (response);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='onPostExecute' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onPostExecute", "(Ljava/lang/String;)V", "GetOnPostExecute_Ljava_lang_String_Handler")]
		protected virtual unsafe void OnPostExecute (string response)
		{
			// The response string exists on the Java side only for this call; its local reference
			// is deleted afterward.
			IntPtr native_response = JNIEnv.NewString (response);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_response);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onPostExecute.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_response);
			}
		}

		static Delegate cb_onSuccess_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnSuccess_Ljava_lang_String_Handler ()
		{
			if (cb_onSuccess_Ljava_lang_String_ == null)
				cb_onSuccess_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnSuccess_Ljava_lang_String_);
			return cb_onSuccess_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards onSuccess from Java, converting the response into a managed string first.
		/// </summary>
		static void n_OnSuccess_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_response)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string response = JNIEnv.GetString (native_response, JniHandleOwnership.DoNotTransfer);
			__this.OnSuccess (response);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onSuccess", "(Ljava/lang/String;)V", "GetOnSuccess_Ljava_lang_String_Handler")]
		protected virtual unsafe void OnSuccess (string response)
		{
			// Same marshalling as OnPostExecute, but aimed at the onSuccess Java method signature.
			IntPtr native_response = JNIEnv.NewString (response);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_response);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onSuccess.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_response);
			}
		}

		static Delegate cb_readInput_Ljava_io_InputStream_;
#pragma warning disable 0169
		static Delegate GetReadInput_Ljava_io_InputStream_Handler ()
		{
			if (cb_readInput_Ljava_io_InputStream_ == null)
				cb_readInput_Ljava_io_InputStream_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ReadInput_Ljava_io_InputStream_);
			return cb_readInput_Ljava_io_InputStream_;
		}

		static IntPtr n_ReadInput_Ljava_io_InputStream_ (IntPtr jnienv, IntPtr native__this, IntPtr native_stream)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java InputStream as a managed Stream for the override without taking
			// ownership of JNI's reference. The string read back is returned as a new local
			// reference.
			global::System.IO.Stream stream = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_stream, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ReadInput (stream));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='readInput' and count(parameter)=1 and parameter[1][@type='java.io.InputStream']]"
		[Register ("readInput", "(Ljava/io/InputStream;)Ljava/lang/String;", "GetReadInput_Ljava_io_InputStream_Handler")]
		public virtual unsafe string ReadInput (global::System.IO.Stream stream)
		{
			// Adapts the managed Stream into a Java InputStream reference for the call; that
			// reference is deleted in the finally.
			IntPtr native_stream = global::Android.Runtime.InputStreamAdapter.ToLocalJniHandle (stream);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_stream);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("readInput.(Ljava/io/InputStream;)Ljava/lang/String;", this, __args);
				// TransferLocalRef makes GetString release the returned local reference after
				// copying the text.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_stream);
			}
		}

		static Delegate cb_requestUrl;
#pragma warning disable 0169
		static Delegate GetRequestUrlHandler ()
		{
			if (cb_requestUrl == null)
				cb_requestUrl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_RequestUrl);
			return cb_requestUrl;
		}

		/// <summary>
		/// Lets Java obtain the URL from the managed subclass; the string goes back as a new local
		/// reference.
		/// </summary>
		static IntPtr n_RequestUrl (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.WootricRemoteRequestTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RequestUrl ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='requestUrl' and count(parameter)=0]"
		[Register ("requestUrl", "()Ljava/lang/String;", "GetRequestUrlHandler")]
		protected abstract string RequestUrl ();


	}

	[global::Android.Runtime.Register ("com/wootric/androidsdk/network/tasks/WootricRemoteRequestTask", DoNotGenerateAcw=true)]
	internal partial class WootricRemoteRequestTaskInvoker : WootricRemoteRequestTask {

		/// <summary>
		/// Created by the runtime when a Java instance of this abstract class has no more specific
		/// managed type to wrap it in.
		/// </summary>
		public WootricRemoteRequestTaskInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// A separate table whose managed type is the invoker, so its calls are not mistaken for
		/// calls from a managed subclass.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/wootric/androidsdk/network/tasks/WootricRemoteRequestTask", typeof (WootricRemoteRequestTaskInvoker));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='buildParams' and count(parameter)=0]"
		[Register ("buildParams", "()V", "GetBuildParamsHandler")]
		protected override unsafe void BuildParams ()
		{
			// Abstract dispatch calls the Java object's own buildParams implementation.
			_members.InstanceMethods.InvokeAbstractVoidMethod ("buildParams.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='requestUrl' and count(parameter)=0]"
		[Register ("requestUrl", "()Ljava/lang/String;", "GetRequestUrlHandler")]
		protected override unsafe string RequestUrl ()
		{
			// Calls the Java requestUrl and turns its result into a managed string, releasing the
			// local reference.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("requestUrl.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='WootricRemoteRequestTask']/method[@name='doInBackground' and count(parameter)=1 and parameter[1][@type='java.lang.Object...']]"
		[Register ("doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;", "GetDoInBackground_arrayLjava_lang_Object_Handler")]
	protected override unsafe global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] @params)
		{
		// Overrides the Object[] form inherited from AsyncTask and calls the Java method through
		// abstract dispatch. The result is wrapped, taking over its local reference.
		var native_params = JNIEnv.NewArray (@params);
		try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_params);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("doInBackground.([Ljava/lang/Object;)Ljava/lang/Object;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// As in the Void[] version, changes Java made to the array are copied back only
				// when params is not null.
				if (@params != null) {
					JNIEnv.CopyArray (native_params, @params);
					JNIEnv.DeleteLocalRef (native_params);
				}
			}
		}
	}
}
