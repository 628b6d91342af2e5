using System;
using System.Net.Sockets;

namespace Ac21.T4RDock.Services
{
    public static class InternetConnectionService
    {
        /// <summary>
        /// True when the vendor's web service (see <see cref="VendorWebService"/>) accepts a
        /// connection within two seconds.
        /// </summary>
        public static bool ServerConnectionAvailable()
        {
            try
            {
                var uri = new Uri(VendorWebService.BaseAddress);
                using (var client = new TcpClient())
                {
                    var connect = client.BeginConnect(uri.Host, uri.Port, null, null);
                    bool connected = connect.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2)) && client.Connected;
                    if (connected)
                        client.EndConnect(connect);
                    return connected;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
