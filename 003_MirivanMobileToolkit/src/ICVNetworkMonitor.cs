/*
 * Reports whether the device is online, along with the monitored host.
 */
namespace Mirivan.Mobile.Toolkit
{
	public interface ICVNetworkMonitor
	{
		string MonitoredHost { get; }

		bool IsOnline { get; }
	}
}
