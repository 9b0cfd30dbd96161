/*
 * Protocol error codes numbered from 0, so NoError is both 0 and the default.
 */
namespace Dravelin.SharedCore.Protocols
{
    public enum InvProtocolError
    {
        NoError,
        ReceiverNotRegistered,
        NetworkNotAvailable,
        SendTimeOutExceeded,
        ReceiveTimeOutExceeded,
        InvalidSessionHandle,
        WindowsError
    }
}
