namespace Dravelin.SharedCore.License.Enums
{
	public enum LicenseServerResponseCode
	{
		RequestSucceeded = 0,
		NoValidMigrationsLeft = 1,
		TrialModeExpired = 2,
		LicenseInfoDamaged = 3,
		InvalidArgument = 4,
		InvalidActivationReply = 5,
		UnknownHardwareConfiguration = 6,
		SourceSystemCountLimitExceeded = 7,
		SubsequentTrialActivationNotPermitted = 8,
		SerialNumberNotFound = 9,
		SerialNumberAlreadyActivated = 10,
		RemoteConnectionIsNotAccepted = 11,        
        UnknownError = 12,
        UpdateFailed = 13,
		LicenseIsNotAvailable = 100,
        LicenseServiceIsNotRunning = 101,
		NetworkError = 102,
		UnexpectedError = 103,
		SocketPerEsxLimitExceeded = 104,
	}
}
