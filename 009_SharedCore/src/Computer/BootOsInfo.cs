/*
 * Holds the boot details of one OS: its system folder, boot parameters and disk location.
 */
namespace Dravelin.SharedCore.Computer
{
    public struct BootOsInfo
    {
        public string systemFolder;
        public string bootParameters;
        public int diskNumber;
        public int partitionNumber;
        public int diskSignature;
        public long patitionOffset;
    }
}
