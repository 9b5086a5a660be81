using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Platform.Abstractions;

public interface IProcessProvider
{
    /// <summary>
    /// The count processes that used the most CPU time, busiest first.
    /// </summary>
    IReadOnlyList<ProcessEntry> GetTopProcesses(int count);
}
