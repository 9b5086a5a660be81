/*
 * Holds twelve named integer constants with distinct, contiguous values from zero to eleven.
 * Because they are const fields, their values are copied into each referencing assembly at build
 * time, so changing one requires rebuilding its callers.
 */
namespace WelneLia.App.ViewModels;

public static class ToolsTabIndices
{
    public const int Thresholds = 0;
    public const int AlertHistory = 1;
    public const int System = 2;
    public const int Storage = 3;
    public const int FanControl = 4;
    public const int CpuInfo = 5;
    public const int GpuInfo = 6;
    public const int Benchmark = 7;
    public const int Compression = 8;
    public const int Editor = 9;
    public const int Server = 10;
    public const int Logs = 11;
}
