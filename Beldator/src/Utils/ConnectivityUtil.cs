/*
 * Answers, as an awaitable bool, whether the connectivity plugin reports the device as connected.
 * The view models await it before navigating to pages that need the network.
 */
using Plugin.Connectivity;
using Prism.Navigation;
using System.Threading.Tasks;

namespace Beldator.Utils
{
    public class ConnectivityUtil
    {
        private readonly INavigationService _navigationService;

        public ConnectivityUtil(INavigationService navigation)
        {
            _navigationService = navigation;
        }

        public static async Task<bool> IsConnected()
        {
            if (CrossConnectivity.Current.IsConnected) return await Task.FromResult(true);
            return await Task.FromResult(false);
        }
    }
}
