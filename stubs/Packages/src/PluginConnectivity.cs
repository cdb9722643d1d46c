// Stand-in for the Plugin.Connectivity package, which NuGet doesn't serve here: connected while
// this machine has a network interface up, loopback counting.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		public static Connectivity Current { get; } = new Connectivity();
	}

	public class Connectivity
	{
		public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
	}
}
