/*
 * Wraps a Java eligibility-response object so managed code can create one from a flag and a
 * settings object, and read both values back. Construction and both property reads go through the
 * shared static _members table, which finds Java members by name and JNI signature. When a managed
 * subclass overrides IsEligible or Settings, the Register attributes name GetIsEligibleHandler and
 * GetGetSettingsHandler. Those hand the runtime the n_ callbacks, which find the managed peer and
 * read its property. The constructor returns early if a Java handle already exists, so no second
 * Java object is made.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Network.Responses
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.network.responses']/class[@name='EligibilityResponse']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/network/responses/EligibilityResponse", DoNotGenerateAcw=true)]
	public partial class EligibilityResponse : global::Java.Lang.Object
	{
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// One table per class, built from the Java class name and this managed type; every lookup
		/// below uses it with a "name.signature" key.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/network/responses/EligibilityResponse", typeof (EligibilityResponse));

		/// <summary>
		/// ThresholdClass and ThresholdType give the Java.Lang.Object base this binding's Java
		/// class handle and managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Wraps a Java reference that already exists; transfer says whether this wrapper takes
		/// ownership of that reference.
		/// </summary>
		protected EligibilityResponse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.network.responses']/class[@name='EligibilityResponse']/constructor[@name='EligibilityResponse' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='com.wootric.androidsdk.objects.Settings']]"
		[Register (".ctor", "(ZLcom/wootric/androidsdk/objects/Settings;)V", "")]
		public unsafe EligibilityResponse (bool eligible, global::Com.Wootric.Androidsdk.Objects.Settings settings) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Z is the boolean, the L...; entry is the settings class, and V means the constructor
			// returns nothing. It must match the Java constructor exactly, or the lookup fails.
			const string __id = "(ZLcom/wootric/androidsdk/objects/Settings;)V";

			// A handle is already set when this object is being built as the peer of an existing
			// Java instance, so creating another Java object here would be wrong.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (eligible);
			// A null settings argument goes to Java as a null reference.
			__args [1] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
			// StartCreateInstance makes the Java object and SetHandle adopts it before
			// FinishCreateInstance runs the Java constructor, so calls back from Java during
			// construction can find this peer.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Delegate is created on first request and then reused for all instances.
		/// </summary>
		static Delegate cb_isEligible;
#pragma warning disable 0169
		static Delegate GetIsEligibleHandler ()
		{
			if (cb_isEligible == null)
				cb_isEligible = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsEligible);
			return cb_isEligible;
		}

		/// <summary>
		/// Java calls this when isEligible is invoked on an object whose managed subclass overrides
		/// IsEligible. DoNotTransfer leaves the reference JNI passed in owned by JNI.
		/// </summary>
		static bool n_IsEligible (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Network.Responses.EligibilityResponse __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Responses.EligibilityResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsEligible;
		}
#pragma warning restore 0169

		public virtual unsafe bool IsEligible {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.responses']/class[@name='EligibilityResponse']/method[@name='isEligible' and count(parameter)=0]"
			[Register ("isEligible", "()Z", "GetIsEligibleHandler")]
			get {
				// Calls Java virtually when this object is exactly this type, and non-virtually
				// for a managed subclass, so an override that calls base reaches the Java method
				// rather than looping through n_IsEligible.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isEligible.()Z", this, null);
			}
		}

		static Delegate cb_getSettings;
#pragma warning disable 0169
		static Delegate GetGetSettingsHandler ()
		{
			if (cb_getSettings == null)
				cb_getSettings = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSettings);
			return cb_getSettings;
		}

		static IntPtr n_GetSettings (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Wootric.Androidsdk.Network.Responses.EligibilityResponse __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Responses.EligibilityResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns a new local reference for Java to take; a null Settings becomes a null
			// reference.
			return JNIEnv.ToLocalJniHandle (__this.Settings);
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Wootric.Androidsdk.Objects.Settings Settings {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network.responses']/class[@name='EligibilityResponse']/method[@name='getSettings' and count(parameter)=0]"
			[Register ("getSettings", "()Lcom/wootric/androidsdk/objects/Settings;", "GetGetSettingsHandler")]
			get {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getSettings.()Lcom/wootric/androidsdk/objects/Settings;", this, null);
				// TransferLocalRef lets the wrapper take over and release the local reference; a
				// null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.Settings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

}
