/*
 * Exposes a Java client class to C# in two directions. Each public virtual method packs its
 * arguments into JNI argument values and invokes the Java method with the same name and descriptor
 * on the wrapped Java object. Each static n_ method does the reverse: it turns the JNI handles of
 * a call arriving from Java into managed objects, then calls the managed virtual method. The
 * Get...Handler methods, named in the third argument of each Register attribute, create the
 * delegate for their n_ method once and cache it in a static field. That delegate is what lets a
 * managed subclass that overrides a method receive the Java call. Java lookups go through the
 * shared _members table. Strings are copied into new local references that are deleted in a
 * finally block, while object arguments pass their existing handles, with null sent as a zero
 * handle.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Network {
	
	
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']"
	[global::Android.Runtime.Register("com/wootric/androidsdk/network/WootricRemoteClient", DoNotGenerateAcw=true)]
	public class WootricRemoteClient : global::Java.Lang.Object {
		/// <summary>
		/// Cached marshalling delegate for the Java-to-managed path of Authenticate; it stays null
		/// until its Get...Handler method first runs, then that same delegate is returned on every
		/// later lookup.
		/// </summary>
		static Delegate cb_authenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		/// <summary>
		/// Cache for the CheckEligibility delegate; the name spells out the Java parameter types in
		/// order, so a method with another signature would need a field of its own.
		/// </summary>
		static Delegate cb_checkEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_;
		static Delegate cb_createDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_createEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		/// <summary>
		/// Cache for CreateResponse; the name reads JJJ, two strings, II for score and priority,
		/// then two more strings, matching the nine Java parameters.
		/// </summary>
		static Delegate cb_createResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_;
		static Delegate cb_getEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		/// <summary>
		/// Cache for ProcessOfflineData, whose only Java parameter is a string.
		/// </summary>
		static Delegate cb_processOfflineData_Ljava_lang_String_;
		static Delegate cb_updateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		/// <summary>
		/// Hides the inherited class_ref and returns the JNI class handle of this Java class, read
		/// from _members on each access.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Tells the interop layer which member table belongs to this type; the constructor and
		/// every method here resolve their Java IDs through it.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Class handle and managed type of the bound Java class, both taken from _members rather
		/// than looked up again.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer decides whether
		/// the wrapper takes over the given reference or leaves it with the caller, and no Java
		/// constructor runs.
		/// </summary>
		protected WootricRemoteClient (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/constructor[@name='WootricRemoteClient' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.OfflineDataHandler']]"
		[Register (".ctor", "(Lcom/wootric/androidsdk/OfflineDataHandler;)V", "")]
		public unsafe WootricRemoteClient (global::Com.Wootric.Androidsdk.OfflineDataHandler offlineDataHandler)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already non-zero when this managed object is being created for an existing
			// Java object, and in that case no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			// One JNI argument slot for the single Java parameter, on the stack so nothing needs
			// freeing; a null handler goes to Java as a zero handle, which Java sees as null.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (offlineDataHandler == null ? IntPtr.Zero : offlineDataHandler.Handle);
			// Allocates the Java object without running its constructor yet; passing GetType()
			// makes a managed subclass get an instance of its own Java class rather than the base
			// class, and the descriptor picks the one-argument constructor.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/wootric/androidsdk/OfflineDataHandler;)V", GetType (), __args);
			// The peer takes ownership of the new local reference before the Java constructor
			// runs, so any call the constructor makes back into overridden methods already finds
			// this managed object.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the chosen Java constructor, with the same argument slots, on the object
			// allocated above.
			_members.InstanceMethods.FinishCreateInstance ("(Lcom/wootric/androidsdk/OfflineDataHandler;)V", this, __args);
		}

		/// <summary>
		/// Connector named in the Register attribute of Authenticate; the runtime asks it for the
		/// delegate it binds to the Java method when a managed subclass overrides Authenticate.
		/// </summary>
		static Delegate GetAuthenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler ()
		{
			// The delegate is created on first use only; its type _JniMarshal_PPLL_V describes two
			// pointers (JNI environment and Java this), two object references and a void result.
			if (cb_authenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_ == null)
				cb_authenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Authenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_);
			return cb_authenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		}

		/// <summary>
		/// Entry point for calls from Java: turns the environment, the Java this and the two
		/// argument handles into managed objects and calls the virtual Authenticate, so a managed
		/// override receives the call.
		/// </summary>
		static void n_Authenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_user, IntPtr native_wootricApiCallback)
		{
			// DoNotTransfer because references handed into a native call belong to the Java
			// caller, and the wrappers must not delete them.
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.User user = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.User> (native_user, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// A zero handle comes back as null here, so the managed method sees a Java null
			// argument as null.
			global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.IWootricApiCallback> (native_wootricApiCallback, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Authenticate (user, wootricApiCallback);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='authenticate' and count(parameter)=2 and parameter[1][@type='com.wootric.androidsdk.objects.User'] and parameter[2][@type='com.wootric.androidsdk.network.WootricApiCallback']]"
		[Register ("authenticate", "(Lcom/wootric/androidsdk/objects/User;Lcom/wootric/androidsdk/network/WootricApiCallback;)V", "GetAuthenticate_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler")]
		public virtual unsafe void Authenticate (global::Com.Wootric.Androidsdk.Objects.User user, global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback)
		{
			// The key is name, dot, JNI descriptor; L...; marks an object parameter and V a void
			// result, and the descriptor must match the Java method exactly or the lookup fails.
			const string __id = "authenticate.(Lcom/wootric/androidsdk/objects/User;Lcom/wootric/androidsdk/network/WootricApiCallback;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (user == null ? IntPtr.Zero : user.Handle);
			// The callback is cast to Java.Lang.Object to reach its handle, so a non-null callback
			// must derive from that class; any other implementation makes the cast throw
			// InvalidCastException.
			__args [1] = new JniArgumentValue (wootricApiCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) wootricApiCallback).Handle);
			// When this object's type is exactly this class, the Java method is dispatched
			// virtually. For a managed subclass the call is non-virtual, so base.Authenticate
			// inside an override runs the Java code instead of calling the override again.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Connector for CheckEligibility; its delegate shape PPLLLLL_V is the two pointers
		/// followed by the five object references.
		/// </summary>
		static Delegate GetCheckEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_Handler ()
		{
			if (cb_checkEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_ == null)
				cb_checkEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLLL_V) n_CheckEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_);
			return cb_checkEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_;
		}

		/// <summary>
		/// Converts each of the five handles to its managed wrapper, a zero handle becoming null,
		/// and forwards them in the same order to CheckEligibility.
		/// </summary>
		static void n_CheckEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_user, IntPtr native_endUser, IntPtr native_settings, IntPtr native_preferencesUtils, IntPtr native_surveyCallback)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.User user = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.User> (native_user, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.EndUser endUser = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.EndUser> (native_endUser, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.Settings settings = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.Settings> (native_settings, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Utils.PreferencesUtils preferencesUtils = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Utils.PreferencesUtils> (native_preferencesUtils, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Network.Tasks.CheckEligibilityTask.ICallback surveyCallback = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Tasks.CheckEligibilityTask.ICallback> (native_surveyCallback, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The call is virtual, so a subclass override handles the Java-originated call;
			// without an override the base method below calls straight back into Java.
			__this.CheckEligibility (user, endUser, settings, preferencesUtils, surveyCallback);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='checkEligibility' and count(parameter)=5 and parameter[1][@type='com.wootric.androidsdk.objects.User'] and parameter[2][@type='com.wootric.androidsdk.objects.EndUser'] and parameter[3][@type='com.wootric.androidsdk.objects.Settings'] and parameter[4][@type='com.wootric.androidsdk.utils.PreferencesUtils'] and parameter[5][@type='com.wootric.androidsdk.network.tasks.CheckEligibilityTask.Callback']]"
		[Register ("checkEligibility", "(Lcom/wootric/androidsdk/objects/User;Lcom/wootric/androidsdk/objects/EndUser;Lcom/wootric/androidsdk/objects/Settings;Lcom/wootric/androidsdk/utils/PreferencesUtils;Lcom/wootric/androidsdk/network/tasks/CheckEligibilityTask$Callback;)V", "GetCheckEligibility_Lcom_wootric_androidsdk_objects_User_Lcom_wootric_androidsdk_objects_EndUser_Lcom_wootric_androidsdk_objects_Settings_Lcom_wootric_androidsdk_utils_PreferencesUtils_Lcom_wootric_androidsdk_network_tasks_CheckEligibilityTask_Callback_Handler")]
		public virtual unsafe void CheckEligibility (global::Com.Wootric.Androidsdk.Objects.User user, global::Com.Wootric.Androidsdk.Objects.EndUser endUser, global::Com.Wootric.Androidsdk.Objects.Settings settings, global::Com.Wootric.Androidsdk.Utils.PreferencesUtils preferencesUtils, global::Com.Wootric.Androidsdk.Network.Tasks.CheckEligibilityTask.ICallback surveyCallback)
		{
			const string __id = "checkEligibility.(Lcom/wootric/androidsdk/objects/User;Lcom/wootric/androidsdk/objects/EndUser;Lcom/wootric/androidsdk/objects/Settings;Lcom/wootric/androidsdk/utils/PreferencesUtils;Lcom/wootric/androidsdk/network/tasks/CheckEligibilityTask$Callback;)V";
			// Five slots in the Java parameter order; each object passes the handle its wrapper
			// already holds, so no local references are created and none need deleting.
			JniArgumentValue* __args = stackalloc JniArgumentValue [5];
			__args [0] = new JniArgumentValue (user == null ? IntPtr.Zero : user.Handle);
			__args [1] = new JniArgumentValue (endUser == null ? IntPtr.Zero : endUser.Handle);
			__args [2] = new JniArgumentValue (settings == null ? IntPtr.Zero : settings.Handle);
			__args [3] = new JniArgumentValue (preferencesUtils == null ? IntPtr.Zero : preferencesUtils.Handle);
			// The same cast rule as in Authenticate applies: a non-null surveyCallback must derive
			// from Java.Lang.Object.
			__args [4] = new JniArgumentValue (surveyCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) surveyCallback).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Connector for CreateDecline; the shape PPJJJILLL_V lists three longs, one int and three
		/// references after the two pointers, in Java parameter order.
		/// </summary>
		static Delegate GetCreateDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_createDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_createDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJJJILLL_V) n_CreateDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_createDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// The ids and priority arrive as plain values and need no conversion; only the three
		/// string handles are converted below.
		/// </summary>
		static void n_CreateDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, long endUserId, long userId, long accountId, int priority, IntPtr native_accessToken, IntPtr native_originUrl, IntPtr native_uniqueLink)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// GetString copies the Java string into a managed string and leaves the reference with
			// the caller; a zero handle yields null.
			string accessToken = Android.Runtime.JNIEnv.GetString (native_accessToken, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string originUrl = Android.Runtime.JNIEnv.GetString (native_originUrl, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string uniqueLink = Android.Runtime.JNIEnv.GetString (native_uniqueLink, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.CreateDecline (endUserId, userId, accountId, priority, accessToken, originUrl, uniqueLink);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='createDecline' and count(parameter)=7 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='long'] and parameter[4][@type='int'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String'] and parameter[7][@type='java.lang.String']]"
		[Register ("createDecline", "(JJJILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetCreateDecline_JJJILjava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void CreateDecline (long endUserId, long userId, long accountId, int priority, string accessToken, string originUrl, string uniqueLink)
		{
			const string __id = "createDecline.(JJJILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V";
			// Each string is copied into a new Java string whose local reference this method owns.
			// The finally block deletes all three even if the Java call throws, so repeated calls
			// do not fill the JNI local reference table.
			IntPtr native_accessToken = Android.Runtime.JNIEnv.NewString (accessToken);
			IntPtr native_originUrl = Android.Runtime.JNIEnv.NewString (originUrl);
			IntPtr native_uniqueLink = Android.Runtime.JNIEnv.NewString (uniqueLink);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				// Longs and the int go into their slots by value, with no reference to release.
				__args [0] = new JniArgumentValue (endUserId);
				__args [1] = new JniArgumentValue (userId);
				__args [2] = new JniArgumentValue (accountId);
				__args [3] = new JniArgumentValue (priority);
				__args [4] = new JniArgumentValue (native_accessToken);
				__args [5] = new JniArgumentValue (native_originUrl);
				__args [6] = new JniArgumentValue (native_uniqueLink);
				// If the Java method throws, the exception surfaces here in managed code, and the
				// finally block still runs before it propagates.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Deleting a local reference releases only this method's handle; if the Java side
				// kept the string, the string itself stays alive.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_accessToken);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_originUrl);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_uniqueLink);
			}
		}

		/// <summary>
		/// Connector for CreateEndUser; the shape PPLLL_V carries the end user, the access token
		/// string and the callback as three references.
		/// </summary>
		static Delegate GetCreateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler ()
		{
			if (cb_createEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ == null)
				cb_createEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_CreateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_);
			return cb_createEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		}

		/// <summary>
		/// Mixed argument kinds: the end user and callback become managed wrappers, while the token
		/// becomes a managed string copy.
		/// </summary>
		static void n_CreateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_endUser, IntPtr native_accessToken, IntPtr native_wootricApiCallback)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.EndUser endUser = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.EndUser> (native_endUser, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string accessToken = Android.Runtime.JNIEnv.GetString (native_accessToken, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.IWootricApiCallback> (native_wootricApiCallback, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.CreateEndUser (endUser, accessToken, wootricApiCallback);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='createEndUser' and count(parameter)=3 and parameter[1][@type='com.wootric.androidsdk.objects.EndUser'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.wootric.androidsdk.network.WootricApiCallback']]"
		[Register ("createEndUser", "(Lcom/wootric/androidsdk/objects/EndUser;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V", "GetCreateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler")]
		public virtual unsafe void CreateEndUser (global::Com.Wootric.Androidsdk.Objects.EndUser endUser, string accessToken, global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback)
		{
			const string __id = "createEndUser.(Lcom/wootric/androidsdk/objects/EndUser;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V";
			// Only the token gets a new local reference; the end user and callback pass the
			// handles of their wrappers and are not deleted here.
			IntPtr native_accessToken = Android.Runtime.JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (endUser == null ? IntPtr.Zero : endUser.Handle);
				__args [1] = new JniArgumentValue (native_accessToken);
				// The callback cast rule from Authenticate applies here as well.
				__args [2] = new JniArgumentValue (wootricApiCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) wootricApiCallback).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		/// <summary>
		/// Connector for CreateResponse; the shape PPJJJLLIILL_V follows Java order: three longs,
		/// two strings, two ints, two strings.
		/// </summary>
		static Delegate GetCreateResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_createResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_ == null)
				cb_createResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJJJLLIILL_V) n_CreateResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_);
			return cb_createResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Nine Java arguments: the four strings are converted below, while the three longs and two
		/// ints pass through as they are.
		/// </summary>
		static void n_CreateResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, long endUserId, long userId, long accountId, IntPtr native_accessToken, IntPtr native_originUrl, int score, int priority, IntPtr native_text, IntPtr native_uniqueLink)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string accessToken = Android.Runtime.JNIEnv.GetString (native_accessToken, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string originUrl = Android.Runtime.JNIEnv.GetString (native_originUrl, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string text = Android.Runtime.JNIEnv.GetString (native_text, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string uniqueLink = Android.Runtime.JNIEnv.GetString (native_uniqueLink, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The arguments are forwarded in the same order as the Java descriptor, so score and
			// priority stay between originUrl and text.
			__this.CreateResponse (endUserId, userId, accountId, accessToken, originUrl, score, priority, text, uniqueLink);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='createResponse' and count(parameter)=9 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='long'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='java.lang.String'] and parameter[9][@type='java.lang.String']]"
		[Register ("createResponse", "(JJJLjava/lang/String;Ljava/lang/String;IILjava/lang/String;Ljava/lang/String;)V", "GetCreateResponse_JJJLjava_lang_String_Ljava_lang_String_IILjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void CreateResponse (long endUserId, long userId, long accountId, string accessToken, string originUrl, int score, int priority, string text, string uniqueLink)
		{
			// The order matters: score and priority sit between originUrl and text, which puts
			// them in slots 5 and 6 below.
			const string __id = "createResponse.(JJJLjava/lang/String;Ljava/lang/String;IILjava/lang/String;Ljava/lang/String;)V";
			// Four new local references, all released in the finally block whether or not the call
			// succeeds.
			IntPtr native_accessToken = Android.Runtime.JNIEnv.NewString (accessToken);
			IntPtr native_originUrl = Android.Runtime.JNIEnv.NewString (originUrl);
			IntPtr native_text = Android.Runtime.JNIEnv.NewString (text);
			IntPtr native_uniqueLink = Android.Runtime.JNIEnv.NewString (uniqueLink);
			try {
				// The slot index must follow the descriptor; swapping two string slots, for
				// example text and uniqueLink, would still match the types and would not fail at
				// run time.
				JniArgumentValue* __args = stackalloc JniArgumentValue [9];
				__args [0] = new JniArgumentValue (endUserId);
				__args [1] = new JniArgumentValue (userId);
				__args [2] = new JniArgumentValue (accountId);
				__args [3] = new JniArgumentValue (native_accessToken);
				__args [4] = new JniArgumentValue (native_originUrl);
				__args [5] = new JniArgumentValue (score);
				__args [6] = new JniArgumentValue (priority);
				__args [7] = new JniArgumentValue (native_text);
				__args [8] = new JniArgumentValue (native_uniqueLink);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// All four references are released, in creation order, after the Java call has
				// returned or thrown.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_accessToken);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_originUrl);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_text);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_uniqueLink);
			}
		}

		/// <summary>
		/// Connector for GetEndUserByEmail; it has the same PPLLL_V shape as CreateEndUser, here
		/// two strings and a callback.
		/// </summary>
		static Delegate GetGetEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler ()
		{
			if (cb_getEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ == null)
				cb_getEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_GetEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_);
			return cb_getEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		}

		/// <summary>
		/// Both strings are copied into managed strings before GetEndUserByEmail is called; the
		/// callback becomes its managed wrapper.
		/// </summary>
		static void n_GetEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_email, IntPtr native_accessToken, IntPtr native_wootricApiCallback)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string email = Android.Runtime.JNIEnv.GetString (native_email, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string accessToken = Android.Runtime.JNIEnv.GetString (native_accessToken, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.IWootricApiCallback> (native_wootricApiCallback, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.GetEndUserByEmail (email, accessToken, wootricApiCallback);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='getEndUserByEmail' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.wootric.androidsdk.network.WootricApiCallback']]"
		[Register ("getEndUserByEmail", "(Ljava/lang/String;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V", "GetGetEndUserByEmail_Ljava_lang_String_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler")]
		public virtual unsafe void GetEndUserByEmail (string email, string accessToken, global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback)
		{
			const string __id = "getEndUserByEmail.(Ljava/lang/String;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V";
			// Email and token each get a new local reference, deleted after the Java call returns
			// or throws.
			IntPtr native_email = Android.Runtime.JNIEnv.NewString (email);
			IntPtr native_accessToken = Android.Runtime.JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_email);
				__args [1] = new JniArgumentValue (native_accessToken);
				// The callback is the only argument passed by its existing handle.
				__args [2] = new JniArgumentValue (wootricApiCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) wootricApiCallback).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_email);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		/// <summary>
		/// Connector for ProcessOfflineData; the shape PPL_V carries a single string reference.
		/// </summary>
		static Delegate GetProcessOfflineData_Ljava_lang_String_Handler ()
		{
			if (cb_processOfflineData_Ljava_lang_String_ == null)
				cb_processOfflineData_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ProcessOfflineData_Ljava_lang_String_);
			return cb_processOfflineData_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the token to a managed string and forwards it, so a managed override receives
		/// the copy.
		/// </summary>
		static void n_ProcessOfflineData_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_accessToken)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string accessToken = Android.Runtime.JNIEnv.GetString (native_accessToken, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ProcessOfflineData (accessToken);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='processOfflineData' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("processOfflineData", "(Ljava/lang/String;)V", "GetProcessOfflineData_Ljava_lang_String_Handler")]
		public virtual unsafe void ProcessOfflineData (string accessToken)
		{
			const string __id = "processOfflineData.(Ljava/lang/String;)V";
			// The only argument is a new local reference, released in the finally block.
			IntPtr native_accessToken = Android.Runtime.JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_accessToken);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		/// <summary>
		/// Connector for UpdateEndUser; it has the same PPLLL_V shape as CreateEndUser.
		/// </summary>
		static Delegate GetUpdateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler ()
		{
			if (cb_updateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ == null)
				cb_updateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_UpdateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_);
			return cb_updateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_;
		}

		/// <summary>
		/// Follows the same conversion steps as the CreateEndUser entry point, but forwards to
		/// UpdateEndUser.
		/// </summary>
		static void n_UpdateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_endUser, IntPtr native_accessToken, IntPtr native_wootricApiCallback)
		{
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Objects.EndUser endUser = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.EndUser> (native_endUser, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string accessToken = Android.Runtime.JNIEnv.GetString (native_accessToken, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.IWootricApiCallback> (native_wootricApiCallback, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.UpdateEndUser (endUser, accessToken, wootricApiCallback);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/class[@name='WootricRemoteClient']/method[@name='updateEndUser' and count(parameter)=3 and parameter[1][@type='com.wootric.androidsdk.objects.EndUser'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.wootric.androidsdk.network.WootricApiCallback']]"
		[Register ("updateEndUser", "(Lcom/wootric/androidsdk/objects/EndUser;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V", "GetUpdateEndUser_Lcom_wootric_androidsdk_objects_EndUser_Ljava_lang_String_Lcom_wootric_androidsdk_network_WootricApiCallback_Handler")]
		public virtual unsafe void UpdateEndUser (global::Com.Wootric.Androidsdk.Objects.EndUser endUser, string accessToken, global::Com.Wootric.Androidsdk.Network.IWootricApiCallback wootricApiCallback)
		{
			const string __id = "updateEndUser.(Lcom/wootric/androidsdk/objects/EndUser;Ljava/lang/String;Lcom/wootric/androidsdk/network/WootricApiCallback;)V";
			// As in CreateEndUser, only the token is a new local reference owned and released by
			// this method.
			IntPtr native_accessToken = Android.Runtime.JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (endUser == null ? IntPtr.Zero : endUser.Handle);
				__args [1] = new JniArgumentValue (native_accessToken);
				__args [2] = new JniArgumentValue (wootricApiCallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) wootricApiCallback).Handle);
				// The key names updateEndUser, so a descriptor copied from CreateEndUser must keep
				// this method name in front of it.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		/// <summary>
		/// Member table for the Java class named by its JNI path. The static property getters above
		/// read it only when called, and by then the type's static initialization has set it.
		/// </summary>
		static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/wootric/androidsdk/network/WootricRemoteClient", typeof (WootricRemoteClient));
	}
}
