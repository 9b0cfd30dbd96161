/*
 * One bit per control that a Windows service can accept, so several controls combine with |; 0x01
 * to 0x80 are bits 0 to 7.
 */
using System;

namespace Dravelin.SharedCore.Services
{
    [Flags]
    public enum SERVICE_ACCEPT : uint
    {

        STOP = 0x00000001,

        PAUSE_CONTINUE = 0x00000002,

        SHUTDOWN = 0x00000004,

        PARAMCHANGE = 0x00000008,

        NETBINDCHANGE = 0x00000010,

        HARDWAREPROFILECHANGE = 0x00000020,

        POWEREVENT = 0x00000040,

        SESSIONCHANGE = 0x00000080

    }
}
