/*
 * Exposes the app's version string as read from the version plugin.
 */
using Xamarin.Forms;

namespace Beldator.Utils
{
    public static class VersionUtil
    {
        public static string VersionNumber
            => Version.Plugin.CrossVersion.Current.Version;
    }
}
