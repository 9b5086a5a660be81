using CommunityToolkit.Mvvm.ComponentModel;

namespace WelneLia.App.ViewModels;

public sealed partial class OverlayViewModel : ObservableObject
{
}
