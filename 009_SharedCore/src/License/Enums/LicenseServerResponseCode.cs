/*
 * Result codes from the license server. The codes 0 to 13 and 100 to 110 are distinct, and the
 * trailing members are aliases that share those values.
 */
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
		NumberIsEmpty = 105,
		Failed = 106,
		InvalidCredential = 107,
		ServerNotFoundException = 108,
		SocketUnavailable = 109,
		SocketUnavailableOrNotActivated = 110,

		// The names that the client reads for the codes above
		Success = RequestSucceeded,
		/// <summary>
		/// Because aliases share values, a switch cannot list an alias and its original as separate
		/// cases, and ToString may return any of the names for a value such as 0.
		/// </summary>
		NoError = RequestSucceeded,
		TrialPeriodExpired = TrialModeExpired,
		TrialPeriodEnd = TrialModeExpired,
		Trial = TrialModeExpired,
		NotStarted = LicenseServiceIsNotRunning,
		CantConnectToLicenseServer = NetworkError,
		OverSockets = SocketPerEsxLimitExceeded,
	}
}
