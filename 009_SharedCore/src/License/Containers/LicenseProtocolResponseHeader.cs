using System;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Header of every response of the license service.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseHeader
    {
        /// <summary>
        /// Length of the whole response in bytes
        /// </summary>
        public short TotalLength;

        /// <summary>
        /// The ask that the response answers
        /// </summary>
        public LicenseServerAskCode AskCode;
    }
}
