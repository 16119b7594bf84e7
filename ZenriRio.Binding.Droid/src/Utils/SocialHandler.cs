/*
 * Binds a Java class that is built from an Android Context and offers three instance methods,
 * goToFacebook, goToTwitter and shareOnFacebook. Each takes one or two strings and returns
 * nothing. Calls from C# convert each string to a local Java reference, invoke the Java method by
 * name and signature, and delete the references in a finally block. Each method is virtual and
 * paired with a lazily created connector delegate and an n_ callback, so a managed subclass that
 * overrides one also receives calls that start in Java.
 */
using System;

using Android.Content;
using Android.Runtime;
using Com.Wootric.Androidsdk.Utils;
using Java.Lang;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SocialHandler']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/SocialHandler", DoNotGenerateAcw=true)]
	public partial class SocialHandler : global::Java.Lang.Object {
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/wootric/androidsdk/utils/SocialHandler", typeof (global::Com.Wootric.Androidsdk.Utils.SocialHandler));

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
		/// Adopts a Java reference the runtime already holds. transfer decides whether the wrapper
		/// takes ownership of it.
		/// </summary>
		protected SocialHandler (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

// Metadata.xml XPath constructor reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SocialHandler']/constructor[@name='SocialHandler' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe SocialHandler (global::Android.Content.Context mContext)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The wrapper is already bound, for example when Java created the object and the
			// runtime built this wrapper, so no new Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null mContext goes to Java as a null reference. The (object) cast keeps the test a
			// plain reference comparison.
			__args [0] = new global::Java.Interop.JniArgumentValue ((object) mContext == null ? IntPtr.Zero : ((global::Java.Lang.Object) mContext).Handle);
			// The Java object is allocated for the actual runtime type, and SetHandle adopts its
			// local reference. The constructor is then run with the context argument; that order
			// is required.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
		}

		/// <summary>
		/// Static delegate caches, one per overridable method. Each is filled on first request by
		/// the matching Get...Handler.
		/// </summary>
		static Delegate cb_goToFacebook_Ljava_lang_String_;
		static Delegate cb_goToTwitter_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_shareOnFacebook_Ljava_lang_String_;

		static Delegate GetGoToFacebook_Ljava_lang_String_Handler ()
		{
			// The _JniMarshal_PPL_V cast fixes the callback shape: the env and this pointers plus
			// one object reference, with no result.
			if (cb_goToFacebook_Ljava_lang_String_ == null)
				cb_goToFacebook_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GoToFacebook_Ljava_lang_String_);
			return cb_goToFacebook_Ljava_lang_String_;
		}

		/// <summary>
		/// Called from Java when goToFacebook runs on a managed subclass. It finds the wrapper,
		/// converts the URL without taking ownership of Java's reference, and calls the override.
		/// </summary>
		static void n_GoToFacebook_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_facebookUrl)
		{
			global::Com.Wootric.Androidsdk.Utils.SocialHandler __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.SocialHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string facebookUrl = JNIEnv.GetString (native_facebookUrl, JniHandleOwnership.DoNotTransfer);
			__this.GoToFacebook (facebookUrl);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SocialHandler']/method[@name='goToFacebook' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("goToFacebook", "(Ljava/lang/String;)V", "GetGoToFacebook_Ljava_lang_String_Handler")]
		public virtual unsafe void GoToFacebook (string facebookUrl)
		{
			// The new local reference is owned here and is released in finally whether or not the
			// Java call throws.
			IntPtr native_facebookUrl = JNIEnv.NewString (facebookUrl);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_facebookUrl);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("goToFacebook.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_facebookUrl);
			}
		}

		static Delegate GetGoToTwitter_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// The two-reference shape (PPLL_V) matches the two string parameters of goToTwitter.
			if (cb_goToTwitter_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_goToTwitter_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_GoToTwitter_Ljava_lang_String_Ljava_lang_String_);
			return cb_goToTwitter_Ljava_lang_String_Ljava_lang_String_;
		}

		static void n_GoToTwitter_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_twitterPage, IntPtr native_text)
		{
			global::Com.Wootric.Androidsdk.Utils.SocialHandler __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.SocialHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string twitterPage = JNIEnv.GetString (native_twitterPage, JniHandleOwnership.DoNotTransfer);
			// Both strings belong to the Java caller, so they are read with DoNotTransfer and left
			// for Java to release.
			string text = JNIEnv.GetString (native_text, JniHandleOwnership.DoNotTransfer);
			__this.GoToTwitter (twitterPage, text);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SocialHandler']/method[@name='goToTwitter' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("goToTwitter", "(Ljava/lang/String;Ljava/lang/String;)V", "GetGoToTwitter_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void GoToTwitter (string twitterPage, string text)
		{
			// Argument order must match the signature: twitterPage goes in slot 0 and text in slot
			// 1.
			IntPtr native_twitterPage = JNIEnv.NewString (twitterPage);
			IntPtr native_text = JNIEnv.NewString (text);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_twitterPage);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_text);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("goToTwitter.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				// Both references are freed in finally, so neither outlives the call, even if the
				// Java call throws.
				JNIEnv.DeleteLocalRef (native_twitterPage);
				JNIEnv.DeleteLocalRef (native_text);
			}
		}

		static Delegate GetShareOnFacebook_Ljava_lang_String_Handler ()
		{
			if (cb_shareOnFacebook_Ljava_lang_String_ == null)
				cb_shareOnFacebook_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ShareOnFacebook_Ljava_lang_String_);
			return cb_shareOnFacebook_Ljava_lang_String_;
		}

		static void n_ShareOnFacebook_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_facebookUrl)
		{
			global::Com.Wootric.Androidsdk.Utils.SocialHandler __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.SocialHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string facebookUrl = JNIEnv.GetString (native_facebookUrl, JniHandleOwnership.DoNotTransfer);
			// Forwards to ShareOnFacebook on the wrapper, which may be a managed subclass
			// override.
			__this.ShareOnFacebook (facebookUrl);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='SocialHandler']/method[@name='shareOnFacebook' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("shareOnFacebook", "(Ljava/lang/String;)V", "GetShareOnFacebook_Ljava_lang_String_Handler")]
		public virtual unsafe void ShareOnFacebook (string facebookUrl)
		{
			// Same pattern as GoToFacebook but invokes shareOnFacebook. The Java string is deleted
			// in finally.
			IntPtr native_facebookUrl = JNIEnv.NewString (facebookUrl);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_facebookUrl);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("shareOnFacebook.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_facebookUrl);
			}
		}

	}
}
