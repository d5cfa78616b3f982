/*
 * Carries the chosen LAN IPv4 address and the adapter's MAC address as text.
 */
namespace Teclas.Configurator;

internal sealed record LocalNetworkEndpoint(string IpAddress, string MacAddress);
