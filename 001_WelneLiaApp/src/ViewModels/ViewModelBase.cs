using CommunityToolkit.Mvvm.ComponentModel;

namespace WelneLia.App.ViewModels;

public abstract class ViewModelBase : ObservableObject
{
}
