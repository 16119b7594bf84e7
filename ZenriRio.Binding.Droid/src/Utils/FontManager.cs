/*
 * Wraps a Java class that offers two static font helpers. GetTypeface turns a Context and a font
 * string into a Typeface, and MarkAsIconContainer pairs a View with a Typeface; neither helper
 * needs an instance. The two constants copy Java string fields at compile time, and Fontawesome is
 * Root followed by a file name. Instances are created in the same two-step way as the other
 * wrappers, and every call goes through the one static member table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontManager']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/FontManager", DoNotGenerateAcw=true)]
	public partial class FontManager : global::Java.Lang.Object {

		/// <summary>
		/// Shared by both static methods and by the constructors; the method signature strings
		/// passed to it select which Java member is invoked.
		/// </summary>
		static readonly JniPeerMembers _members_Lcom_wootric_androidsdk_utils_FontManager = new XAPeerMembers ("com/wootric/androidsdk/utils/FontManager", typeof (FontManager));

		internal static new IntPtr class_ref {
			get {
				return _members_Lcom_wootric_androidsdk_utils_FontManager.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_Lcom_wootric_androidsdk_utils_FontManager; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members_Lcom_wootric_androidsdk_utils_FontManager.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members_Lcom_wootric_androidsdk_utils_FontManager.ManagedPeerType; }
		}

		/// <summary>
		/// This is the runtime path for wrapping an existing Java object, so no Java constructor
		/// runs.
		/// </summary>
		protected FontManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontManager']/field[@name='FONTAWESOME']"
		[Register ("FONTAWESOME")]
		public const string Fontawesome = (string) "fonts/fontawesome_webfont.ttf";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontManager']/field[@name='ROOT']"
		[Register ("ROOT")]
		public const string Root = (string) "fonts/";
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontManager']/constructor[@name='FontManager' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe FontManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Java is already building this object and bound its handle, so creating another would
			// produce a second, unrelated Java instance.
			if (Handle != IntPtr.Zero)
				return;

			try {

				var __r = _members_Lcom_wootric_androidsdk_utils_FontManager.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// The handle is set before FinishCreateInstance, so the wrapper already owns the
				// object when the Java constructor runs. TransferLocalRef makes this wrapper
				// responsible for the local reference.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members_Lcom_wootric_androidsdk_utils_FontManager.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontManager']/method[@name='getTypeface' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("getTypeface", "(Landroid/content/Context;Ljava/lang/String;)Landroid/graphics/Typeface;", "")]
		public static unsafe global::Android.Graphics.Typeface GetTypeface (global::Android.Content.Context context, string font)
		{
			// This is a local reference to the Java copy of font. It is deleted in finally after
			// the static call returns or throws.
			IntPtr native_font = JNIEnv.NewString (font);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null context becomes a Java null argument; this wrapper does not check what
				// the Java method does with it.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_font);
				var __rm = _members_Lcom_wootric_androidsdk_utils_FontManager.StaticMethods.InvokeObjectMethod ("getTypeface.(Landroid/content/Context;Ljava/lang/String;)Landroid/graphics/Typeface;", __args);
				// The returned local reference passes to the new Typeface wrapper, and a null Java
				// result gives null.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Typeface> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_font);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.utils']/class[@name='FontManager']/method[@name='markAsIconContainer' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='android.graphics.Typeface']]"
		[Register ("markAsIconContainer", "(Landroid/view/View;Landroid/graphics/Typeface;)V", "")]
		public static unsafe void MarkAsIconContainer (global::Android.Views.View v, global::Android.Graphics.Typeface typeface)
		{
			// Both arguments are handles of wrappers that already exist. Unlike GetTypeface,
			// nothing is created here and nothing needs releasing afterwards.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
			// A null typeface is passed on as a Java null, just as a null view is in the slot
			// before it.
			__args [1] = new JniArgumentValue ((typeface == null) ? IntPtr.Zero : ((global::Java.Lang.Object) typeface).Handle);
			_members_Lcom_wootric_androidsdk_utils_FontManager.StaticMethods.InvokeVoidMethod ("markAsIconContainer.(Landroid/view/View;Landroid/graphics/Typeface;)V", __args);
		}
	}
}
