/*
 * Service state filter bits; SERVICE_STATE_ALL is 3, active plus inactive.
 */
using System;

namespace Dravelin.SharedCore.Services
{
    [Flags]
    public enum SERVICE_STATES
    {
        SERVICE_ACTIVE = 0x00000001,
        SERVICE_INACTIVE = 0x00000002,
        SERVICE_STATE_ALL = SERVICE_ACTIVE + SERVICE_INACTIVE
    }

}
