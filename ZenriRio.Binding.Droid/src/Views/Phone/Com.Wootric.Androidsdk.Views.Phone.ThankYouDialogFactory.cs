/*
 * Exposes a Java factory whose static Create method builds a dialog from a context, settings, a
 * score, text and a callback, and returns it as a managed Android Dialog. Every call resolves
 * through the shared static _members table, which is keyed by the Java class name. The text
 * travels as a temporary Java string that is released once the call ends.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views.Phone {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouDialogFactory']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/views/phone/ThankYouDialogFactory", DoNotGenerateAcw=true)]
	public partial class ThankYouDialogFactory : global::Java.Lang.Object {

		/// <summary>
		/// JNI class reference for this type, read from the member table.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Binds the Java class name to this managed type, and Create looks up its static method
		/// through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/phone/ThankYouDialogFactory", typeof (ThankYouDialogFactory));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base wrapper this binding's Java class and managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference and takes ownership according to the flag.
		/// </summary>
		protected   ThankYouDialogFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouDialogFactory']/constructor[@name='ThankYouDialogFactory' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ThankYouDialogFactory ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer already exists, so no new Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			// With a no-argument signature, null stands in for the argument array. GetType() lets
			// a managed subclass be created as its own Java type.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouDialogFactory']/method[@name='create' and count(parameter)=5 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.wootric.androidsdk.objects.Settings'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='com.wootric.androidsdk.WootricSurveyCallback']]"
		[Register ("create", "(Landroid/content/Context;Lcom/wootric/androidsdk/objects/Settings;ILjava/lang/String;Lcom/wootric/androidsdk/WootricSurveyCallback;)Landroid/app/Dialog;", "")]
		public static unsafe global::Android.App.Dialog? Create (global::Android.Content.Context context, global::Com.Wootric.Androidsdk.Objects.Settings? settings, int score, string? text, global::Com.Wootric.Androidsdk.IWootricSurveyCallback? surveyCallback)
		{
			// The text becomes a Java local reference that this method owns. The finally block
			// releases it even when the Java call throws.
			IntPtr native_text = JNIEnv.NewString (text);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				// Object arguments go as handles, and null goes as a zero handle. The score is
				// passed by value in third position to match the signature.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
				__args [2] = new JniArgumentValue (score);
				__args [3] = new JniArgumentValue (native_text);
				__args [4] = new JniArgumentValue ((surveyCallback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) surveyCallback).Handle);
				// This is a static call, so no instance is involved, and the Java method is found
				// by its name plus its full signature.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create.(Landroid/content/Context;Lcom/wootric/androidsdk/objects/Settings;ILjava/lang/String;Lcom/wootric/androidsdk/WootricSurveyCallback;)Landroid/app/Dialog;", __args);
				// Wraps the returned dialog and takes over its local reference. The declared
				// return type allows null.
				return global::Java.Lang.Object.GetObject<global::Android.App.Dialog> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_text);
			}
		}

	}
}
