/*
 * Collects the literal strings, format patterns and regular expressions used to write and parse a
 * virtual machine configuration in Xen's Python-syntax file format. Key names are combined with
 * the key formats and written as lines with SimpleFormat or VerySimpleFormat. The Python header
 * lines, the vif and disk lists, the boot string and the device model line make up the
 * Xen-specific parts of the output. The regular expressions read adapter and device presence
 * entries back from existing lines.
 */
using System.Text.RegularExpressions;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    public class XenConfigFormat
    {
        // Construction
        public XenConfigFormat() { }

        // Fields
        public const string CommentsPrefix = "#";
        public const string DefaultVersion = "8";
        public const string DefaultHwVersion = "4";
        
        public const string PythonHeader = "#  -*- mode: python; -*-";
        public const string ImportHeader = "import os, re";

        /// <summary>
        /// Written in order, these five header lines set arch_libdir to lib64 when the machine
        /// string from os.uname contains 64, and to lib otherwise; DeviceModel then builds the
        /// qemu-dm path from that variable.
        /// </summary>
        public const string ServerConfigHeader1 = "arch = os.uname()[4]";
        public const string ServerConfigHeader2 = "if re.search('64', arch):";
        public const string ServerConfigHeader3 = "    arch_libdir = 'lib64'";
        public const string ServerConfigHeader4 = "else:";
        public const string ServerConfigHeader5 = "    arch_libdir = 'lib'";
        
        public const string KernelHeader = "kernel = \"/usr/lib/xen/boot/hvmloader\"";
        public const string BuilderHeaderFormat = "builder='{0}'";

        public const string CpuCount = "vcpus";

        public const string Version = "config.version";
        public const string HwVersion = "virtualHW.version";
        public const string GuestOSInfo = "guestOS";
        public const string MemorySize = "memory";
        public const string VmName = "name";
        public const string MemAllowAutoScaleDown = "MemAllowAutoScaleDown";
        public const string DisplayName = "displayName";

        public const string IdeAdapter = "ide";
        public const string ScsiAdapter = "scsi";
        public const string FloppyAdapter = "floppy";
        public const string EthernetAdapter = "ethernet";

        public const string SerialAdapter = "serial";
        public const string ParallelAdapter = "parallel";
        public const string SoundAdapter = "soundhw";
        public const string UsbAdapter = "usb";

        public const string VirtualDevProperty = "virtualDev";
        public const string PresentProperty = "present";
        public const string FileNameProperty = "fileName";
        public const string DeviceTypeProperty = "deviceType";
        public const string RedoProperty = "redo";
        public const string AutodetectProperty = "autodetect";
        public const string StartConnectedProperty = "startConnected";

        /// <summary>
        /// SimpleFormat quotes the value, as in name = "vm1", while VerySimpleFormat writes it
        /// bare, as in vcpus = 2.
        /// </summary>
        public const string SimpleFormat = "{0} = \"{1}\"";
        public const string VerySimpleFormat = "{0} = {1}";
        /// <summary>
        /// AdapterKeyFormat with scsi, 0 and present gives scsi0.present; DeviceKeyFormat with
        /// scsi, 0, 1 and fileName gives scsi0:1.fileName.
        /// </summary>
        public const string AdapterKeyFormat = "{0}{1}.{2}";
        public const string DeviceKeyFormat = "{0}{1}:{2}.{3}";

        /// <summary>
        /// Matches a line such as scsi0.present = "TRUE", capturing adapter scsi, adapterKey 0 and
        /// value TRUE. The pattern is anchored only at the end, so text may come before the adapter
        /// name.
        /// </summary>
        public static Regex AdapterRegex = new Regex(@"(?<adapter>[A-Za-z]+)(?<adapterKey>\d+)\.present\s*=\s*""(?<value>[^""]*)""$",RegexOptions.Compiled);
        /// <summary>
        /// Adds a :deviceKey part, so ide1:0.present = "TRUE" yields adapter ide, adapterKey 1,
        /// deviceKey 0 and value TRUE.
        /// </summary>
        public static Regex DeviceRegex = new Regex(@"(?<adapter>[A-Za-z]+)(?<adapterKey>\d+):(?<deviceKey>\d+).present\s*=\s*""(?<value>[^""]*)""$", RegexOptions.Compiled);

        public const string AdapterFormatBeginStr = "vif = [ ";
        /// <summary>
        /// The bridge number fills the placeholder, so 0 gives bridge=xenbr0 inside the vif list
        /// opened and closed by the begin and end strings.
        /// </summary>
        public const string AdapterFormatStr = "'type=ioemu, bridge=xenbr{0}, model=ne2k_pci'";
        public const string AdapterFormatEndStr = "] ";

        public const string DiskFormatBeginStr = "disk = [ ";
        public const string DiskFormatStr = "'{0}{1},{2},{3}'";
        public const string DiskFormatEndStr = "]";

        public const string DeviceModel = "device_model = '/usr/' + arch_libdir + '/xen/bin/qemu-dm'";
        /// <summary>
        /// The three values are joined with no separators inside one quoted boot setting.
        /// </summary>
        public const string BootStr = "boot=\"{0}{1}{2}\"";
        public const string Serial = "serial='pty'";

        public enum GuestOS
        {
            win2008Serv,
            winVista,
            longhorn,
            winNetBusiness,
            winNetEnterprise, //Microsoft Windows Server 2003, Enterprise Edition
            winNetStandard, //Microsoft Windows Server 2003, Standard Edition
            winNetWeb, //Microsoft Windows Server 2003, Web Edition
            winXPPro, //Microsoft Windows XP (32-bit)
            winXPHome, //Microsoft Windows XP Home Edition
            win2000AdvServ, //Microsoft Windows 2000 Advanced Server
            win2000Serv, //Microsoft Windows 2000 Server
            win2000Pro, //Microsoft Windows 2000 Professional
            winNT, //Microsoft Windows NT
            winMe, //Microsoft Windows Me
            win98, //Microsoft Windows 98
            win95, //Microsoft Windows 95
            win31, //Microsoft Windows 3.1
            other, //Other 
        }
    }
}
