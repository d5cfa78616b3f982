/*
 * Picks one local network adapter and reports its LAN IPv4 address and MAC address.
 * GetLocalEndpoint keeps adapters that are up, wired Ethernet or Wi-Fi, and have a real IPv4
 * gateway, then puts Wi-Fi first and takes the first adapter that has a usable address. The
 * private helpers supply the gateway and address filters and the hex MAC formatting.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Teclas.Configurator;

internal static class NetworkAddressResolver
{
    public static LocalNetworkEndpoint GetLocalEndpoint()
    {
        var network = NetworkInterface.GetAllNetworkInterfaces()
            .Where(network => network.OperationalStatus == OperationalStatus.Up)
            .Where(network => network.NetworkInterfaceType is NetworkInterfaceType.Ethernet or NetworkInterfaceType.Wireless80211)
            .Where(HasIpv4Gateway)
            .OrderBy(network => network.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? 0 : 1)
            .FirstOrDefault(network => network.GetIPProperties().UnicastAddresses.Any(item => IsUsableLanIpv4(item.Address)));
        if (network == null) return new LocalNetworkEndpoint(IPAddress.Loopback.ToString(), string.Empty);
        return new LocalNetworkEndpoint(
            network.GetIPProperties().UnicastAddresses.Select(item => item.Address).First(IsUsableLanIpv4).ToString(),
            FormatMac(network.GetPhysicalAddress()));
    }

    public static string GetLocalIpv4() => GetLocalEndpoint().IpAddress;

    private static bool HasIpv4Gateway(NetworkInterface network) =>
        network.GetIPProperties().GatewayAddresses.Any(item => item.Address.AddressFamily == AddressFamily.InterNetwork && !item.Address.Equals(IPAddress.Any));

    /// <summary>
    /// Rejects IPv6, loopback and 169.254.x.x link-local addresses.
    /// </summary>
    private static bool IsUsableLanIpv4(IPAddress address) =>
        address.AddressFamily == AddressFamily.InterNetwork &&
        !IPAddress.IsLoopback(address) &&
        !address.ToString().StartsWith("169.254.", StringComparison.Ordinal);

    /// <summary>
    /// Upper-case hex pairs with no separators, e.g. bytes 00 1A 2B 3C 4D 5E give "001A2B3C4D5E".
    /// </summary>
    private static string FormatMac(PhysicalAddress address) => string.Concat(address.GetAddressBytes().Select(item => item.ToString("X2")));
}
