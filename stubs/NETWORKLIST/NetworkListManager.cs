// Stand-in for the Windows Network List Manager COM type library (NETWORKLIST), which the program
// reaches through a COM interop assembly that no package registry serves. It holds only the member
// MainWindow calls: IsConnectedToInternet, answered from System.Net.NetworkInformation (true when a
// network interface other than loopback or a tunnel is up).
using System.Net.NetworkInformation;

namespace NETWORKLIST
{
    public interface INetworkListManager
    {
        bool IsConnectedToInternet { get; }
    }

    public class NetworkListManager : INetworkListManager
    {
        public bool IsConnectedToInternet
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
