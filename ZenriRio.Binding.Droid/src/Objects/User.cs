using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Objects
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='User']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/objects/User", DoNotGenerateAcw=true)]
	public partial class User : global::Java.Lang.Object
	{
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/objects/User", typeof (User));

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
		/// Wraps an existing Java User (the account the SDK signs in with); transfer says who owns the reference.
		/// </summary>
		protected User (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
