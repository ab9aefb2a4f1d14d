using System.Net.NetworkInformation;
using Android.Content;

namespace GlobalEngineAndroid.Helpers
{
    /// <summary>
    /// Tells whether the device has a network connection.
    /// </summary>
    public class NetworkHelper
    {
        private readonly Context _context;

        public NetworkHelper(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// True when an interface other than loopback is up.
        /// </summary>
        public bool GetIsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
