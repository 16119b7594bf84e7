using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Objects
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='LocalizedTexts']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/objects/LocalizedTexts", DoNotGenerateAcw=true)]
	public partial class LocalizedTexts : global::Java.Lang.Object
	{
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/objects/LocalizedTexts", typeof (LocalizedTexts));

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
		/// Wraps an existing Java LocalizedTexts (the survey texts in the chosen language); transfer says who owns the reference.
		/// </summary>
		protected LocalizedTexts (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
