using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration
{
    /// <summary>
    /// Represents a virtual disk
    /// </summary>
    public class VirtualDevice
    {
        /// <summary>
        /// The type is fixed at construction; it has no setter.
        /// </summary>
        private DeviceType type;
        /// <summary>
        /// The two paths are stored independently and both start null. Setting one never updates
        /// the other.
        /// </summary>
        private string absoluteFilePath;
        private string relativeFilePath;
        /// <summary>
        /// A new device starts absent, with autodetection off, until the caller sets these.
        /// </summary>
        private bool present = false;
        private bool autodetect = false;
        /// <summary>
        /// -1 means no linked key. Only the two-argument constructor or the setter changes it.
        /// </summary>
        private int linkedKey = -1;

        public VirtualDevice(DeviceType type)
        {
            this.type = type;
        }

        public VirtualDevice(int linkedKey, DeviceType type)
        {
            this.linkedKey = linkedKey;
            this.type = type;
        }

        public int LinkedKey
        {
            get { return linkedKey; }
            set { linkedKey = value; }
        }

        public DeviceType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Indicates whether disk is present or not
        /// </summary>
        public bool Present
        {
            get { return present; }
            set { present = value; }
        }

        /// <summary>
        /// Indicates whether disk auto detect or not, for example media detecting.
        /// It can be useful for downgrading Windows NT 4.0 (e.g. media or MAC resource detecting)
        /// </summary>
        public bool AutoDetect
        {
            get { return autodetect; }
            set { autodetect = value; }
        }

        /// <summary>
        /// Gets and sets absolute disk path
        /// </summary>
        public string AbsoluteFilePath
        {
            get
            {
                return absoluteFilePath;
            }
            set
            {
                absoluteFilePath = value;
            }
        }

        /// <summary>
        /// Gets and sets relative disk path
        /// </summary>
        public string RelativeFilePath
        {
            get
            {
                return relativeFilePath;
            }
            set
            {
                relativeFilePath = value;
            }
        }
    }
}
