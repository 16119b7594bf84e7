/*
 * Wraps a Java RelativeLayout subclass so C# can create it, fill it with InitValues and listen to
 * its button events. InitValues and SetThankYouLayoutListener pass their arguments into Java
 * virtual calls. Their n_ counterparts carry Java calls back into C# overrides, found through the
 * handler names in the Register attributes. The six events share one listener implementor, kept in
 * weak_implementor_SetThankYouLayoutListener. With no live implementor, an add creates one and
 * hands it to SetThankYouLayoutListener; other adds and removes only change its handler lists. A
 * remove that leaves it empty clears the Java listener with null.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views.Phone
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouLayout']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/views/phone/ThankYouLayout", DoNotGenerateAcw=true)]
	public partial class ThankYouLayout : global::Android.Widget.RelativeLayout {


		/// <summary>
		/// Shared by all three constructors, both instance methods and the event wiring; it fixes
		/// the Java class that every call on this type is resolved against.
		/// </summary>
		static readonly JniPeerMembers _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout = new XAPeerMembers ("com/wootric/androidsdk/views/phone/ThankYouLayout", typeof (ThankYouLayout));
		internal static new IntPtr class_ref {
			get {
				return _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report the Java class and managed type this wrapper
		/// stands for, which the base class uses when deciding how calls on subclasses dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.ManagedPeerType; }
		}

		/// <summary>
		/// Lets the runtime wrap a layout that Java has already created; transfer says whether this
		/// wrapper takes over the given reference.
		/// </summary>
		protected ThankYouLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouLayout']/constructor[@name='ThankYouLayout' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe ThankYouLayout (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Creation is skipped when the peer already has a Java object, which happens when Java
			// itself is constructing the layout.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Context is the only argument, and a null context is sent as a Java null.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __r = _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
				// The handle is bound between the start and finish calls, so the layout's Java
				// constructor completes against a peer that already owns the new object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouLayout']/constructor[@name='ThankYouLayout' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and (parameter[2][@type='android.util.AttributeSet'] or parameter[2][@type='com.android.internal.view.menu.MenuItemImpl'])]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe ThankYouLayout (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same two-step creation as the one-argument constructor; the signature string selects
			// the Java constructor that takes an AttributeSet.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// attrs is an interface, so its handle is read through a cast to Java.Lang.Object;
				// a null attrs becomes a Java null.
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
				var __r = _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouLayout']/constructor[@name='ThankYouLayout' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe ThankYouLayout (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
				// defStyleAttr is an int and is passed by value, so there is no reference to
				// release for it.
				__args [2] = new JniArgumentValue (defStyleAttr);
				var __r = _members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached callback delegate for Java calls to initValues, created the first time it is
		/// requested.
		/// </summary>
		static Delegate cb_initValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on InitValues; that name is how the runtime finds the
		/// path back into a C# override.
		/// </summary>
		static Delegate GetInitValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_Handler ()
		{
			if (cb_initValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_ == null)
				cb_initValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLIL_V) n_InitValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_);
			return cb_initValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_;
		}

		/// <summary>
		/// The arguments arrive as raw JNI values owned by the Java caller. Each object is looked
		/// up or wrapped with DoNotTransfer, the strings are copied into C# strings, and score
		/// comes through as an int unchanged, before the possibly overridden InitValues runs.
		/// </summary>
		static void n_InitValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_settings, IntPtr native_email, int score, IntPtr native_feedback)
		{
			global::Com.Wootric.Androidsdk.Views.Phone.ThankYouLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.ThankYouLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.Settings settings = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.Settings> (native_settings, JniHandleOwnership.DoNotTransfer);
			string email = JNIEnv.GetString (native_email, JniHandleOwnership.DoNotTransfer);
			string feedback = JNIEnv.GetString (native_feedback, JniHandleOwnership.DoNotTransfer);
			__this.InitValues (settings, email, score, feedback);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouLayout']/method[@name='initValues' and count(parameter)=4 and parameter[1][@type='com.wootric.androidsdk.objects.Settings'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.String']]"
		[Register ("initValues", "(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;ILjava/lang/String;)V", "GetInitValues_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ILjava_lang_String_Handler")]
		public virtual unsafe void InitValues (global::Com.Wootric.Androidsdk.Objects.Settings settings, string email, int score, string feedback)
		{
			// Both strings become Java local references before the call. Both are deleted in
			// finally, whether the call succeeds or throws.
			IntPtr native_email = JNIEnv.NewString (email);
			IntPtr native_feedback = JNIEnv.NewString (feedback);
			try {
				// The slot order must match the signature string: Settings, String, int, String.
				// For example, InitValues(s, e, 9, f) puts the int 9 in slot 2 and the two string
				// references in slots 1 and 3.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
				__args [1] = new JniArgumentValue (native_email);
				__args [2] = new JniArgumentValue (score);
				__args [3] = new JniArgumentValue (native_feedback);
				// Dispatches virtually when this is exactly ThankYouLayout and calls the Java
				// method directly for subclasses, so an override that calls base reaches Java
				// without recursing.
				_members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.InvokeVirtualVoidMethod ("initValues.(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;ILjava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_email);
				JNIEnv.DeleteLocalRef (native_feedback);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to setThankYouLayoutListener, built lazily by the handler
		/// below.
		/// </summary>
		static Delegate cb_setThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_;
#pragma warning disable 0169
		static Delegate GetSetThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_Handler ()
		{
			if (cb_setThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_ == null)
				cb_setThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_);
			return cb_setThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_;
		}

		/// <summary>
		/// Wraps the Java listener handle as IThankYouLayoutListener without taking ownership of
		/// it, then hands it to the C# method so that an override sees it.
		/// </summary>
		static void n_SetThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_thankYouLayoutListener)
		{
			global::Com.Wootric.Androidsdk.Views.Phone.ThankYouLayout __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.ThankYouLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener thankYouLayoutListener = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener> (native_thankYouLayoutListener, JniHandleOwnership.DoNotTransfer);
			__this.SetThankYouLayoutListener (thankYouLayoutListener);
		}
#pragma warning restore 0169

		/// <summary>
		/// A weak handle on the implementor that backs all six events. Because it is weak, this
		/// field alone does not keep the implementor alive; if the implementor has been collected,
		/// the next add makes a new one.
		/// </summary>
		WeakReference weak_implementor_SetThankYouLayoutListener;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='ThankYouLayout']/method[@name='setThankYouLayoutListener' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.views.ThankYouLayoutListener']]"
		[Register ("setThankYouLayoutListener", "(Lcom/wootric/androidsdk/views/ThankYouLayoutListener;)V", "GetSetThankYouLayoutListener_Lcom_wootric_androidsdk_views_ThankYouLayoutListener_Handler")]
		public virtual unsafe void SetThankYouLayoutListener (global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener thankYouLayoutListener)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null listener is sent as a Java null. The event remove paths rely on this to
			// detach the listener.
			__args [0] = new JniArgumentValue ((thankYouLayoutListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thankYouLayoutListener).Handle);
			try {
				_members_Lcom_wootric_androidsdk_views_phone_ThankYouLayout.InstanceMethods.InvokeVirtualVoidMethod ("setThankYouLayoutListener.(Lcom/wootric/androidsdk/views/ThankYouLayoutListener;)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Factory passed to EventHelper; the implementor is built with this layout as its
		/// constructor argument.
		/// </summary>
		global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor __CreateIThankYouLayoutListenerImplementor ()
		{
			return new global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor (this);
		}

		/// <summary>
		/// Each add goes through EventHelper. If there is no live implementor, EventHelper makes
		/// one with the factory and passes it to SetThankYouLayoutListener; it then appends value
		/// to OnDismissClickHandler. For example, adding two handlers in a row creates one
		/// implementor and sets the Java listener once.
		/// </summary>
		public event EventHandler DismissClick {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						__CreateIThankYouLayoutListenerImplementor,
						SetThankYouLayoutListener, 
						(__h) => __h.OnDismissClickHandler += value);
			}
			// Removing takes value out of OnDismissClickHandler. The Java listener is cleared with
			// null only when __IsEmpty reports the implementor empty.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor.__IsEmpty,
						(v) => SetThankYouLayoutListener (null),
						(__h) => __h.OnDismissClickHandler -= value);
			}
		}

		/// <summary>
		/// Shares the implementor with DismissClick, so an add here after a DismissClick add reuses
		/// the same Java listener instead of setting a new one.
		/// </summary>
		public event EventHandler FacebookBtnClick {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						__CreateIThankYouLayoutListenerImplementor,
						SetThankYouLayoutListener, 
						(__h) => __h.OnFacebookBtnClickHandler += value);
			}
			// Same remove path as DismissClick: the null setter runs only once __IsEmpty accepts
			// the implementor.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor.__IsEmpty,
						(v) => SetThankYouLayoutListener (null),
						(__h) => __h.OnFacebookBtnClickHandler -= value);
			}
		}

		/// <summary>
		/// Appends to OnFacebookLikeBtnClickHandler on the same shared implementor; the Java
		/// listener stays as it is if that implementor is still alive.
		/// </summary>
		public event EventHandler FacebookLikeBtnClick {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						__CreateIThankYouLayoutListenerImplementor,
						SetThankYouLayoutListener, 
						(__h) => __h.OnFacebookLikeBtnClickHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor.__IsEmpty,
						(v) => SetThankYouLayoutListener (null),
						(__h) => __h.OnFacebookLikeBtnClickHandler -= value);
			}
		}

		/// <summary>
		/// Declared as a plain EventHandler like the others, so handlers have no way to return a
		/// value to Java through this event.
		/// </summary>
		public event EventHandler ShouldShowSimpleDialog {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						__CreateIThankYouLayoutListenerImplementor,
						SetThankYouLayoutListener, 
						(__h) => __h.OnShouldShowSimpleDialogHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor.__IsEmpty,
						(v) => SetThankYouLayoutListener (null),
						(__h) => __h.OnShouldShowSimpleDialogHandler -= value);
			}
		}

		/// <summary>
		/// Same wiring as the other events; handlers go into OnThankYouActionClickHandler on the
		/// shared implementor.
		/// </summary>
		public event EventHandler ThankYouActionClick {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						__CreateIThankYouLayoutListenerImplementor,
						SetThankYouLayoutListener, 
						(__h) => __h.OnThankYouActionClickHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor.__IsEmpty,
						(v) => SetThankYouLayoutListener (null),
						(__h) => __h.OnThankYouActionClickHandler -= value);
			}
		}

		/// <summary>
		/// The last of the six events on the one implementor. Adding to any of them while no
		/// implementor is alive is what installs the Java listener.
		/// </summary>
		public event EventHandler TwitterBtnClick {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						__CreateIThankYouLayoutListenerImplementor,
						SetThankYouLayoutListener, 
						(__h) => __h.OnTwitterBtnClickHandler += value);
			}
			// Whichever event removes the last handler, this one included, the removal ends with
			// SetThankYouLayoutListener(null).
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor>(
						ref weak_implementor_SetThankYouLayoutListener, 
						global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerImplementor.__IsEmpty,
						(v) => SetThankYouLayoutListener (null),
						(__h) => __h.OnTwitterBtnClickHandler -= value);
			}
		}
	}
}
