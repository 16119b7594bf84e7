/*
 * Exposes a Java class to managed code through JNI. Managed code can create it, get and set its
 * follow-up question and placeholder strings, set per-name variants and string maps, ask for text
 * by score, and write it to a Parcel. Calls from managed code go through the shared static
 * _members table, which finds each Java method by a name-plus-descriptor key and invokes it on the
 * Java object behind Handle. Calls the other way, from Java, reach the same virtual members
 * through static n_ callbacks that each Register attribute names. The JNI local references made
 * for string and map arguments are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Objects
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/objects/WootricCustomMessage", DoNotGenerateAcw=true)]
	public partial class WootricCustomMessage : global::Java.Lang.Object, global::Android.OS.IParcelable {
		/// <summary>
		/// Reads the Java static CREATOR field by its name and JNI type descriptor on every access,
		/// with no caching. The local reference it returns is handed to GetObject with
		/// TransferLocalRef, so the wrapper takes ownership and each read releases its own
		/// reference.
		/// </summary>
		[global::Android.Runtime.Register ("CREATOR")]
		public static global::Android.OS.IParcelableCreator Creator {
			get { return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (_members.StaticFields.GetObjectValue ("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef); }
		}

		/// <summary>
		/// Raw JNI handle of the Java class that _members resolved. The new modifier hides the base
		/// class member of the same name, so code in this class gets this class and not the base
		/// one.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Object machinery this type's member table, so inherited operations look
		/// up methods on this Java class and not on java.lang.Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Both threshold members report this binding's own Java class and managed type. The base
		/// runtime compares them with an instance's actual type when it decides how to dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object instead of constructing a new one.
		/// transfer decides whether the new wrapper takes ownership of javaReference or leaves it
		/// with the caller.
		/// </summary>
		protected WootricCustomMessage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/constructor[@name='WootricCustomMessage' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe WootricCustomMessage () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI descriptor of the Java no-argument constructor that returns void, used as the
			// lookup key for the constructor.
			const string __id = "()V";

			// When a Handle is already set, the Java peer already exists, for example because the
			// object is being activated from the Java side. Returning here avoids creating a
			// second Java object for the same managed instance.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// The actual runtime type is passed so that a managed subclass gets an instance of
				// its own Java class and not of the base class. The result is a local reference
				// that is not yet tied to this object.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				// TransferLocalRef lets the wrapper take over the local reference from
				// StartCreateInstance and keep its own reference, so nothing is left to delete
				// here.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs after SetHandle so the managed peer is already linked to the Java object
				// when the Java constructor body runs. Java code in the constructor that calls
				// overridden members can then find this instance.
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached callback delegate for Java-side calls to getFollowupQuestion. It stays null until
		/// the handler method first asks for it.
		/// </summary>
		static Delegate? cb_getFollowupQuestion;
#pragma warning disable 0169
		/// <summary>
		/// Found by name through the Register attribute on the FollowupQuestion getter. It builds
		/// the delegate on first request and returns the cached one afterwards. There is no lock,
		/// so two threads making the first call together may each build one, and the later
		/// assignment wins.
		/// </summary>
		static Delegate GetGetFollowupQuestionHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps the n_ method in the runtime's handling for
			// calls that cross from native code into managed code.
			if (cb_getFollowupQuestion == null)
				cb_getFollowupQuestion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFollowupQuestion);
			return cb_getFollowupQuestion;
		}

		/// <summary>
		/// Entry point when Java calls getFollowupQuestion on an object that has a managed peer. It
		/// finds the peer, reads the virtual property so any managed override runs, and returns a
		/// new Java string as a local reference to the JNI caller.
		/// </summary>
		static IntPtr n_GetFollowupQuestion (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because native__this belongs to the JNI caller, so the wrapper
			// must not delete it.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.FollowupQuestion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached callback delegate for Java-side calls to setFollowupQuestion. It is filled lazily
		/// by the handler below.
		/// </summary>
		static Delegate? cb_setFollowupQuestion_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy build-and-cache pattern as the getter handler. The _JniMarshal_PPL_V delegate
		/// type matches a callback that takes two pointers and one reference and returns nothing.
		/// </summary>
		static Delegate GetSetFollowupQuestion_Ljava_lang_String_Handler ()
		{
			if (cb_setFollowupQuestion_Ljava_lang_String_ == null)
				cb_setFollowupQuestion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetFollowupQuestion_Ljava_lang_String_);
			return cb_setFollowupQuestion_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point when Java calls setFollowupQuestion. It turns the incoming Java string into
		/// a managed string and assigns it through the virtual property, so a managed override sees
		/// the value.
		/// </summary>
		static void n_SetFollowupQuestion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_followupQuestion)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// GetString copies the Java string into managed text with DoNotTransfer, which leaves
			// the caller's reference alive for the caller to release.
			string? followupQuestion = JNIEnv.GetString (native_followupQuestion, JniHandleOwnership.DoNotTransfer);
			__this.FollowupQuestion = followupQuestion;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='getFollowupQuestion' and count(parameter)=0]"
		public virtual unsafe string? FollowupQuestion {
			// Ties this getter to the Java getFollowupQuestion method and to the handler that Java
			// uses to call back into managed overrides.
			[Register ("getFollowupQuestion", "()Ljava/lang/String;", "GetGetFollowupQuestionHandler")]
			get {
				// The key joins the Java method name with its JNI descriptor. _members resolves
				// and caches the method ID under this exact string, so both parts must match the
				// Java method.
				const string __id = "getFollowupQuestion.()Ljava/lang/String;";
				try {
					// Chooses a virtual or non-virtual Java call depending on whether the instance
					// is exactly this type. This lets a managed override call the base getter
					// without the call coming back into itself.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Converts the returned reference to managed text. TransferLocalRef deletes
					// the local reference once the text is copied.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Ties the setter to setFollowupQuestion and to the handler that builds the
			// Java-to-managed callback.
			[Register ("setFollowupQuestion", "(Ljava/lang/String;)V", "GetSetFollowupQuestion_Ljava_lang_String_Handler")]
			set {
				const string __id = "setFollowupQuestion.(Ljava/lang/String;)V";
				// Creates a JNI local reference holding the string argument. It must be deleted in
				// the finally block below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// A one-slot argument array on the stack. It is valid only for the duration of
					// this call, which is all the JNI invocation needs.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Deleting in finally releases the local reference even when the Java method
					// throws. Without it, repeated calls on a long-lived thread would pile up
					// local references.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached callback delegate for Java-side calls to getPlaceholderText. It is null until the
		/// handler first runs.
		/// </summary>
		static Delegate? cb_getPlaceholderText;
#pragma warning disable 0169
		/// <summary>
		/// Builds the getPlaceholderText callback once and reuses it. This handler's name is the
		/// third argument of the getter's Register attribute.
		/// </summary>
		static Delegate GetGetPlaceholderTextHandler ()
		{
			if (cb_getPlaceholderText == null)
				cb_getPlaceholderText = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPlaceholderText);
			return cb_getPlaceholderText;
		}

		/// <summary>
		/// Java-to-managed path for getPlaceholderText. It reads the possibly overridden
		/// PlaceholderText property and returns a fresh local string reference to the Java caller.
		/// </summary>
		static IntPtr n_GetPlaceholderText (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.PlaceholderText);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached callback delegate for setPlaceholderText. It is filled on the first request.
		/// </summary>
		static Delegate? cb_setPlaceholderText_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the setPlaceholderText callback delegate.
		/// </summary>
		static Delegate GetSetPlaceholderText_Ljava_lang_String_Handler ()
		{
			if (cb_setPlaceholderText_Ljava_lang_String_ == null)
				cb_setPlaceholderText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPlaceholderText_Ljava_lang_String_);
			return cb_setPlaceholderText_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setPlaceholderText. It copies the Java string and routes it
		/// through the virtual setter.
		/// </summary>
		static void n_SetPlaceholderText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_placeholderText)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? placeholderText = JNIEnv.GetString (native_placeholderText, JniHandleOwnership.DoNotTransfer);
			__this.PlaceholderText = placeholderText;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='getPlaceholderText' and count(parameter)=0]"
		public virtual unsafe string? PlaceholderText {
			// Follows the same getter pattern as FollowupQuestion, keyed by the getPlaceholderText
			// descriptor.
			[Register ("getPlaceholderText", "()Ljava/lang/String;", "GetGetPlaceholderTextHandler")]
			get {
				// The lookup key must match the Java method's name and its descriptor, which takes
				// no arguments and returns a String.
				const string __id = "getPlaceholderText.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef frees the result's local reference after the managed copy
					// is made.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Binds the setter to setPlaceholderText and its callback handler.
			[Register ("setPlaceholderText", "(Ljava/lang/String;)V", "GetSetPlaceholderText_Ljava_lang_String_Handler")]
			set {
				const string __id = "setPlaceholderText.(Ljava/lang/String;)V";
				// Local reference for the argument. The finally block deletes it whether or not
				// the call succeeds.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached callback delegate for describeContents, used when Java calls it on a managed
		/// subclass.
		/// </summary>
		static Delegate? cb_describeContents;
#pragma warning disable 0169
		/// <summary>
		/// Builds the describeContents callback delegate once and returns the cached one
		/// afterwards.
		/// </summary>
		static Delegate GetDescribeContentsHandler ()
		{
			if (cb_describeContents == null)
				cb_describeContents = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_DescribeContents);
			return cb_describeContents;
		}

		/// <summary>
		/// Returns the managed override's result straight to Java. An int needs no reference
		/// conversion or cleanup.
		/// </summary>
		static int n_DescribeContents (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.DescribeContents ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='describeContents' and count(parameter)=0]"
		[Register ("describeContents", "()I", "GetDescribeContentsHandler")]
		public virtual unsafe int DescribeContents ()
		{
			// The lookup key for describeContents, a method with no parameters that returns an
			// int.
			const string __id = "describeContents.()I";
			try {
				// The Int32 invoke returns the primitive value directly, so nothing needs to be
				// released.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register ("fromJson", "(Lorg/json/JSONObject;)Lcom/wootric/androidsdk/objects/WootricCustomMessage;", "")]
		public static unsafe global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage FromJson (global::Org.Json.JSONObject customMessagesJson)
		{
			// A static Java factory that takes a JSONObject and returns an instance of this class.
			// The descriptor encodes both the parameter type and the return type.
			const string __id = "fromJson.(Lorg/json/JSONObject;)Lcom/wootric/androidsdk/objects/WootricCustomMessage;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null managed argument is passed as a zero handle, which Java receives as null.
				// Otherwise the existing Java peer's handle is passed without being copied.
				__args [0] = new JniArgumentValue ((customMessagesJson == null) ? IntPtr.Zero : ((global::Java.Lang.Object) customMessagesJson).Handle);
				// StaticMethods invokes the method on the class itself, so there is no instance
				// argument.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// GetObject wraps the returned Java object and reuses a registered managed peer
				// when one exists. TransferLocalRef takes over the local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

		/// <summary>
		/// Cached callback delegate for getFollowupQuestionForScore.
		/// </summary>
		static Delegate? cb_getFollowupQuestionForScore_ILjava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the three-argument callback. Its marshal type has an int, a reference and
		/// an int between the two leading pointers, and a reference as the return.
		/// </summary>
		static Delegate GetGetFollowupQuestionForScore_ILjava_lang_String_IHandler ()
		{
			if (cb_getFollowupQuestionForScore_ILjava_lang_String_I == null)
				cb_getFollowupQuestionForScore_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILI_L) n_GetFollowupQuestionForScore_ILjava_lang_String_I);
			return cb_getFollowupQuestionForScore_ILjava_lang_String_I;
		}

		/// <summary>
		/// Java-to-managed path for getFollowupQuestionForScore. Only surveyType needs conversion.
		/// The two int arguments arrive as plain values.
		/// </summary>
		static IntPtr n_GetFollowupQuestionForScore_ILjava_lang_String_I (IntPtr jnienv, IntPtr native__this, int scoreValue, IntPtr native_surveyType, int surveyTypeScale)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? surveyType = JNIEnv.GetString (native_surveyType, JniHandleOwnership.DoNotTransfer);
			// The managed result goes back to Java as a new local string reference.
			return JNIEnv.NewString (__this.GetFollowupQuestionForScore (scoreValue, surveyType, surveyTypeScale));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='getFollowupQuestionForScore' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int']]"
		[Register ("getFollowupQuestionForScore", "(ILjava/lang/String;I)Ljava/lang/String;", "GetGetFollowupQuestionForScore_ILjava_lang_String_IHandler")]
		public virtual unsafe string? GetFollowupQuestionForScore (int scoreValue, string? surveyType, int surveyTypeScale)
		{
			// The descriptor fixes the argument order as an int, a String and an int, and this
			// order must match the __args slots below.
			const string __id = "getFollowupQuestionForScore.(ILjava/lang/String;I)Ljava/lang/String;";
			var native_surveyType = JNIEnv.NewString (surveyType);
			try {
				// For example, the call GetFollowupQuestionForScore(9, s, 10) fills slot 0 with 9,
				// slot 1 with the JNI handle for s and slot 2 with 10.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (scoreValue);
				__args [1] = new JniArgumentValue (native_surveyType);
				__args [2] = new JniArgumentValue (surveyTypeScale);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Only the string argument made a local reference, so it is the only one released.
				// The ints need no cleanup.
				JNIEnv.DeleteLocalRef (native_surveyType);
			}
		}

		/// <summary>
		/// Cached callback delegate for getPlaceholderForScore.
		/// </summary>
		static Delegate? cb_getPlaceholderForScore_ILjava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Builds the getPlaceholderForScore callback on first use. Its marshal shape is the same
		/// as the follow-up question variant.
		/// </summary>
		static Delegate GetGetPlaceholderForScore_ILjava_lang_String_IHandler ()
		{
			if (cb_getPlaceholderForScore_ILjava_lang_String_I == null)
				cb_getPlaceholderForScore_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILI_L) n_GetPlaceholderForScore_ILjava_lang_String_I);
			return cb_getPlaceholderForScore_ILjava_lang_String_I;
		}

		/// <summary>
		/// Java-to-managed path. It converts surveyType and calls the virtual
		/// GetPlaceholderForScore, so a managed override decides the result.
		/// </summary>
		static IntPtr n_GetPlaceholderForScore_ILjava_lang_String_I (IntPtr jnienv, IntPtr native__this, int scoreValue, IntPtr native_surveyType, int surveyTypeScale)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? surveyType = JNIEnv.GetString (native_surveyType, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetPlaceholderForScore (scoreValue, surveyType, surveyTypeScale));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='getPlaceholderForScore' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int']]"
		[Register ("getPlaceholderForScore", "(ILjava/lang/String;I)Ljava/lang/String;", "GetGetPlaceholderForScore_ILjava_lang_String_IHandler")]
		public virtual unsafe string? GetPlaceholderForScore (int scoreValue, string? surveyType, int surveyTypeScale)
		{
			// Uses the same signature shape as GetFollowupQuestionForScore, with the slots ordered
			// as score, survey type, then scale.
			const string __id = "getPlaceholderForScore.(ILjava/lang/String;I)Ljava/lang/String;";
			var native_surveyType = JNIEnv.NewString (surveyType);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (scoreValue);
				__args [1] = new JniArgumentValue (native_surveyType);
				__args [2] = new JniArgumentValue (surveyTypeScale);
				// Virtual-or-non-virtual dispatch as in the property getters. The returned string
				// reference is converted and freed on the next line.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Frees the surveyType local reference whatever the outcome of the Java call.
				JNIEnv.DeleteLocalRef (native_surveyType);
			}
		}

		/// <summary>
		/// Cached callback delegate for setDetractorFollowupQuestion.
		/// </summary>
		static Delegate? cb_setDetractorFollowupQuestion_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the setDetractorFollowupQuestion callback.
		/// </summary>
		static Delegate GetSetDetractorFollowupQuestion_Ljava_lang_String_Handler ()
		{
			if (cb_setDetractorFollowupQuestion_Ljava_lang_String_ == null)
				cb_setDetractorFollowupQuestion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDetractorFollowupQuestion_Ljava_lang_String_);
			return cb_setDetractorFollowupQuestion_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path. It copies the argument string and calls the virtual managed
		/// method.
		/// </summary>
		static void n_SetDetractorFollowupQuestion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_detractorFollowupQuestion)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? detractorFollowupQuestion = JNIEnv.GetString (native_detractorFollowupQuestion, JniHandleOwnership.DoNotTransfer);
			__this.SetDetractorFollowupQuestion (detractorFollowupQuestion);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setDetractorFollowupQuestion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDetractorFollowupQuestion", "(Ljava/lang/String;)V", "GetSetDetractorFollowupQuestion_Ljava_lang_String_Handler")]
		public virtual unsafe void SetDetractorFollowupQuestion (string? detractorFollowupQuestion)
		{
			const string __id = "setDetractorFollowupQuestion.(Ljava/lang/String;)V";
			// Local reference for the string argument, deleted in the finally block.
			var native_detractorFollowupQuestion = JNIEnv.NewString (detractorFollowupQuestion);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_detractorFollowupQuestion);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_detractorFollowupQuestion);
			}
		}

		/// <summary>
		/// Cached callback delegate for setDetractorPlaceholderText.
		/// </summary>
		static Delegate? cb_setDetractorPlaceholderText_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the setDetractorPlaceholderText callback once and reuses it.
		/// </summary>
		static Delegate GetSetDetractorPlaceholderText_Ljava_lang_String_Handler ()
		{
			if (cb_setDetractorPlaceholderText_Ljava_lang_String_ == null)
				cb_setDetractorPlaceholderText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDetractorPlaceholderText_Ljava_lang_String_);
			return cb_setDetractorPlaceholderText_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setDetractorPlaceholderText, routed through the virtual method.
		/// </summary>
		static void n_SetDetractorPlaceholderText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_detractorPlaceholderText)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? detractorPlaceholderText = JNIEnv.GetString (native_detractorPlaceholderText, JniHandleOwnership.DoNotTransfer);
			__this.SetDetractorPlaceholderText (detractorPlaceholderText);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setDetractorPlaceholderText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDetractorPlaceholderText", "(Ljava/lang/String;)V", "GetSetDetractorPlaceholderText_Ljava_lang_String_Handler")]
		public virtual unsafe void SetDetractorPlaceholderText (string? detractorPlaceholderText)
		{
			const string __id = "setDetractorPlaceholderText.(Ljava/lang/String;)V";
			// Local string reference that exists only for this call.
			var native_detractorPlaceholderText = JNIEnv.NewString (detractorPlaceholderText);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_detractorPlaceholderText);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_detractorPlaceholderText);
			}
		}

		/// <summary>
		/// Cached callback delegate for setFollowupQuestionsList.
		/// </summary>
		static Delegate? cb_setFollowupQuestionsList_Ljava_util_HashMap_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the map-setter callback. Its marshal shape is a single reference argument.
		/// </summary>
		static Delegate GetSetFollowupQuestionsList_Ljava_util_HashMap_Handler ()
		{
			if (cb_setFollowupQuestionsList_Ljava_util_HashMap_ == null)
				cb_setFollowupQuestionsList_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetFollowupQuestionsList_Ljava_util_HashMap_);
			return cb_setFollowupQuestionsList_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Java-to-managed path. It wraps the incoming Java map as an IDictionary of string to
		/// string without taking ownership of the caller's reference.
		/// </summary>
		static void n_SetFollowupQuestionsList_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_followupQuestionsList)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			IDictionary<string, string>? followupQuestionsList = Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_followupQuestionsList, JniHandleOwnership.DoNotTransfer);
			__this.SetFollowupQuestionsList (followupQuestionsList);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setFollowupQuestionsList' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("setFollowupQuestionsList", "(Ljava/util/HashMap;)V", "GetSetFollowupQuestionsList_Ljava_util_HashMap_Handler")]
		public virtual unsafe void SetFollowupQuestionsList (IDictionary<string, string>? followupQuestionsList)
		{
			// The descriptor declares a java.util.HashMap parameter, so the argument passed must
			// be a Java HashMap.
			const string __id = "setFollowupQuestionsList.(Ljava/util/HashMap;)V";
			// Turns the managed dictionary into a JNI local reference to a Java map for the call.
			// That reference is deleted in finally.
			var native_followupQuestionsList = Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (followupQuestionsList);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_followupQuestionsList);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Releases the map's local reference after the Java call returns or throws.
				JNIEnv.DeleteLocalRef (native_followupQuestionsList);
			}
		}

		/// <summary>
		/// Cached callback delegate for setPassiveFollowupQuestion.
		/// </summary>
		static Delegate? cb_setPassiveFollowupQuestion_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the setPassiveFollowupQuestion callback delegate on first request.
		/// </summary>
		static Delegate GetSetPassiveFollowupQuestion_Ljava_lang_String_Handler ()
		{
			if (cb_setPassiveFollowupQuestion_Ljava_lang_String_ == null)
				cb_setPassiveFollowupQuestion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPassiveFollowupQuestion_Ljava_lang_String_);
			return cb_setPassiveFollowupQuestion_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setPassiveFollowupQuestion. It copies the string and calls the
		/// virtual method.
		/// </summary>
		static void n_SetPassiveFollowupQuestion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_passiveFollowupQuestion)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? passiveFollowupQuestion = JNIEnv.GetString (native_passiveFollowupQuestion, JniHandleOwnership.DoNotTransfer);
			__this.SetPassiveFollowupQuestion (passiveFollowupQuestion);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setPassiveFollowupQuestion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setPassiveFollowupQuestion", "(Ljava/lang/String;)V", "GetSetPassiveFollowupQuestion_Ljava_lang_String_Handler")]
		public virtual unsafe void SetPassiveFollowupQuestion (string? passiveFollowupQuestion)
		{
			const string __id = "setPassiveFollowupQuestion.(Ljava/lang/String;)V";
			// Local string reference, released in finally.
			var native_passiveFollowupQuestion = JNIEnv.NewString (passiveFollowupQuestion);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_passiveFollowupQuestion);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_passiveFollowupQuestion);
			}
		}

		/// <summary>
		/// Cached callback delegate for setPassivePlaceholderText.
		/// </summary>
		static Delegate? cb_setPassivePlaceholderText_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the setPassivePlaceholderText callback.
		/// </summary>
		static Delegate GetSetPassivePlaceholderText_Ljava_lang_String_Handler ()
		{
			if (cb_setPassivePlaceholderText_Ljava_lang_String_ == null)
				cb_setPassivePlaceholderText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPassivePlaceholderText_Ljava_lang_String_);
			return cb_setPassivePlaceholderText_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setPassivePlaceholderText, routed through the virtual method.
		/// </summary>
		static void n_SetPassivePlaceholderText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_passivePlaceholderText)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? passivePlaceholderText = JNIEnv.GetString (native_passivePlaceholderText, JniHandleOwnership.DoNotTransfer);
			__this.SetPassivePlaceholderText (passivePlaceholderText);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setPassivePlaceholderText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setPassivePlaceholderText", "(Ljava/lang/String;)V", "GetSetPassivePlaceholderText_Ljava_lang_String_Handler")]
		public virtual unsafe void SetPassivePlaceholderText (string? passivePlaceholderText)
		{
			const string __id = "setPassivePlaceholderText.(Ljava/lang/String;)V";
			// Local string reference that exists only for this invocation.
			var native_passivePlaceholderText = JNIEnv.NewString (passivePlaceholderText);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_passivePlaceholderText);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_passivePlaceholderText);
			}
		}

		/// <summary>
		/// Cached callback delegate for setPlaceholderTextsList.
		/// </summary>
		static Delegate? cb_setPlaceholderTextsList_Ljava_util_HashMap_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the setPlaceholderTextsList callback once.
		/// </summary>
		static Delegate GetSetPlaceholderTextsList_Ljava_util_HashMap_Handler ()
		{
			if (cb_setPlaceholderTextsList_Ljava_util_HashMap_ == null)
				cb_setPlaceholderTextsList_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPlaceholderTextsList_Ljava_util_HashMap_);
			return cb_setPlaceholderTextsList_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Java-to-managed path. It wraps the incoming map with DoNotTransfer and passes it to the
		/// virtual method.
		/// </summary>
		static void n_SetPlaceholderTextsList_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_placeholderTextsList)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			IDictionary<string, string>? placeholderTextsList = Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_placeholderTextsList, JniHandleOwnership.DoNotTransfer);
			__this.SetPlaceholderTextsList (placeholderTextsList);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setPlaceholderTextsList' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("setPlaceholderTextsList", "(Ljava/util/HashMap;)V", "GetSetPlaceholderTextsList_Ljava_util_HashMap_Handler")]
		public virtual unsafe void SetPlaceholderTextsList (IDictionary<string, string>? placeholderTextsList)
		{
			// Like the follow-up list setter, this method requires a Java HashMap of strings.
			const string __id = "setPlaceholderTextsList.(Ljava/util/HashMap;)V";
			// Converts the managed dictionary into a local Java map reference for the duration of
			// the call.
			var native_placeholderTextsList = Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (placeholderTextsList);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placeholderTextsList);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placeholderTextsList);
			}
		}

		/// <summary>
		/// Cached callback delegate for setPromoterFollowupQuestion.
		/// </summary>
		static Delegate? cb_setPromoterFollowupQuestion_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the setPromoterFollowupQuestion callback.
		/// </summary>
		static Delegate GetSetPromoterFollowupQuestion_Ljava_lang_String_Handler ()
		{
			if (cb_setPromoterFollowupQuestion_Ljava_lang_String_ == null)
				cb_setPromoterFollowupQuestion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPromoterFollowupQuestion_Ljava_lang_String_);
			return cb_setPromoterFollowupQuestion_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setPromoterFollowupQuestion, routed through the virtual method.
		/// </summary>
		static void n_SetPromoterFollowupQuestion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_promoterFollowupQuestion)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? promoterFollowupQuestion = JNIEnv.GetString (native_promoterFollowupQuestion, JniHandleOwnership.DoNotTransfer);
			__this.SetPromoterFollowupQuestion (promoterFollowupQuestion);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setPromoterFollowupQuestion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setPromoterFollowupQuestion", "(Ljava/lang/String;)V", "GetSetPromoterFollowupQuestion_Ljava_lang_String_Handler")]
		public virtual unsafe void SetPromoterFollowupQuestion (string? promoterFollowupQuestion)
		{
			const string __id = "setPromoterFollowupQuestion.(Ljava/lang/String;)V";
			// Local string reference, deleted in finally.
			var native_promoterFollowupQuestion = JNIEnv.NewString (promoterFollowupQuestion);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_promoterFollowupQuestion);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_promoterFollowupQuestion);
			}
		}

		/// <summary>
		/// Cached callback delegate for setPromoterPlaceholderText.
		/// </summary>
		static Delegate? cb_setPromoterPlaceholderText_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the setPromoterPlaceholderText callback on first use.
		/// </summary>
		static Delegate GetSetPromoterPlaceholderText_Ljava_lang_String_Handler ()
		{
			if (cb_setPromoterPlaceholderText_Ljava_lang_String_ == null)
				cb_setPromoterPlaceholderText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPromoterPlaceholderText_Ljava_lang_String_);
			return cb_setPromoterPlaceholderText_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setPromoterPlaceholderText, routed through the virtual method.
		/// </summary>
		static void n_SetPromoterPlaceholderText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_promoterPlaceholderText)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? promoterPlaceholderText = JNIEnv.GetString (native_promoterPlaceholderText, JniHandleOwnership.DoNotTransfer);
			__this.SetPromoterPlaceholderText (promoterPlaceholderText);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='setPromoterPlaceholderText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setPromoterPlaceholderText", "(Ljava/lang/String;)V", "GetSetPromoterPlaceholderText_Ljava_lang_String_Handler")]
		public virtual unsafe void SetPromoterPlaceholderText (string? promoterPlaceholderText)
		{
			const string __id = "setPromoterPlaceholderText.(Ljava/lang/String;)V";
			// Local string reference that exists only for this call.
			var native_promoterPlaceholderText = JNIEnv.NewString (promoterPlaceholderText);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_promoterPlaceholderText);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_promoterPlaceholderText);
			}
		}

		/// <summary>
		/// Cached callback delegate for writeToParcel.
		/// </summary>
		static Delegate? cb_writeToParcel_Landroid_os_Parcel_I;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds the writeToParcel callback. Its marshal shape is one reference plus one
		/// int.
		/// </summary>
		static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler ()
		{
			if (cb_writeToParcel_Landroid_os_Parcel_I == null)
				cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_WriteToParcel_Landroid_os_Parcel_I);
			return cb_writeToParcel_Landroid_os_Parcel_I;
		}

		/// <summary>
		/// Java-to-managed path for writeToParcel. It wraps the Parcel without taking ownership and
		/// casts the raw int flags to the managed enum before calling the virtual method.
		/// </summary>
		static void n_WriteToParcel_Landroid_os_Parcel_I (IntPtr jnienv, IntPtr native__this, IntPtr native_dest, int native_flags)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.WootricCustomMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var dest = global::Java.Lang.Object.GetObject<global::Android.OS.Parcel> (native_dest, JniHandleOwnership.DoNotTransfer)!;
			// The cast keeps the integer value unchanged, so flag bits with no named enum member
			// still pass through.
			var flags = (global::Android.OS.ParcelableWriteFlags) native_flags;
			__this.WriteToParcel (dest, flags);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomMessage']/method[@name='writeToParcel' and count(parameter)=2 and parameter[1][@type='android.os.Parcel'] and parameter[2][@type='int']]"
		[Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
		public virtual unsafe void WriteToParcel (global::Android.OS.Parcel? dest, [global::Android.Runtime.GeneratedEnum] global::Android.OS.ParcelableWriteFlags flags)
		{
			// The descriptor fixes the arguments as a Parcel followed by an int.
			const string __id = "writeToParcel.(Landroid/os/Parcel;I)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null Parcel is passed as a zero handle. Otherwise the existing handle is
				// passed and stays owned by the Parcel wrapper.
				__args [0] = new JniArgumentValue ((dest == null) ? IntPtr.Zero : ((global::Java.Lang.Object) dest).Handle);
				// The enum is cast back to its int value, which is how the Java method receives
				// the flags.
				__args [1] = new JniArgumentValue ((int) flags);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Member table shared by every member above. It is built once per type from the JNI class
		/// name and the managed type, and it caches the field and method IDs looked up through the
		/// __id keys.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/objects/WootricCustomMessage", typeof (WootricCustomMessage));
	}
}
