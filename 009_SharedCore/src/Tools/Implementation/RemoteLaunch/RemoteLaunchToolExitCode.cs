/*
 * Exit codes of the remote launch tool. 0 is success, 1 is a bad command line, 100 to 110 are
 * remote-side failures and -1 is an invalid code.
 */
namespace Dravelin.SharedCore.Tools.Implementation.RemoteLaunch
{
    public enum RemoteLaunchToolExitCode
    {
        InvalidExitCode = -1,
        Succeess = 0,
        InvalidCommandLine = 1,
        FailedToConnectToRemoteHost = 100,
        LogonFailure = 101,
        FailedToCopyFile = 102,
        FailedToCreateDirectory = 103,
        FailedToOpenServiceManager = 104,
        FailedToCreateOrOpenService = 105,
        FailedToStartService = 106,
        FailedToQueryServiceStatus = 107,
        RemoteServiceRunFailed = 108,
        RemoteProcessAlreadyLaunched = 109,
        RemoteServiceLogonFailure = 110
    }
}
