/*
 * Tells physical settings from virtual ones; Physical is 0 and so is the default.
 */
namespace Dravelin.SharedCore.Services
{
    public enum ServiceSettingsType
    {
        Physical,
        Virtual
    }
}
