/*
 * Asks OneSignal for this device's player id and stores it in PlayerID when the callback fires;
 * until then PlayerID stays null.
 */
using Com.OneSignal;
using Com.OneSignal.Abstractions;

namespace Beldator.Utils
{
    public static class OneSignalUtil
    {
        public static string PlayerID { get; private set; }
        public static void GetPlayerID ()
        {
            OneSignal.Current.IdsAvailable(new IdsAvailableCallback((playerID, pushToken) =>
            {
                PlayerID = playerID;
            }));
        }
    }
}
