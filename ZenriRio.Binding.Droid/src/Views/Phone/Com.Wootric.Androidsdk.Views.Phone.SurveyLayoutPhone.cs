/*
 * Exposes a Java phone survey layout view to .NET as a LinearLayout subclass, forwarding each
 * constructor, property getter and method across JNI to the Java member with the same registered
 * name and signature. Outbound calls go through the shared static _members table, which finds the
 * Java member and invokes it on this instance's handle. Inbound calls run the other way: for each
 * overridable Java method, a static Get...Handler lazily builds and caches a delegate to an n_
 * method, which recovers the managed instance from the Java reference and calls the virtual
 * managed member, so Java reaches a subclass override. Strings become JNI local references for the
 * length of a call and are released afterwards; object arguments travel as their handles, with
 * null sent as a zero handle.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views.Phone {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/views/phone/SurveyLayoutPhone", DoNotGenerateAcw=true)]
	public partial class SurveyLayoutPhone : global::Android.Widget.LinearLayout, global::Com.Wootric.Androidsdk.Views.ISurveyLayout, global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener, global::Java.Interop.IJavaPeerable {

		/// <summary>
		/// Wraps an existing Java object, and the ownership flag decides whether this wrapper takes
		/// over the given reference or leaves it with the caller. The GetObject calls in the n_
		/// methods below can reach this constructor when they need a managed wrapper for a Java
		/// reference.
		/// </summary>
		protected   SurveyLayoutPhone (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/constructor[@name='SurveyLayoutPhone' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe SurveyLayoutPhone (global::Android.Content.Context context)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer is already attached to this instance, so
			// construction stops here and no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			// The context is passed as its raw handle, and a null context becomes a zero handle,
			// which Java receives as null.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// Passing GetType() rather than this class lets a managed subclass be created as its
			// own Java type, so Java can reach its overrides.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
			// The new local reference is handed to this wrapper, which keeps its own reference
			// from then on. This must happen before FinishCreateInstance so the Java constructor
			// runs on an instance that is already bound.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java constructor that matches the signature on the object allocated above.
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/constructor[@name='SurveyLayoutPhone' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe SurveyLayoutPhone (global::Android.Content.Context context, global::Android.Util.IAttributeSet? attrs)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as in the one-argument constructor: an attached peer means nothing more
			// is built.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// A null attribute set is sent as a zero handle, the same way a null context is.
			__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/constructor[@name='SurveyLayoutPhone' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe SurveyLayoutPhone (global::Android.Content.Context context, global::Android.Util.IAttributeSet? attrs, int defStyleAttr)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
			// The style attribute is an int, so it is passed by value and leaves no reference to
			// release.
			__args [2] = new JniArgumentValue (defStyleAttr);
			// The same two-step creation as above, with the three-argument signature selecting the
			// matching Java constructor.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
		}

		/// <summary>
		/// Reads the email text from the Java object on every access, and nothing is cached on the
		/// managed side.
		/// </summary>
		public virtual unsafe string Email {
			[Register ("getEmail", "()Ljava/lang/String;", "GetGetEmailHandler")]
			get  {
				// GetString copies the Java string into a .NET string, and TransferLocalRef makes
				// it free the local reference that the call returned.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getEmail.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		/// <summary>
		/// Cached delegate for Java calls of getEmail that reach a managed override. It stays null
		/// until the handler is first requested.
		/// </summary>
		static Delegate? cb_getEmail;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on Email names this method, so the runtime looks it up by that
		/// name when a managed subclass overrides the getter. The delegate is built once and then
		/// reused.
		/// </summary>
		static Delegate GetGetEmailHandler ()
		{
			if (cb_getEmail == null)
				cb_getEmail = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEmail);
			return cb_getEmail;
		}

		/// <summary>
		/// Java calls this when getEmail dispatches to a managed override. It finds the managed
		/// instance for the Java reference and returns that instance's Email as a new Java string.
		/// </summary>
		static IntPtr n_GetEmail (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString returns a local reference that becomes the Java return value, which is why
			// it is not released here.
			return JNIEnv.NewString (__this.Email);
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads the feedback text from the Java object on each access, in the same way as Email.
		/// </summary>
		public virtual unsafe string Feedback {
			[Register ("getFeedback", "()Ljava/lang/String;", "GetGetFeedbackHandler")]
			get  {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getFeedback.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		static Delegate? cb_getFeedback;
#pragma warning disable 0169
		/// <summary>
		/// The same lazy, cached delegate setup as GetGetEmailHandler, here for getFeedback.
		/// </summary>
		static Delegate GetGetFeedbackHandler ()
		{
			if (cb_getFeedback == null)
				cb_getFeedback = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFeedback);
			return cb_getFeedback;
		}

		/// <summary>
		/// Reverse path of Feedback: it resolves the managed instance and hands that instance's
		/// value back to Java as a new string.
		/// </summary>
		static IntPtr n_GetFeedback (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Feedback);
		}
#pragma warning restore 0169

		/// <summary>
		/// The score is a plain int, so the Java call returns it directly with no reference
		/// handling.
		/// </summary>
		public virtual unsafe int SelectedScore {
			[Register ("getSelectedScore", "()I", "GetGetSelectedScoreHandler")]
			get  {
				return _members.InstanceMethods.InvokeVirtualInt32Method ("getSelectedScore.()I", this, null);
			}
		}
		
		static Delegate? cb_getSelectedScore;
#pragma warning disable 0169
		/// <summary>
		/// Builds the getSelectedScore delegate on the first request and reuses it after that.
		/// </summary>
		static Delegate GetGetSelectedScoreHandler ()
		{
			if (cb_getSelectedScore == null)
				cb_getSelectedScore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetSelectedScore);
			return cb_getSelectedScore;
		}

		/// <summary>
		/// Returns the managed override's score to Java unchanged.
		/// </summary>
		static int n_GetSelectedScore (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.SelectedScore;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for Java calls of initWithSettings that reach a managed override.
		/// </summary>
		static Delegate? cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetInitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_Handler ()
		{
			if (cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ == null)
				cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_InitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_);
			return cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts both Java arguments to managed values before calling InitWithSettings.
		/// DoNotTransfer leaves the incoming references owned by the Java caller.
		/// </summary>
		static void n_InitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_settings, IntPtr native_email)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var settings = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Objects.Settings> (native_settings, JniHandleOwnership.DoNotTransfer)!;
			string? email = JNIEnv.GetString (native_email, JniHandleOwnership.DoNotTransfer);
			// The ! operators only affect compile-time nullability checks and do not test the
			// values at run time.
			__this.InitWithSettings (settings!, email!);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='initWithSettings' and count(parameter)=2 and parameter[1][@type='com.wootric.androidsdk.objects.Settings'] and parameter[2][@type='java.lang.String']]"
		[Register ("initWithSettings", "(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;)V", "GetInitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_Handler")]
		public virtual unsafe void InitWithSettings (global::Com.Wootric.Androidsdk.Objects.Settings? settings, string email)
		{
			// The email is copied into a Java string, and this method owns its local reference.
			IntPtr native_email = JNIEnv.NewString (email);
			// The try/finally frees that reference even when the Java call throws, so repeated
			// calls do not leave local references behind.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null settings object is passed as a zero handle, and the slot order of
				// settings first and email second matches the signature.
				__args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
				__args [1] = new JniArgumentValue (native_email);
				// The virtual dispatcher lets a managed subclass that calls this as base reach the
				// Java implementation instead of looping back into its own override.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("initWithSettings.(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_email);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls of onDismissClick that reach a managed override.
		/// </summary>
		static Delegate? cb_onDismissClick;
#pragma warning disable 0169
		static Delegate GetOnDismissClickHandler ()
		{
			if (cb_onDismissClick == null)
				cb_onDismissClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnDismissClick);
			return cb_onDismissClick;
		}

		/// <summary>
		/// Resolves the managed instance and runs its OnDismissClick.
		/// </summary>
		static void n_OnDismissClick (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnDismissClick ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onDismissClick' and count(parameter)=0]"
		[Register ("onDismissClick", "()V", "GetOnDismissClickHandler")]
		public virtual unsafe void OnDismissClick ()
		{
			// There are no arguments, so null takes the place of an argument array.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onDismissClick.()V", this, null);
		}

		static Delegate? cb_onFacebookBtnClick;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the delegate for onFacebookBtnClick and reuses it afterwards.
		/// </summary>
		static Delegate GetOnFacebookBtnClickHandler ()
		{
			if (cb_onFacebookBtnClick == null)
				cb_onFacebookBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookBtnClick);
			return cb_onFacebookBtnClick;
		}

		/// <summary>
		/// Routes a Java call of onFacebookBtnClick to the managed instance's virtual method.
		/// </summary>
		static void n_OnFacebookBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFacebookBtnClick ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onFacebookBtnClick' and count(parameter)=0]"
		[Register ("onFacebookBtnClick", "()V", "GetOnFacebookBtnClickHandler")]
		public virtual unsafe void OnFacebookBtnClick ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onFacebookBtnClick.()V", this, null);
		}

		static Delegate? cb_onFacebookLikeBtnClick;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the delegate for onFacebookLikeBtnClick and reuses it afterwards.
		/// </summary>
		static Delegate GetOnFacebookLikeBtnClickHandler ()
		{
			if (cb_onFacebookLikeBtnClick == null)
				cb_onFacebookLikeBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookLikeBtnClick);
			return cb_onFacebookLikeBtnClick;
		}

		/// <summary>
		/// Routes a Java call of onFacebookLikeBtnClick to the managed instance's virtual method.
		/// </summary>
		static void n_OnFacebookLikeBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFacebookLikeBtnClick ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onFacebookLikeBtnClick' and count(parameter)=0]"
		[Register ("onFacebookLikeBtnClick", "()V", "GetOnFacebookLikeBtnClickHandler")]
		public virtual unsafe void OnFacebookLikeBtnClick ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onFacebookLikeBtnClick.()V", this, null);
		}

		/// <summary>
		/// Cached delegate for onScoreChanged, the one callback here that carries values.
		/// </summary>
		static Delegate? cb_onScoreChanged_II;
#pragma warning disable 0169
		static Delegate GetOnScoreChanged_IIHandler ()
		{
			if (cb_onScoreChanged_II == null)
				cb_onScoreChanged_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_OnScoreChanged_II);
			return cb_onScoreChanged_II;
		}

		/// <summary>
		/// Both scores arrive as plain ints and are passed on in the same order, old score first
		/// and new score second.
		/// </summary>
		static void n_OnScoreChanged_II (IntPtr jnienv, IntPtr native__this, int oldScore, int newScore)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnScoreChanged (oldScore, newScore);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onScoreChanged' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("onScoreChanged", "(II)V", "GetOnScoreChanged_IIHandler")]
		public virtual unsafe void OnScoreChanged (int oldScore, int newScore)
		{
			// Slot 0 holds the old score and slot 1 the new one, as the (II) signature expects.
			// Swapping them would swap the two values on the Java side.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (oldScore);
			__args [1] = new JniArgumentValue (newScore);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onScoreChanged.(II)V", this, __args);
		}

		static Delegate? cb_onShouldShowSimpleDialog;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the delegate for onShouldShowSimpleDialog and reuses it afterwards.
		/// </summary>
		static Delegate GetOnShouldShowSimpleDialogHandler ()
		{
			if (cb_onShouldShowSimpleDialog == null)
				cb_onShouldShowSimpleDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnShouldShowSimpleDialog);
			return cb_onShouldShowSimpleDialog;
		}

		/// <summary>
		/// Routes a Java call of onShouldShowSimpleDialog to the managed instance's virtual method.
		/// </summary>
		static void n_OnShouldShowSimpleDialog (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnShouldShowSimpleDialog ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onShouldShowSimpleDialog' and count(parameter)=0]"
		[Register ("onShouldShowSimpleDialog", "()V", "GetOnShouldShowSimpleDialogHandler")]
		public virtual unsafe void OnShouldShowSimpleDialog ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onShouldShowSimpleDialog.()V", this, null);
		}

		static Delegate? cb_onThankYouActionClick;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the delegate for onThankYouActionClick and reuses it afterwards.
		/// </summary>
		static Delegate GetOnThankYouActionClickHandler ()
		{
			if (cb_onThankYouActionClick == null)
				cb_onThankYouActionClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnThankYouActionClick);
			return cb_onThankYouActionClick;
		}

		/// <summary>
		/// Routes a Java call of onThankYouActionClick to the managed instance's virtual method.
		/// </summary>
		static void n_OnThankYouActionClick (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnThankYouActionClick ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onThankYouActionClick' and count(parameter)=0]"
		[Register ("onThankYouActionClick", "()V", "GetOnThankYouActionClickHandler")]
		public virtual unsafe void OnThankYouActionClick ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onThankYouActionClick.()V", this, null);
		}

		static Delegate? cb_onTwitterBtnClick;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the delegate for onTwitterBtnClick and reuses it afterwards.
		/// </summary>
		static Delegate GetOnTwitterBtnClickHandler ()
		{
			if (cb_onTwitterBtnClick == null)
				cb_onTwitterBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnTwitterBtnClick);
			return cb_onTwitterBtnClick;
		}

		/// <summary>
		/// Routes a Java call of onTwitterBtnClick to the managed instance's virtual method.
		/// </summary>
		static void n_OnTwitterBtnClick (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnTwitterBtnClick ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='onTwitterBtnClick' and count(parameter)=0]"
		[Register ("onTwitterBtnClick", "()V", "GetOnTwitterBtnClickHandler")]
		public virtual unsafe void OnTwitterBtnClick ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onTwitterBtnClick.()V", this, null);
		}

		/// <summary>
		/// Cached delegate for Java calls of setSurveyLayoutListener that reach a managed override.
		/// </summary>
		static Delegate? cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
#pragma warning disable 0169
		static Delegate GetSetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_Handler ()
		{
			if (cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ == null)
				cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_);
			return cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
		}

		/// <summary>
		/// Wraps the incoming Java listener as the managed interface before calling
		/// SetSurveyLayoutListener.
		/// </summary>
		static void n_SetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_surveyLayoutListener)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var surveyLayoutListener = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (native_surveyLayoutListener, JniHandleOwnership.DoNotTransfer)!;
			__this.SetSurveyLayoutListener (surveyLayoutListener!);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='setSurveyLayoutListener' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.views.SurveyLayoutListener']]"
		[Register ("setSurveyLayoutListener", "(Lcom/wootric/androidsdk/views/SurveyLayoutListener;)V", "GetSetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_Handler")]
		public virtual unsafe void SetSurveyLayoutListener (global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener surveyLayoutListener)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The listener is cast to Java.Lang.Object to get its handle, so an implementation
			// that is not a Java.Lang.Object throws InvalidCastException. Null is sent as a zero
			// handle.
			__args [0] = new JniArgumentValue ((surveyLayoutListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) surveyLayoutListener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("setSurveyLayoutListener.(Lcom/wootric/androidsdk/views/SurveyLayoutListener;)V", this, __args);
		}

		static Delegate? cb_showThankYouLayout;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the delegate for showThankYouLayout and reuses it afterwards.
		/// </summary>
		static Delegate GetShowThankYouLayoutHandler ()
		{
			if (cb_showThankYouLayout == null)
				cb_showThankYouLayout = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ShowThankYouLayout);
			return cb_showThankYouLayout;
		}

		/// <summary>
		/// Routes a Java call of showThankYouLayout to the managed instance's virtual method.
		/// </summary>
		static void n_ShowThankYouLayout (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Wootric.Androidsdk.Views.Phone.SurveyLayoutPhone> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ShowThankYouLayout ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='SurveyLayoutPhone']/method[@name='showThankYouLayout' and count(parameter)=0]"
		[Register ("showThankYouLayout", "()V", "GetShowThankYouLayoutHandler")]
		public virtual unsafe void ShowThankYouLayout ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("showThankYouLayout.()V", this, null);
		}

		/// <summary>
		/// JNI class reference for this type, read from the shared member table.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Shared lookup table for every JNI call in this class. It binds the Java class name to
		/// this managed type, and all constructors, getters and methods above resolve their Java
		/// members through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/phone/SurveyLayoutPhone", typeof (SurveyLayoutPhone));

		/// <summary>
		/// Gives the base classes this type's table, so inherited members resolve against the right
		/// Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the base wrapper this class's Java class and
		/// managed type, which it uses when choosing between virtual and non-virtual Java calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

	}
}
