using CommunityToolkit.Mvvm.ComponentModel;

namespace WelneLia.App.ViewModels;

public abstract class ViewModelBase : ObservableObject
{
    /// <summary>
    /// Every label is read from the string tables, so a new language re-reads them all.
    /// </summary>
    internal void Relabel() => OnPropertyChanged(string.Empty);
}
