/*
 * Holds eight named integer constants with distinct, contiguous values from zero to seven; a new
 * entry must continue the sequence by hand.
 */
namespace WelneLia.App.ViewModels;

public static class SettingsNavIndices
{
    public const int Monitoring = 0;
    public const int Data = 1;
    public const int App = 2;
    public const int Aktivhalter = 3;
    public const int Hardware = 4;
    public const int Appearance = 5;
    public const int Automation = 6;
    public const int Management = 7;
}
