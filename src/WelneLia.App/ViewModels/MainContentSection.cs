/*
 * Names six content sections with explicit, contiguous values from zero to five.
 */
namespace WelneLia.App.ViewModels;

public enum MainContentSection
{
    Sensors = 0,
    Programs = 1,
    Tools = 2,
    Snmp = 3,
    TaskManager = 4,
    SystemReport = 5
}
