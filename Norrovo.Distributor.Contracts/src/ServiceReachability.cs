/*
 * ServiceReachability checks whether the base address's host and port accept a TCP connection, and
 * it reports a refused or timed-out connection as false.
 */
using System;
using System.Net.Sockets;

public class ServiceReachability
{
    private readonly ServiceAddressBook addressBook;

    public ServiceReachability(ServiceAddressBook addresses)
    {
        addressBook = addresses;
    }

    public bool IsReachable()
    {
        string arg = "Namespace.I";
        Uri uri = addressBook.GetBaseAddress(arg);
        try
        {
            using (TcpClient tcpClient = new TcpClient(uri.Host, uri.Port))
            {
                return tcpClient.Connected;
            }
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode == SocketError.ConnectionRefused ||
                ex.SocketErrorCode == SocketError.TimedOut)
            {
                return false;
            }

            // Other socket errors, such as a host that cannot be resolved, reach the caller.
            throw;
        }
    }
}
