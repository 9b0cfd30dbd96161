/*
 * Decides once per process whether the host is virtual. It reads maker and model text from WMI on
 * Windows NT, or from DMI files elsewhere, and matches that text against a vendor list. The answer
 * is then cached in a static field.
 */
using System;
using System.IO;
using System.Management;

namespace Dravelin.SharedCore.License
{
    /// <summary>
    /// Tells whether this machine is a virtual machine (a trial license does not run on one).
    /// </summary>
    public static class VmRunningChecker
    {
        /// <summary>
        /// Matched case-insensitively as substrings, so "innotek GmbH VirtualBox" hits both
        /// "innotek" and "VirtualBox".
        /// </summary>
        private static readonly string[] VirtualVendors = new string[] {
            "VMware", "Virtual Machine", "VirtualBox", "innotek", "Xen", "QEMU", "KVM", "Parallels", "Bochs" };

        /// <summary>
        /// Null until the first check; later calls return this cached answer.
        /// </summary>
        private static bool? onVm;

        /// <summary>
        /// Returns true when the machine's maker or model names a virtual platform.
        /// </summary>
        public static bool OnVmRunning()
        {
            if (onVm == null)
            {
                // Both readers return empty text when nothing is found, and empty text matches no
                // vendor, giving false.
                string system = Environment.OSVersion.Platform == PlatformID.Win32NT ? ReadWmiSystem() : ReadDmiSystem();
                onVm = Array.Exists(VirtualVendors, vendor => system.IndexOf(vendor, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            return onVm.Value;
        }

        private static string ReadWmiSystem()
        {
            string system = string.Empty;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Manufacturer, Model FROM Win32_ComputerSystem"))
            {
                foreach (ManagementObject item in searcher.Get())
                {
                    system += item["Manufacturer"] + " " + item["Model"] + " ";
                }
            }
            return system;
        }

        private static string ReadDmiSystem()
        {
            string system = string.Empty;
            foreach (string file in new string[] { "/sys/class/dmi/id/sys_vendor", "/sys/class/dmi/id/product_name" })
            {
                if (File.Exists(file))
                {
                    system += File.ReadAllText(file).Trim() + " ";
                }
            }
            return system;
        }
    }
}
