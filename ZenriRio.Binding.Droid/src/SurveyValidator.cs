/*
 * Exposes the Java class com/wootric/androidsdk/SurveyValidator to C#, both to create it from
 * managed code and to receive its eligibility callback. The five-argument constructor builds the
 * Java object from the handles of a user, end user, settings, remote client and preferences
 * helper. Validate and OnEligibilityChecked each call their Java method through the shared
 * _members table. Their static n_ counterparts let Java calls reach C# overrides, with
 * Get...Handler methods caching the delegates named in the Register attributes.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='SurveyValidator']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/SurveyValidator", DoNotGenerateAcw=true)]
	public class SurveyValidator : global::Java.Lang.Object, global::Com.Wootric.Androidsdk.Network.Tasks.CheckEligibilityTask.ICallback {
		/// <summary>
		/// Binds this wrapper to "com/wootric/androidsdk/SurveyValidator"; the name must match the
		/// Java class or method lookups fail.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/SurveyValidator", typeof (SurveyValidator));

		/// <summary>
		/// JNI handle of the Java class, read from the same table that resolves the constructor and
		/// methods below.
		/// </summary>
		internal static new IntPtr class_ref {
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
		/// Lets the runtime wrap an existing Java SurveyValidator without running the Java
		/// constructor again.
		/// </summary>
		protected SurveyValidator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk']/class[@name='SurveyValidator']/constructor[@name='SurveyValidator' and count(parameter)=5 and parameter[1][@type='com.wootric.androidsdk.objects.User'] and parameter[2][@type='com.wootric.androidsdk.objects.EndUser'] and parameter[3][@type='com.wootric.androidsdk.objects.Settings'] and parameter[4][@type='com.wootric.androidsdk.network.WootricRemoteClient'] and parameter[5][@type='com.wootric.androidsdk.utils.PreferencesUtils']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/wootric/androidsdk/objects/User;Lcom/wootric/androidsdk/objects/EndUser;Lcom/wootric/androidsdk/objects/Settings;Lcom/wootric/androidsdk/network/WootricRemoteClient;Lcom/wootric/androidsdk/utils/PreferencesUtils;)V", "")]
		public unsafe SurveyValidator (global::Com.Wootric.Androidsdk.Objects.User? user, global::Com.Wootric.Androidsdk.Objects.EndUser? endUser, global::Com.Wootric.Androidsdk.Objects.Settings? settings, global::Com.Wootric.Androidsdk.Network.WootricRemoteClient? wootricRemoteClient, global::Com.Wootric.Androidsdk.Utils.PreferencesUtils? preferencesUtils) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already set means the Java object exists, as when the runtime builds this
			// peer for an instance created on the Java side, so no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lcom/wootric/androidsdk/objects/User;Lcom/wootric/androidsdk/objects/EndUser;Lcom/wootric/androidsdk/objects/Settings;Lcom/wootric/androidsdk/network/WootricRemoteClient;Lcom/wootric/androidsdk/utils/PreferencesUtils;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [5];
			// Each null argument becomes a zero handle, passed to Java as null; the slot order
			// must follow the parameter order in the __id signature.
			__args [0] = new JniArgumentValue ((user == null) ? IntPtr.Zero : user.Handle);
			__args [1] = new JniArgumentValue ((endUser == null) ? IntPtr.Zero : endUser.Handle);
			__args [2] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : settings.Handle);
			__args [3] = new JniArgumentValue ((wootricRemoteClient == null) ? IntPtr.Zero : wootricRemoteClient.Handle);
			__args [4] = new JniArgumentValue ((preferencesUtils == null) ? IntPtr.Zero : preferencesUtils.Handle);
			// Creation is split in two. StartCreateInstance uses the runtime type so a managed
			// subclass gets its own Java class, and SetHandle takes over the returned local
			// reference and links this wrapper to it. Only then does FinishCreateInstance complete
			// construction, so Java code that calls back during construction can already find this
			// peer.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		static Delegate? cb_onEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_;
		static Delegate GetOnEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_Handler ()
		{
			// Built once on first request and reused afterwards; the runtime finds this method
			// through the name given in the Register attribute.
			if (cb_onEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_ is null)
				cb_onEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_);
			return cb_onEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_;
		}

		static void n_OnEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_eligibilityResponse)
		{
			// Both references are borrowed from the Java caller, hence DoNotTransfer; the virtual
			// call lets a C# subclass handle the eligibility result.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyValidator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var eligibilityResponse = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Network.Responses.EligibilityResponse> (native_eligibilityResponse, JniHandleOwnership.DoNotTransfer)!;
			__this.OnEligibilityChecked (eligibilityResponse);
		}

		[global::Android.Runtime.Register ("onEligibilityChecked", "(Lcom/wootric/androidsdk/network/responses/EligibilityResponse;)V", "GetOnEligibilityChecked_Lcom_wootric_androidsdk_network_responses_EligibilityResponse_Handler")]
		public virtual unsafe void OnEligibilityChecked (global::Com.Wootric.Androidsdk.Network.Responses.EligibilityResponse? eligibilityResponse)
		{
			const string __id = "onEligibilityChecked.(Lcom/wootric/androidsdk/network/responses/EligibilityResponse;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((eligibilityResponse == null) ? IntPtr.Zero : eligibilityResponse.Handle);
			// Virtual for a plain wrapper, non-virtual to the Java implementation when this is a
			// managed subclass, so a base call from an override reaches Java.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate? cb_validate;
		static Delegate GetValidateHandler ()
		{
			if (cb_validate is null)
				cb_validate = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Validate);
			return cb_validate;
		}

		static void n_Validate (IntPtr jnienv, IntPtr native__this)
		{
			// Wraps the receiver without taking ownership of its reference, then runs the virtual
			// Validate so an override sees the call.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.SurveyValidator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Validate ();
		}

		[global::Android.Runtime.Register ("validate", "()V", "GetValidateHandler")]
		public virtual unsafe void Validate ()
		{
			const string __id = "validate.()V";
			// validate takes no arguments, so no argument array is built and null is passed.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

	}
}
