/*
 * Registers a receiver for connectivity change broadcasts; its handler does nothing with them.
 */
using global::Android.App;
using global::Android.Content;

namespace MidaTo.Android
{
	[BroadcastReceiver (Enabled = true)]
	[IntentFilter (new [] { "android.net.conn.CONNECTIVITY_CHANGE" })]
	public class NetworkManager : BroadcastReceiver
	{
		public override void OnReceive (Context context, Intent intent)
		{
		}
	}
}
