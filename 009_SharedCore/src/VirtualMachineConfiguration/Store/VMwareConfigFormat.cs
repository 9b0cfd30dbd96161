using System;
using System.Text.RegularExpressions;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.Computer;


namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    /// <summary>
    /// This is a helper class that stores the VMware configuration file format.
    /// A note for the RegularExpression keywords:
    /// 1) StartsWith - (?&lt;=...)
    /// 2) EndsWith - ([\w\s]+)(?=...)
    /// 3) Named Matches - (?&lt;matchName&gt;...)
    /// </summary>
    public class VMwareConfigFormat
    {
        #region Guest OS IDs
        /// <summary>
        /// Enumerated GuestOS version properties.
        /// </summary>
        public enum GuestOS
        { 
            win2008Serv,
            winVista,
            longhorn,
            winNetBusiness,
            winNetEnterprise,
            winNetStandard, 
            winNetWeb,
            winXPPro,
            winXPHome,
            win2000AdvServ,
            win2000Serv,
            win2000Pro,
            winNT,
            winMe,
            win98,
            win95,
            win31,
            other
        }
        #endregion

        #region Configuration File Format
        /// <summary>
        /// Lines starting with this prefix are comments in the configuration file.
        /// </summary>
        public const string CommentsPrefix = "#";

        //The vmx hardware version - for ws6 need to use 6, i.e later need to dynamically set in all place, in this version we set in in the configurer Version.
        //The vmx version if used for vmotion - move to host of different versiont not supported
        public const string DefaultVersion = "8";
        public const string DefaultHwVersion = "4";
        public const string Version = "config.version";
        public const string HwVersion = "virtualHW.version";

        public const string GuestOSInfo = "guestOS";
        public const string MemorySize = "memsize";
        public const string CpuCount = "numvcpus";
        public const string MemAllowAutoScaleDown = "MemAllowAutoScaleDown";
        public const string DisplayName = "displayName";

        /// <summary>
        /// Produces a top-level entry, e.g. memsize = "512".
        /// </summary>
        public const string SimpleFormat = "{0} = \"{1}\"";

        public const string IdeAdapter = "ide";
        public const string ScsiAdapter = "scsi";
        public const string FloppyAdapter = "floppy";
        public const string EthernetAdapter = "ethernet";
        public const string SerialAdapter = "serial";
        public const string ParallelAdapter = "parallel";
        public const string SoundAdapter = "sound";
        public const string UsbAdapter = "usb";

        public const string VirtualDevProperty = "virtualDev";
        public const string PresentProperty = "present";
        public const string FileNameProperty = "fileName";
        public const string DeviceTypeProperty = "deviceType";
        public const string RedoProperty = "redo";
        public const string AutodetectProperty = "autodetect";
        public const string StartConnectedProperty = "startConnected";

        /// <summary>
        /// For example "scsi0.virtualDev": adapter name, adapter number, property.
        /// </summary>
        public const string AdapterKeyFormat = "{0}{1}.{2}";
        /// <summary>
        /// For example "scsi0:1.fileName": adapter name, adapter number, device number, property.
        /// </summary>
        public const string DeviceKeyFormat = "{0}{1}:{2}.{3}";

        /// <summary>
        /// Full adapter line, e.g. ethernet0.present = "TRUE".
        /// </summary>
        public const string AdapterFormat = "{0}{1}.{2} = \"{3}\"";
        /// <summary>
        /// Full device line, e.g. ide1:0.present = "TRUE".
        /// </summary>
        public const string DeviceFormat = "{0}{1}:{2}.{3} = \"{4}\"";
        #endregion

        #region Regular Expressions
        /// <summary>
        /// Matches adapter lines such as ethernet0.present = "TRUE". It is anchored only at the
        /// end, so it can match the tail of a longer key. Device lines like scsi0:1.present do not
        /// match, because ':' fits neither group.
        /// </summary>
        public static System.Text.RegularExpressions.Regex AdapterRegex
            = new System.Text.RegularExpressions.Regex(@"(?<adapter>[A-Za-z]+)(?<adapterKey>\d+)\.present\s*=\s*""(?<value>[^""]*)""\s*$"
            , RegexOptions.Compiled);

        /// <summary>
        /// Matches device lines such as scsi0:1.present = "FALSE", capturing adapter name, adapter
        /// number and device number.
        /// </summary>
        public static System.Text.RegularExpressions.Regex DeviceRegex
            = new System.Text.RegularExpressions.Regex(@"(?<adapter>[A-Za-z]+)(?<adapterKey>\d+):(?<deviceKey>\d+)\.present\s*=\s*""(?<value>[^""]*)""\s*$"
            , RegexOptions.Compiled);
        #endregion
    }
}
