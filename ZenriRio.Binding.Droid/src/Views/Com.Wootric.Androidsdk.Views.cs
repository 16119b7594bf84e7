/*
 * Exposes a Java Android listener interface and a Java dialog fragment class to C#, in both
 * directions, over JNI. IThankYouLayoutListenerInvoker wraps an existing Java object that
 * implements the listener, so C# calls to its six methods are forwarded to Java.
 * IThankYouLayoutListenerImplementor is the reverse: a Java-visible object whose callbacks raise
 * C# EventHandler fields with a fixed sender. SurveyFragment is the managed peer of the Java
 * fragment class, and its public methods call into Java through the shared static _members. Its
 * static n_ methods, reached through lazily cached delegates, carry calls from Java back to the
 * managed virtual methods.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']"
	[Register ("com/wootric/androidsdk/views/ThankYouLayoutListener", DoNotGenerateAcw=true)]
	internal class IThankYouLayoutListenerInvoker : global::Java.Lang.Object, IThankYouLayoutListener {
		/// <summary>
		/// Global reference to the runtime Java class of the wrapped instance. It is created in the
		/// constructor and released in Dispose, and every GetMethodID lookup in this wrapper
		/// resolves against it rather than against the interface type.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The interface class held by _members, not the instance's class. Validate uses it to
		/// check that a handle really implements the listener.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Every instance shares the one static _members describing the Java interface.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the per-instance class reference, so it differs between wrappers around objects
		/// of different Java classes.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed wrapper for a Java handle; transfer tells whether the wrapper takes
		/// ownership of the passed reference or leaves it with the caller.
		/// </summary>
		public static IThankYouLayoutListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IThankYouLayoutListener> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor, so a handle that does not implement the
		/// interface throws InvalidCastException before the base object takes ownership of it. The
		/// message names the Java class of the offending instance.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.wootric.androidsdk.views.ThankYouLayoutListener"));
			return handle;
		}

		/// <summary>
		/// Frees the global class reference before base disposal, and zeroes it so that a second
		/// Dispose call skips the delete instead of freeing the same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validation has already run by the time this body executes. GetObjectClass yields a local
		/// reference that is only valid in the current JNI frame, so it is promoted to a global
		/// reference and the local one is freed to keep the local reference table small.
		/// </summary>
		public IThankYouLayoutListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate for the Java-to-managed onDismissClick entry. It is built on the first request
		/// and held in a static field, so every later request returns the same delegate and it
		/// stays referenced.
		/// </summary>
		static Delegate cb_onDismissClick;
#pragma warning disable 0169
		static Delegate GetOnDismissClickHandler ()
		{
			if (cb_onDismissClick == null)
				cb_onDismissClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnDismissClick);
			return cb_onDismissClick;
		}

		/// <summary>
		/// Entry point when Java invokes the method. It finds the managed object for native__this
		/// without taking the reference from the Java caller (DoNotTransfer), then dispatches
		/// through the interface.
		/// </summary>
		static void n_OnDismissClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDismissClick ();
		}
#pragma warning restore 0169

		/// <summary>
		/// JNI method ID cache for this instance; zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_onDismissClick;
		/// <summary>
		/// Looks up the no-argument, void-returning method on the instance's class once, then calls
		/// it on the wrapped Java object every time.
		/// </summary>
		public void OnDismissClick ()
		{
			if (id_onDismissClick == IntPtr.Zero)
				id_onDismissClick = JNIEnv.GetMethodID (class_ref, "onDismissClick", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onDismissClick);
		}

		/// <summary>
		/// Same caching pattern as the dismiss handler, bound to n_OnFacebookBtnClick.
		/// </summary>
		static Delegate cb_onFacebookBtnClick;
#pragma warning disable 0169
		static Delegate GetOnFacebookBtnClickHandler ()
		{
			if (cb_onFacebookBtnClick == null)
				cb_onFacebookBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookBtnClick);
			return cb_onFacebookBtnClick;
		}

		/// <summary>
		/// Resolves the managed listener without taking ownership of native__this and calls
		/// OnFacebookBtnClick on it.
		/// </summary>
		static void n_OnFacebookBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnFacebookBtnClick ();
		}
#pragma warning restore 0169

		IntPtr id_onFacebookBtnClick;
		/// <summary>
		/// The ID for "onFacebookBtnClick" with signature "()V" is fetched on first use and reused
		/// afterwards.
		/// </summary>
		public void OnFacebookBtnClick ()
		{
			if (id_onFacebookBtnClick == IntPtr.Zero)
				id_onFacebookBtnClick = JNIEnv.GetMethodID (class_ref, "onFacebookBtnClick", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFacebookBtnClick);
		}

		static Delegate cb_onFacebookLikeBtnClick;
#pragma warning disable 0169
		/// <summary>
		/// Builds the onFacebookLikeBtnClick delegate once and returns the cached instance on every
		/// later call.
		/// </summary>
		static Delegate GetOnFacebookLikeBtnClickHandler ()
		{
			if (cb_onFacebookLikeBtnClick == null)
				cb_onFacebookLikeBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookLikeBtnClick);
			return cb_onFacebookLikeBtnClick;
		}

		static void n_OnFacebookLikeBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnFacebookLikeBtnClick ();
		}
#pragma warning restore 0169

		IntPtr id_onFacebookLikeBtnClick;
		/// <summary>
		/// Forwards to the Java method of the same name on the wrapped object, resolving its ID
		/// lazily against class_ref.
		/// </summary>
		public void OnFacebookLikeBtnClick ()
		{
			if (id_onFacebookLikeBtnClick == IntPtr.Zero)
				id_onFacebookLikeBtnClick = JNIEnv.GetMethodID (class_ref, "onFacebookLikeBtnClick", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFacebookLikeBtnClick);
		}

		static Delegate cb_onShouldShowSimpleDialog;
#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for the onShouldShowSimpleDialog callback; the _JniMarshal_PP_V type
		/// matches a call with only the env and this pointers and no return value.
		/// </summary>
		static Delegate GetOnShouldShowSimpleDialogHandler ()
		{
			if (cb_onShouldShowSimpleDialog == null)
				cb_onShouldShowSimpleDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnShouldShowSimpleDialog);
			return cb_onShouldShowSimpleDialog;
		}

		static void n_OnShouldShowSimpleDialog (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnShouldShowSimpleDialog ();
		}
#pragma warning restore 0169

		IntPtr id_onShouldShowSimpleDialog;
		/// <summary>
		/// Lazily resolves and then invokes the no-argument Java method on the wrapped handle.
		/// </summary>
		public void OnShouldShowSimpleDialog ()
		{
			if (id_onShouldShowSimpleDialog == IntPtr.Zero)
				id_onShouldShowSimpleDialog = JNIEnv.GetMethodID (class_ref, "onShouldShowSimpleDialog", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onShouldShowSimpleDialog);
		}

		static Delegate cb_onThankYouActionClick;
#pragma warning disable 0169
		/// <summary>
		/// Cached delegate for onThankYouActionClick, created only when the field is still null.
		/// </summary>
		static Delegate GetOnThankYouActionClickHandler ()
		{
			if (cb_onThankYouActionClick == null)
				cb_onThankYouActionClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnThankYouActionClick);
			return cb_onThankYouActionClick;
		}

		static void n_OnThankYouActionClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnThankYouActionClick ();
		}
#pragma warning restore 0169

		IntPtr id_onThankYouActionClick;
		/// <summary>
		/// The method ID is stored per instance, so each wrapper does its own lookup once.
		/// </summary>
		public void OnThankYouActionClick ()
		{
			if (id_onThankYouActionClick == IntPtr.Zero)
				id_onThankYouActionClick = JNIEnv.GetMethodID (class_ref, "onThankYouActionClick", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onThankYouActionClick);
		}

		static Delegate cb_onTwitterBtnClick;
#pragma warning disable 0169
		/// <summary>
		/// Last of the six listener delegates, following the same create-once pattern.
		/// </summary>
		static Delegate GetOnTwitterBtnClickHandler ()
		{
			if (cb_onTwitterBtnClick == null)
				cb_onTwitterBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnTwitterBtnClick);
			return cb_onTwitterBtnClick;
		}

		static void n_OnTwitterBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnTwitterBtnClick ();
		}
#pragma warning restore 0169

		IntPtr id_onTwitterBtnClick;
		/// <summary>
		/// Calls the Java onTwitterBtnClick on the wrapped object; a Java exception surfaces from
		/// CallVoidMethod.
		/// </summary>
		public void OnTwitterBtnClick ()
		{
			if (id_onTwitterBtnClick == IntPtr.Zero)
				id_onTwitterBtnClick = JNIEnv.GetMethodID (class_ref, "onTwitterBtnClick", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onTwitterBtnClick);
		}

		/// <summary>
		/// Describes the Java interface type and ties it to this invoker. It feeds java_class_ref,
		/// JniPeerMembers and ThresholdType.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/ThankYouLayoutListener", typeof (IThankYouLayoutListenerInvoker));
	}

	/// <summary>
	/// Managed class backed by a Java type registered under the "mono/" prefixed name. Java code
	/// can hold an instance of it as a ThankYouLayoutListener, and its callbacks land in the
	/// methods below.
	/// </summary>
	[global::Android.Runtime.Register ("mono/com/wootric/androidsdk/views/ThankYouLayoutListenerImplementor")]
	internal sealed class IThankYouLayoutListenerImplementor : global::Java.Lang.Object, IThankYouLayoutListener {

		/// <summary>
		/// Passed unchanged as the sender argument to every handler; the constructor does not check
		/// it, so it may be null.
		/// </summary>
		object sender;
		/// <summary>
		/// StartCreateInstance creates the Java object with its no-argument constructor, and the
		/// base constructor takes over that local reference. FinishCreateInstance then completes
		/// construction once the handle is attached, and only after that is the sender stored.
		/// </summary>
		public IThankYouLayoutListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/wootric/androidsdk/views/ThankYouLayoutListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Public multicast field rather than an event. While it is null, OnDismissClick does
		/// nothing.
		/// </summary>
		public EventHandler OnDismissClickHandler;
		public void OnDismissClick ()
		{
			// Copying the field to a local first means a handler removed between the null check
			// and the call cannot cause a NullReferenceException.
			var __h = OnDismissClickHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// Raised by OnFacebookBtnClick with the stored sender and a fresh EventArgs.
		/// </summary>
		public EventHandler OnFacebookBtnClickHandler;
		public void OnFacebookBtnClick ()
		{
			var __h = OnFacebookBtnClickHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// Each callback gets its own field, so subscribing to one never triggers another.
		/// </summary>
		public EventHandler OnFacebookLikeBtnClickHandler;
		public void OnFacebookLikeBtnClick ()
		{
			var __h = OnFacebookLikeBtnClickHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// Null means the onShouldShowSimpleDialog callback is silently ignored.
		/// </summary>
		public EventHandler OnShouldShowSimpleDialogHandler;
		public void OnShouldShowSimpleDialog ()
		{
			var __h = OnShouldShowSimpleDialogHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// Invoked through a local copy, like the others, when the Java side calls
		/// onThankYouActionClick.
		/// </summary>
		public EventHandler OnThankYouActionClickHandler;
		public void OnThankYouActionClick ()
		{
			var __h = OnThankYouActionClickHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// Subscriber for the onTwitterBtnClick callback; every subscriber is called with the same
		/// sender.
		/// </summary>
		public EventHandler OnTwitterBtnClickHandler;
		public void OnTwitterBtnClick ()
		{
			var __h = OnTwitterBtnClickHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// True only when all six handler fields are null, which lets callers tell whether an
		/// implementor has any subscriber left. Passing null throws NullReferenceException because
		/// value is dereferenced.
		/// </summary>
		internal static bool __IsEmpty (IThankYouLayoutListenerImplementor value)
		{
			return value.OnDismissClickHandler == null && value.OnFacebookBtnClickHandler == null && value.OnFacebookLikeBtnClickHandler == null && value.OnShouldShowSimpleDialogHandler == null && value.OnThankYouActionClickHandler == null && value.OnTwitterBtnClickHandler == null;
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/views/SurveyFragment", DoNotGenerateAcw=true)]
	public class SurveyFragment : global::Android.App.DialogFragment, ISurveyLayoutListener, IThankYouLayoutListener {

		/// <summary>
		/// Static class handle taken from _members. Unlike the invoker's per-instance class
		/// reference, it is shared by every instance and never freed here.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Always the SurveyFragment class from _members, whatever the instance's actual Java class
		/// is.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java fragment; transfer decides whether this wrapper now owns the
		/// passed reference.
		/// </summary>
		protected SurveyFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The getters below are named in the Register attributes of the matching virtual methods,
		/// for example "GetOnDismissClickHandler". That link is how Java calls to these methods
		/// find their managed counterparts.
		/// </summary>
		static Delegate cb_onDismissClick;
#pragma warning disable 0169
		static Delegate GetOnDismissClickHandler ()
		{
			if (cb_onDismissClick == null)
				cb_onDismissClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnDismissClick);
			return cb_onDismissClick;
		}

		/// <summary>
		/// Resolves the managed SurveyFragment for native__this without taking ownership, then
		/// calls the virtual method, so a managed override runs.
		/// </summary>
		static void n_OnDismissClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDismissClick ();
		}
#pragma warning restore 0169

		static Delegate cb_onFacebookBtnClick;
#pragma warning disable 0169
		static Delegate GetOnFacebookBtnClickHandler ()
		{
			if (cb_onFacebookBtnClick == null)
				cb_onFacebookBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookBtnClick);
			return cb_onFacebookBtnClick;
		}

		/// <summary>
		/// Same dispatch for onFacebookBtnClick: look up the peer, then invoke the virtual member.
		/// </summary>
		static void n_OnFacebookBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnFacebookBtnClick ();
		}
#pragma warning restore 0169

		static Delegate cb_onFacebookLikeBtnClick;
#pragma warning disable 0169
		static Delegate GetOnFacebookLikeBtnClickHandler ()
		{
			if (cb_onFacebookLikeBtnClick == null)
				cb_onFacebookLikeBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookLikeBtnClick);
			return cb_onFacebookLikeBtnClick;
		}

		static void n_OnFacebookLikeBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnFacebookLikeBtnClick ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for onHideOptOut. This method has no counterpart in the thank-you
		/// listener invoker above.
		/// </summary>
		static Delegate cb_onHideOptOut;
#pragma warning disable 0169
		static Delegate GetOnHideOptOutHandler ()
		{
			if (cb_onHideOptOut == null)
				cb_onHideOptOut = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnHideOptOut);
			return cb_onHideOptOut;
		}

		/// <summary>
		/// Routes a Java onHideOptOut call to the managed virtual OnHideOptOut.
		/// </summary>
		static void n_OnHideOptOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnHideOptOut ();
		}
#pragma warning restore 0169

		static Delegate cb_onShouldShowSimpleDialog;
#pragma warning disable 0169
		static Delegate GetOnShouldShowSimpleDialogHandler ()
		{
			if (cb_onShouldShowSimpleDialog == null)
				cb_onShouldShowSimpleDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnShouldShowSimpleDialog);
			return cb_onShouldShowSimpleDialog;
		}

		/// <summary>
		/// Routes onShouldShowSimpleDialog to the managed peer's virtual method.
		/// </summary>
		static void n_OnShouldShowSimpleDialog (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnShouldShowSimpleDialog ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Uses _JniMarshal_PPIL_V because the Java method takes an int and an object reference
		/// after env and this.
		/// </summary>
		static Delegate cb_onSurveySubmit_ILjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnSurveySubmit_ILjava_lang_String_Handler ()
		{
			if (cb_onSurveySubmit_ILjava_lang_String_ == null)
				cb_onSurveySubmit_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_OnSurveySubmit_ILjava_lang_String_);
			return cb_onSurveySubmit_ILjava_lang_String_;
		}

		/// <summary>
		/// The score arrives as a plain int and is passed through unchanged. The text arrives as a
		/// Java string reference that the caller still owns, so it is converted to a C# string with
		/// DoNotTransfer.
		/// </summary>
		static void n_OnSurveySubmit_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int score, IntPtr native_text)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string text = JNIEnv.GetString (native_text, JniHandleOwnership.DoNotTransfer);
			__this.OnSurveySubmit (score, text);
		}
#pragma warning restore 0169

		static Delegate cb_onThankYouActionClick;
#pragma warning disable 0169
		static Delegate GetOnThankYouActionClickHandler ()
		{
			if (cb_onThankYouActionClick == null)
				cb_onThankYouActionClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnThankYouActionClick);
			return cb_onThankYouActionClick;
		}

		/// <summary>
		/// Dispatches onThankYouActionClick from Java to the managed virtual method.
		/// </summary>
		static void n_OnThankYouActionClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnThankYouActionClick ();
		}
#pragma warning restore 0169

		static Delegate cb_onTwitterBtnClick;
#pragma warning disable 0169
		static Delegate GetOnTwitterBtnClickHandler ()
		{
			if (cb_onTwitterBtnClick == null)
				cb_onTwitterBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnTwitterBtnClick);
			return cb_onTwitterBtnClick;
		}

		/// <summary>
		/// Dispatches onTwitterBtnClick from Java to the managed virtual method.
		/// </summary>
		static void n_OnTwitterBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnTwitterBtnClick ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Marshal type _JniMarshal_PPL_V matches the single object argument of setSurveyCallback.
		/// </summary>
		static Delegate cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_;
#pragma warning disable 0169
		static Delegate GetSetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_Handler ()
		{
			if (cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_ == null)
				cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_);
			return cb_setSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_;
		}

		/// <summary>
		/// The callback reference is wrapped as an IWootricSurveyCallback without taking ownership,
		/// and the result is then handed to the virtual SetSurveyCallback.
		/// </summary>
		static void n_SetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_surveyCallback)
		{
			global::Com.Wootric.Androidsdk.Views.SurveyFragment __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.IWootricSurveyCallback p0 = (global::Com.Wootric.Androidsdk.IWootricSurveyCallback)global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.IWootricSurveyCallback> (native_surveyCallback, JniHandleOwnership.DoNotTransfer);
			__this.SetSurveyCallback (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/constructor[@name='SurveyFragment' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe SurveyFragment () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor is given a zero handle. If a handle is attached anyway, the
			// Java object already exists, and creating another one would leave two Java objects
			// for one managed peer.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// Passes the runtime type instead of SurveyFragment, so the Java object created
				// matches the actual managed subclass.
				var __jptp = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
				// The local reference from creation is transferred to this object before
				// FinishCreateInstance runs the Java constructor, which needs the handle in place.
				SetHandle (__jptp.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='newInstance' and count(parameter)=5 and parameter[1][@type='com.wootric.androidsdk.objects.EndUser'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='com.wootric.androidsdk.objects.Settings'] and parameter[5][@type='com.wootric.androidsdk.objects.User']]"
		[Register ("newInstance", "(Lcom/wootric/androidsdk/objects/EndUser;Ljava/lang/String;Ljava/lang/String;Lcom/wootric/androidsdk/objects/Settings;Lcom/wootric/androidsdk/objects/User;)Lcom/wootric/androidsdk/views/SurveyFragment;", "")]
		public static unsafe global::Com.Wootric.Androidsdk.Views.SurveyFragment NewInstance (global::Com.Wootric.Androidsdk.Objects.EndUser endUser, string originUrl, string accessToken, global::Com.Wootric.Androidsdk.Objects.Settings settings, global::Com.Wootric.Androidsdk.Objects.User user)
		{
			// Both strings are converted to Java local references before the try block, and the
			// finally block frees them even if the Java call throws.
			IntPtr native_originUrl = JNIEnv.NewString (originUrl);
			IntPtr native_accessToken = JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				// A null managed argument becomes a zero handle, which reaches Java as null;
				// non-null ones pass their existing handles without new references.
				__args [0] = new JniArgumentValue (endUser == null ? IntPtr.Zero : ((global::Java.Lang.Object) endUser).Handle);
				__args [1] = new JniArgumentValue (native_originUrl);
				__args [2] = new JniArgumentValue (native_accessToken);
				__args [3] = new JniArgumentValue (settings == null ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
				__args [4] = new JniArgumentValue (user == null ? IntPtr.Zero : ((global::Java.Lang.Object) user).Handle);
				// The member key is the method name joined to its full JNI signature, so the
				// lookup picks this exact five-argument overload.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("newInstance.(Lcom/wootric/androidsdk/objects/EndUser;Ljava/lang/String;Ljava/lang/String;Lcom/wootric/androidsdk/objects/Settings;Lcom/wootric/androidsdk/objects/User;)Lcom/wootric/androidsdk/views/SurveyFragment;", __args);
				// The returned local reference is handed to the wrapper with TransferLocalRef, so
				// the caller gets a managed SurveyFragment that owns it.
				return global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.SurveyFragment> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_originUrl);
				JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onDismissClick' and count(parameter)=0]"
		[Register ("onDismissClick", "()V", "GetOnDismissClickHandler")]
		public virtual unsafe void OnDismissClick ()
		{
			// The key combines name and signature, and _members uses it to find and call the Java
			// method on this instance.
			const string __id = "onDismissClick.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onFacebookBtnClick' and count(parameter)=0]"
		[Register ("onFacebookBtnClick", "()V", "GetOnFacebookBtnClickHandler")]
		public virtual unsafe void OnFacebookBtnClick ()
		{
			const string __id = "onFacebookBtnClick.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onFacebookLikeBtnClick' and count(parameter)=0]"
		[Register ("onFacebookLikeBtnClick", "()V", "GetOnFacebookLikeBtnClickHandler")]
		public virtual unsafe void OnFacebookLikeBtnClick ()
		{
			const string __id = "onFacebookLikeBtnClick.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onHideOptOut' and count(parameter)=0]"
		[Register ("onHideOptOut", "()V", "GetOnHideOptOutHandler")]
		public virtual unsafe void OnHideOptOut ()
		{
			// Calls the Java onHideOptOut; n_OnHideOptOut leads here when Java calls in.
			const string __id = "onHideOptOut.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onShouldShowSimpleDialog' and count(parameter)=0]"
		[Register ("onShouldShowSimpleDialog", "()V", "GetOnShouldShowSimpleDialogHandler")]
		public virtual unsafe void OnShouldShowSimpleDialog ()
		{
			const string __id = "onShouldShowSimpleDialog.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onSurveySubmit' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onSurveySubmit", "(ILjava/lang/String;)V", "GetOnSurveySubmit_ILjava_lang_String_Handler")]
		public virtual unsafe void OnSurveySubmit (int score, string text)
		{
			const string __id = "onSurveySubmit.(ILjava/lang/String;)V";
			// Converted before the try block so that the finally block can always free the Java
			// string made from the text.
			IntPtr native_text = JNIEnv.NewString (text);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Argument order matches the signature: the int score first, then the string
				// reference.
				__args [0] = new JniArgumentValue (score);
				__args [1] = new JniArgumentValue (native_text);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Frees the temporary Java string whether or not the call threw.
				JNIEnv.DeleteLocalRef (native_text);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onThankYouActionClick' and count(parameter)=0]"
		[Register ("onThankYouActionClick", "()V", "GetOnThankYouActionClickHandler")]
		public virtual unsafe void OnThankYouActionClick ()
		{
			const string __id = "onThankYouActionClick.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='onTwitterBtnClick' and count(parameter)=0]"
		[Register ("onTwitterBtnClick", "()V", "GetOnTwitterBtnClickHandler")]
		public virtual unsafe void OnTwitterBtnClick ()
		{
			const string __id = "onTwitterBtnClick.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/class[@name='SurveyFragment']/method[@name='setSurveyCallback' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.WootricSurveyCallback']]"
		[Register ("setSurveyCallback", "(Lcom/wootric/androidsdk/WootricSurveyCallback;)V", "GetSetSurveyCallback_Lcom_wootric_androidsdk_WootricSurveyCallback_Handler")]
		public virtual unsafe void SetSurveyCallback (global::Com.Wootric.Androidsdk.IWootricSurveyCallback surveyCallback)
		{
			// Name and signature identify which Java setSurveyCallback is invoked.
			const string __id = "setSurveyCallback.(Lcom/wootric/androidsdk/WootricSurveyCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null becomes a Java null. Any other value is cast to Java.Lang.Object to obtain
				// its handle, so an implementation that is not a Java.Lang.Object throws
				// InvalidCastException here.
				__args [0] = new JniArgumentValue (surveyCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) surveyCallback).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Describes the Java SurveyFragment class; class_ref, ThresholdClass, ThresholdType and
		/// every call into Java go through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/SurveyFragment", typeof (SurveyFragment));
	}
}
