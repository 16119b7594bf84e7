/*
 * Lets managed code call a Java object that implements the SurveyLayout interface through JNI, and
 * supplies static callbacks that let Java call a managed implementation of the same interface. The
 * constructor checks the handle against the interface class and keeps a global reference to the
 * object's concrete class. Each property or method looks up its JNI method ID on that class the
 * first time it is used and caches it in an instance field. The n_ callbacks go the other way:
 * they find the managed ISurveyLayout for the incoming Java this pointer, convert the arguments,
 * and forward the call. Dispose frees the class reference before the base object is disposed.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']"
	[global::Android.Runtime.RegisterAttribute ("com/wootric/androidsdk/views/SurveyLayout", DoNotGenerateAcw=true)]
	internal partial class ISurveyLayoutInvoker : global::Java.Lang.Object, global::Com.Wootric.Androidsdk.Views.ISurveyLayout {
		/// <summary>
		/// Global reference to the wrapped object's concrete Java class. The constructor creates
		/// it, method ID lookups use it, ThresholdClass returns it, and Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Handle of the SurveyLayout interface class taken from _members, not the concrete class;
		/// Validate uses it only for the instance-of check.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hides the base GetObject so callers get the result already typed as ISurveyLayout.
		/// </summary>
		public static new ISurveyLayout? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) => Java.Lang.Object.GetObject<ISurveyLayout>(handle, transfer);

		/// <summary>
		/// Runs inside the base constructor call, before the wrapper takes ownership, so a handle
		/// whose object does not implement the interface throws InvalidCastException naming both
		/// classes.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.wootric.androidsdk.views.SurveyLayout"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check, together with the reset below, turns a second Dispose into a no-op
			// for class_ref instead of a second DeleteGlobalRef.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ISurveyLayoutInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid in the current JNI
			// frame. Promoting it to a global reference and then deleting the local one lets
			// class_ref outlive this call.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate for n_GetEmail, created on first request and handed out again after that.
		/// </summary>
		static Delegate? cb_getEmail;
#pragma warning disable 0169
		static Delegate GetGetEmailHandler ()
		{
			if (cb_getEmail == null)
				cb_getEmail = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEmail);
			return cb_getEmail;
		}

		/// <summary>
		/// Entry point when Java calls getEmail on an object backed by a managed implementation.
		/// </summary>
		static IntPtr n_GetEmail (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the Java caller still owns the this reference, so the lookup
			// must not free it.
			global::Com.Wootric.Androidsdk.Views.ISurveyLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the managed string into a new Java string and returns that to the Java
			// caller.
			return JNIEnv.NewString (__this.Email);
		}
#pragma warning restore 0169

		/// <summary>
		/// IntPtr.Zero means the method ID has not been resolved yet for this instance.
		/// </summary>
		IntPtr id_getEmail;
		public unsafe string Email {
			get {
				if (id_getEmail == IntPtr.Zero)
					id_getEmail = JNIEnv.GetMethodID (class_ref, "getEmail", "()Ljava/lang/String;");
				// TransferLocalRef lets GetString free the local reference returned by
				// CallObjectMethod once the text has been copied.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getEmail), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getFeedback;
#pragma warning disable 0169
		static Delegate GetGetFeedbackHandler ()
		{
			if (cb_getFeedback == null)
				cb_getFeedback = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFeedback);
			return cb_getFeedback;
		}

		/// <summary>
		/// Same path as n_GetEmail, but it reads Feedback.
		/// </summary>
		static IntPtr n_GetFeedback (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Feedback);
		}
#pragma warning restore 0169

		IntPtr id_getFeedback;
		public unsafe string Feedback {
			get {
				if (id_getFeedback == IntPtr.Zero)
					id_getFeedback = JNIEnv.GetMethodID (class_ref, "getFeedback", "()Ljava/lang/String;");
				// Same lookup-then-call pattern as Email, using the getFeedback method.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getFeedback), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getSelectedScore;
#pragma warning disable 0169
		static Delegate GetGetSelectedScoreHandler ()
		{
			if (cb_getSelectedScore == null)
				cb_getSelectedScore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetSelectedScore);
			return cb_getSelectedScore;
		}

		/// <summary>
		/// The Java int maps directly to a C# int, so the value is returned without conversion.
		/// </summary>
		static int n_GetSelectedScore (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.SelectedScore;
		}
#pragma warning restore 0169

		IntPtr id_getSelectedScore;
		public unsafe int SelectedScore {
			get {
				if (id_getSelectedScore == IntPtr.Zero)
					id_getSelectedScore = JNIEnv.GetMethodID (class_ref, "getSelectedScore", "()I");
				// "()I" is a no-argument method returning int, and CallIntMethod returns it
				// unchanged.
				return JNIEnv.CallIntMethod (Handle, id_getSelectedScore);
			}
		}

		static Delegate? cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetInitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_Handler ()
		{
			if (cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ == null)
				cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_InitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_);
			return cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
		}

		static void n_InitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A zero native_p0 gives null here. The ! on the call below only silences the nullable
			// warning and does not reject null.
			global::Com.Wootric.Androidsdk.Objects.Settings? p0 = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.Settings> (native_p0, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer leaves the caller's string reference alone; GetString only copies its
			// characters.
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.InitWithSettings (p0!, p1!);
		}
#pragma warning restore 0169

		IntPtr id_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
		public unsafe void InitWithSettings (global::Com.Wootric.Androidsdk.Objects.Settings p0, string p1)
		{
			if (id_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ == IntPtr.Zero)
				id_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "initWithSettings", "(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;)V");
			// NewString creates a local reference that has to outlive the call, so it is deleted
			// only after CallVoidMethod returns.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Two arguments, in the same order as the signature: Settings first, then String.
			JValue* __args = stackalloc JValue [2];
			// A null p0 is passed as a zero handle, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod (Handle, id_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_, __args);
			// Freeing the local reference stops repeated calls from filling the JNI local
			// reference table.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate? cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
#pragma warning disable 0169
		static Delegate GetSetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_Handler ()
		{
			if (cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ == null)
				cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_);
			return cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
		}

		static void n_SetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The listener wrapper is found without taking ownership of the Java reference.
			global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetSurveyLayoutListener (p0!);
		}
#pragma warning restore 0169

		IntPtr id_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
		public unsafe void SetSurveyLayoutListener (global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener p0)
		{
			if (id_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ == IntPtr.Zero)
				id_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ = JNIEnv.GetMethodID (class_ref, "setSurveyLayoutListener", "(Lcom/wootric/androidsdk/views/SurveyLayoutListener;)V");
			JValue* __args = stackalloc JValue [1];
			// A null listener is passed as a zero handle, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_, __args);
		}

		static Delegate? cb_showThankYouLayout;
#pragma warning disable 0169
		static Delegate GetShowThankYouLayoutHandler ()
		{
			if (cb_showThankYouLayout == null)
				cb_showThankYouLayout = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ShowThankYouLayout);
			return cb_showThankYouLayout;
		}

		/// <summary>
		/// Java callback with no arguments and no result; it only forwards to the managed
		/// ShowThankYouLayout.
		/// </summary>
		static void n_ShowThankYouLayout (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ShowThankYouLayout ();
		}
#pragma warning restore 0169

		IntPtr id_showThankYouLayout;
		public unsafe void ShowThankYouLayout ()
		{
			if (id_showThankYouLayout == IntPtr.Zero)
				id_showThankYouLayout = JNIEnv.GetMethodID (class_ref, "showThankYouLayout", "()V");
			// No argument array is needed because the signature "()V" takes nothing.
			JNIEnv.CallVoidMethod (Handle, id_showThankYouLayout);
		}

		/// <summary>
		/// Binds the Java class name to this invoker type. java_class_ref and ThresholdType both
		/// read from this one static instance.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/SurveyLayout", typeof (ISurveyLayoutInvoker));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the concrete class from the constructor, not the interface class, so base-class
		/// lookups resolve against the real object's class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
	}
}
