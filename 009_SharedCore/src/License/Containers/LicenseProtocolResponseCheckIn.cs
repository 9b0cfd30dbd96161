using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Структура используемая для получения сообщения об ошибке в полезной нагрузке
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseCheckIn : LicenseProtocolResponseHeader
    {
        /// <summary>
        /// Under sequential layout with Pack = 1, field order fixes the byte layout. Moving or
        /// adding fields changes what gets marshaled.
        /// </summary>
        public LicenseServerResponseCode ResponseCode;
    }
}
