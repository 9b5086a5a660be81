using CommunityToolkit.Mvvm.ComponentModel;

namespace WelneLia.App.ViewModels;

public sealed partial class ToolsViewModel : ObservableObject
{
}

public sealed partial class OverlayViewModel : ObservableObject
{
}

public sealed partial class TaskManagerPerformanceViewModel : ObservableObject
{
}

public sealed partial class TaskManagerCpuPerformanceViewModel : ObservableObject
{
}

public sealed partial class TaskManagerMemoryPerformanceViewModel : ObservableObject
{
}

public sealed partial class TaskManagerDiskPerformanceViewModel : ObservableObject
{
}

public sealed partial class TaskManagerGpuPerformanceViewModel : ObservableObject
{
}

public sealed partial class TaskManagerNetworkPerformanceViewModel : ObservableObject
{
}
