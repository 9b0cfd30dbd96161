/*
 * Exposes the current activation protocol version, 3, inside this assembly.
 */
namespace Dravelin.SharedCore.License
{
	internal static class ActivationProtocolVersion
	{
		public static readonly short Current = 3;
	}
}
