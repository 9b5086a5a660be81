namespace WelneLia.App.ViewModels;

/// <summary>
/// A UI language to pick: its code and the name shown.
/// </summary>
public sealed record LanguageOption(string LanguageCode, string Name)
{
    public override string ToString() => Name;
}
