using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Base of the responses of the license service.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseHeader
    {
    }
}
