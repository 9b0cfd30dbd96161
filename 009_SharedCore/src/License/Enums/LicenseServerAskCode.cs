/*
 * Request codes for the license server, starting at 1 so that 0 names no request.
 */
namespace Dravelin.SharedCore.License.Enums
{
	public enum LicenseServerAskCode : int
	{
		ExitServer = 1,
        CheckOut = 2,
		ConfirmCheckOut = 3,
		UndoCheckOut = 4,
        CheckIn = 5,
        GetLicenseDetails = 6,
        GetActivationRequest = 7,
        SetActivationResponse = 8,
        CheckInstanceRunning = 9
	}
}
