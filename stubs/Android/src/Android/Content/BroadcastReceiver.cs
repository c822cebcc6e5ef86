// Stand-in for Android.Content.BroadcastReceiver (Android host): receives the broadcast intents it is declared
// for (ContextHost.SendBroadcast).
namespace Android.Content
{
	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
	}
}
