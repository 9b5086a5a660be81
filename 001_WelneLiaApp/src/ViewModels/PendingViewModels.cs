using CommunityToolkit.Mvvm.ComponentModel;

namespace WelneLia.App.ViewModels;

public sealed partial class ToolsViewModel : ObservableObject
{
}

public sealed partial class OverlayViewModel : ObservableObject
{
}
