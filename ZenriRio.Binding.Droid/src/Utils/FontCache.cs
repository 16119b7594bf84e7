/*
 * Wraps a Java class that has one static lookup, Get, which turns a Context and a name into an
 * Android Typeface. The static member table ties the wrapper to its Java class once. The
 * constructors either adopt an existing Java object or create a new one. Get sends its arguments
 * through a JNI static call and wraps the reference it gets back.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontCache']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/FontCache", DoNotGenerateAcw=true)]
	public partial class FontCache : global::Java.Lang.Object {


		/// <summary>
		/// Resolved once for the type and shared by every instance and by Get; it holds the Java
		/// class reference that every invoke call on this type goes through.
		/// </summary>
		static readonly JniPeerMembers _members_Lcom_wootric_androidsdk_utils_FontCache = new XAPeerMembers ("com/wootric/androidsdk/utils/FontCache", typeof (FontCache));
		internal static new IntPtr class_ref {
			get {
				return _members_Lcom_wootric_androidsdk_utils_FontCache.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_Lcom_wootric_androidsdk_utils_FontCache; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members_Lcom_wootric_androidsdk_utils_FontCache.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members_Lcom_wootric_androidsdk_utils_FontCache.ManagedPeerType; }
		}

		protected FontCache (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontCache']/constructor[@name='FontCache' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe FontCache () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle here means the Java side is already constructing this object and
			// the peer is bound, so a second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {

				var __r = _members_Lcom_wootric_androidsdk_utils_FontCache.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// The handle is bound between the two create calls, so this wrapper owns the new
				// Java object before FinishCreateInstance completes it. TransferLocalRef hands
				// over the local reference so it is not left open.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members_Lcom_wootric_androidsdk_utils_FontCache.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontCache']/method[@name='get' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("get", "(Landroid/content/Context;Ljava/lang/String;)Landroid/graphics/Typeface;", "")]
		public static unsafe global::Android.Graphics.Typeface Get (global::Android.Content.Context context, string name)
		{
			// The Java copy of name is a local reference, and the finally block releases it even
			// when the call throws.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null context is sent on as a Java null rather than rejected here.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_name);
				var __rm = _members_Lcom_wootric_androidsdk_utils_FontCache.StaticMethods.InvokeObjectMethod ("get.(Landroid/content/Context;Ljava/lang/String;)Landroid/graphics/Typeface;", __args);
				// TransferLocalRef gives the returned local reference to the new wrapper; a zero
				// handle comes back as null.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Typeface> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}
	}
}
