/*
 * Capture tool states numbered 1 to 5; 0 is not a named state.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Capture
{
    public enum CaptureToolState
    {
        Preparing = 1,
        Running,
        ApplyingChanges,
        Resizing,
        WaitingForClient
    }
}
