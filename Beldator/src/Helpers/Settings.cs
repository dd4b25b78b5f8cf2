/*
 * Gives shared access to the Plugin.Settings key-value store as AppSettings.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Beldator.Helpers
{
    public static class Settings
    {
        public static ISettings AppSettings => CrossSettings.Current;
    }
}
