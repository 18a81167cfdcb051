/*
 * Returns the hardware address, as PhysicalAddress text, of the first network interface whose
 * status is Up, or null when no interface is up.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace Mitator.OutlookClient.Common.Network
{
    public static class NetworkUtils
    {
        public static string GetMacAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(_ => _.OperationalStatus == OperationalStatus.Up)
                .Select(_ => _.GetPhysicalAddress().ToString())
                .FirstOrDefault();
        }
    }
}
