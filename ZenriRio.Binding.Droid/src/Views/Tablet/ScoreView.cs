using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Wootric.Androidsdk.Views.Tablet
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='ScoreView']"
	[global::Android.Runtime.Register ("com/wootric/androidsdk/views/tablet/ScoreView", DoNotGenerateAcw=true)]
	public partial class ScoreView : global::Android.Views.View
	{
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/tablet/ScoreView", typeof (ScoreView));

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Wraps an existing Java ScoreView (the row of score buttons on a tablet); transfer says who owns the reference.
		/// </summary>
		protected ScoreView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/interface[@name='ScoreView.OnScoreClickListener']"
		[global::Android.Runtime.Register ("com/wootric/androidsdk/views/tablet/ScoreView$OnScoreClickListener", "", "")]
		public partial interface IOnScoreClickListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/interface[@name='ScoreView.OnScoreClickListener']/method[@name='onScoreClick' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("onScoreClick", "(I)V", "")]
			void OnScoreClick (int scoreValue);
		}
	}
}
