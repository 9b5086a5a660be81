/*
 * Offers two network diagnostics for display: a repeated ICMP ping that ends with a summary line,
 * and a DNS lookup turned into typed rows. Both report per-operation errors inside their output,
 * but honor cancellation by throwing.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using WelneLia.Core.Localization;

namespace WelneLia.Core.Tools;

public sealed class ServerToolsService
{
    public async Task<string> PingAsync(string host, int count, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(host))
            return Loc.Get("ServerTools.Ping.HostLabel");
        // Keeps the run bounded: a count of 0 becomes 1 and 50 becomes 20.
        count = Math.Clamp(count, 1, 20);
        using var ping = new Ping();
        var builder = new StringBuilder();
        var replies = 0;
        long totalMs = 0;
        for (var i = 0; i < count; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // Each echo waits up to 3000 ms. Non-success statuses and exceptions are logged
                // per attempt and do not stop the loop.
                var reply = await ping.SendPingAsync(host, 3000).ConfigureAwait(false);
                if (reply.Status == IPStatus.Success)
                {
                    replies++;
                    totalMs += reply.RoundtripTime;
                    builder.AppendLine($"{host}: time={reply.RoundtripTime}ms");
                }
                else
                {
                    builder.AppendLine($"{host}: {reply.Status}");
                }
            }
            catch (Exception ex)
            {
                builder.AppendLine($"{host}: {ex.Message}");
            }
        }

        // The average counts only successful replies. For example, 10 ms and 20 ms from 3 attempts
        // give "2/3 replies, avg 15 ms"; with no replies it prints 0.
        var avg = replies > 0 ? (double)totalMs / replies : 0;
        builder.AppendLine($"{replies}/{count} replies, avg {avg:0.#} ms");
        return builder.ToString();
    }

    public async Task<IReadOnlyList<DnsResultRow>> ResolveDnsAsync(string host, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(host))
            return [];
        // The blocking lookup runs on the thread pool. Cancellation is checked only before it
        // starts, not during the lookup.
        return await Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            var rows = new List<DnsResultRow>();
            try
            {
                var entry = Dns.GetHostEntry(host);
                foreach (var address in entry.AddressList)
                {
                    rows.Add(new DnsResultRow(
                        address.AddressFamily == AddressFamily.InterNetworkV6 ? "AAAA" : "A",
                        address.ToString()));
                }

                // HostName is appended as a CNAME row after all address rows.
                if (!string.IsNullOrWhiteSpace(entry.HostName))
                    rows.Add(new DnsResultRow("CNAME", entry.HostName));
            }
            catch (Exception ex)
            {
                rows.Add(new DnsResultRow("ERROR", ex.Message));
            }

            return rows;
        }, cancellationToken).ConfigureAwait(false);
    }
}
