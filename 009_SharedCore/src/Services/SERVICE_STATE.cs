namespace Dravelin.SharedCore.Services
{
    /// <summary>
    /// State of a service (values of SERVICE_STATUS.dwCurrentState): running, paused or stopped.
    /// </summary>
    public enum SERVICE_STATE
    {
        /// <summary>
        /// The values are the Win32 SERVICE_STOPPED, SERVICE_RUNNING and SERVICE_PAUSED codes.
        /// </summary>
        STOP = 0x00000001,
        START = 0x00000004,
        PAUSE = 0x00000007
    }
}
