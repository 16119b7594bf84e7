/*
 * Exposes a Java Android survey library to C# through JNI by wrapping each Java object in a
 * managed peer that holds its handle. Calls run in two directions: the public methods turn C#
 * arguments into JNI values and invoke the Java method, while the static n_ methods turn JNI
 * handles from Java back into managed objects and call the managed method. Each class keeps a
 * static JniPeerMembers table, keyed by its Java class name, that finds and caches class and
 * method IDs. The invoker instead holds a per-instance global reference to the wrapped object's
 * own class. BuildConfig and Constants copy Java values as C# consts, which are inlined into
 * callers at compile time; DayInMillis is 24 × 60 × 60 × 1000 = 86,400,000, and 90 resurvey days
 * times that is 7,776,000,000, beyond int range, so such products need long arithmetic.
 */
using System;
using System.Collections;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Java.Lang;
using Java.Util;

namespace Com.Wootric.Androidsdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[global::Android.Runtime.Register ("APPLICATION_ID")]
		[global::System.Obsolete ("deprecated")]
		public const string ApplicationId = (string) "com.wootric.androidsdk";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[global::Android.Runtime.Register ("BUILD_TYPE")]
		public const string BuildType = (string) "release";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[global::Android.Runtime.Register ("DEBUG")]
		public const bool Debug = (bool) false;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[global::Android.Runtime.Register ("FLAVOR")]
		public const string Flavor = (string) "";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
		[global::Android.Runtime.Register ("LIBRARY_PACKAGE_NAME")]
		public const string LibraryPackageName = (string) "com.wootric.androidsdk";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[global::Android.Runtime.Register ("VERSION_CODE")]
		public const int VersionCode = (int) 2142;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[global::Android.Runtime.Register ("VERSION_NAME")]
		public const string VersionName = (string) "2.14.2";
		/// <summary>
		/// JNI handle of the BuildConfig Java class, read from the shared _members table so the
		/// class lookup is cached there and not repeated per call.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object the same static table, so constructors and methods of
		/// this class resolve through one cache.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base class which Java class and managed type
		/// this binding corresponds to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this peer takes over the given
		/// reference or leaves it with the caller.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the peer is already bound to a Java object before this body
			// runs, so creating another Java instance here would leave two objects for one peer.
			if (Handle != IntPtr.Zero)
				return;

			// Starts creating a Java object for the no-argument "()V" constructor; BuildConfig is
			// sealed, so GetType() is always BuildConfig here.
			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef gives the peer the local reference returned by creation; the peer
			// keeps its own reference from it, so nothing is deleted in this constructor.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			// Completes construction with the same signature; it comes after SetHandle because it
			// works on the handle just attached to this peer.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Static member table keyed by JNI class name and managed type; every member above reads
		/// class and method IDs from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/BuildConfig", typeof (BuildConfig));
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/Constants", DoNotGenerateAcw=true)]
	public class Constants : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='CES']"
		[global::Android.Runtime.Register ("CES")]
		public const string Ces = (string) "CES";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='CSAT']"
		[global::Android.Runtime.Register ("CSAT")]
		public const string Csat = (string) "CSAT";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='DAY_IN_MILLIS']"
		[global::Android.Runtime.Register ("DAY_IN_MILLIS")]
		public const long DayInMillis = (long) 86400000;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='DEFAULT_DECLINE_RESURVEY_DAYS']"
		[global::Android.Runtime.Register ("DEFAULT_DECLINE_RESURVEY_DAYS")]
		public const long DefaultDeclineResurveyDays = (long) 30;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='DEFAULT_RESURVEY_DAYS']"
		[global::Android.Runtime.Register ("DEFAULT_RESURVEY_DAYS")]
		public const long DefaultResurveyDays = (long) 90;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='NOT_SET']"
		[global::Android.Runtime.Register ("NOT_SET")]
		public const int NotSet = (int) -1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/field[@name='TAG']"
		[global::Android.Runtime.Register ("TAG")]
		public const string Tag = (string) "ZENRIRIO";
		/// <summary>
		/// Same lookup as in BuildConfig, against the Constants Java class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected rather than internal, since Constants is not sealed and subclasses also need
		/// to wrap an existing Java handle.
		/// </summary>
		protected Constants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='Constants']/constructor[@name='Constants' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Constants () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a handle was attached before this constructor ran, so no second
			// Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() instead of the bound type lets a managed subclass of Constants get
			// a Java object of its own registered class.
			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java no-argument constructor for the object whose handle was set just
			// above.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Member table for Constants; class_ref and the thresholds all read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/Constants", typeof (Constants));
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk']/interface[@name='WootricSurveyCallback']"
	[Register ("com/wootric/androidsdk/WootricSurveyCallback", DoNotGenerateAcw=true)]
	internal class IWootricSurveyCallbackInvoker : global::Java.Lang.Object, IWootricSurveyCallback {

		/// <summary>
		/// Global reference to the wrapped object's actual Java class, not the interface; method
		/// IDs below are looked up against it, and Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Maps a JNI handle to a managed object implementing IWootricSurveyCallback through the
		/// runtime's Java.Lang.Object.GetObject.
		/// </summary>
		public static IWootricSurveyCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IWootricSurveyCallback> (handle, transfer);
		}

		/// <summary>
		/// Called as the base constructor's argument, so a handle that is not an instance of the
		/// Java interface throws InvalidCastException before any peer state, including class_ref,
		/// is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.wootric.androidsdk.WootricSurveyCallback"));
			return handle;
		}

		/// <summary>
		/// class_ref is a global reference this peer made, so it must be deleted explicitly;
		/// zeroing it means a second Dispose skips the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The base class runs last, so the class reference is gone before the object handle is
			// released.
			base.Dispose (disposing);
		}

		public IWootricSurveyCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference valid only in the current JNI frame; it is
			// promoted to a global one kept for the peer's lifetime, and the local copy is freed
			// at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Keyed by the interface name; it feeds java_class_ref for Validate, while method calls
		/// use the per-instance class_ref.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/WootricSurveyCallback", typeof (IWootricSurveyCallbackInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns this instance's class rather than the interface, matching where method IDs are
		/// resolved.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Delegate for calls from Java into C#, created on first request and kept in a static so
		/// the same delegate stays reachable while Java may invoke it.
		/// </summary>
		static Delegate cb_onSurveyDidHide_Ljava_util_HashMap_;
#pragma warning disable 0169
		/// <summary>
		/// Returns the cached marshal delegate; _JniMarshal_PPL_V fits the shape of JNIEnv,
		/// receiver and one object argument with no result.
		/// </summary>
		static Delegate GetOnSurveyDidHide_Ljava_util_HashMap_Handler ()
		{
			if (cb_onSurveyDidHide_Ljava_util_HashMap_ == null)
				cb_onSurveyDidHide_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnSurveyDidHide_Ljava_util_HashMap_);
			return cb_onSurveyDidHide_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Runs when Java calls onSurveyDidHide; the handles belong to the Java caller, hence
		/// DoNotTransfer, and the HashMap is exposed as a managed IDictionary before the managed
		/// method is called.
		/// </summary>
		static void n_OnSurveyDidHide_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IWootricSurveyCallback __this = global::Java.Lang.Object.GetObject<IWootricSurveyCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.IDictionary p0 = global::Android.Runtime.JavaDictionary.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSurveyDidHide (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per instance, not statically, because it is resolved on this instance's
		/// class_ref, which can differ between wrapped objects.
		/// </summary>
		IntPtr id_onSurveyDidHide_Ljava_util_HashMap_;
		public unsafe void OnSurveyDidHide (global::System.Collections.IDictionary p0)
		{
			if (id_onSurveyDidHide_Ljava_util_HashMap_ == IntPtr.Zero)
				id_onSurveyDidHide_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "onSurveyDidHide", "(Ljava/util/HashMap;)V");
			// Builds a Java map local reference from the dictionary; it is deleted right after the
			// call below.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary.ToLocalJniHandle (p0);
			// One JValue slot for the single argument in "(Ljava/util/HashMap;)V".
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// CallVoidMethod dispatches virtually on the Java object, so the implementing class's
			// own method runs.
			JNIEnv.CallVoidMethod  (Handle, id_onSurveyDidHide_Ljava_util_HashMap_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Same lazy delegate cache as above, for onSurveyDidShow.
		/// </summary>
		static Delegate cb_onSurveyDidShow;
#pragma warning disable 0169
		static Delegate GetOnSurveyDidShowHandler ()
		{
			if (cb_onSurveyDidShow == null)
				cb_onSurveyDidShow = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnSurveyDidShow);
			return cb_onSurveyDidShow;
		}

		static void n_OnSurveyDidShow (IntPtr jnienv, IntPtr native__this)
		{
			// Only the receiver handle needs mapping back; there are no arguments to convert.
			IWootricSurveyCallback __this = global::Java.Lang.Object.GetObject<IWootricSurveyCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnSurveyDidShow ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance ID, resolved on first use against this object's class.
		/// </summary>
		IntPtr id_onSurveyDidShow;
		public void OnSurveyDidShow ()
		{
			if (id_onSurveyDidShow == IntPtr.Zero)
				id_onSurveyDidShow = JNIEnv.GetMethodID (class_ref, "onSurveyDidShow", "()V");
			// No argument array is passed because the signature takes none.
			JNIEnv.CallVoidMethod  (Handle, id_onSurveyDidShow);
		}

		/// <summary>
		/// Delegate cache for onSurveyWillHide, same lifetime rule as the others.
		/// </summary>
		static Delegate cb_onSurveyWillHide;
#pragma warning disable 0169
		static Delegate GetOnSurveyWillHideHandler ()
		{
			if (cb_onSurveyWillHide == null)
				cb_onSurveyWillHide = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnSurveyWillHide);
			return cb_onSurveyWillHide;
		}

		static void n_OnSurveyWillHide (IntPtr jnienv, IntPtr native__this)
		{
			// Maps the receiver to its managed implementation and forwards the call unchanged.
			IWootricSurveyCallback __this = global::Java.Lang.Object.GetObject<IWootricSurveyCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnSurveyWillHide ();
		}
#pragma warning restore 0169

		IntPtr id_onSurveyWillHide;
		public void OnSurveyWillHide ()
		{
			// Resolved once per instance; later calls reuse the stored ID.
			if (id_onSurveyWillHide == IntPtr.Zero)
				id_onSurveyWillHide = JNIEnv.GetMethodID (class_ref, "onSurveyWillHide", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_onSurveyWillHide);
		}

		/// <summary>
		/// Delegate cache for onSurveyWillShow.
		/// </summary>
		static Delegate cb_onSurveyWillShow;
#pragma warning disable 0169
		static Delegate GetOnSurveyWillShowHandler ()
		{
			if (cb_onSurveyWillShow == null)
				cb_onSurveyWillShow = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnSurveyWillShow);
			return cb_onSurveyWillShow;
		}

		static void n_OnSurveyWillShow (IntPtr jnienv, IntPtr native__this)
		{
			// Java-to-C# entry: DoNotTransfer because the receiver reference stays owned by the
			// Java caller.
			IWootricSurveyCallback __this = global::Java.Lang.Object.GetObject<IWootricSurveyCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnSurveyWillShow ();
		}
#pragma warning restore 0169

		IntPtr id_onSurveyWillShow;
		public void OnSurveyWillShow ()
		{
			// Looked up by name and "()V" on the instance's class the first time this peer calls
			// it.
			if (id_onSurveyWillShow == IntPtr.Zero)
				id_onSurveyWillShow = JNIEnv.GetMethodID (class_ref, "onSurveyWillShow", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_onSurveyWillShow);
		}

	}
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='OfflineDataHandler']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/OfflineDataHandler", DoNotGenerateAcw=true)]
	public class OfflineDataHandler : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the OfflineDataHandler Java class, taken from the member table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; protected so subclasses can chain to it.
		/// </summary>
		protected OfflineDataHandler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Member table used by the constructor and by each Invoke call below through
		/// "name.signature" keys.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/OfflineDataHandler", typeof (OfflineDataHandler));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='OfflineDataHandler']/constructor[@name='OfflineDataHandler' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.utils.PreferencesUtils']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/wootric/androidsdk/utils/PreferencesUtils;)V", "")]
		public unsafe OfflineDataHandler (global::Com.Wootric.Androidsdk.Utils.PreferencesUtils preferencesUtils) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when this peer already has a Java object.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null preferencesUtils goes to Java as null via IntPtr.Zero; otherwise the peer's
			// existing handle is passed, so no reference is created or freed here.
			__args [0] = new JniArgumentValue ((preferencesUtils == null) ? IntPtr.Zero : ((global::Java.Lang.Object) preferencesUtils).Handle);
			// The same __args feed both StartCreateInstance and FinishCreateInstance, so they must
			// stay valid across both calls, which stackalloc in this frame provides.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/wootric/androidsdk/utils/PreferencesUtils;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lcom/wootric/androidsdk/utils/PreferencesUtils;)V", this, __args);
		}

		/// <summary>
		/// Delegate cache for Java calls into processOfflineData, created once on demand.
		/// </summary>
		static Delegate cb_processOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetProcessOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_Handler ()
		{
			if (cb_processOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_ == null)
				cb_processOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_ProcessOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_);
			return cb_processOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_;
		}

		/// <summary>
		/// Maps the client handle to its managed peer and copies the token into a managed string,
		/// then calls the virtual ProcessOfflineData so a managed override receives the Java call.
		/// </summary>
		static void n_ProcessOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wootricRemoteClient, IntPtr native_accessToken)
		{
			OfflineDataHandler __this = global::Java.Lang.Object.GetObject<OfflineDataHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Wootric.Androidsdk.Network.WootricRemoteClient wootricRemoteClient = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.WootricRemoteClient> (native_wootricRemoteClient, JniHandleOwnership.DoNotTransfer);
			string accessToken = JNIEnv.GetString (native_accessToken, JniHandleOwnership.DoNotTransfer);
			__this.ProcessOfflineData (wootricRemoteClient, accessToken);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='OfflineDataHandler']/method[@name='processOfflineData' and count(parameter)=2 and parameter[1][@type='com.wootric.androidsdk.network.WootricRemoteClient'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("processOfflineData", "(Lcom/wootric/androidsdk/network/WootricRemoteClient;Ljava/lang/String;)V", "GetProcessOfflineData_Lcom_wootric_androidsdk_network_WootricRemoteClient_Ljava_lang_String_Handler")]
		public virtual unsafe void ProcessOfflineData (global::Com.Wootric.Androidsdk.Network.WootricRemoteClient wootricRemoteClient, string accessToken)
		{
			// The Java string is created before the try, and the finally frees it whether or not
			// the Java call throws.
			IntPtr native_accessToken = JNIEnv.NewString (accessToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null client is sent to Java as null.
				__args [0] = new JniArgumentValue ((wootricRemoteClient == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wootricRemoteClient).Handle);
				__args [1] = new JniArgumentValue (native_accessToken);
				// Resolves the method by its "name.signature" key and dispatches virtually, so a
				// Java subclass override runs; the key must match the Register signature exactly.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("processOfflineData.(Lcom/wootric/androidsdk/network/WootricRemoteClient;Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_accessToken);
			}
		}

		/// <summary>
		/// Delegate cache for saveOfflineDecline.
		/// </summary>
		static Delegate cb_saveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSaveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_saveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_ == null)
				cb_saveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJJJILL_V) n_SaveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_);
			return cb_saveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_;
		}

		static void n_SaveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, long endUserId, long userId, long accountId, int priority, IntPtr native_originUrl, IntPtr native_uniqueLink)
		{
			OfflineDataHandler __this = global::Java.Lang.Object.GetObject<OfflineDataHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string originUrl = JNIEnv.GetString (native_originUrl, JniHandleOwnership.DoNotTransfer);
			string uniqueLink = JNIEnv.GetString (native_uniqueLink, JniHandleOwnership.DoNotTransfer);
			__this.SaveOfflineDecline (endUserId, userId, accountId, priority, originUrl, uniqueLink);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='OfflineDataHandler']/method[@name='saveOfflineDecline' and count(parameter)=6 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='long'] and parameter[4][@type='int'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("saveOfflineDecline", "(JJJILjava/lang/String;Ljava/lang/String;)V", "GetSaveOfflineDecline_JJJILjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void SaveOfflineDecline (long endUserId, long userId, long accountId, int priority, string originUrl, string uniqueLink)
		{
			// Two Java string local references, both released in the finally below.
			IntPtr native_originUrl = JNIEnv.NewString (originUrl);
			IntPtr native_uniqueLink = JNIEnv.NewString (uniqueLink);
			try {
				// Six slots in signature order J,J,J,I,L,L: endUserId, userId and accountId in
				// slots 0 to 2, priority as the single int in slot 3, strings in 4 and 5.
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue (endUserId);
				__args [1] = new JniArgumentValue (userId);
				__args [2] = new JniArgumentValue (accountId);
				__args [3] = new JniArgumentValue (priority);
				__args [4] = new JniArgumentValue (native_originUrl);
				__args [5] = new JniArgumentValue (native_uniqueLink);
				// Virtual dispatch by key, as in ProcessOfflineData.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("saveOfflineDecline.(JJJILjava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				// Both strings are freed even if the Java method throws.
				JNIEnv.DeleteLocalRef (native_originUrl);
				JNIEnv.DeleteLocalRef (native_uniqueLink);
			}
		}

		/// <summary>
		/// Delegate cache for saveOfflineResponse.
		/// </summary>
		static Delegate cb_saveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSaveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_saveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_ == null)
				cb_saveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJJJLIILL_V) n_SaveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_);
			return cb_saveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Three strings are converted from Java; score and priority arrive directly as ints.
		/// </summary>
		static void n_SaveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, long endUserId, long userId, long accountId, IntPtr native_originUrl, int score, int priority, IntPtr native_text, IntPtr native_uniqueLink)
		{
			OfflineDataHandler __this = global::Java.Lang.Object.GetObject<OfflineDataHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string originUrl = JNIEnv.GetString (native_originUrl, JniHandleOwnership.DoNotTransfer);
			string text = JNIEnv.GetString (native_text, JniHandleOwnership.DoNotTransfer);
			string uniqueLink = JNIEnv.GetString (native_uniqueLink, JniHandleOwnership.DoNotTransfer);
			__this.SaveOfflineResponse (endUserId, userId, accountId, originUrl, score, priority, text, uniqueLink);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='OfflineDataHandler']/method[@name='saveOfflineResponse' and count(parameter)=8 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='long'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='java.lang.String'] and parameter[8][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("saveOfflineResponse", "(JJJLjava/lang/String;IILjava/lang/String;Ljava/lang/String;)V", "GetSaveOfflineResponse_JJJLjava_lang_String_IILjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void SaveOfflineResponse (long endUserId, long userId, long accountId, string originUrl, int score, int priority, string text, string uniqueLink)
		{
			// Three local references, one per string argument, all freed in the finally.
			IntPtr native_originUrl = JNIEnv.NewString (originUrl);
			IntPtr native_text = JNIEnv.NewString (text);
			IntPtr native_uniqueLink = JNIEnv.NewString (uniqueLink);
			try {
				// Eight slots follow
				// "(JJJLjava/lang/String;IILjava/lang/String;Ljava/lang/String;)V": originUrl sits
				// in slot 3 between the longs and the ints, then score in 4 and priority in 5;
				// both are int, so swapping them would still compile and pass the values silently
				// exchanged.
				JniArgumentValue* __args = stackalloc JniArgumentValue [8];
				__args [0] = new JniArgumentValue (endUserId);
				__args [1] = new JniArgumentValue (userId);
				__args [2] = new JniArgumentValue (accountId);
				__args [3] = new JniArgumentValue (native_originUrl);
				__args [4] = new JniArgumentValue (score);
				__args [5] = new JniArgumentValue (priority);
				__args [6] = new JniArgumentValue (native_text);
				__args [7] = new JniArgumentValue (native_uniqueLink);
				// The key string must equal the Register signature for the method ID lookup to
				// match.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("saveOfflineResponse.(JJJLjava/lang/String;IILjava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				// Frees every string created above so repeated calls do not exhaust the JNI local
				// reference table.
				JNIEnv.DeleteLocalRef (native_originUrl);
				JNIEnv.DeleteLocalRef (native_text);
				JNIEnv.DeleteLocalRef (native_uniqueLink);
			}
		}

	}
}
