/*
 * Holds one DNS lookup result as a type and value pair.
 */
namespace WelneLia.Core.Tools;

public sealed record DnsResultRow(string Type, string Value);
