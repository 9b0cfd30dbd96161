/*
 * Windows service start types, the sequential values 0 to 4; each is a whole value, not a bit.
 */
using System;

namespace Dravelin.SharedCore.Services
{
    [Flags]
    public enum SERVICE_START_TYPE : uint
    {

        SERVICE_BOOT_START = 0x00000000,

        SERVICE_SYSTEM_START = 0x00000001,

        SERVICE_AUTO_START = 0x00000002,

        SERVICE_DEMAND_START = 0x00000003,

        SERVICE_DISABLED = 0x00000004

    }
}
