/*
 * Accepts a host string only if, after trimming, it parses as an IP address or matches a hostname
 * pattern; null or blank input fails.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace WelneLia.Core.Snmp;

/// <summary>Validierung für SNMP-Host-Adressen (IP-Adresse oder Hostname).</summary>
public static partial class SnmpHostAddressHelper
{
    /// <summary>
    /// Letters, digits, dots and hyphens, with the first and last character alphanumeric, so "a"
    /// passes and "a-" fails.
    /// </summary>
    [GeneratedRegex(@"^[a-zA-Z0-9]([a-zA-Z0-9\-\.]*[a-zA-Z0-9])?$")]
    private static partial Regex HostnameRegex();

    public static bool IsConfiguredHost(string? host)
    {
        if (string.IsNullOrWhiteSpace(host))
            return false;

        host = host.Trim();
        if (IPAddress.TryParse(host, out _))
            return true;

        return HostnameRegex().IsMatch(host);
    }
}
