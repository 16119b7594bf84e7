using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Network.Tasks
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/class[@name='CheckEligibilityTask']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/network/tasks/CheckEligibilityTask", DoNotGenerateAcw=true)]
	public partial class CheckEligibilityTask : global::Java.Lang.Object
	{
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/network/tasks/CheckEligibilityTask", typeof (CheckEligibilityTask));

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
		/// Wraps an existing Java CheckEligibilityTask (the request that asks whether to show the survey); transfer says who owns the reference.
		/// </summary>
		protected CheckEligibilityTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.network.tasks']/interface[@name='CheckEligibilityTask.Callback']"
		[global::Android.Runtime.Register ("com/wootric/androidsdk/network/tasks/CheckEligibilityTask$Callback", "", "")]
		public partial interface ICallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		}
	}
}
