using Android.App;
using Android.Content;
using Android.Net;

namespace Zaldevex.Utility
{
    static class NetworkHelper
    {
        /// <summary>
        /// Returns True if the device has an active network connection
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            var networkInfo = connectivityManager.ActiveNetworkInfo;
            // ActiveNetworkInfo is null when no network is active. Being connected does not prove
            // that a server is reachable.
            return networkInfo != null && networkInfo.IsConnected;
        }
    }
}
