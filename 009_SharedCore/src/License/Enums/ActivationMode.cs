/*
 * Activation modes, stored as a short, like LicenseUrlActivationRequest.ActivationMode.
 */
namespace Dravelin.SharedCore.License.Enums
{
	public enum ActivationMode : short
	{
		FromSample
	}
}
