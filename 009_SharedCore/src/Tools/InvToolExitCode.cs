/*
 * Known tool exit codes; the values are sparse, and 0 means success.
 */
namespace Dravelin.SharedCore.Tools
{
	public enum InvToolExitCode
	{
		Success = 0,
		CancelledByUser = 30,
		BadInstallFolder = 200,
		HotfixUninstallWarning = 207
	}
}
