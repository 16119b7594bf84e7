/*
 * Wraps a Java object that implements the survey layout listener interface so managed code can
 * call its callbacks, and supplies static entry points that carry Java calls into managed
 * implementations. The constructor checks that the handle implements the interface, then keeps a
 * global reference to the object's runtime class. Each public method looks up its Java method ID
 * on that class the first time it is called, stores it in an instance field, and invokes it
 * through JNIEnv. Each n_ method is reached from native code through a delegate cached in a static
 * cb_ field; it finds the managed peer for the Java this pointer and calls the matching interface
 * method. Dispose releases the class reference that every method-ID lookup depends on.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayoutListener']"
	[global::Android.Runtime.RegisterAttribute ("com/wootric/androidsdk/views/SurveyLayoutListener", DoNotGenerateAcw=true)]
	internal partial class ISurveyLayoutListenerInvoker : global::Java.Lang.Object, global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener {
		/// <summary>
		/// Runtime class of the wrapped listener, used for every GetMethodID lookup in this
		/// invoker.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Handle of the Java interface class held by _members; Validate tests incoming handles
		/// against it, so the static _members must be set before any instance is built.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hides the base GetObject and returns the peer typed as ISurveyLayoutListener, passing
		/// the caller's ownership mode through unchanged.
		/// </summary>
		public static new ISurveyLayoutListener? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) => Java.Lang.Object.GetObject<ISurveyLayoutListener>(handle, transfer);

		/// <summary>
		/// Runs inside the constructor's base call, so a wrong handle is rejected before any peer
		/// state exists; on success the same handle is returned untouched.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// An instance-of test against the interface, so any Java class that implements
			// SurveyLayoutListener passes, whatever its concrete type.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.wootric.androidsdk.views.SurveyLayoutListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Released only once; zeroing the field makes a repeated Dispose a no-op for this
			// reference.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The class reference is freed first; the base class then handles the object's own
			// handle.
			base.Dispose (disposing);
		}

		/// <summary>
		/// The handle must implement SurveyLayoutListener, or InvalidCastException is thrown before
		/// the base constructor takes ownership.
		/// </summary>
		public ISurveyLayoutListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class comes from the live object, not the interface, so later GetMethodID calls
			// resolve against the implementing class.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Kept as a global reference so the cached method IDs stay valid for this object's
			// lifetime; released in Dispose.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// Only the global copy is kept; the local reference would otherwise stay until the
			// current JNI frame ends.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Shared by every instance and null until a handler is first requested.
		/// </summary>
		static Delegate? cb_onDismissClick;
#pragma warning disable 0169
		/// <summary>
		/// Cached statically so the delegate that native code calls stays alive for the life of the
		/// process.
		/// </summary>
		static Delegate GetOnDismissClickHandler ()
		{
			// The delegate is built on the first request, and later requests return that same one.
			if (cb_onDismissClick == null)
				cb_onDismissClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnDismissClick);
			return cb_onDismissClick;
		}

		/// <summary>
		/// Native entry point for onDismissClick; jnienv and native__this come straight from the
		/// Java caller.
		/// </summary>
		static void n_OnDismissClick (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the reference owned by the calling Java frame.
			global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnDismissClick ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first OnDismissClick call on this instance; the value is tied to the
		/// class held in class_ref.
		/// </summary>
		IntPtr id_onDismissClick;
		public unsafe void OnDismissClick ()
		{
			// The method ID is resolved on first use and reused on every later call to this
			// instance.
			if (id_onDismissClick == IntPtr.Zero)
				id_onDismissClick = JNIEnv.GetMethodID (class_ref, "onDismissClick", "()V");
			// No arguments are passed, matching the "()V" signature.
			JNIEnv.CallVoidMethod (Handle, id_onDismissClick);
		}

		static Delegate? cb_onHideOptOut;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy, process-wide caching as the dismiss handler, for onHideOptOut.
		/// </summary>
		static Delegate GetOnHideOptOutHandler ()
		{
			if (cb_onHideOptOut == null)
				cb_onHideOptOut = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnHideOptOut);
			return cb_onHideOptOut;
		}

		/// <summary>
		/// Native entry point for onHideOptOut; the peer is found without taking ownership of the
		/// Java reference.
		/// </summary>
		static void n_OnHideOptOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnHideOptOut ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Filled on the first OnHideOptOut call and reused afterwards.
		/// </summary>
		IntPtr id_onHideOptOut;
		public unsafe void OnHideOptOut ()
		{
			if (id_onHideOptOut == IntPtr.Zero)
				id_onHideOptOut = JNIEnv.GetMethodID (class_ref, "onHideOptOut", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onHideOptOut);
		}

		/// <summary>
		/// This delegate type also carries an int and an object reference, in the order the Java
		/// method declares them.
		/// </summary>
		static Delegate? cb_onSurveySubmit_ILjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnSurveySubmit_ILjava_lang_String_Handler ()
		{
			if (cb_onSurveySubmit_ILjava_lang_String_ == null)
				cb_onSurveySubmit_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_OnSurveySubmit_ILjava_lang_String_);
			return cb_onSurveySubmit_ILjava_lang_String_;
		}

		/// <summary>
		/// p0 arrives as a plain int; native_p1 is a Java string reference that is only read here.
		/// </summary>
		static void n_OnSurveySubmit_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null comment from Java passes through as null despite the null-forgiving operator.
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.OnSurveySubmit (p0, p1!);
		}
#pragma warning restore 0169

		/// <summary>
		/// Resolved against "(ILjava/lang/String;)V": an int and a String in, void out.
		/// </summary>
		IntPtr id_onSurveySubmit_ILjava_lang_String_;
		/// <summary>
		/// Example: OnSurveySubmit(9, "Great") makes a Java string for "Great", puts 9 in slot 0
		/// and the string reference in slot 1, calls the method, then deletes the string reference.
		/// </summary>
		public unsafe void OnSurveySubmit (int p0, string p1)
		{
			if (id_onSurveySubmit_ILjava_lang_String_ == IntPtr.Zero)
				id_onSurveySubmit_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onSurveySubmit", "(ILjava/lang/String;)V");
			// The comment text becomes a temporary local reference that is deleted after the call,
			// whatever the listener does with the value.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// One stack slot per Java parameter; the memory is gone when the method returns, so it
			// is only used for this call.
			JValue* __args = stackalloc JValue [2];
			// The score goes to Java unchanged as an int; no range is enforced here.
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			// The slot order must match the signature, int first and String second, or Java reads
			// the wrong values.
			JNIEnv.CallVoidMethod (Handle, id_onSurveySubmit_ILjava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate? cb_onFacebookBtnClick;
#pragma warning disable 0169
		/// <summary>
		/// The members from here on belong to IThankYouLayoutListener, which this invoker also
		/// implements; they use the same caching and the same class_ref.
		/// </summary>
		static Delegate GetOnFacebookBtnClickHandler ()
		{
			if (cb_onFacebookBtnClick == null)
				cb_onFacebookBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookBtnClick);
			return cb_onFacebookBtnClick;
		}

		/// <summary>
		/// Native entry point for onFacebookBtnClick, reached through the delegate cached above.
		/// </summary>
		static void n_OnFacebookBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			// The object is fetched as ISurveyLayoutListener and then cast, so a peer that does
			// not also implement IThankYouLayoutListener throws InvalidCastException here.
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = (global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener) global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFacebookBtnClick ();
		}
#pragma warning restore 0169

		IntPtr id_onFacebookBtnClick;
		/// <summary>
		/// Looked up on the same runtime class, so the Java object must also declare
		/// onFacebookBtnClick.
		/// </summary>
		public unsafe void OnFacebookBtnClick ()
		{
			if (id_onFacebookBtnClick == IntPtr.Zero)
				id_onFacebookBtnClick = JNIEnv.GetMethodID (class_ref, "onFacebookBtnClick", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onFacebookBtnClick);
		}

		static Delegate? cb_onFacebookLikeBtnClick;
#pragma warning disable 0169
		static Delegate GetOnFacebookLikeBtnClickHandler ()
		{
			if (cb_onFacebookLikeBtnClick == null)
				cb_onFacebookLikeBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookLikeBtnClick);
			return cb_onFacebookLikeBtnClick;
		}

		/// <summary>
		/// Like the other thank-you entry points, this casts the peer to IThankYouLayoutListener
		/// before calling it.
		/// </summary>
		static void n_OnFacebookLikeBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = (global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener) global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFacebookLikeBtnClick ();
		}
#pragma warning restore 0169

		IntPtr id_onFacebookLikeBtnClick;
		/// <summary>
		/// Method ID cached per instance after the first call, like the other no-argument
		/// callbacks.
		/// </summary>
		public unsafe void OnFacebookLikeBtnClick ()
		{
			if (id_onFacebookLikeBtnClick == IntPtr.Zero)
				id_onFacebookLikeBtnClick = JNIEnv.GetMethodID (class_ref, "onFacebookLikeBtnClick", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onFacebookLikeBtnClick);
		}

		static Delegate? cb_onShouldShowSimpleDialog;
#pragma warning disable 0169
		static Delegate GetOnShouldShowSimpleDialogHandler ()
		{
			if (cb_onShouldShowSimpleDialog == null)
				cb_onShouldShowSimpleDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnShouldShowSimpleDialog);
			return cb_onShouldShowSimpleDialog;
		}

		/// <summary>
		/// Entry point for onShouldShowSimpleDialog; the same cast rule applies.
		/// </summary>
		static void n_OnShouldShowSimpleDialog (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = (global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener) global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnShouldShowSimpleDialog ();
		}
#pragma warning restore 0169

		IntPtr id_onShouldShowSimpleDialog;
		/// <summary>
		/// No arguments; the call goes straight to the Java object through the cached ID.
		/// </summary>
		public unsafe void OnShouldShowSimpleDialog ()
		{
			if (id_onShouldShowSimpleDialog == IntPtr.Zero)
				id_onShouldShowSimpleDialog = JNIEnv.GetMethodID (class_ref, "onShouldShowSimpleDialog", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onShouldShowSimpleDialog);
		}

		static Delegate? cb_onThankYouActionClick;
#pragma warning disable 0169
		static Delegate GetOnThankYouActionClickHandler ()
		{
			if (cb_onThankYouActionClick == null)
				cb_onThankYouActionClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnThankYouActionClick);
			return cb_onThankYouActionClick;
		}

		/// <summary>
		/// Entry point for onThankYouActionClick, routed like the other thank-you callbacks.
		/// </summary>
		static void n_OnThankYouActionClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = (global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener) global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnThankYouActionClick ();
		}
#pragma warning restore 0169

		IntPtr id_onThankYouActionClick;
		public unsafe void OnThankYouActionClick ()
		{
			if (id_onThankYouActionClick == IntPtr.Zero)
				id_onThankYouActionClick = JNIEnv.GetMethodID (class_ref, "onThankYouActionClick", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onThankYouActionClick);
		}

		static Delegate? cb_onTwitterBtnClick;
#pragma warning disable 0169
		static Delegate GetOnTwitterBtnClickHandler ()
		{
			if (cb_onTwitterBtnClick == null)
				cb_onTwitterBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnTwitterBtnClick);
			return cb_onTwitterBtnClick;
		}

		/// <summary>
		/// Entry point for onTwitterBtnClick; the peer must implement both listener interfaces.
		/// </summary>
		static void n_OnTwitterBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = (global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener) global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnTwitterBtnClick ();
		}
#pragma warning restore 0169

		IntPtr id_onTwitterBtnClick;
		public unsafe void OnTwitterBtnClick ()
		{
			if (id_onTwitterBtnClick == IntPtr.Zero)
				id_onTwitterBtnClick = JNIEnv.GetMethodID (class_ref, "onTwitterBtnClick", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onTwitterBtnClick);
		}

		/// <summary>
		/// Links this type to the Java interface name; java_class_ref and ThresholdType both read
		/// from it.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/SurveyLayoutListener", typeof (ISurveyLayoutListenerInvoker));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Calls dispatch through the runtime class in class_ref, not the interface type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports the managed peer type given to _members, which is ISurveyLayoutListenerInvoker.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
	}
}
