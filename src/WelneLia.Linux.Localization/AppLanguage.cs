/*
 * Declares six language values, numbered zero to five in order.
 */
namespace WelneLia.Linux.Localization
{
    public enum AppLanguage
    {
        /// <summary>
        /// English is zero, so a default AppLanguage is English.
        /// </summary>
        English,
        German,
        French,
        Spanish,
        Italian,
        Polish
    }
}
