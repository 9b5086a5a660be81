/*
 * Immutable outcome of a connection test. The private constructor means it can only be made
 * through Ok or Fail, which set Success to true or false.
 */
namespace WelneLia.Core.Services;

/// <summary>Ergebnis des Verbindungstests im UI.</summary>
public sealed class SnmpTestResult
{
    private SnmpTestResult(bool success, string message)
    {
        Success = success;
        Message = message;
    }

    public bool Success { get; }
    public string Message { get; }

    public static SnmpTestResult Ok(string message) => new(true, message);
    public static SnmpTestResult Fail(string message) => new(false, message);
}
