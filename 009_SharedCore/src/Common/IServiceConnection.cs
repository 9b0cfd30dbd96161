/*
 * Declares a two-state connection status and a contract to connect with credentials, optionally
 * with a timeout, disconnect, and report the state.
 */
namespace Dravelin.SharedCore.Common
{
    public enum ConnectionState
    {
        Connected,
        Disconnected
    }
    public interface IServiceConnection
    {
        void Connect(string url, string username, string password);
        void Connect(string url, string username, string password, int timeOut);
        void Disconnect();
        ConnectionState State { get; }
    }
}
