/*
 * Gives C# access to a Java class of screen and view helpers. A public no-argument constructor
 * creates the Java object, while static methods convert between dp and px, fade in a view, read
 * screen height and width for a context, and set visibility on an array of views. Each static call
 * packs its arguments into a stack-allocated JNI argument array and invokes the Java method by
 * name and signature. Object arguments are passed as handles, and null becomes a null reference.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.Wootric.Androidsdk.Utils;
using Java.Lang;

namespace Com.Wootric.Androidsdk.Utils
{
	// Metadata.xml XPath class reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/utils/ScreenUtils", DoNotGenerateAcw=true)]
	public partial class ScreenUtils : global::Java.Lang.Object {
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/wootric/androidsdk/utils/ScreenUtils", typeof (global::Com.Wootric.Androidsdk.Utils.ScreenUtils));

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
		/// Adopts an existing Java reference instead of creating a new one.
		/// </summary>
		protected ScreenUtils (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

// Metadata.xml XPath constructor reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/constructor[@name='ScreenUtils' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ScreenUtils ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when the wrapper already has a Java object, for example when Java
			// made it first.
			if (Handle != IntPtr.Zero)
				return;

			// There are no constructor arguments, so null replaces the argument array in both
			// creation steps.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/method[@name='dpToPx' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("dpToPx", "(I)F", "")]
		public static unsafe float DpToPx (int dp)
		{
			// dp is an int and the result is a Java float ("F"), read through InvokeSingleMethod.
			// The conversion factor is applied on the Java side.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (dp);
			return _members.StaticMethods.InvokeSingleMethod ("dpToPx.(I)F", __args);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/method[@name='fadeInView' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("fadeInView", "(Landroid/view/View;)V", "")]
		public static unsafe void FadeInView (global::Android.Views.View view)
		{
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Casting to object makes the null test a plain reference comparison, bypassing any ==
			// operator a View type might overload. A null view is sent as a null reference.
			__args [0] = new global::Java.Interop.JniArgumentValue ((object) view == null ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
			_members.StaticMethods.InvokeVoidMethod ("fadeInView.(Landroid/view/View;)V", __args);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/method[@name='getScreenHeight' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getScreenHeight", "(Landroid/content/Context;)I", "")]
		public static unsafe int GetScreenHeight (global::Android.Content.Context c)
		{
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue ((object) c == null ? IntPtr.Zero : ((global::Java.Lang.Object) c).Handle);
			// Returns the Java int result unchanged. The context handle is only passed, not
			// released, because this method did not create it.
			return _members.StaticMethods.InvokeInt32Method ("getScreenHeight.(Landroid/content/Context;)I", __args);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/method[@name='getScreenWidth' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getScreenWidth", "(Landroid/content/Context;)I", "")]
		public static unsafe int GetScreenWidth (global::Android.Content.Context c)
		{
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue ((object) c == null ? IntPtr.Zero : ((global::Java.Lang.Object) c).Handle);
			return _members.StaticMethods.InvokeInt32Method ("getScreenWidth.(Landroid/content/Context;)I", __args);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/method[@name='pxToDp' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("pxToDp", "(F)F", "")]
		public static unsafe float PxToDp (float px)
		{
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (px);
			// Float in and float out. No references are created, so nothing needs cleanup.
			return _members.StaticMethods.InvokeSingleMethod ("pxToDp.(F)F", __args);
		}

// Metadata.xml XPath method reference: path="//package[@name='com.wootric.androidsdk.utils']/class[@name='ScreenUtils']/method[@name='setViewsVisibility' and count(parameter)=2 and parameter[1][@type='android.view.View[]'] and parameter[2][@type='boolean']]"
		[Register ("setViewsVisibility", "([Landroid/view/View;Z)V", "")]
		public static unsafe void SetViewsVisibility (global::Android.Views.View[] views, bool visible)
		{
			// NewArray builds a Java View[] from the managed array as a local reference that this
			// method then owns.
			IntPtr native_views = JNIEnv.NewArray (views);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_views);
				__args [1] = new global::Java.Interop.JniArgumentValue (visible);
				_members.StaticMethods.InvokeVoidMethod ("setViewsVisibility.([Landroid/view/View;Z)V", __args);
			} finally {
				// After the call, the Java array is copied back into views so that element changes
				// made on the Java side appear in C#, and then the local reference is freed. Both
				// steps are skipped when views is null.
				if (views != null) {
					JNIEnv.CopyArray (native_views, views);
					JNIEnv.DeleteLocalRef (native_views);
				}
			}
		}
	}
}
