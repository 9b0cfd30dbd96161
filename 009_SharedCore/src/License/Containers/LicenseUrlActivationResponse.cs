using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Структура, используемая для получения ответа от сервера, после обработки запроса.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseUrlActivationResponse
    {
        /// <summary>
        /// Версия response.
        /// </summary>
        public Int16 Version;

        /// <summary>
        /// Лицензия
        /// </summary>
        public LicenseInformation License;

        /// <summary>
        /// Цифровая подпись
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] Signature;
    }
}
