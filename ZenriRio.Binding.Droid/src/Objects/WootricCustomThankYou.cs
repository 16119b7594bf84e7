/*
 * Adds the describeContents binding to the same peer class, using the shared _members table and
 * the same override-callback pattern.
 */
using System;

using Android.Runtime;

using Java.Interop;

using Com.Wootric.Androidsdk.Objects;



namespace Com.Wootric.Androidsdk.Objects
{
	public partial class WootricCustomThankYou
	{
		static Delegate cb_describeContents;

		static Delegate GetDescribeContentsHandler ()
		{
			// Builds the callback delegate once; _JniMarshal_PP_I returns an int.
			if (cb_describeContents == null)
				cb_describeContents = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_I (n_DescribeContents));
			return cb_describeContents;
		}

		static int n_DescribeContents (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DescribeContents ();
		}

		[Register ("describeContents", "()I", "GetDescribeContentsHandler")]
		public virtual unsafe int DescribeContents ()
		{
			// Calls the Java method with no arguments and returns its int result.
			return _members.InstanceMethods.InvokeVirtualInt32Method ("describeContents.()I", this, null);
		}
    }
}	
