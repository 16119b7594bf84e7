/*
 * Wraps a Java class built from a WeakReference; its one query, Check, returns a boolean. Calls
 * from C# go out through the static member table. When a C# subclass overrides Check, Java calls
 * come back in through GetCheckHandler and n_Check, which find the managed peer and run the
 * override. The Register attribute on Check names GetCheckHandler, and that is how the runtime
 * finds this return path.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='PermissionsValidator']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/PermissionsValidator", DoNotGenerateAcw=true)]
	public partial class PermissionsValidator : global::Java.Lang.Object {


		/// <summary>
		/// The one member table behind the constructor and Check; it binds this wrapper to its Java
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members_Lcom_wootric_androidsdk_utils_PermissionsValidator = new XAPeerMembers ("com/wootric/androidsdk/utils/PermissionsValidator", typeof (PermissionsValidator));
		internal static new IntPtr class_ref {
			get {
				return _members_Lcom_wootric_androidsdk_utils_PermissionsValidator.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_Lcom_wootric_androidsdk_utils_PermissionsValidator; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members_Lcom_wootric_androidsdk_utils_PermissionsValidator.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members_Lcom_wootric_androidsdk_utils_PermissionsValidator.ManagedPeerType; }
		}

		protected PermissionsValidator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='PermissionsValidator']/constructor[@name='PermissionsValidator' and count(parameter)=1 and parameter[1][@type='java.lang.ref.WeakReference']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/ref/WeakReference;)V", "")]
		public unsafe PermissionsValidator (global::Java.Lang.Ref.WeakReference weakContext) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null weakContext is passed as a Java null; the constructor signature string
				// must match this single argument.
				__args [0] = new JniArgumentValue ((weakContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) weakContext).Handle);
				var __r = _members_Lcom_wootric_androidsdk_utils_PermissionsValidator.InstanceMethods.StartCreateInstance ("(Ljava/lang/ref/WeakReference;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members_Lcom_wootric_androidsdk_utils_PermissionsValidator.InstanceMethods.FinishCreateInstance ("(Ljava/lang/ref/WeakReference;)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Holds the callback delegate once it has been made, so later Java calls to an overridden
		/// Check reuse the same delegate.
		/// </summary>
		static Delegate cb_check;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name from the Register attribute on Check, not from C# code; it builds the
		/// delegate on first use and returns the cached one afterwards.
		/// </summary>
		static Delegate GetCheckHandler ()
		{
			if (cb_check == null)
				cb_check = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Check);
			return cb_check;
		}

		/// <summary>
		/// DoNotTransfer is used because native__this belongs to the calling Java frame. The lookup
		/// returns the existing managed peer, and its Check runs, including any override.
		/// </summary>
		static bool n_Check (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Utils.PermissionsValidator __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PermissionsValidator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Check ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='PermissionsValidator']/method[@name='check' and count(parameter)=0]"
		[Register ("check", "()Z", "GetCheckHandler")]
		public virtual unsafe bool Check ()
		{
			// When this is exactly PermissionsValidator the call dispatches virtually in Java; for
			// subclasses the Java method is called directly, so an override that calls base.Check
			// does not loop back into itself.
			return _members_Lcom_wootric_androidsdk_utils_PermissionsValidator.InstanceMethods.InvokeVirtualBooleanMethod ("check.()Z", this, null);
		}
	}
}
